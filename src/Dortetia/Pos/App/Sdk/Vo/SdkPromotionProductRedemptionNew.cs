/*
 * Puts a product into a redemption group of a promotion rule, with an option package id, all held
 * as long ids.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionProductRedemptionNew : BaseSdkVO
    {
        public SdkPromotionProductRedemptionNew()
        {
        }

        public long PromotionRuleId { get; set; }
        public long PromotionProductRedemptionGroupId { get; set; }
        public long ProductId { get; set; }

        public long PromotionOptionPackageId { get; set; }
    }
}
