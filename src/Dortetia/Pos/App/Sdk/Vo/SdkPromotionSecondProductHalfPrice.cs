/*
 * Places a product into a second-product group of a promotion rule by id; all ids are longs that
 * default to 0.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionSecondProductHalfPrice : BaseSdkVO
    {
        public SdkPromotionSecondProductHalfPrice()
        {
        }

        public long PromotiionRuleId { get; set; }

        public long PromotionSecondProductHalfPriceGroupId { get; set; }
        public long ProductId { get; set; }
    }
}
