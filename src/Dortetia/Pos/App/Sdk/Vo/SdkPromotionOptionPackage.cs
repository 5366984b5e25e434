/*
 * A named package of options with an OptionQuantity count.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionOptionPackage : BaseSdkVO
    {
        public SdkPromotionOptionPackage()
        {
        }

        public string PackageName { get; set; }
        public int OptionQuantity { get; set; }
    }
}
