using System.Collections.Generic;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// The price of a cart under each kind of rule, through OrderPipeline.Process.
/// </summary>
// The pipeline has one calculator for the process: the classes that publish their rules to it run
// in one collection, one after the other.
[Collection("OrderPipeline")]
public class OrderPipelineTests
{
    private static PromotionContext Run(RuleSource rules, CouponOrderBuilder order)
    {
        StockTakingMessenger.Publish(rules);
        return OrderPipeline.GetInstance().Process(order);
    }

    private static CouponOrderBuilder Order(CustomerInfo customer, params PricedItem[] items)
    {
        CouponOrderBuilder order = new CouponOrderBuilder();
        order.customerInfo = customer;
        order.chargeInfo = new ItemHolder();
        order.chargeInfo.Items.AddRange(items);
        return order;
    }

    private static PricedItem Item(long id, decimal price, decimal weight)
    {
        return new PricedItem() { Id = id, BasePrice = price, Weight = weight };
    }

    private static CustomerInfo Member(int level)
    {
        CustomerInfo customer = new CustomerInfo();
        customer.Id = 5;
        customer.SetLevel(level);
        return customer;
    }

    private static decimal Total(PromotionContext context)
    {
        return BillingCalculator.SumFirstAmounts(context.GetOrderDrafts());
    }

    [Fact]
    public void ProductDiscountRateOnALineBecomesAnItemDiscount()
    {
        PricedItem item = Item(1, 50m, 2m);
        item.MaxPrice = 80m;
        PromotionContext context = Run(new RuleSource(), Order(null, item));
        Assert.Equal(80m, Total(context));
        Assert.Contains(DiscountType.ItemDiscount, context.GetOrderDrafts()[0].GetPaymentMethods());
        Assert.Empty(context.GetItems());
    }

    [Fact]
    public void CouponAmountIsSpreadOverTheLinesOnce()
    {
        CouponOrderBuilder order = Order(null, Item(1, 30m, 1m), Item(2, 10m, 1m));
        order.couponAmount = 10m;
        Assert.Equal(30m, Total(Run(new RuleSource(), order)));
        Assert.True(order.isRefund);
    }

    [Fact]
    public void ACouponOnAnOrderWithoutLinesGivesTheProcessedEmptyContext()
    {
        CouponOrderBuilder order = new CouponOrderBuilder();
        order.couponAmount = 10m;
        Assert.True(Run(new RuleSource(), order).Processed);
    }

    [Fact]
    public void WholeOrderDiscountCoversTheRemainingLines()
    {
        CouponOrderBuilder order = Order(null, Item(1, 50m, 1m));
        order.discountAmount = 80m;
        Assert.Equal(40m, Total(Run(new RuleSource(), order)));
    }

    [Fact]
    public void MemberRebateUsesTheItemsMemberRate()
    {
        PricedItem item = Item(1, 20m, 1m);
        item.DiscountRate = 90m;
        PromotionContext context = Run(new RuleSource(), Order(Member(0), item));
        Assert.Equal(18m, Total(context));
        Assert.Contains(DiscountType.DISCOUNT, context.GetOrderDrafts()[0].GetPaymentMethods());
    }

    [Fact]
    public void SecondItemIsSoldAtTheRulesRate()
    {
        RuleSource rules = new RuleSource();
        StockQuery rule = new StockQuery() { ProductId = 7, MaxPrice = 50m, WarehouseId = 70 };
        rule.Items.Add(new RecordStamp() { Identifier = 1 });
        rules.SecondItems.Add(rule);
        PromotionContext context = Run(rules, Order(null, Item(1, 20m, 2m)));
        Assert.Equal(30m, Total(context));
        Assert.Contains(70L, context.AppliedRuleIds);
    }

    [Fact]
    public void ComboSellsItsProductsForTheComboPrice()
    {
        RuleSource rules = new RuleSource();
        rules.Combos.Add(Combo());
        // The line the combo doesn't list stays at its price, and must not keep the matching going
        // forever.
        Task<PromotionContext> run = Task.Run(() => Run(rules, Order(null, Item(1, 12m, 1m), Item(2, 8m, 1m), Item(3, 50m, 1m))));
        Assert.True(run.Wait(10000));
        Assert.Equal(15m, Total(run.Result));
        Assert.Equal(75m, run.Result.GetOrderDrafts()[0].discountPercent);
        Assert.Contains(run.Result.GetItems(), item => item.Id == 3 && item.Weight == 1m);
    }

