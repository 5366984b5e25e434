/*
 * Runs an order through coupon sharing and then a fixed chain of pricing steps, all on one shared
 * instance. Process first passes the order to the calculator's Describe and spreads any coupon
 * across the charge items. When there are items, it then loads service items and applies each step
 * in turn to the order and a shared PromotionContext. The calculator is set through SetCalculator
 * and must be set before Process, because both the describe call and the service-item loading use
 * it. The step list is built once and reused for every order.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 订单优惠计算流程
/// </summary>
internal sealed partial class OrderPipeline
{
    private List<IProcessStep> _steps;
    private RuleSetApplier _promotionRules;
    private RuleSetApplier _ruleEngineRules;
    private RuleSetApplier _cashBackRules;
    private ICalculator _calculator;
    private DiscountStep _discountStep = new DiscountStep();
    private PointRewardCalculator _pointRewardCalculator = new PointRewardCalculator();

    public OrderPipeline()
    {
        BuildPromotionRules();
        BuildRuleEngineRules();
        BuildCashBackRules();
    }

    /// <summary>
    /// Initialized with the class, so the rule sets are built before any caller can reach
    /// GetInstance.
    /// </summary>
    private static OrderPipeline _instance = new OrderPipeline();

    public static OrderPipeline GetInstance()
    {
        return _instance;
    }

    public ICalculator GetCalculator()
    {
        return _calculator;
    }

    public void SetCalculator(ICalculator calculator)
    {
        _calculator = calculator;
        // Keeps the shared instance's calculator in step when this is called on a separately
        // constructed pipeline; on the shared instance itself the two fields are already equal.
        if (_instance._calculator != _calculator)
        {
            _instance._calculator = _calculator;
        }
    }

    public static void ProcessObject(object obj)
    {
        // Uses the shared instance's calculator, not this object's. A null or empty description
        // stops here; otherwise it is prefixed with a string-table text and passed to Describe
        // again.
        string text = GetInstance().GetCalculator().Describe(obj);
        if (text != null && text.Length > 0)
        {
            StringBuilder builder = new StringBuilder(StringTable.edr(-922859100));
            builder.Append(text);
            GetInstance().GetCalculator().Describe(builder.ToString());
        }
    }

    /// <summary>
    /// 分摊券金额
    /// </summary>
    private void ApplyCoupon(CouponOrderBuilder order)
    {
        OrderContext context = new OrderContext();
        context.Order = order;
        // There is nothing to share when the coupon is missing or zero, when there are no items,
        // or when isRefund is already set.
        if (!context.Order.couponAmount.HasValue || context.Order.couponAmount.Value == decimal.Zero)
        {
            return;
        }
        if (context.Order.chargeInfo == null || context.Order.chargeInfo.Items == null || context.Order.chargeInfo.Items.Count == 0)
        {
            return;
        }
        if (context.Order.isRefund)
        {
            return;
        }
        context.Order.chargeInfo.Items.ForEach(new Action<PricedItem>(context.ApplyCouponShare));
        // Setting isRefund makes a later call return at the check above, so the same coupon is not
        // applied to the items twice.
        context.Order.isRefund = true;
    }

    private void LoadServiceItems(CouponOrderBuilder order)
    {
        order.serviceItems = _calculator.LoadServiceItems(order.orderId);
    }

    private void BuildPromotionRules()
    {
        _promotionRules = new RuleSetApplier();
        List<RuleMatcherBase> rules = new List<RuleMatcherBase>();
        rules.Add(new PromotionDiscountAllocator());
        rules.Add(new PromotionEngine());
        rules.Add(new PromotionRuleProcessor());
        rules.Add(new RechargeGiftCalculator());
        _promotionRules.SetRules(rules);
    }

    private void BuildRuleEngineRules()
    {
        _ruleEngineRules = new RuleSetApplier();
        List<RuleMatcherBase> rules = new List<RuleMatcherBase>();
        rules.Add(new PromotionRuleEngine());
        _ruleEngineRules.SetRules(rules);
    }

    private void BuildCashBackRules()
    {
        _cashBackRules = new RuleSetApplier();
        List<RuleMatcherBase> rules = new List<RuleMatcherBase>();
        rules.Add(new CashBackCalculator());
        _cashBackRules.SetRules(rules);
    }

    /// <summary>
    /// The order argument is not consulted. The list is built on the first call, and the same step
    /// objects, including the shared rule appliers, serve every later order.
    /// </summary>
    protected List<IProcessStep> GetSteps(CouponOrderBuilder order)
    {
        if (_steps == null)
        {
            List<IProcessStep> steps = new List<IProcessStep>();
            steps.Add(new DiscountAllocator());
            steps.Add(new RoundingStep());
            steps.Add(new PromotionCalculator());
            steps.Add(_discountStep);
            steps.Add(_promotionRules);
            steps.Add(new RebateCalculator());
            steps.Add(_ruleEngineRules);
            steps.Add(_cashBackRules);
            steps.Add(new FinalStep());
            steps.Add(_pointRewardCalculator);
            _steps = steps;
        }
        return _steps;
    }

    public PromotionContext Process(CouponOrderBuilder order)
    {
        ProcessObject(order);
        ApplyCoupon(order);
        PromotionContext context = new PromotionContext(order);
        context.Processed = true;
        // With no items, the coupon step has still run, but the pricing steps are skipped and the
        // context comes back marked processed.
        if (order.chargeInfo == null || order.chargeInfo.Items == null || order.chargeInfo.Items.Count <= 0)
        {
            return context;
        }
        List<IProcessStep> steps = GetSteps(order);
        LoadServiceItems(order);
        foreach (IProcessStep step in steps)
        {
            // Every step receives the same order and context, in the order listed in GetSteps, so
            // anything a step writes there is visible to the steps after it.
            step.Apply(order, context);
        }
        return context;
    }

    private sealed partial class OrderContext
    {
        public CouponOrderBuilder Order;

        public OrderContext()
        {
        }

        /// <summary>
        /// Gives the item its share of the coupon as a percent kept, in proportion to its amount:
        /// a coupon of 10 on an order of 40 keeps 75 percent of every line.
        /// </summary>
        public void ApplyCouponShare(PricedItem item)
        {
            // The total is taken over all items again on each call, once per item.
            decimal total = LineItemHelper.GetTotalWithTax(Order.chargeInfo.Items);
            if (total <= decimal.Zero)
            {
                return;
            }
            // Worked example: a total of 50 and a coupon of 20 give a rate of 60. A MaxPrice of 80
            // becomes 48, and an unset MaxPrice counts as 100 and becomes 60.
            decimal rate = (total - Order.couponAmount.Value) / total * 100m;
            // A coupon larger than the total would make the rate negative; it is clamped to zero,
            // so every MaxPrice drops to 0.
            if (rate < decimal.Zero)
            {
                rate = decimal.Zero;
            }
            item.MaxPrice = (item.MaxPrice ?? 100m) * rate / 100m;
        }
    }
}
