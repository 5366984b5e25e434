/*
 * Extends ApiResponse with one SdkCashierDailySummaryLog, which stays null until set. The Sdk
 * alias resolves the Vo namespace, and only the empty constructor exists.
 */
using System;
using Sdk = Dortetia.Pos.App.Sdk;

using Pres = Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.CashierDailySummaryLog
{
    [Serializable]
    public class CashierDailySummaryLogGetResponse : ApiResponse
    {
        public Sdk.Vo.SdkCashierDailySummaryLog SdkCashierDailySummaryLog { get; set; }
        
        
        public CashierDailySummaryLogGetResponse()
        {
        }
    }
}
