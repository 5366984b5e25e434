/*
 * Sends a stock-taking record to a remote API through one lazily created service instance.
 * AddStockTaking maps the record to its SDK form, builds an add request with the session's
 * username and password as client credentials, and posts it through ApiClient.
 */
using Dortetia.Pos.App.Sdk.Request.StockTaking;
using Dortetia.Pos.App.Sdk.Response.StockTaking;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class StockTakingService : ServiceBase2
{
    private static StockTakingService instance = null;
    private AppSession session = null;
    private StockTakingService()
    {
        session = AppSession.GetInstance();
    }

    /// <summary>
    /// Synchronized makes the null check and the creation atomic, so concurrent callers get the
    /// same instance.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static StockTakingService GetInstance()
    {
        if (instance == null)
        {
            instance = new StockTakingService();
        }
        return instance;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public StockTakingAddResponse AddStockTaking(StockTakingRecord e)
    {
        StockTakingAddResponse response = new StockTakingAddResponse();
        try
        {
            string clientId = session.Username, clientSecret = session.Password;
            SdkStockTaking trades = StockTakingMapper.ToSdkStockTaking(e);
            StockTakingAddRequest request2 = new StockTakingAddRequest(clientId, clientSecret, trades);
            response = ApiClient.SendRequest<StockTakingAddResponse>(StringTable.Get(-923103865), request2);
        }
        catch (ApiException ex)
        {
            ApiLogger.Error(ex);
            // Callers only see DataAccessException, with the logged ApiException kept as its inner
            // exception.
            throw new DataAccessException(ex.Message, ex);
        }
        return response;
    }
}
