/*
 * A processing step that spends a customer's points on redemption criteria matched against the
 * order's items. Apply checks the builder, the customer's points and the sales rule, fetches
 * criteria and fills in missing point costs. It then loops: drop criteria the remaining points
 * cannot cover, pick the affordable match with the highest goods value, move its units into coupon
 * drafts, and subtract the points spent. The items list from the context is consumed in place, so
 * each pass sees fewer units.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class PromotionCalculator : IProcessStep
{
    public PromotionCalculator()
    {
    }

    /// <summary>
    /// For each criterion whose Sequence equals an item Id, the count is raised one at a time up to
    /// the item's Weight, keeping the largest count whose cost fits remainPoint. Example: Amount
    /// 30, Weight 3, remainPoint 70 gives a cost of 30 for one, 60 for two and 90 for three, so
    /// CardAmount ends at 2, OtherAmount at 60 and CashAmount at 2 × BasePrice.
    /// </summary>
    private CashierTotals FindBestMatch(List<AmountCriteria> criteriaList, List<PricedItem> items, decimal remainPoint)
    {
        Dictionary<long, CashierTotals> matches = new Dictionary<long, CashierTotals>();
        foreach (AmountCriteria criteria in criteriaList)
        {
            foreach (PricedItem item in items)
            {
                if (criteria.Sequence != item.Id)
                    continue;

                // Matches are keyed by item Id, so repeated ids share one entry and keep raising
                // its count.
                if (!matches.ContainsKey(item.Id))
                    matches.Add(item.Id, new CashierTotals(item.Id, decimal.Zero, decimal.Zero, decimal.Zero, criteria));

                CashierTotals match = matches[item.Id];
                // The counter caps attempts at the item's Weight, and a Weight below 1 makes no
                // attempt.
                decimal counter = decimal.One;
                while (item.Weight.CompareTo(counter) >= 0)
                {
                    decimal count = match.CardAmount + decimal.One;
                    decimal required = criteria.Amount.Value * count;
                    if (remainPoint.CompareTo(required) >= 0)
                    {
                        // A match created but never affordable keeps zero amounts and is not
                        // returned.
                        match.CashAmount = item.BasePrice * count;
                        match.CardAmount = count;
                        match.OtherAmount = required;
                    }
                    counter += decimal.One;
                }
            }
        }
        if (matches.Count <= 0)
            return null;

        // Only matches with a positive count survive. After sorting, the first one has the highest
        // CashAmount.
        List<CashierTotals> sortedMatches = matches.Values.Where(m => m.CardAmount > decimal.Zero).ToList();
        if (sortedMatches.Count <= 0)
            return null;
        SortMatches(sortedMatches);
        return sortedMatches[0];
    }

    private OrderDraft CreateDraft(PromotionContext context, AmountCriteria criteria, PricedItem item)
    {
        OrderDraft draft = new OrderDraft(context, criteria.Sequence);
        decimal discount = default(decimal);
        // The coupon payment and discountPercent both use a zero discount, with the base price
        // passed alongside. taxRate starts at zero and is raised by one per unit in ApplyMatch.
        draft.SetDiscount(item.BasePrice);
        draft.AddPayment(DiscountType.Coupon, discount, item.BasePrice);
        draft.discountPercent = discount;
        draft.taxRate = decimal.Zero;
        return draft;
    }

    private OrderDraft FindDraft(List<OrderDraft> drafts, long customerId)
    {
        foreach (OrderDraft draft in drafts)
        {
            // The first draft whose customer id equals the given id wins. In ApplyMatch that id is
            // the matched item id, and the draft is built with criteria.Sequence, which equals it.
            if (draft.GetCustomerId() == customerId)
                return draft;
        }
        return null;
    }

    /// <summary>
    /// Adds the points spent to context.ExchangePoints, then moves up to CardAmount units out of items into
    /// coupon drafts, one unit per pass.
    /// </summary>
    private void ApplyMatch(CashierTotals match, List<PricedItem> items, PromotionContext context)
    {
        // Adding to a null decimal? would give null, so a null total starts at the amount spent.
        if (context.ExchangePoints == null)
            context.ExchangePoints = match.OtherAmount;
        else
            context.ExchangePoints = context.ExchangePoints + match.OtherAmount;

        List<OrderDraft> drafts = new List<OrderDraft>();
        AmountCriteria criteria = match.Cashier;
        // CardAmount is only ever set to counts built by adding decimal.One, so its text has no
        // fraction and parses. For example, 2 gives "2".
        int count = int.Parse(match.CardAmount.ToString());
        PricedItem line = LineItemHelper.FindLine(items, match.CashierId);
        // Each pass consumes one unit from items and adds it to the draft. The loop ends when the
        // count reaches zero or no line with that id remains.
        while (line != null && count > 0)
        {
            LineItemHelper.ConsumeQuantity(items, match.CashierId, decimal.One);
            OrderDraft draft = FindDraft(drafts, match.CashierId);
            if (draft == null)
            {
                draft = CreateDraft(context, criteria, line);
                drafts.Add(draft);
                // A draft is merged into context.Entries once, when first created, and later units
                // change that same draft object.
                context.Entries.MergeEntry(draft);
            }
            draft.taxRate = draft.taxRate + decimal.One;

            PricedItem existing = LineItemHelper.FindMatchingLine(draft.items, line);
            // An existing copy whose Quantity is not 1 has its Weight raised by one; otherwise a
            // fresh one-unit copy is added.
            if (existing != null && existing.Quantity != 1)
            {
                existing.Weight = existing.Weight + decimal.One;
            }
            else
            {
                PricedItem copy = LineItemHelper.CloneLine(line);
                copy.Weight = decimal.One;
                draft.items.Add(copy);
            }
            count--;
            line = LineItemHelper.FindLine(items, match.CashierId);
        }
    }

    private void FillMissingAmounts(List<AmountCriteria> criteriaList, decimal amount)
    {
        // Criteria with no Amount, or an Amount of zero, take the rule's TotalAmount, while
        // non-zero amounts are kept.
        for (int i = criteriaList.Count - 1; i >= 0; i--)
        {
            AmountCriteria criteria = criteriaList[i];
            if (criteria.Amount.HasValue && decimal.Zero.CompareTo(criteria.Amount.Value) != 0)
                continue;

            criteria.Amount = amount;
        }
    }

    private void RemoveUnavailable(List<AmountCriteria> criteriaList, decimal remainPoint)
    {
        // Walking backwards keeps RemoveAt from skipping entries. Only criteria with a positive
        // Sequence and a positive Amount not above remainPoint stay. With 50 points, amounts 30,
        // 60 and 0 leave just the 30.
        for (int i = criteriaList.Count - 1; i >= 0; i--)
        {
            AmountCriteria criteria = criteriaList[i];
            if (criteria.Sequence > 0L && criteria.Amount.HasValue
                && decimal.Zero.CompareTo(criteria.Amount.Value) < 0
                && criteria.Amount.Value.CompareTo(remainPoint) <= 0)
                continue;

            criteriaList.RemoveAt(i);
        }
    }

    private void SortMatches(List<CashierTotals> matches)
    {
        // The comparison delegate is created on first use and cached in a static field.
        matches.Sort(ComparerHolder.TierComparison ?? (ComparerHolder.TierComparison = new Comparison<CashierTotals>(ComparerHolder.Instance.CompareByCashAmountDescending)));
    }

    public void Apply(CouponOrderBuilder builder, PromotionContext context)
    {
        if (!builder.isPromotionApplied)
            return;
        if (builder.customerInfo == null || builder.customerInfo.Id <= 0 || builder.customerInfo.Id <= 0)
            return;

        decimal? remainPoint = builder.customerInfo.Point;
        if (remainPoint == null || remainPoint.Value.CompareTo(decimal.Zero) <= 0)
            return;

        SalesRecord2 record = OrderPipeline.GetInstance().GetCalculator().GetSalesRule(builder.orderId);
        if (record == null)
            return;
        // Only a sales rule with Sequence 1 and Rank 2 goes on to redemption.
        if (record.Sequence != 1 || record.Rank != 2)
            return;

        List<AmountCriteria> criteriaList = OrderPipeline.GetInstance().GetCalculator().FindRedemptions(record.ReferenceId, CollectProductIds(context), builder.orderId);
        if (criteriaList == null || criteriaList.Count <= 0)
            return;

        FillMissingAmounts(criteriaList, record.TotalAmount);
        List<PricedItem> items = context.GetItems();
        // Every applied match spends a positive amount, because costs are positive and counts are
        // at least one. remainPoint therefore falls each pass until no criterion fits or no match
        // is found.
        while (true)
        {
            RemoveUnavailable(criteriaList, remainPoint.Value);
            if (criteriaList.Count <= 0)
                break;

            CashierTotals match = FindBestMatch(criteriaList, items, remainPoint.Value);
            if (match == null)
                break;

            ApplyMatch(match, items, context);
            // remainPoint is a local copy, so the customer's stored Point is not changed here.
            remainPoint = remainPoint - match.OtherAmount;
        }
    }

    public List<long> CollectProductIds(PromotionContext context)
    {
        // These item ids are passed to FindRedemptions to select candidate criteria.
        return LineItemHelper.GetIds(context.GetItems());
    }

    [Serializable]
    private sealed partial class ComparerHolder
    {
        public static Comparison<CashierTotals> TierComparison;
        public static readonly ComparerHolder Instance = new ComparerHolder();

        public ComparerHolder()
        {
        }

        /// <summary>
        /// The match that redeems the most goods value comes first.
        /// </summary>
        public int CompareByCashAmountDescending(CashierTotals x, CashierTotals y)
        {
            // Comparing y to x orders by CashAmount from highest to lowest.
            return y.CashAmount.CompareTo(x.CashAmount);
        }
    }
}
