/*
 * Gift promotion for a rule; basket and gift products with counts are each held in one unparsed
 * string.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionGift : BaseSdkVO
    {
        public SdkPromotionGift()
        {
        }

        public long PromotionRuleId { get; set; }
        public string BasketProductsAndCount { get; set; }
        public string GiftProductsAndCount { get; set; }
    }
}
