using System;
using Dortetia.Pos.App.Sdk.Response.Customer;
using Dortetia.Pos.App.Sdk.Vo;

namespace Dortetia.Pos.App.Sdk.Request.Customer
{
    /// <summary>
    /// 新增会员
    /// </summary>
    [Serializable]
    public class CustomerAddRequest : ApiRequest<CustomerAddResponse>
    {
        public CustomerAddRequest(string username, string password, SdkCustomer sdkCustomer)
        {
            Username = username;
            Password = password;
            SdkCustomer = sdkCustomer;
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public SdkCustomer SdkCustomer { get; set; }
    }
}
