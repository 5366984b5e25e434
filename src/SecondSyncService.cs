/*
 * Sends three given strings to the SecondSync API path through ApiClient, from a lazily created
 * singleton whose methods are synchronized.
 */
using System.Runtime.CompilerServices;
using Dortetia.Pos.App.Sdk.Request.Misc;
using Dortetia.Pos.App.Sdk.Response.Misc;

internal sealed class SecondSyncService : ServiceBase2
{
    #region Singleton

    private static SecondSyncService _instance;

    private AppSession session;

    private SecondSyncService()
    {
        this.session = AppSession.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SecondSyncService Instance()
    {
        if (_instance == null)
        {
            _instance = new SecondSyncService();
        }
        return _instance;
    }

    #endregion

    [MethodImpl(MethodImplOptions.Synchronized)]
    public SecondSyncResponse SecondSync(string first, string second, string third)
    {
        // This default is always either replaced by the SendRequest result or left unused because
        // an exception is thrown.
        SecondSyncResponse r = new SecondSyncResponse(false);
        try
        {
            SecondSyncRequest request = new SecondSyncRequest(first, second, third);
            r = ApiClient.SendRequest<SecondSyncResponse>(ApiClient.SecondSyncPath, request);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            throw new DataAccessException(ex.Message, ex);
        }
        return r;
    }
}
