using System;
using Dortetia.Pos.App.Sdk.Response.CustomerCategory;
using Dortetia.Pos.App.Sdk.Vo;

namespace Dortetia.Pos.App.Sdk.Request.CustomerCategory
{
    /// <summary>
    /// 修改会员等级
    /// </summary>
    [Serializable]
    public class CustomerCategoryUpdateRequest : ApiRequest<CustomerCategoryUpdateResponse>
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public SdkCustomerCategory SdkCustomerCategory { get; set; }
    }
}
