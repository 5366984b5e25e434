using System;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.PassProduct
{
    [Serializable]
    internal sealed class PassProductRefundResponse : ApiResponse
    {
        /// <summary>
        /// The pass refund records. Filled from the reply, else null until SetPassProductRefunds runs; the setter
        /// keeps the caller's list rather than a copy.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("sdkCustomerPassProductRefunds")]
        private List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProductRefund> passProductRefunds;

        public PassProductRefundResponse()
        {
        }

        public PassProductRefundResponse(bool successed, string msg) : base(successed, msg)
        {
        }

        public List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProductRefund> GetPassProductRefunds()
        {
            return passProductRefunds;
        }

        public void SetPassProductRefunds(List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProductRefund> value)
        {
            passProductRefunds = value;
        }
    }
}
