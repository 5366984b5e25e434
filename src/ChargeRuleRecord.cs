using System;
using System.Collections.Generic;
using System.Linq;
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

    /// <summary>
    /// 充值赠品
    /// </summary>
    public List<RechargeRule> Gifts { get; set; }

    /// <summary>
    /// The recharge-gift rule: of the rules that have not expired at <paramref name="now"/> (no
    /// expiry date means none), the one with the highest required amount that the recharge
    /// reaches. Null when the amount reaches none.
    /// </summary>
    public static ChargeRuleRecord FindFor(List<ChargeRuleRecord> rules, decimal amount, DateTime now)
    {
        return rules.Where(r => r.RequireAmount <= amount
                && (string.IsNullOrWhiteSpace(r.ExpiredDate) || now.CompareTo(DateHelper.ParseDate(r.ExpiredDate)) <= 0))
            .OrderByDescending(r => r.RequireAmount).FirstOrDefault();
    }
}
