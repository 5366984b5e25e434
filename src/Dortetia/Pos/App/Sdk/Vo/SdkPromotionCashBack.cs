/*
 * A cash-back step of a promotion rule and product selection rule, pairing a RequireAmount with a
 * BackAmount; this class applies neither.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionCashBack : BaseSdkVO
    {
        public SdkPromotionCashBack()
        {
        }

        public long PromotionRuleId { get; set; }
        public long ProductSelectionRuleId { get; set; }
        public decimal RequireAmount { get; set; }
        public decimal BackAmount { get; set; }
    }
}
