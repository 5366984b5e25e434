using System;
using Dortetia.Pos.App.Sdk.Response.CashierDailySummaryLog;
using Dortetia.Pos.App.Sdk.Vo;

namespace Dortetia.Pos.App.Sdk.Request.CashierDailySummaryLog
{
    /// <summary>
    /// 新增收银员日结记录
    /// </summary>
    [Serializable]
    public class CashierDailySummaryLogAddRequest : ApiRequest<CashierDailySummaryLogAddResponse>
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public SdkCashierDailySummaryLog SdkCashierDailySummaryLog { get; set; }
    }
}
