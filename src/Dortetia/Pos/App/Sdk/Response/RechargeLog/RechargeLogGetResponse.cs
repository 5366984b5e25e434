/*
 * Adds a long RechargeId to the outcome; it reads 0 when it was never set.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;
using Pres = Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.RechargeLog
{
    [Serializable]
    public class RechargeLogGetResponse : ApiResponse
    {
        public RechargeLogGetResponse()
        {
        }

        public long RechargeId { get; set; }
    }
}
