/*
 * A product selection rule holding only base fields; its items refer to it by id.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionProductSelectionRule : BaseSdkVO
    {
        public SdkPromotionProductSelectionRule()
        {
        }
    }
}
