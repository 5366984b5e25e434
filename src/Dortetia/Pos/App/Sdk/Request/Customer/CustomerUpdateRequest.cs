using System;
using Dortetia.Pos.App.Sdk.Response.Customer;
using Dortetia.Pos.App.Sdk.Vo;

namespace Dortetia.Pos.App.Sdk.Request.Customer
{
    /// <summary>
    /// 修改会员
    /// </summary>
    [Serializable]
    public class CustomerUpdateRequest : ApiRequest<CustomerUpdateResponse>
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public SdkCustomer SdkCustomer { get; set; }
    }
}
