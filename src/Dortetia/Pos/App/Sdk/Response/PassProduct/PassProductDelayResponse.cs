using System;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.PassProduct
{
    [Serializable]
    internal sealed class PassProductDelayResponse : ApiResponse
    {
        /// <summary>
        /// The delayed passes returned. This is null until SetDelayedPassProducts runs, and the
        /// setter keeps the caller's list rather than a copy.
        /// </summary>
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
