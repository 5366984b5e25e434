using System.Collections.Generic;
using Xunit;

/// <summary>
/// Allocation and rounding of an order discount over its lines.
/// </summary>
public class BillingCalculatorTests
{
    private static OrderDraft Draft(decimal weight)
    {
        CouponOrderBuilder order = new CouponOrderBuilder();
        order.chargeInfo = new ItemHolder();
        PricedItem item = new PricedItem() { Id = 1, BasePrice = 10m, Weight = weight };
        order.chargeInfo.Items.Add(item);
        OrderDraft draft = new OrderDraft(new PromotionContext(order), 1) { discountPercent = 100m, taxRate = weight };
        draft.items.Add(LineItemHelper.CloneLine(item));
        return draft;
    }

    [Fact]
    public void RoundRemainderIsTheAmountCutOff()
    {
        Assert.Equal(0.04m, BillingCalculator.RoundRemainder(12.34m, DeliveryInfo.ONE_JIAO));
        Assert.Equal(-0.05m, BillingCalculator.RoundRemainder(12.35m, DeliveryInfo.ONE_JIAO));
        Assert.Equal(0.34m, BillingCalculator.RoundRemainder(12.34m, DeliveryInfo.ONE_YUAN));
        Assert.Equal(0m, BillingCalculator.RoundRemainder(-3m, DeliveryInfo.ONE_YUAN));
    }

    [Fact]
    public void SplitByAmountPeelsWholeUnitsAndKeepsTheRemainder()
    {
        List<OrderDraft> parts = BillingCalculator.SplitByAmount(new List<OrderDraft>() { Draft(2.5m) });
        Assert.Equal(new decimal[] { 1m, 1m, 0.5m }, parts.ConvertAll(part => part.items[0].Weight).ToArray());
    }

    [Fact]
    public void AllocateAmountMovesPartOfALine()
    {
        OrderDraft draft = Draft(3m);
        OrderDraft moved = BillingCalculator.AllocateAmount(draft, 1m);
        Assert.Equal(1m, moved.taxRate);
        Assert.Equal(2m, draft.taxRate);
        Assert.Equal(2m, draft.items[0].Weight);
    }

    [Fact]
    public void AnEntryWithTwoLinesOfTheItemCountsItsAmountOnce()
    {
        OrderDraft draft = Draft(1m);
        draft.taxRate = 2m;
        draft.items.Add(LineItemHelper.CloneLine(draft.items[0]));
        SalesOrder order = new SalesOrder();
        order.entries.Add(draft);
        Assert.Equal(20m, order.GetAmountOf(1));
    }

    [Fact]
    public void MergeLinesSumsTheWeightsOfEachIdAndLeavesTheListsUnchanged()
    {
        PricedItem other = new PricedItem() { Id = 2, Weight = 1m };
        Dictionary<long, PricedItem> merged = LineItemHelper.MergeLines(
            new List<PricedItem>() { new PricedItem() { Id = 1, Weight = 1m }, new PricedItem() { Id = 1, Weight = 2m } },
            new List<PricedItem>() { other, new PricedItem() { Id = 2, Weight = 1m } });
        Assert.Equal(3m, merged[1].Weight);
        Assert.Equal(2m, merged[2].Weight);
        Assert.Equal(1m, other.Weight);
    }

    [Fact]
    public void AdjustPrecisionRoundsToThePlacesOfTheUnit()
    {
        Assert.Equal(1m, 1.26m.AdjustPrecision(1));
        Assert.Equal(1.3m, 1.26m.AdjustPrecision(2));
    }

    [Fact]
    public void MarginPercentSpreadsAnAmountOverUnevenLines()
    {
        List<PricedItem> lines = new List<PricedItem>() { new PricedItem() { BasePrice = 30m, Weight = 1m }, new PricedItem() { BasePrice = 40m, Weight = 1m } };
        Assert.Equal(71.4285714286m, BillingCalculator.CalculateMarginPercent(lines, 50m, 100m));
    }
}
