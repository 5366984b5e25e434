using System;
using System.Collections.Generic;
using App.Customers;
using Xunit;

public class MemberRuleTests
{
    [Fact]
    public void TheRechargeGiftRuleIsTheHighestUnexpiredOneTheAmountReaches()
    {
        DateTime now = new DateTime(2024, 5, 1, 10, 0, 0);
        ChargeRuleRecord r100 = new ChargeRuleRecord { Id = 1, RequireAmount = 100m };
        ChargeRuleRecord r500 = new ChargeRuleRecord { Id = 2, RequireAmount = 500m, ExpiredDate = "2024-12-31 23:59:59" };
        ChargeRuleRecord r300Expired = new ChargeRuleRecord { Id = 3, RequireAmount = 300m, ExpiredDate = "2024-04-30 23:59:59" };
        List<ChargeRuleRecord> rules = new List<ChargeRuleRecord> { r500, r100, r300Expired };

        Assert.Same(r500, ChargeRuleRecord.FindFor(rules, 800m, now));
        Assert.Same(r500, ChargeRuleRecord.FindFor(rules, 500m, now));
        Assert.Same(r100, ChargeRuleRecord.FindFor(rules, 499m, now));
        Assert.Null(ChargeRuleRecord.FindFor(rules, 99.99m, now));
        Assert.Same(r100, ChargeRuleRecord.FindFor(rules, 800m, new DateTime(2025, 1, 1)));
    }

    [Fact]
    public void ANewMemberIsValidOnlyWithNumberNamePasswordAndADigitTelephone()
    {
        Customer2 customer = new Customer2 { Number = "M001", Name = "Li Lei", Password = "abc123", Tel = "138-0000" };
        Assert.NotNull(customer["Tel"]);
        Assert.Null(customer["Number"]);
        Assert.Null(customer["Name"]);
        Assert.Null(customer["Password"]);
        Assert.False(customer.IsValidated);

        customer.Tel = "13800000000";
        Assert.Null(customer["Tel"]);
        Assert.True(customer.IsValidated);

        customer.Number = "M 001";
        Assert.NotNull(customer["Number"]);
        Assert.False(customer.IsValidated);
    }
}
