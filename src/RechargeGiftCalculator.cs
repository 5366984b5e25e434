/*
 * Applies discount rules to priced order lines, splitting each line into drafts that are merged
 * into the session's entries. ApplyRule fetches the rules matching the order, drops those not
 * linked to the customer's category and sorts the rest. It then derives a quantity limit for each
 * fromId. For each rule it picks the target lines, sorts them dearest first and builds drafts
 * until a line's weight or the limit is used up, consuming the lines and recording the rule's
 * ticketId each time.
 */
using System;
using System.Collections.Generic;

internal sealed partial class RechargeGiftCalculator : RuleMatcherBase
{
    public RechargeGiftCalculator()
    {
    }

    /// <summary>
    /// The discount amount is BasePrice times the share left after minAmount percent: BasePrice 50
    /// with minAmount 80 gives 50 × 20 / 100 = 10. The quantity is the item weight capped at
    /// remaining, so weight 3 with remaining 2 yields 2. That quantity is stored in taxRate, which
    /// ApplyRule reads back. The line is cloned before its weight is set, so the caller's item
    /// keeps its own weight.
    /// </summary>
    private OrderDraft BuildDraft(SessionContext session, PricedItem item, SearchFilter rule, decimal? remaining)
    {
        OrderDraft draft = new OrderDraft(session.GetSession(), item.Id);
        draft.discountPercent = rule.minAmount;
        decimal amount = item.BasePrice * (100m - rule.minAmount) / 100m;
        draft.AddPayment(DiscountType.Percent, rule.minAmount, amount, rule.fromId);
        // The extra Free payment is added only when the session is privileged and the rule has
        // enabledOnly set.
        if (session.GetSession().IsPrivileged && rule.enabledOnly)
        {
            draft.AddPayment(DiscountType.Free, 100m, 0m);
        }
        draft.SetDiscount(item.BasePrice);
        draft.SetReferenceId(rule.fromId);
        draft.SetTermsId(rule.fromId);

        decimal quantity = item.Weight;
        if (remaining.HasValue && remaining.Value < quantity)
        {
            quantity = remaining.Value;
        }
        draft.taxRate = quantity;

        item = LineItemHelper.CloneLine(item);
        item.Weight = quantity;
        draft.items.Add(item);
        return draft;
    }

    /// <summary>
    /// Orders rules by where each rule's fromId sits among the order's quota keys, using
    /// CartSortContext.CompareRules.
    /// </summary>
    private void SortRules(OrderContext context, List<SearchFilter> rules)
    {
        CartSortContext sortContext = new CartSortContext();
        sortContext.input = context;
        if (rules == null)
        {
            return;
        }
        sortContext.itemIds = sortContext.input.OrderBuilder.orderInfo.GetQuotaKeys();
        rules.Sort(new Comparison<SearchFilter>(sortContext.CompareRules));
    }

    /// <summary>
    /// Rules sharing a fromId share one limit, taken from the first such rule. A missing or zero
    /// maxAmount gives null, meaning no limit. Otherwise the inner loop always finds at least the
    /// rule itself, so ticketCount is the number of order coupons equal to rule.ticketId, raised to
    /// 1 when none match. For example, maxAmount 2 with that coupon present twice gives a limit of
    /// 4.
    /// </summary>
    private Dictionary<long, decimal?> GetUsageLimits(OrderContext context, List<SearchFilter> rules)
    {
        Dictionary<long, decimal?> limits = new Dictionary<long, decimal?>();
        foreach (SearchFilter rule in rules)
        {
            if (limits.ContainsKey(rule.fromId))
            {
                continue;
            }
            if (!rule.maxAmount.HasValue || rule.maxAmount.Value == 0m)
            {
                limits.Add(rule.fromId, null);
            }
            else
            {
                decimal ticketCount = 0m;
                foreach (long ticketId in context.OrderBuilder.GetCouponIds())
                {
                    if (ticketId == rule.ticketId)
                    {
                        foreach (SearchFilter other in rules)
                        {
                            if (ticketId == other.ticketId)
                            {
                                ticketCount += 1m;
                                break;
                            }
                        }
                    }
                }
                if (ticketCount == 0m)
                {
                    ticketCount = 1m;
                }
                limits.Add(rule.fromId, rule.maxAmount * ticketCount);
            }
        }
        return limits;
    }

    private void SortItems(List<PricedItem> items, int? maxUses)
    {
        RuleSortContext sortContext = new RuleSortContext();
        sortContext.maxUses = maxUses;
        items.Sort(new Comparison<PricedItem>(sortContext.CompareItems));
    }

