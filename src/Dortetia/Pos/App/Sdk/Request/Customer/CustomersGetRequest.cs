using System;
using Dortetia.Pos.App.Sdk.Response.Customer;

namespace Dortetia.Pos.App.Sdk.Request.Customer
{
    /// <summary>
    /// 按关键字查询会员列表
    /// </summary>
    [Serializable]
    public class CustomersGetRequest : ApiRequest<CustomersGetResponse>
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Keyword { get; set; }
    }
}
