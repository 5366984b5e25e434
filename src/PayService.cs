/*
 * Lazily created single instance that sends a payment log to the API, signed with the session's
 * username and password.
 */
using System.Runtime.CompilerServices;

using Dortetia.Pos.App.Sdk.Request.Pay;
using Dortetia.Pos.App.Sdk.Response.Pay;
using Dortetia.Pos.App.Sdk.Vo;

sealed class PayService : ServiceBase2
{
    private static PayService instance;
    private AppSession loginInfo;
    
    private PayService()
        : base()
    {
        this.loginInfo = AppSession.GetInstance();
    }
    /// <summary>
    /// Synchronized on a static method locks the type, so only one instance is ever created.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PayService GetInstance()
    {
        if (instance == null)
        {
            instance = new PayService();
        }
        return instance;
    }
    /// <summary>
    /// Synchronized locks the instance, so payments are sent one at a time.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PayResponse Pay(SdkPayLog sdkPayLog)
    {
        PayResponse response = new PayResponse();
        try
        {
            string username = this.loginInfo.Username;
            string password = this.loginInfo.Password;
            PayRequest request = new PayRequest(username, password, sdkPayLog);
            response = ApiClient.SendRequest<PayResponse>(ApiClient.PayPath, request);
        }
        catch (ApiException e)
        {
            ApiLogger.Error(e);
            throw new DataAccessException(e.Message, e);
        }
        return response;
    }
}
