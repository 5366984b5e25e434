/*
 * Entity that adds a ShoppingCardRuleId and a Category to EntityBase.
 */
using App.Customers;

internal sealed class ShoppingCardRuleItem : EntityBase
{
    public long ShoppingCardRuleId { set; get; }

    public Category Category { set; get; }
}
