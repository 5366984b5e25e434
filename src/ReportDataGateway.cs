using System;
using System.Collections.Generic;
using System.Data.SQLite;

/// <summary>
/// 从本地数据库读取优惠规则
/// </summary>
internal sealed class ReportDataGateway : DataAccessBase, ICalculator
{
    public ReportDataGateway()
    {
    }

    public string Describe(object obj)
    {
        if (obj is string)
        {
            log.Info(obj);
        }
        else
        {
            log.Debug(JsonExtensions.ToJson(obj));
        }
        return null;
    }

    public List<RecordStamp> LoadServiceItems(long orderId)
    {
        return new DefaultListProvider().CreateList();
    }

    public SalesRecord2 GetSalesRule(long shopId)
    {
        return new RuleLoader().LoadRule();
    }

    public List<DiscountRule> GetDiscountRules(long shopId)
    {
        List<DiscountRule> rules = new List<DiscountRule>();
        SQLiteConnection connection = OpenConnection();
        try
        {
            connection.Open();
            foreach (CategoryPricingRule rule in PriceRuleDao.GetInstance().GetAll(connection))
            {
                rules.Add(new DiscountRule() { RuleId = rule.CategoryId, DiscountType = rule.RuleType, FixedAmount = rule.FixedPoint, Percentage = rule.SellPricePercent });
            }
        }
        catch (Exception ex)
        {
            log.Error(ex.Message, ex);
        }
        finally
        {
            connection?.Dispose();
        }
        return rules;
    }

    public List<AmountCriteria> FindRedemptions(long ruleId, List<long> productIds, long orderId)
    {
        return new SaleRecordQuery().QueryByIds(ruleId, productIds);
    }

    public List<SalesRecord> Find(long customerId, List<long> couponIds, long orderId)
    {
        return new PassProductFinder().FindByCustomer(customerId, couponIds);
    }

    public List<HandoverSummaryData> Find(DateTime date, List<long> productIds, List<long> couponIds, long customerId, long orderId)
    {
        return new OrderRepository2().QueryOrders(customerId, date, couponIds, productIds);
    }

    public List<StockQuery> FindSecondItemRules(DateTime date, List<long> productIds, List<long> couponIds, long customerId, long orderId)
    {
        return new SalesRecordRepository().GetSalesRecords(customerId, date, couponIds, productIds);
    }

    public List<SearchFilter> FindRules(DateTime date, List<long> productIds, List<long> couponIds, long customerId, long orderId)
    {
        return new SqliteRecordReader().LoadMatchingRecords(customerId, date, couponIds, productIds);
    }

    public List<AreaInfo> FindRules(long ruleId, long orderId)
    {
        return new PromotionRuleLoader().LoadRules(ruleId);
    }

    public List<LazyItemCatalog> FindGiftRules(DateTime date, List<long> couponIds, long customerId, long orderId)
    {
        return new SqliteTicketRepository().QueryTickets(date, customerId, couponIds);
    }

    /// <summary>
    /// The enabled cash-back rules the sync keeps. Their rows carry no dates of their own.
    /// </summary>
    public List<TicketSummary> FindCashBacks(DateTime date, List<long> couponIds, long customerId, long orderId)
    {
        return CashBackMapper.ToTickets(RecordRepository3.GetInstance().FindAllEnabled());
    }

    public List<Bill> QueryRules(DateTime date, List<long> couponIds, long customerId, long orderId)
    {
        return new OrderRepository3().FindBills(customerId, date, couponIds);
    }

    /// <summary>
    /// The order's amount is not handed over, so the coupons are asked for with none required.
    /// </summary>
    public List<CouponDefinition> FindCoupons(long orderId, long? configId, long customerId, DateTime date)
    {
        return new CouponRepository().FindCoupons(configId, date, decimal.Zero);
    }

    public List<ExportBundle> GetPromotionStocks(List<long> ids, long orderId)
    {
        return new PassProductQuery().FindPassProductsByIds(ids);
    }

    public PriceSnapshot GetPriceSnapshot(long orderId, long id)
    {
        return new StubDataService().FindById(id);
    }

    public PaymentInfo GetWeekdayRule(long orderId)
    {
        return new EmptyShopInfoProvider().GetShopInfo();
    }

    public List<ListItem> GetPromotionPlans(long orderId)
    {
        return new EmptyItemProvider().CreateEmptyList();
    }
}
