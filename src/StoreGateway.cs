/*
 * Fetches the store list from the remote API using the session's stored user name and password,
 * through one shared gateway object. Instance and GetStores are both synchronized, so the object
 * is created once and its requests run one at a time. An ApiException is logged and rethrown as
 * DataAccessException, with the original kept as the inner exception.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.Store;
using Dortetia.Pos.App.Sdk.Request.Stores;
using System.Runtime.CompilerServices;

internal sealed class StoreGateway : ServiceBase2
{
    #region  单例模式调用 
    private static StoreGateway instance = null;
    AppSession configHelper;
    /// <summary>
    /// Private constructor: callers go through Instance, which caches the object it creates.
    /// </summary>
    private StoreGateway()
    {
        configHelper = AppSession.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StoreGateway Instance()
    {
        if (instance == null)
        {
            instance = new StoreGateway();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public StoreGetsResponse GetStores()
    {
        StoreGetsResponse response = new StoreGetsResponse();

        try
        {
            //构造请求体
            String userName = configHelper.Username;
            String password = configHelper.Password;
            StoreGetsRequest storeGetsRequest = new StoreGetsRequest(userName, password);
            response = ApiClient.SendRequest<StoreGetsResponse>(StringTable.Get(-923103838), storeGetsRequest);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return response;
    }
    #endregion

}
