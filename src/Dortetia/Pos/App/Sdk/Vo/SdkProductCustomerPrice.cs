/*
 * A price for a product with a category id and an optional customer user id; CustomerUserId is
 * nullable while CategoryId is not.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkProductCustomerPrice : BaseSdkVO
    {
        public SdkProductCustomerPrice()
            : base(ID_NONE)
        {
        }

        public SdkProductCustomerPrice(long id)
            : base(id)
        {
        }

        public long ProductId { get; set; }
        public long? CustomerUserId { get; set; }
        public long CategoryId { get; set; }
        public decimal Price { get; set; }
    }
}
