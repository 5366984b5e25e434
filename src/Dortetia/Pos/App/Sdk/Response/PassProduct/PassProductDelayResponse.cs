using System;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.PassProduct
{
    [Serializable]
    internal sealed class PassProductDelayResponse : ApiResponse
    {
        /// <summary>
        /// The delayed passes returned. Filled from the reply, else null until SetDelayedPassProducts runs; the
        /// setter keeps the caller's list rather than a copy.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("sdkCustomerPassProducts")]
        private List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProduct> delayedPassProducts;

        public PassProductDelayResponse()
        {
        }

        public PassProductDelayResponse(bool successed, string msg) : base(successed, msg)
        {
        }

        public List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProduct> GetDelayedPassProducts()
        {
            return delayedPassProducts;
        }

        public void SetDelayedPassProducts(List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProduct> value)
        {
            delayedPassProducts = value;
        }
    }
}
