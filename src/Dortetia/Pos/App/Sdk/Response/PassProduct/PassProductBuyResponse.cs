/*
 * Internal sealed reply carrying pass products and pass product sales. The JsonProperty attributes
 * let Newtonsoft.Json fill the private lists from the sdkCustomerPassProducts and
 * sdkCustomerPassProductSales keys, while code reads them through the getter methods.
 */
using System;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.PassProduct
{
    [Serializable]
    internal sealed class PassProductBuyResponse : ApiResponse
    {
        /// <summary>
        /// Two lists, each read through its own getter, filled from the reply. Both are null until set.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("sdkCustomerPassProducts")]
        private List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProduct> passProducts;
        /// <summary>
        /// The JSON key differs from the field name, so renaming the field keeps the mapping, but
        /// editing the attribute string changes which key is read.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("sdkCustomerPassProductSales")]
        private List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProductSale> passProductSales;

        public PassProductBuyResponse()
        {
        }

        /// <summary>
        /// Sets only Successed and Msg through the base; both lists remain null.
        /// </summary>
        public PassProductBuyResponse(bool successed, string msg) : base(successed, msg)
        {
        }

        public List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProduct> GetPassProducts()
        {
            return passProducts;
        }

        public void SetPassProductSales(List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProduct> value)
        {
            passProducts = value;
        }

        /// <summary>
        /// Returns the stored list reference itself, so changes a caller makes to it alter this
        /// response's contents.
        /// </summary>
        public List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProductSale> GetPassProductSales()
        {
            return passProductSales;
        }

        public void SetPassProductSales(List<Dortetia.Pos.App.Sdk.Vo.SdkCustomerPassProductSale> value)
        {
            passProductSales = value;
        }
    }
}
