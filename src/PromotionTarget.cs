/*
 * Carries one entity link of a promotion selection rule, with its include type.
 */
using App.Customers;

internal sealed class PromotionTarget : EntityBase
{
    public long PromotionProductSelectionRuleId { get; set; }
    public string EntityType { get; set; }
    public long EntityKey { get; set; }
    public int IncludeType { get; set; }
}
