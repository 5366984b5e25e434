/*
 * Adds nothing to ApiResponse, so only Successed and Msg report the outcome.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.CashierDailySummaryLog
{
    [Serializable]
    public class CashierDailySummaryLogAddResponse : ApiResponse
    {
        public CashierDailySummaryLogAddResponse()
        {
        }
    }
}
