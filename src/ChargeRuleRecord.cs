using App.Customers;

/// <summary>
/// Shopping-card top-up rule: the amount a customer of a category must top up, what the top-up
/// charges, and how often one customer may use the rule.
/// </summary>
internal sealed class ChargeRuleRecord : EntityBase
{
    public long CustomerCategoryId { get; set; }

    public decimal RequireAmount { get; set; }

    public int ChargeType { get; set; }

    public long ChargeShoppingCardRuleId { get; set; }

    public string ExpiredDate { get; set; }

    public long UpgradeCustomerCategoryId { get; set; }

    public int RuleUseTimesForOneCustomer { get; set; }
}
