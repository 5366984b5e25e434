/*
 * Sends cash income and expense records to the server through a singleton that GetInstance creates
 * on first use and that holds the shared AppSession. AddRecord maps the CashRecord to a
 * CashierPaymentVo with IncomeExpensesMapper, builds an add request with the session's current
 * Username and Password, and posts it to an endpoint taken from StringTable. An ApiException is
 * logged and rethrown as DataAccessException. Other exceptions, including any raised by the
 * mapper, pass through unchanged. The call is Synchronized on the instance.
 */
using System;
using System.Runtime.CompilerServices;
using Dortetia.Pos.App.Sdk.Request.IncomeExpenses;

internal sealed class IncomeExpensesRecordClient : ServiceBase2
{
    #region member variable

    private static IncomeExpensesRecordClient _instance;
    private AppSession _authManager;

    #endregion

    #region constructor function

    private IncomeExpensesRecordClient()
        : base()
    {
        _authManager = AppSession.GetInstance();
    }

    #endregion

    #region getter & setter function

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static IncomeExpensesRecordClient GetInstance()
    {
        if (_instance == null)
        {
            _instance = new IncomeExpensesRecordClient();
        }
        return _instance;
    }

    #endregion

    #region public function

    /// <summary>
    /// 记录现金流量
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public IncomeExpensesRecordResponse AddRecord(CashRecord rmm)
    {
        IncomeExpensesRecordResponse rsp = new IncomeExpensesRecordResponse();
        try
        {
            String username = _authManager.Username;
            String password = _authManager.Password;
            // The mapping runs inside the try, but only ApiException is caught, so mapper errors
            // reach the caller as they are.
            CashierPaymentVo rcd = IncomeExpensesMapper.ToIncomeExpenseEntity(rmm);
            IncomeExpensesRecordAddRequest req = new IncomeExpensesRecordAddRequest(username, password, rcd);
            rsp = ApiClient.SendRequest<IncomeExpensesRecordResponse>(StringTable.Get(-923106469), req);
        }
        catch (ApiException webex)
        {
            ApiLogger.Error(webex);
            throw new DataAccessException(webex.Message, webex);
        }
        return rsp;
    }

    #endregion
}
