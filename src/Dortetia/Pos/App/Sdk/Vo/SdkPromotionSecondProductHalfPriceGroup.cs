/*
 * A group under a promotion rule that holds the discount for the second product as a decimal.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionSecondProductHalfPriceGroup : BaseSdkVO
    {
        public SdkPromotionSecondProductHalfPriceGroup()
        {
        }

        public long PromotionRuleId { get; set; }

        public decimal SecondProductDiscount { get; set; }
    }
}
