using System;
using Dortetia.Pos.App.Sdk.Response.CashierDailySummaryLog;

namespace Dortetia.Pos.App.Sdk.Request.CashierDailySummaryLog
{
    /// <summary>
    /// 查询收银员日结记录
    /// </summary>
    [Serializable]
    public class CashierDailySummaryLogGetRequest : ApiRequest<CashierDailySummaryLogGetResponse>
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public long CashierId { get; set; }
    }
}
