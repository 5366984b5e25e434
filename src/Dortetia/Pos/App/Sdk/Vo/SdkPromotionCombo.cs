/*
 * One product and quantity inside a combo, linked to its promotion rule, combo group and option
 * package by id.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionCombo : BaseSdkVO
    {
        public SdkPromotionCombo()
        {
        }

        public long PromotionRuleId { get; set; }
        public long PromotionComboGroupId { get; set; }
        public long PromotionOptionPackageId { get; set; }
        public long ProductId { get; set; }
        public decimal ProductQuantity { get; set; }
    }
}
