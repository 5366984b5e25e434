using System;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Response.PassProduct;
using Dortetia.Pos.App.Sdk.Vo;

namespace Dortetia.Pos.App.Sdk.Request.PassProduct
{
    /// <summary>
    /// 购买次卡请求
    /// </summary>
    [Serializable]
    internal class PassProductBuyRequest : ApiRequest<PassProductBuyResponse>
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public List<SdkCustomerPassProduct> SdkCustomerPassProducts { get; set; }
    }
}
