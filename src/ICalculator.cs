using System;
using System.Collections.Generic;

/// <summary>
/// 优惠计算所需的规则数据来源
/// </summary>
internal interface ICalculator
{
    /// <summary>
    /// 记录计算过程，返回需要另外记录的文字
    /// </summary>
    string Describe(object obj);

    List<RecordStamp> LoadServiceItems(long orderId);

    /// <summary>
    /// 会员积分规则
    /// </summary>
    SalesRecord2 GetSalesRule(long shopId);

    /// <summary>
    /// 分类积分规则
    /// </summary>
    List<DiscountRule> GetDiscountRules(long shopId);

    /// <summary>
    /// 积分兑换商品
    /// </summary>
    List<AmountCriteria> FindRedemptions(long ruleId, List<long> productIds, long orderId);

    /// <summary>
    /// 会员已购买的套餐
    /// </summary>
    List<SalesRecord> Find(long customerId, List<long> couponIds, long orderId);

    /// <summary>
    /// 组合优惠
    /// </summary>
    List<HandoverSummaryData> Find(DateTime date, List<long> productIds, List<long> couponIds, long customerId, long orderId);

    /// <summary>
    /// 第二件优惠
    /// </summary>
    List<StockQuery> FindSecondItemRules(DateTime date, List<long> productIds, List<long> couponIds, long customerId, long orderId);

    /// <summary>
    /// 充值赠送折扣
    /// </summary>
    List<SearchFilter> FindRules(DateTime date, List<long> productIds, List<long> couponIds, long customerId, long orderId);

    /// <summary>
    /// 规则适用的商品范围
    /// </summary>
    List<AreaInfo> FindRules(long ruleId, long orderId);

    /// <summary>
    /// 买赠
    /// </summary>
    List<LazyItemCatalog> FindGiftRules(DateTime date, List<long> couponIds, long customerId, long orderId);

    /// <summary>
    /// 满减返现
    /// </summary>
    List<TicketSummary> FindCashBacks(DateTime date, List<long> couponIds, long customerId, long orderId);

    /// <summary>
    /// 满额折扣与赠品
    /// </summary>
    List<Bill> QueryRules(DateTime date, List<long> couponIds, long customerId, long orderId);

    /// <summary>
    /// 可打印赠送的优惠券
    /// </summary>
    List<CouponDefinition> FindCoupons(long orderId, long? configId, long customerId, DateTime date);

    List<ExportBundle> GetPromotionStocks(List<long> ids, long orderId);

    PriceSnapshot GetPriceSnapshot(long orderId, long id);

    PaymentInfo GetWeekdayRule(long orderId);

    List<ListItem> GetPromotionPlans(long orderId);
}
