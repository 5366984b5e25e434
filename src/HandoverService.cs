/*
 * Sends handover records to the web API through one lazily created instance that holds the app
 * session. AddHandover reads the session's credentials and maps the view model to the SDK handover
 * type. It then posts the request and returns the API's response, turning API failures into
 * data-access errors.
 */
using Dortetia.Pos.App.Sdk.Request.Handover;
using Dortetia.Pos.App.Sdk.Response.Handover;
using Dortetia.Pos.App.Sdk.Vo;
using System.Runtime.CompilerServices;
using log4net;



/// <summary>
/// 与webapi交互接口
/// </summary>
internal sealed class HandoverService : ServiceBase2
{

    /// <summary>
    /// Captured once in the constructor and read again on every AddHandover call for the current
    /// credentials.
    /// </summary>
    AppSession session;


    //单例对象
    private static HandoverService instance = null;

    private HandoverService()
    {
        this.session = AppSession.GetInstance();
    }

    /// <summary>
    /// 取得单例对象。如果单例对象没被初始化则创建实例。
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static HandoverService GetInstance()
    {
        // Synchronized on the type, so concurrent first calls create only one instance.
        if (instance == null)
        {
            instance = new HandoverService();
        }
        return instance;
    }

    /// <summary>
    /// Adds the handover.
    /// </summary>
    /// <returns>The handover.</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public HandoverAddResponse AddHandover(HandoverViewModel2 handover)
    {
        HandoverAddResponse response = new HandoverAddResponse();

        try
        {

            string userName = session.Username;
            string password = session.Password;

            SdkHandover sdkHandover = HandoverMapper.ToSdkHandover(handover);
            HandoverAddRequest request = new HandoverAddRequest()
            {
                Username = userName,
                Password = password,
                SdkHandover = sdkHandover
            };

            // The request carries the credentials and the mapped handover, and is posted to the
            // endpoint taken from the string table.
            response = ApiClient.SendRequest<HandoverAddResponse>(StringTable.edr(-923106397), request);

        }//try
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            // The ApiException is logged and wrapped, so callers see a DataAccessException; other
            // exception types pass through unchanged.
            throw new DataAccessException(ex.Message, ex);
        }//catch

        return response;
    }

}