    [Fact]
    public void GroupPriceCountsEveryComboLineItTakesAgainstTheThreshold()
    {
        RuleSource rules = new RuleSource();
        rules.Combos.Add(Combo());
        Bill bill = GroupPrice(5m, 2, 1, 2);
        bill.IsActive = true;
        rules.Bills.Add(bill);
        // Both combo lines (9 and 6) are taken from the order's 15, which leaves less than 5.
        Assert.DoesNotContain(4L, Run(rules, Order(null, Item(1, 12m, 1m), Item(2, 8m, 1m))).AppliedRuleIds);
    }

    /// <summary>
    /// Group price rule 4: the given number of units from the listed items, when the threshold is met.
    /// </summary>
    private static Bill GroupPrice(decimal threshold, int units, params long[] itemIds)
    {
        Bill bill = new Bill() { Id = 4, Amount = threshold, Discount = 90m };
        ExportBundle group = new ExportBundle() { version = units };
        foreach (long itemId in itemIds)
        {
            group.SettingItems.Add(new PageQuery() { end = itemId });
        }
        bill.Lines.Add(group);
        return bill;
    }

    private static HandoverSummaryData Combo()
    {
        ExportBundle group = new ExportBundle();
        group.PrintItems.Add(new RangeFilter() { startId = 1, amount = 1m });
        group.PrintItems.Add(new RangeFilter() { startId = 2, amount = 1m });
        HandoverSummaryData combo = new HandoverSummaryData() { startTicks = 9, total = 15m, count = 90 };
        combo.payments.Add(group);
        return combo;
    }

    [Fact]
    public void GiftRulesWithoutAMinimumOnTheSameItemApplyInIdOrder()
    {
        RuleSource rules = new RuleSource();
        rules.Gifts.Add(new LazyItemCatalog() { Id = 3, ParentId = 30, FirstSourceKey = "1:2", SecondSourceKey = "2:1" });
        rules.Gifts.Add(new LazyItemCatalog() { Id = 4, ParentId = 40, FirstSourceKey = "1:2", SecondSourceKey = "2:1" });
        CouponOrderBuilder order = Order(null, Item(1, 10m, 2m), Item(2, 4m, 1m));
        order.orderInfo.AdjustQuota(1, 1);
        PromotionContext context = Run(rules, order);
        Assert.Contains(30L, context.AppliedRuleIds);
        Assert.DoesNotContain(40L, context.AppliedRuleIds);
    }

    [Fact]
    public void BuyingTheBasketMakesTheGiftFree()
    {
        RuleSource rules = new RuleSource();
        rules.Gifts.Add(new LazyItemCatalog() { Id = 3, ParentId = 30, FirstSourceKey = "1:2", SecondSourceKey = "2:1" });
        PromotionContext context = Run(rules, Order(null, Item(1, 10m, 2m), Item(2, 4m, 1m)));
        Assert.Equal(20m, Total(context));
        Assert.Contains(context.GetOrderDrafts(), draft => draft.GetCustomerId() == 2 && draft.discountPercent == 0m);
    }

    [Fact]
    public void AGiftRuleKeepsOnlyTheUnitsItNeedsAtFullPrice()
    {
        RuleSource rules = new RuleSource();
        // Buy three and one of them is free: six units meet two such rules.
        rules.Gifts.Add(new LazyItemCatalog() { Id = 3, ParentId = 30, FirstSourceKey = "1:1", MinimumAmount = 3m, MaximumAmount = 1m });
        rules.Gifts.Add(new LazyItemCatalog() { Id = 4, ParentId = 30, FirstSourceKey = "1:1", MinimumAmount = 3m, MaximumAmount = 1m });
        Assert.Equal(40m, Total(Run(rules, Order(null, Item(1, 10m, 6m)))));

        // Without a minimum, no unit has to stay at full price.
        rules.Gifts.Clear();
        rules.Gifts.Add(new LazyItemCatalog() { Id = 5, ParentId = 50, FirstSourceKey = "1:1", MaximumAmount = 1m });
        PromotionContext context = Run(rules, Order(null, Item(1, 10m, 1m)));
        Assert.Equal(0m, Total(context));
        Assert.Contains(50L, context.AppliedRuleIds);
    }

    [Fact]
    public void GroupPriceAppliesWhenTheRestOfTheOrderMeetsTheThreshold()
    {
        RuleSource rules = new RuleSource();
        rules.Bills.Add(GroupPrice(30m, 2, 1, 2));
        PromotionContext context = Run(rules, Order(null, Item(1, 60m, 1m), Item(2, 40m, 1m), Item(3, 50m, 1m)));
        Assert.Equal(90m, BillingCalculator.SumFirstAmounts(context.GetDrafts(DiscountType.Percentage)));
        Assert.Contains(4L, context.AppliedRuleIds);
    }

