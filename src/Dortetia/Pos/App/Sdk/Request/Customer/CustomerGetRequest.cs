using System;
using Dortetia.Pos.App.Sdk.Response.Customer;

namespace Dortetia.Pos.App.Sdk.Request.Customer
{
    /// <summary>
    /// 查询单个会员：按会员号取一条会员资料
    /// </summary>
    [Serializable]
    public class CustomerGetRequest : ApiRequest<CustomerGetResponse>
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Number { get; set; }
    }
}
