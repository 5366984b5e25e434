using System;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.PassProduct
{
    [Serializable]
    internal sealed class PassProductHistoryResponse : ApiResponse
    {
        /// <summary>
        /// The pass history entries. Filled from the reply, else null until SetPassProductHistories runs; the
        /// setter keeps the caller's list rather than a copy.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("sdkCustomerPassProductHistories")]
        private List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProductHistory> passProductHistories;

        public PassProductHistoryResponse()
        {
        }

        public PassProductHistoryResponse(bool successed, string msg) : base(successed, msg)
        {
        }

        public List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProductHistory> GetPassProductHistories()
        {
            return passProductHistories;
        }

        public void SetPassProductHistories(List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProductHistory> value)
        {
            passProductHistories = value;
        }
    }
}
