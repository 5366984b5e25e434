/*
 * Singleton service that sends a product request to the server API, using the username and
 * password of the current app session.
 */
using System;
using System.Runtime.CompilerServices;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;
using Dortetia.Pos.App.Sdk.Response.ProductRequest;
using Dortetia.Pos.App.Sdk.Request.ProductRequest;

class ProductRequestService : ServiceBase2
{
    private static ProductRequestService singleton;
    private AppSession appSession;

    private ProductRequestService()
    {
        appSession = AppSession.GetInstance();
    }

    /// <summary>
    /// Static and synchronized, so it locks on the type and concurrent first calls create one
    /// instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ProductRequestService GetInstance()
    {
        if (singleton == null)
        {
            singleton = new ProductRequestService();
        }
        return singleton;
    }

    /// <summary>
    /// 添加商品调取请求
    /// </summary>
    /// <param name="summary"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductRequestAddResponse SubmitProductRequest(ProductRequestSummary summary)
    {
        // Synchronized on the instance, so concurrent submissions are sent one at a time.
        ProductRequestAddResponse resp = new ProductRequestAddResponse();
        try
        {
            System.String username = appSession.Username;
            System.String password = appSession.Password;


            SdkProductRequest productRequest = ProductRequestMapper.ToProductRequest(summary);
            ProductRequestAddRequest req = new ProductRequestAddRequest(username, password, productRequest);

            // The mapped summary goes out with the session credentials. An ApiException is logged
            // and rethrown as DataAccessException; other exceptions pass through unwrapped.
            resp = ApiClient.SendRequest<ProductRequestAddResponse>(StringTable.Get(-923104122), req);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return resp;
    }
}
