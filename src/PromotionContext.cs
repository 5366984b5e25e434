using System.Collections.Generic;

/// <summary>
/// 优惠计算结果：订单、尚未参与优惠的商品明细和各项优惠单据
/// </summary>
internal sealed class PromotionContext
{
    private CouponOrderBuilder order;
    private List<PricedItem> items;
    private decimal? totalAmount;
    private decimal customerRewardPoint;

    /// <summary>
    /// 优惠单据
    /// </summary>
    public EntryCollection Entries = new EntryCollection();

    /// <summary>
    /// 会员折扣单据，按商品编号
    /// </summary>
    public Dictionary<long, OrderDraft> DiscountDrafts = new Dictionary<long, OrderDraft>();

    /// <summary>
    /// 第二件优惠单据，按商品编号
    /// </summary>
    public Dictionary<long, OrderDraft> SecondItemDrafts = new Dictionary<long, OrderDraft>();

    /// <summary>
    /// 本次计算的缓存
    /// </summary>
    public KeyValueStore CacheData = new KeyValueStore();

    /// <summary>
    /// 已使用的优惠活动编号
    /// </summary>
    public List<long> AppliedRuleIds = new List<long>();

    public SessionContext Session;
    public bool Active;
    public bool Processed;
    public bool IsPrivileged;

    /// <summary>
    /// 附加费用的计算基数（百分比）
    /// </summary>
    public decimal Rate = 100m;

    /// <summary>
    /// 兑换使用的积分
    /// </summary>
    public decimal? ExchangePoints;

    public CouponCodeInfo PromotionCoupon;
    public decimal AlreadyCalculatePointToMoney;
    public decimal AppliedMoneyFromCustomerPoint;

    public PromotionContext(CouponOrderBuilder order)
    {
        this.order = order;
        order.discountInfo = this;
        // The lines are copied, so the steps never change the order's own items.
        items = order.chargeInfo == null || order.chargeInfo.Items == null ? new List<PricedItem>() : LineItemHelper.CloneLines(order.chargeInfo.Items);
    }

    public CouponOrderBuilder GetCouponOrder()
    {
        return order;
    }

    /// <summary>
    /// CouponSelector 读取的当前订单
    /// </summary>
    public CouponOrderBuilder GetCurrent()
    {
        return order;
    }

    /// <summary>
    /// 优惠券配置：门店不保存品牌，null 查全部可用优惠券
    /// </summary>
    public long? GetEnableBrandId()
    {
        return null;
    }

    /// <summary>
    /// 尚未参与优惠的商品明细
    /// </summary>
    public List<PricedItem> GetItems()
    {
        return items;
    }

    public List<OrderDraft> GetOrderDrafts()
    {
        return Entries.entries;
    }

    public List<OrderDraft> GetDrafts(DiscountType type)
    {
        return Entries.entries.FindAll(draft => draft.GetPaymentMethods().Contains(type));
    }

    public CouponCodeInfo GetCoupon()
    {
        return PromotionCoupon;
    }

    public decimal GetCustomerRewardPoint()
    {
        return customerRewardPoint;
    }

    public void SetCustomerRewardPoint(decimal point)
    {
        customerRewardPoint = point;
    }

    /// <summary>
    /// 合计：优惠单据金额加上未参与优惠的明细金额，在下次读取时重新计算
    /// </summary>
    public decimal GetTotalAmount()
    {
        if (!totalAmount.HasValue)
        {
            totalAmount = BillingCalculator.SumFirstAmounts(Entries.entries) + LineItemHelper.GetTotalWithTax(items);
        }
        return totalAmount.Value;
    }

    /// <summary>
    /// A new entry makes the total stale; it is worked out again when next read.
    /// </summary>
    public void Initialize()
    {
        totalAmount = null;
    }

    /// <summary>
    /// 移除数量为零的明细，合计在下次读取时重新计算
    /// </summary>
    public void Recalculate()
    {
        items.RemoveAll(item => item.Weight == decimal.Zero);
        Initialize();
    }
}
