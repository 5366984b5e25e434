/*
 * One entry of a product selection rule: an entity type string with a numeric key and a name, plus
 * an IncludeType int.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionProductSelectionRuleItem : BaseSdkVO
    {
        public SdkPromotionProductSelectionRuleItem()
        {
        }

        public long PromotionProductSelectionRuleId { get; set; }

        public string EntityType { get; set; }
        public long EntityKey { get; set; }

        public string EntityName { get; set; }

        public int IncludeType { get; set; }
    }
}
