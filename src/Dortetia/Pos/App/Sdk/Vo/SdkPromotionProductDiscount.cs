/*
 * A discount value for a promotion rule, referring to one product id and a product selection rule
 * id.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionProductDiscount : BaseSdkVO
    {
        public SdkPromotionProductDiscount()
        {
        }

        public long PromotionRuleId { get; set; }
        public long ProductId { get; set; }
        public long ProductSelectionRuleId { get; set; }
        public decimal Discount { get; set; }
    }
}
