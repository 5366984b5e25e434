using System;
using Dortetia.Pos.App.Sdk.Response.CustomerCoupon;

namespace Dortetia.Pos.App.Sdk.Request.CustomerCoupon
{
    /// <summary>
    /// 新增会员优惠券
    /// </summary>
    [Serializable]
    internal class CustomerCouponAddRequest : ApiRequest<CustomerCouponAddResponse>
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public CouponRecord SdkCustomerCoupon { get; set; }
    }
}
