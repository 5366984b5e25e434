using System;
using Dortetia.Pos.App.Sdk.Response.CustomerCategory;

namespace Dortetia.Pos.App.Sdk.Request.CustomerCategory
{
    /// <summary>
    /// 查询会员等级列表
    /// </summary>
    [Serializable]
    public class CustomerCategoriesGetRequest : ApiRequest<CustomerCategoriesGetResponse>
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
