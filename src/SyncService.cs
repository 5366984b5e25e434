/*
 * Lazily creates a single SyncService that holds the app session and sends sync requests for a
 * company and device serial number through ApiClient. GetInstance and SyncData are both
 * synchronized, so instance creation and each sync call run one at a time.
 */
using Dortetia.Pos.App.Sdk.Request.Misc;
using Dortetia.Pos.App.Sdk.Response.Misc;
using log4net;
using System;
using System.Runtime.CompilerServices;

internal sealed class SyncService : ServiceBase2
{

    private SyncService()
    {
        session = AppSession.GetInstance();
    }

    private static SyncService instance;

    private AppSession session;

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SyncService GetInstance()
    {
        if (instance == null)
        {
            instance = new SyncService();
        }
        return instance;
    }

    /// <summary>
    /// 同步
    /// </summary>
    /// <returns>远程响应.</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public SyncResponse SyncData(String company, String devSerialNumber)
    {
        // Starts as a failed response and is replaced by whatever SendRequest returns.
        SyncResponse ss = new SyncResponse(false);
        try
        {
            SyncRequest request = new SyncRequest(company, devSerialNumber);
            ss = ApiClient.SendRequest<SyncResponse>(ApiClient.SyncPath, request);

        }
        catch (ApiException eRr)
        {
            // An ApiException is logged, then rethrown as a DataAccessException with the original
            // as its inner exception. Other exceptions pass through unchanged.
            ApiLogger.Error(eRr);
            throw new DataAccessException(eRr.Message, eRr);
        }
        return ss;
    }
}
