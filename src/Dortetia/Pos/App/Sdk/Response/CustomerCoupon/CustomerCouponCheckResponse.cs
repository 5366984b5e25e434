using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.CustomerCoupon
{
    [Serializable]
    internal sealed class CustomerCouponCheckResponse : ApiResponse
    {
        /// <summary>
        /// Kept in a private field behind Get/Set methods, not a property; filled from the reply's
        /// couponId.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("couponId")]
        private long couponId;

        public CustomerCouponCheckResponse()
        {
        }

        public long GetCouponId()
        {
            return couponId;
        }

        public void SetCouponId(long value)
        {
            couponId = value;
        }
    }
}
