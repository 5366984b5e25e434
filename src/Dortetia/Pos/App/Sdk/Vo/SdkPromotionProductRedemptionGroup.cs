/*
 * A redemption tier of a promotion rule: a required total amount and the redemption price.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionProductRedemptionGroup : BaseSdkVO
    {
        public SdkPromotionProductRedemptionGroup()
        {
        }

        public long PromotionRuleId { get; set; }
        public decimal RequireTotalAmount { get; set; }
        public decimal RedemptionPrice { get; set; }
    }
}
