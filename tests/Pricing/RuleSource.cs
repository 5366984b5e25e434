using System;
using System.Collections.Generic;

/// <summary>
/// The rules a test hands to the order pipeline through the program's ICalculator.
/// </summary>
internal sealed class RuleSource : ICalculator
{
    public SalesRecord2 SalesRule;
    public List<DiscountRule> CategoryRules = new List<DiscountRule>();
    public List<AmountCriteria> Redemptions = new List<AmountCriteria>();
    public List<HandoverSummaryData> Combos = new List<HandoverSummaryData>();
    public List<StockQuery> SecondItems = new List<StockQuery>();
    public List<SearchFilter> RechargeGifts = new List<SearchFilter>();
    public List<LazyItemCatalog> Gifts = new List<LazyItemCatalog>();
    public List<TicketSummary> CashBacks = new List<TicketSummary>();
    public List<Bill> Bills = new List<Bill>();
    public List<ListItem> Plans = new List<ListItem>();
    public List<CouponDefinition> Coupons = new List<CouponDefinition>();
    public PriceSnapshot BirthdayRate;
    public DataAccessException Failure;

    public string Describe(object obj) { return null; }
    public List<RecordStamp> LoadServiceItems(long orderId) { if (Failure != null) throw Failure; return new List<RecordStamp>(); }
    public SalesRecord2 GetSalesRule(long shopId) { return SalesRule; }
    public List<DiscountRule> GetDiscountRules(long shopId) { return CategoryRules; }
    public List<AmountCriteria> FindRedemptions(long ruleId, List<long> productIds, long orderId) { return Redemptions; }
    public List<SalesRecord> Find(long customerId, List<long> couponIds, long orderId) { return new List<SalesRecord>(); }
    public List<HandoverSummaryData> Find(DateTime date, List<long> productIds, List<long> couponIds, long customerId, long orderId) { return Combos; }
    public List<StockQuery> FindSecondItemRules(DateTime date, List<long> productIds, List<long> couponIds, long customerId, long orderId) { return SecondItems; }
    public List<SearchFilter> FindRules(DateTime date, List<long> productIds, List<long> couponIds, long customerId, long orderId) { return RechargeGifts; }
    public List<AreaInfo> FindRules(long ruleId, long orderId) { return new List<AreaInfo>(); }
    public List<LazyItemCatalog> FindGiftRules(DateTime date, List<long> couponIds, long customerId, long orderId) { return Gifts; }
    public List<TicketSummary> FindCashBacks(DateTime date, List<long> couponIds, long customerId, long orderId) { return CashBacks; }
    public List<Bill> QueryRules(DateTime date, List<long> couponIds, long customerId, long orderId) { return Bills; }
    public List<CouponDefinition> FindCoupons(long orderId, long? configId, long customerId, DateTime date) { return Coupons; }
    public List<ExportBundle> GetPromotionStocks(List<long> ids, long orderId) { return new List<ExportBundle>(); }
    public PriceSnapshot GetPriceSnapshot(long orderId, long id) { return BirthdayRate; }
    public PaymentInfo GetWeekdayRule(long orderId) { return null; }
    public List<ListItem> GetPromotionPlans(long orderId) { return Plans; }
}