    [Fact]
    public void GroupPriceKeepsOnlyTheUnitsThatMeetTheThresholdAtFullPrice()
    {
        RuleSource rules = new RuleSource();
        rules.Bills.Add(GroupPrice(30m, 1, 1));
        PromotionContext context = Run(rules, Order(null, Item(1, 60m, 1m), Item(2, 10m, 5m)));
        // The threshold of 30 is counted over four units of the 10.00 line; the fifth is left for the
        // other rules.
        Assert.Contains(context.GetItems(), item => item.Id == 2 && item.Weight == 1m);
    }

    [Fact]
    public void PointsRedeemAsManyUnitsAsTheyCover()
    {
        RuleSource rules = new RuleSource();
        rules.SalesRule = new SalesRecord2() { Sequence = 1, Rank = 2, ReferenceId = 4 };
        rules.Redemptions.Add(new AmountCriteria() { Sequence = 1, Amount = 40m });
        CustomerInfo member = Member(0);
        member.Point = 100m;
        CouponOrderBuilder order = Order(member, Item(1, 15m, 3m));
        order.isPromotionApplied = true;
        PromotionContext context = Run(rules, order);
        Assert.Equal(80m, context.ExchangePoints);
        Assert.Equal(2m, context.GetOrderDrafts()[0].taxRate);
        Assert.Equal(1m, context.GetItems()[0].Weight);
    }

    [Fact]
    public void PointsStopWhenOnlyPartOfAUnitIsLeft()
    {
        RuleSource rules = new RuleSource();
        rules.SalesRule = new SalesRecord2() { Sequence = 1, Rank = 2, ReferenceId = 4 };
        rules.Redemptions.Add(new AmountCriteria() { Sequence = 1, Amount = 40m });
        CustomerInfo member = Member(0);
        member.Point = 100m;
        CouponOrderBuilder order = Order(member, Item(1, 15m, 1.5m));
        order.isPromotionApplied = true;
        // The half unit left after the first redemption can't be redeemed: the checkout must finish.
        Task<PromotionContext> run = Task.Run(() => Run(rules, order));
        Assert.True(run.Wait(10000));
        Assert.Equal(40m, run.Result.ExchangePoints);
        Assert.Equal(0.5m, run.Result.GetItems()[0].Weight);
    }

    [Fact]
    public void CashBackSpreadsTheReductionOverTheLines()
    {
        RuleSource rules = new RuleSource();
        rules.CashBacks.Add(new TicketSummary() { orderId = 11, ticketId = 12, amount = 50m, discount = 10m, storeId = 110 });
        PromotionContext context = Run(rules, Order(null, Item(1, 30m, 1m), Item(2, 40m, 1m)));
        Assert.Equal(60m, Total(context));
        Assert.Contains(110L, context.AppliedRuleIds);
    }

    [Fact]
    public void RechargeGiftDiscountsTheProductUpToItsLimit()
    {
        RuleSource rules = new RuleSource();
        rules.RechargeGifts.Add(new SearchFilter() { fromId = 21, toId = 1, minAmount = 80m, maxAmount = 2m, ticketId = 22 });
        PromotionContext context = Run(rules, Order(null, Item(1, 10m, 3m)));
        Assert.Equal(16m, Total(context));
        Assert.Equal(1m, context.GetItems()[0].Weight);
    }

    [Fact]
    public void MemberEarnsPointsPerUnitPriceOfTheOrder()
    {
        RuleSource rules = new RuleSource();
        rules.SalesRule = new SalesRecord2() { Quantity = 1, Priority = 1, UnitPrice = 10m };
        PromotionContext context = Run(rules, Order(Member(1), Item(1, 25m, 1m)));
        Assert.Equal(3m, context.GetCustomerRewardPoint());
    }

    [Fact]
    public void CategoryPointRuleGivesAPercentOfTheLineAmount()
    {
        RuleSource rules = new RuleSource();
        rules.SalesRule = new SalesRecord2() { Quantity = 1, Priority = 3 };
        rules.CategoryRules.Add(new DiscountRule() { RuleId = 100, DiscountType = 2, Percentage = 10m });
        PricedItem item = Item(1, 40m, 2m);
        item.Code = 100;
        item.DiscountRate = 50m;
        item.IsSelected = true;
        PromotionContext context = Run(rules, Order(Member(1), item));
        Assert.Equal(4m, context.GetCustomerRewardPoint());
    }

    [Fact]
    public void MemberWithoutPointsCategoryEarnsNothing()
    {
        RuleSource rules = new RuleSource();
        rules.SalesRule = new SalesRecord2() { Quantity = 1, Priority = 1, UnitPrice = 10m };
        Assert.Equal(0m, Run(rules, Order(Member(0), Item(1, 25m, 1m))).GetCustomerRewardPoint());
    }
}
