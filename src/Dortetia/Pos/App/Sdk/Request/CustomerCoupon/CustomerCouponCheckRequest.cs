using System;
using Dortetia.Pos.App.Sdk.Response.CustomerCoupon;

namespace Dortetia.Pos.App.Sdk.Request.CustomerCoupon
{
    /// <summary>
    /// 校验会员优惠券
    /// </summary>
    [Serializable]
    internal class CustomerCouponCheckRequest : ApiRequest<CustomerCouponCheckResponse>
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public long CustomerId { get; set; }
        public string Code { get; set; }
    }
}
