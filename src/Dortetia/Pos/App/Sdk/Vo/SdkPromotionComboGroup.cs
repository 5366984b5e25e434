/*
 * A combo under a promotion rule with a name, a price, a category display flag and a default image
 * path.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionComboGroup : BaseSdkVO
    {
        public SdkPromotionComboGroup()
        {
        }

        public long PromotionRuleId { get; set; }
        public string ComboName { get; set; }
        public decimal ComboPrice { get; set; }
        public int ShowInCategory { get; set; }

        public string DefaultImagePath { get; set; }
    }
}
