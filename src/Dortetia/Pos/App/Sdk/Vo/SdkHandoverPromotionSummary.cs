/*
 * Memberless item type for SdkHandover's promotion summary list; it does not extend BaseSdkVO.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkHandoverPromotionSummary
    {
        public SdkHandoverPromotionSummary()
        {
        }
    }
}