    /// <summary>
    /// Without a customer, both ids stay 0. Filtering runs backwards so that RemoveAt does not
    /// shift entries not yet visited. A null or empty result is returned unfiltered.
    /// </summary>
    private List<SearchFilter> GetMatchingRules(OrderContext context, SessionContext session)
    {
        long categoryId = 0L;
        long customerId = 0L;
        if (context.OrderBuilder.customerInfo != null)
        {
            customerId = context.OrderBuilder.customerInfo.Id;
            categoryId = context.OrderBuilder.customerInfo.GetParentId();
        }
        List<SearchFilter> rules = OrderPipeline.GetInstance().GetCalculator().FindRules(context.OrderBuilder.createdAt, GetCandidateIds(session), context.OrderBuilder.GetCouponIds(), customerId, context.OrderBuilder.orderId);
        if (rules == null || rules.Count <= 0)
        {
            return rules;
        }
        for (int i = rules.Count - 1; i >= 0; i--)
        {
            if (!IsLinked(rules[i].fromId, categoryId, session))
            {
                rules.RemoveAt(i);
            }
        }
        return rules;
    }

    public override void ApplyRule(OrderContext context, SessionContext session)
    {
        List<SearchFilter> rules = GetMatchingRules(context, session);
        if (rules == null)
        {
            return;
        }
        SortRules(context, rules);
        Dictionary<long, decimal?> limits = GetUsageLimits(context, rules);
        List<PricedItem> allItems = session.GetItems();
        foreach (SearchFilter rule in rules)
        {
            decimal? remaining = limits[rule.fromId];
            decimal total = 0m;
            List<PricedItem> items = new List<PricedItem>();
            // A positive toId selects lines by id from a fresh session.GetItems() call. Otherwise
            // ruleId, when set, selects lines from allItems through the rules it names. With
            // neither, the item list stays empty and the rule is skipped.
            if (rule.toId > 0L)
            {
                items.AddRange(LineItemHelper.FilterById(session.GetItems(), rule.toId));
            }
            else if (rule.ruleId.HasValue)
            {
                items.AddRange(ItemFilter.ApplyRules(allItems, OrderPipeline.GetInstance().GetCalculator().FindRules(rule.ruleId.Value, context.OrderBuilder.orderId)));
            }
            if (items.Count == 0)
            {
                continue;
            }

            SortItems(items, rule.status);
            int count = 1;
            foreach (PricedItem item in items)
            {
                // The loop ends when the line's weight reaches zero or the limit is used up. With
                // no limit, only the weight stops it.
                while (item.Weight > 0m && (!remaining.HasValue || remaining.Value > 0m))
                {
                    OrderDraft draft = BuildDraft(session, item, rule, remaining);
                    session.GetSession().Entries.MergeEntry(draft);
                    total += draft.taxRate.Value;
                    LineItemHelper.ConsumeLine(allItems, item, draft.taxRate.Value, true);
                    session.GetSession().AppliedRuleIds.Add(rule.ticketId);
                    if (remaining.HasValue)
                    {
                        remaining = remaining - draft.taxRate.Value;
                        // Writing the limit back lets later rules with the same fromId see the
                        // reduced amount.
                        limits[rule.fromId] = remaining;
                        if (remaining.Value <= 0m)
                        {
                            break;
                        }
                    }
                }
                // Adds further ticketId entries as total grows past multiples of maxAmount, and
                // count carries over across this rule's lines. With maxAmount 2 and total 5, 5 / 2
                // = 2.5, so count values 1 and 2 each add one entry.
                if (total > 0m && remaining.HasValue)
                {
                    while (count < total / rule.maxAmount)
                    {
                        session.GetSession().AppliedRuleIds.Add(rule.ticketId);
                        count++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scales the line total to thousandths and truncates it, so 12.3456 becomes 12345. int.Parse
    /// throws OverflowException when the scaled value exceeds the int range.
    /// </summary>
    internal static int GetPriceKey(PricedItem item)
    {
        return int.Parse(decimal.Truncate(LineItemHelper.GetLineTotal(item, 100m, 100m) * 1000m).ToString());
    }

    private sealed partial class CartSortContext
    {
        public List<long> itemIds;
        public OrderContext input;

        /// <summary>
        /// Rules whose id stands later in the order's id list come first.
        /// </summary>
        public int CompareRules(SearchFilter x, SearchFilter y)
        {
            return itemIds.IndexOf(y.fromId) - itemIds.IndexOf(x.fromId);
        }
    }

    private sealed partial class RuleSortContext
    {
        public int? maxUses;

        /// <summary>
        /// The dearest items take the discount first.
        /// </summary>
        public int CompareItems(PricedItem x, PricedItem y)
        {
            return GetPriceKey(y) - GetPriceKey(x);
        }
    }
}
