using System;
using System.Runtime.CompilerServices;
using Dortetia.Pos.App.Sdk.Response.Notice;

/// <summary>
/// Client for the shop's version notice. It runs on a plain background thread at sign-in, so a
/// failed call is logged and reported as an unsuccessful response rather than thrown.
/// </summary>
internal sealed class ApiClientProvider : ServiceBase2
{
    private static ApiClientProvider instance;

    private ApiClientProvider()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ApiClientProvider GetInstance()
    {
        if (instance == null)
        {
            instance = new ApiClientProvider();
        }
        return instance;
    }

    /// <summary>
    /// 查询门店最新版本信息
    /// </summary>
    public ShopVersionInfoResponse GetShopVersionInfo()
    {
        try
        {
            return ApiClient.SendRequest<ShopVersionInfoResponse>(string.Empty, new ShopVersionInfoRequest());
        }
        catch (Exception ex)
        {
            ApiLogger.Error(ex);
            return new ShopVersionInfoResponse();
        }
    }
}
