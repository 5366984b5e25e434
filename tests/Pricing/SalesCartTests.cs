using System;
using System.Linq;
using App.Customers;
using Xunit;

/// <summary>
/// The sales screen's cart through the pipeline and back, SalesViewModel.CalculateWholeDiscount.
/// CalculateCartItem and the totals round through a hidden number format, so the lines start as
/// CalculateCartItem leaves them and the total is the sum of their amounts.
/// </summary>
[Collection("OrderPipeline")]
public sealed class SalesCartTests : TempDatabase
{
    private static CartLineViewModel Line(long productId, decimal price, decimal quantity, decimal discount = 100m)
    {
        return new CartLineViewModel() { Uid = Guid.NewGuid().ToString(), Product = new Product2(productId), OriginalPrice = price, Price = price * discount / 100m, Discount = discount, Quantity = quantity };
    }

    private static Cart Cart(Customer2 customer, decimal wholeDiscount, params CartLineViewModel[] lines)
    {
        Cart cart = new Cart() { Customer = customer, WholeDiscount = wholeDiscount };
        lines.ToList().ForEach(cart.CartItems.Add);
        return cart;
    }

    private static decimal Total(RuleSource rules, Cart cart)
    {
        StockTakingMessenger.Publish(rules);
        SalesViewModel.CalculateWholeDiscount(cart);
        return cart.CartItems.Sum(o => o.SubAmount);
    }

    private static Customer2 Member()
    {
        return new Customer2() { Id = 5, CustomerCategory = new CustomerCategory2() { Id = 3, IsPoint = true } };
    }

    [Fact]
    public void EveryDraftLandsOnTheLineItWasBuiltFrom()
    {
        // Member at 85 on product 1 (product 2 takes no member price), then 90 on the whole order.
        Assert.Equal(19.8m, Total(new RuleSource(), Cart(Member(), 90m, Line(1, 10m, 2m, 85m), Line(2, 5m, 1m))));

        RuleSource secondItem = new RuleSource();
        StockQuery rule = new StockQuery() { ProductId = 7, MaxPrice = 50m, WarehouseId = 70 };
        rule.Items.Add(new RecordStamp() { Identifier = 1 });
        secondItem.SecondItems.Add(rule);
        Cart half = Cart(null, 100m, Line(1, 20m, 2m), Line(2, 5m, 1m));
        Assert.Equal(35m, Total(secondItem, half));
        Assert.Equal(7, half.CartItems[0].PromotionRule.Id);

        // The same product at list price and at a manual 80 stays two lines.
        Cart manual = Cart(null, 100m, Line(1, 10m, 1m), Line(1, 10m, 1m, 80m));
        Assert.Equal(18m, Total(new RuleSource(), manual));
        Assert.Equal(2, manual.CartItems.Count);

        // The no-barcode line, product id 0.
        Assert.Equal(2.5m, Total(new RuleSource(), Cart(null, 100m, Line(0, 5m, 1m, 50m))));
        Assert.Equal(4.5m, Total(new RuleSource(), Cart(null, 90m, Line(0, 5m, 1m))));
    }

    [Fact]
    public void ARuleLookupThatFailsLeavesTheLinesTheirQuantities()
    {
        RuleSource failing = new RuleSource() { Failure = new DataAccessException("locked") };
        Cart cart = Cart(null, 100m, Line(1, 10m, 2m), Line(2, 5m, 1m));
        Total(failing, cart);
        Assert.Equal(new[] { 2m, 1m }, cart.CartItems.Select(o => o.Quantity));
    }

    [Fact]
    public void APlanForTheseHoursDoublesThePointsOfASaleMadeNow()
    {
        RuleSource rules = new RuleSource();
        rules.SalesRule = new SalesRecord2() { Quantity = 1, Priority = 1, UnitPrice = 10m };
        rules.Plans.Add(new ListItem() { ParentId = 3, StartTime = DateTime.Now.AddHours(-1), EndTime = DateTime.Now.AddHours(1), Rate = 2m });
        Cart cart = Cart(Member(), 100m, Line(1, 25m, 1m));
        Total(rules, cart);
        Assert.Equal(6m, cart.CustomerRewardPoint);

        // The member's birthday is today: the category's birthday rate triples the points.
        rules.Plans.Clear();
        rules.BirthdayRate = new PriceSnapshot() { cost = 3m };
        Customer2 member = Member();
        member.Birthday = "1990-" + DateTime.Now.ToString("MM-dd");
        cart = Cart(member, 100m, Line(1, 25m, 1m));
        Total(rules, cart);
        Assert.Equal(9m, cart.CustomerRewardPoint);
    }

    [Fact]
    public void AnOrderWithoutDiscountGetsThePrintableCoupon()
    {
        RuleSource rules = new RuleSource();
        rules.Coupons.Add(new CouponDefinition() { Id = 3, CodeLength = 6 });
        rules.Coupons.Add(new CouponDefinition() { Id = 4, CodeLength = 6, Printable = 1 });
        Cart cart = Cart(null, 100m, Line(1, 10m, 1m));
        Total(rules, cart);
        Assert.Equal(4, cart.Coupon.PromotionCouponId);
        Assert.Matches("^[0-9]{6}$", cart.Coupon.Code);

        cart = Cart(null, 90m, Line(1, 10m, 1m));
        Total(rules, cart);
        Assert.Null(cart.Coupon);
    }

    [Fact]
    public void AnEnabledCashBackRuleTheSyncKeptTakesItsAmountOff()
    {
        CashBackRepository repository = CashBackRepository.GetInstance();
        repository.CreateTable(conn);
        repository.Insert(new ProductRecord() { Uid = "a", Id = 1, Enable = 1, PromotionRuleId = 7, PromotionProductSelectionRuleId = 0, RequireAmount = 30m, BackAmount = 5m }, conn);
        repository.Insert(new ProductRecord() { Uid = "b", Id = 2, Enable = 0, PromotionRuleId = 8, PromotionProductSelectionRuleId = 0, RequireAmount = 10m, BackAmount = 9m }, conn);
        RuleSource rules = new RuleSource();
        // What ReportDataGateway.FindCashBacks reads through RecordRepository3.FindAllEnabled.
        rules.CashBacks = CashBackMapper.ToTickets(repository.FindAllByEnable(1, conn));
        Assert.Equal(30m, Math.Round(Total(rules, Cart(null, 100m, Line(1, 20m, 1m), Line(2, 15m, 1m))), 2));
    }
}
