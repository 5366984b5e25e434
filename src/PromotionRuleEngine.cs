/*
 * Applies quantity-bundle promotions to a session's items. Rules are fetched for the order and
 * member, filtered by membership level, ordered by the order's quota keys, and then tried one
 * after another. For each rule, MatchGroupsFrom claims the units every bundle needs,
 * MeetsThreshold checks the rest of the order against the rule amount, CalculateDiscountPercent
 * turns the rule's discount into a percentage, and ApplyDiscount writes one discounted draft per
 * claimed unit into the session's entries. When a rule applies, the session is marked active and
 * AddGiftItems turns remaining lines into gift drafts up to the rule amount. The session is
 * recalculated once, after all rules have run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;

internal sealed partial class PromotionRuleEngine : RuleMatcherBase
{
    /// <summary>
    /// queries holds one entry per claimed unit, so an item claimed twice adds its unit price
    /// twice. The unit price is the item's amount divided by its summed quantities. Example: units
    /// priced 50 and 30 give a total of 80, and a discount of 60 yields 60 / 80 * 100 = 75.
    /// </summary>
    private decimal CalculateDiscountPercent(SalesOrder order, decimal amount, List<PageQuery> queries)
    {
        decimal total = decimal.Zero;
        foreach (PageQuery query in queries)
        {
            long itemId = query.end;
            total += order.GetAmountOf(itemId) / LineItemHelper.SumQuantities(order.GetItemsOf(itemId));
        }
        // Avoids dividing by zero when nothing was claimed or every unit price is zero.
        if (total == decimal.Zero)
        {
            return 0m;
        }
        return amount / total * 100m;
    }
    /// <summary>
    /// Orders rules by the position of their Id in the order's quota keys, with later keys first.
    /// Ids missing from the list get index -1 and sink to the end, and null rules come first.
    /// Example: keys [5, 9] put rule 9 before rule 5, and an unlisted rule after both. With no
    /// keys, the list keeps its order.
    /// </summary>
    private void SortRules(OrderContext context, List<Bill> rules)
    {
        if (rules == null)
        {
            return;
        }
        List<long> ruleIds = context.OrderBuilder.orderInfo.GetQuotaKeys();
        if (ruleIds != null && ruleIds.Count > 0)
        {
            rules.Sort((left, right) =>
            {
                if (left == null && right == null)
                {
                    return 0;
                }
                else if (left == null && right != null)
                {
                    return -1;
                }
                if (right == null)
                {
                    return 1;
                }
                int leftIndex = ruleIds.IndexOf(left.Id);
                int rightIndex = ruleIds.IndexOf(right.Id);
                return rightIndex - leftIndex;
            });
        }
    }
    /// <summary>
    /// Walks the session items from the last one backwards and clones lines as 100% gift drafts
    /// until their value reaches rule.Amount. Each cloned quantity is consumed from the items list.
    /// </summary>
    private void AddGiftItems(SessionContext session, Bill rule)
    {
        int discountPercent = 100;
        OrderDraft draft;
        PricedItem item, gift;
        List<PricedItem> items = session.GetItems();
        if (items.Count() == 0)
        {
            return;
        }
        decimal total = decimal.Zero;
        for (int index = items.Count() - 1; index >= 0; index--)
        {
            item = items[index];
            // Stops once the gifted value covers rule.Amount, so a zero or negative Amount gifts
            // nothing.
            if (total.CompareTo(rule.Amount) >= 0)
            {
                break;
            }
            decimal lineTotal = LineItemHelper.GetLineTotal(item, session.GetSession().Rate, 100m);
            decimal quantity = item.Weight;
            // When Quantity is zero, only as much of Weight as passes the remaining amount is
            // taken. Example: with Amount 100, nothing taken yet, a line total of 30 and Weight 5,
            // needed = 100 / 30 + 1 ≈ 4.33. That is below 5, so 4.33 is gifted and the total
            // becomes about 130.
            if (item.Quantity == 0)
            {
                decimal needed = (rule.Amount - total) / lineTotal + decimal.One;
                if (needed.CompareTo(quantity) < 0)
                {
                    quantity = needed;
                }
            }
            if (quantity.CompareTo(decimal.Zero) > 0)
            {
                total += lineTotal * quantity;
                gift = LineItemHelper.CloneLine(item);
                gift.Weight = quantity;
                draft = new OrderDraft(session.GetSession(), gift.Id);
                // taxRate receives the gifted quantity. ApplyDiscount likewise sets it to 1 for a
                // one-unit draft and treats zero as an exhausted draft.
                draft.taxRate = gift.Weight;
                draft.discountPercent = (decimal)discountPercent;
                draft.SetDiscount(gift.BasePrice);
                draft.items.Add(gift);
                // Recorded as a Gift payment of 100 under the rule's Id; SetTermsId ties the draft
                // to the same rule.
                draft.AddPayment(DiscountType.Gift, 100m, decimal.Zero, rule.Id);
                draft.SetTermsId(rule.Id);
                session.GetSession().Entries.MergeEntry(draft);
                // If ConsumeLine leaves the list length unchanged, the line is still present.
                // index++ then cancels the loop's decrement, so the same position is examined
                // again. If the line was removed, the next lower index already holds the previous
                // item.
                int countBefore = items.Count();
                LineItemHelper.ConsumeLine(items, item, quantity, false);
                if (countBefore == items.Count())
                {
                    index++;
                }
            }
        }
    }
    private void InitializeOrder(SalesOrder order)
    {
        // Items in this order are compared through GetRank, which sorts them by ascending line
        // total.
        order.sortComparer = new ItemPriceComparer();
    }
    private bool ApplyDiscount(SalesOrder order, Bill rule, SessionContext session)
    {
        int percentBase = 100;
        OrderDraft draft, allocated;
        decimal percent;
        PricedItem item, line;
        List<PageQuery> matched = new List<PageQuery>();
        // matched is filled by MatchGroups and is not cleared on failure. A fresh list per call
        // keeps claims from a rejected rule out of other rules.
        if (!MatchGroups(order, rule.Lines, 0, matched) || !MeetsThreshold(order, rule, matched))
        {
            return false;
        }
        percent = CalculateDiscountPercent(order, rule.Discount, matched);
        // Runs once per claimed unit, so an item claimed three times gets three one-unit drafts or
        // splits.
        foreach (PageQuery query in matched)
        {
            long itemId = query.end;
            item = order.LookupItem(itemId);
            if (item != null)
            {
                draft = order.FindEntry(item);
                // With no prior draft, the unit gets a new one-unit draft at percent. Example:
                // BasePrice 20 and percent 75 record a payment amount of 20 * (100 - 75) / 100 =
                // 5.
                if (draft == null)
                {
                    draft = new OrderDraft(session.GetSession(), itemId);
                    draft.discountPercent = percent;
                    draft.taxRate = decimal.One;
                    draft.AddPayment(DiscountType.Percentage, percent, item.BasePrice * (100m - percent) / 100m, rule.Id);
                    draft.SetReferenceId(rule.Id);
                    draft.SetTermsId(rule.Id);
                    draft.SetDiscount(item.BasePrice);
                    line = LineItemHelper.CloneLine(item);
                    line.Weight = decimal.One;
                    draft.items.Add(line);
                    session.GetSession().Entries.MergeEntry(draft);
                    order.SetAmount(itemId, line.Weight);
                }
                else
                {
                    // Otherwise one unit is split from the existing draft and its percentage is
                    // compounded: an existing 90 with percent 75 gives 90 * 75 / 100 = 67.5. The
                    // payment is the gross before the change minus the new gross divided by the
                    // split draft's taxRate.
                    allocated = BillingCalculator.AllocateAmount(draft, decimal.One);
                    if (allocated != null)
                    {
                        decimal grossBefore = allocated.CalculateTotalGross();
                        allocated.discountPercent = allocated.discountPercent * percent / percentBase;
                        decimal? unitGross = allocated.CalculateTotalGross() / allocated.taxRate;
                        allocated.AddPayment(DiscountType.Percentage, percent, grossBefore - unitGross, rule.Id);
                        session.GetSession().Entries.MergeEntry(allocated);
                        // Once every unit has been split off, the original draft's taxRate is
                        // zero, and the draft is dropped from both the order and the session.
                        if (draft.taxRate.Value.CompareTo(decimal.Zero) == 0)
                        {
                            order.RemoveEntry(draft);
                            session.GetSession().Entries.RemoveEntry(draft);
                        }
                    }
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Adds up the value of every claimed unit (BasePrice when the item has no draft, otherwise the
    /// draft's line fee) and requires the rest of the order total to reach rule.Amount. Example:
    /// with a total of 200, claimed units worth 80 and Amount 100, 120 &gt;= 100 passes.
    /// </summary>
    private bool MeetsThreshold(SalesOrder order, Bill rule, List<PageQuery> queries)
    {
        PricedItem item;
        decimal used = decimal.Zero;
        OrderDraft entry;
        foreach (PageQuery query in queries)
        {
            item = order.GetItem(query.end);
            if (item != null)
            {
                entry = order.FindEntry(item);
                if (entry == null)
                {
                    used += item.BasePrice;
                }
                else
                {
                    used += entry.CalculateLineFee(item);
                }
            }
        }
        return order.GetTotal() - used >= rule.Amount;
    }
    private bool MatchGroups(SalesOrder order, List<ExportBundle> bundles, int index, List<PageQuery> matched)
    {
        return MatchGroupsFrom(order, bundles, index, matched);
    }
    /// <summary>
    /// Claims exactly bundle.version units for the bundle at index, taking one unit at a time from
    /// each SettingItems entry in list order, then recurses into the next bundle. It succeeds only
    /// when every bundle from index onwards is filled. Example: with version 3, item A holding 2
    /// and item B holding 5, it claims A, A, B.
    /// </summary>
    private bool MatchGroupsFrom(SalesOrder order, List<ExportBundle> bundles, int index, List<PageQuery> matched)
    {
        // An empty bundle list never matches, and this check also keeps bundles[index] below from
        // failing.
        if (bundles.Count() == 0)
        {
            return false;
        }
        int matchedCount;
        ExportBundle bundle = bundles[index];
        if (order.GetAllItems().Count() > 0)
        {
            matchedCount = 0;
            decimal remaining, unit;
            foreach (PageQuery query in bundle.SettingItems)
            {
                // Quantities are read from the order afresh for each bundle; units claimed by
                // earlier bundles are not subtracted.
                remaining = LineItemHelper.SumQuantities(order.GetItemsOf(query.end));
                unit = decimal.One;
                while (remaining.CompareTo(unit) >= 0)
                {
                    matchedCount++;
                    matched.Add(query);
                    remaining -= unit;
                    if (matchedCount == bundle.version)
                    {
                        break;
                    }
                }
                if (matchedCount == bundle.version)
                {
                    break;
                }
            }
        }
        else
        {
            matchedCount = 0;
        }
        // If the order has too few units, including an empty order where the count stays 0, the
        // rule is rejected. Entries already added to matched remain.
        if (matchedCount != bundle.version)
        {
            return false;
        }
        index++;
        // Reaching the end of the list means every bundle was filled.
        if (bundles.Count() == index || MatchGroups(order, bundles, index, matched))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Reorders each bundle's entries to follow the items list, so MatchGroupsFrom claims units in
    /// that order.
    /// </summary>
    private void SortGroupItems(List<PricedItem> items, List<Bill> rules)
    {
        if (rules == null || rules.Count <= 0)
        {
            return;
        }
        foreach (Bill rule in rules)
        {
            foreach (ExportBundle bundle in rule.Lines)
            {
                bundle.SettingItems.Sort((x, y) => CompareQueries(items, x, y));
            }
        }
    }
    private List<Bill> GetApplicableRules(OrderContext context, SessionContext session)
    {
        // When the order has no customer, rules are fetched with memberId 0 and level 0.
        long levelId = 0L;
        long memberId = 0L;
        if (context.OrderBuilder.customerInfo != null)
        {
            memberId = context.OrderBuilder.customerInfo.Id;
            levelId = context.OrderBuilder.customerInfo.GetParentId();
        }
        List<Bill> rules = OrderPipeline.GetInstance().GetCalculator().QueryRules(context.OrderBuilder.createdAt, context.OrderBuilder.GetCouponIds(), memberId, context.OrderBuilder.orderId);
        if (rules == null)
        {
            return rules;
        }
        // Iterating backwards lets RemoveAt drop rules not linked to the level without skipping
        // the following element.
        for (int index = rules.Count() - 1; index >= 0; index--)
        {
            if (!IsLinked(rules[index].Id, levelId, session))
            {
                rules.RemoveAt(index);
            }
        }
        return rules;
    }
    public override void ApplyRule(OrderContext context, SessionContext session)
    {
        SalesOrder order;
        List<Bill> rules;
        List<PricedItem> items = session.GetItems();
        order = new SalesOrder();
        order.pendingItems = items;
        InitializeOrder(order);
        rules = GetApplicableRules(context, session);
        // Returning here skips Recalculate, so the session is left untouched.
        if (rules == null || rules.Count() == 0)
        {
            return;
        }
        List<OrderDraft> existing = session.GetSession().GetDrafts(DiscountType.Promotion);
        SortRules(context, rules);
        SortGroupItems(items, rules);
        foreach (Bill rule in rules)
        {
            // Active rules see the session's existing promotion drafts, so ApplyDiscount compounds
            // their percentage onto those units. Other rules start from an empty entry list.
            if (rule.IsActive)
            {
                order.entries = existing;
            }
            else
            {
                order.entries = new List<OrderDraft>();
            }
            order.discounts = OrderPipeline.GetInstance().GetCalculator().FindRules(rule.TicketId, context.OrderBuilder.orderId);
            // A successful rule marks the session active, which makes CanApply return false from
            // then on. The remaining rules in this loop still run.
            if (ApplyDiscount(order, rule, session))
            {
                session.SetActive(true);
                AddGiftItems(session, rule);
                session.GetSession().AppliedRuleIds.Add(rule.Id);
            }
        }
        session.GetSession().Recalculate();
    }
    public bool CanApply(OrderContext context, SessionContext session)
    {
        return !session.IsActive();
    }

    /// <summary>
    /// A group's items follow the order of the current items.
    /// </summary>
    private static int CompareQueries(List<PricedItem> items, PageQuery x, PageQuery y)
    {
        // FindIndex returns -1 for an item missing from the list, so such entries sort ahead of
        // those that are found.
        return items.FindIndex(item => item.Id == x.end) - items.FindIndex(item => item.Id == y.end);
    }

    /// <summary>
    /// Line total scaled by 1000, so the cheaper line ranks first.
    /// </summary>
    private static int GetRank(PricedItem item)
    {
        // decimal.ToInt32 truncates: a line total of 12.3456 ranks as 12345, so lines that differ
        // by less than 0.001 tie.
        return decimal.ToInt32(LineItemHelper.GetLineTotal(item, 100m, 100m) * 1000m);
    }

    private sealed class ItemPriceComparer : IComparer<PricedItem>
    {
        public int Compare(PricedItem x, PricedItem y)
        {
            // Subtracting the ranks sorts items in ascending order of line total.
            return GetRank(x) - GetRank(y);
        }
    }
}
