/*
 * Wraps two remote calls about cashier daily summary logs behind a singleton that GetInstance
 * creates on first use and that captures the shared AppSession when it is built. Each call reads
 * the session's Username and Password at call time, puts them in a request with its own arguments,
 * and sends the request through ApiClient.SendRequest to an endpoint looked up in StringTable. An
 * ApiException is logged and rethrown as DataAccessException with the same message, so callers
 * catch one type. Both calls are Synchronized, so requests through the instance run one at a time.
 */
using System;
using System.Runtime.CompilerServices;
using Dortetia.Pos.App.Sdk.Request.CashierDailySummaryLog;
using Dortetia.Pos.App.Sdk.Response.CashierDailySummaryLog;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class CashierDailySummaryClient : ServiceBase2
{
    private static CashierDailySummaryClient _instance;
    private AppSession _authManager;

    private CashierDailySummaryClient()
        : base()
    {
        _authManager = AppSession.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CashierDailySummaryClient GetInstance()
    {
        if (_instance == null)
        {
            _instance = new CashierDailySummaryClient();
        }
        return _instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CashierDailySummaryLogGetResponse GetCashierDailySummary(string startDate, string endDate, long cashierId)
    {
        CashierDailySummaryLogGetResponse rsp = new CashierDailySummaryLogGetResponse();
        try
        {
            // Credentials are read from the session on every call rather than stored, so a new
            // login in AppSession is used by the next request.
            String username = _authManager.Username;
            String password = _authManager.Password;
            CashierDailySummaryLogGetRequest req = new CashierDailySummaryLogGetRequest()
            {
                Username = username,
                Password = password,
                StartDate = startDate,
                EndDate = endDate,
                CashierId = cashierId
            };
            // On success the server's typed response replaces the empty one created above and is
            // returned as is; callers check its own fields for the result.
            rsp = ApiClient.SendRequest<CashierDailySummaryLogGetResponse>(StringTable.Get(-923106666), req);
        }
        catch (ApiException webex)
        {
            ApiLogger.Error(webex);
            // The ApiException is kept as InnerException, so callers that need more than the
            // message can still reach it.
            throw new DataAccessException(webex.Message, webex);
        }

        return rsp;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CashierDailySummaryLogAddResponse AddCashierDailySummary(SdkCashierDailySummaryLog log)
    {
        CashierDailySummaryLogAddResponse rsp = new CashierDailySummaryLogAddResponse();
        try
        {
            String username = _authManager.Username;
            String password = _authManager.Password;
            CashierDailySummaryLogAddRequest req = new CashierDailySummaryLogAddRequest()
            {
                Username = username,
                Password = password,
                SdkCashierDailySummaryLog = log,
            };
            rsp = ApiClient.SendRequest<CashierDailySummaryLogAddResponse>(StringTable.Get(-923106629), req);
        }
        catch (ApiException webex)
        {
            ApiLogger.Error(webex);
            throw new DataAccessException(webex.Message, webex);
        }

        return rsp;
    }
}
