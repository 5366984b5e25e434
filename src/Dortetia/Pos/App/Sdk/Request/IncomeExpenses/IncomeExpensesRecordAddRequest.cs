using System;

namespace Dortetia.Pos.App.Sdk.Request.IncomeExpenses
{
    /// <summary>
    /// 新增收支记录
    /// </summary>
    [Serializable]
    internal class IncomeExpensesRecordAddRequest : ApiRequest<IncomeExpensesRecordResponse>
    {
        public IncomeExpensesRecordAddRequest(string username, string password, CashierPaymentVo cashierPaymentVo)
        {
            Username = username;
            Password = password;
            CashierPaymentVo = cashierPaymentVo;
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public CashierPaymentVo CashierPaymentVo { get; set; }
    }
}
