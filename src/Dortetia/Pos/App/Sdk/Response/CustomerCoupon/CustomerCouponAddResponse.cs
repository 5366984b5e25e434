/*
 * Internal and sealed, so it is neither visible outside the assembly nor derivable, and it adds
 * nothing to ApiResponse.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.CustomerCoupon
{
    [Serializable]
    internal sealed class CustomerCouponAddResponse : ApiResponse
    {
        public CustomerCouponAddResponse()
        {
        }
    }
}
