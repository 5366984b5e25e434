/*
 * Moves every line item whose MaxPrice is set and not 100 out of the context's item list and into
 * its own order draft that carries an item discount. Apply walks the list backwards so that
 * RemoveAt(i) never shifts an index it has yet to visit. Each new draft is added to the context's
 * drafts and merged into context.Entries before its line is removed.
 */
using System.Collections.Generic;

internal sealed class DiscountAllocator : IProcessStep
{
    /// <summary>
    /// MaxPrice is used as a discount percent. For example, a base price of 50 with a rate of 80
    /// records an amount of 50 × (100 − 80) / 100 = 10. The item's Weight is copied into both the
    /// draft's tax rate and the cloned line.
    /// </summary>
    private OrderDraft BuildSplitDraft(PromotionContext context, PricedItem item)
    {
        decimal rate = item.MaxPrice.Value;
        OrderDraft draft = new OrderDraft(context, item.Id) { discountPercent = rate };
        decimal amount = item.BasePrice * (100m - rate) / 100m;
        draft.AddPayment(DiscountType.ItemDiscount, rate, amount);
        draft.taxRate = item.Weight;
        draft.SetDiscount(item.BasePrice);
        PricedItem line = LineItemHelper.CloneLine(item);
        line.Weight = item.Weight;
        draft.items.Add(line);
        return draft;
    }

    public void Apply(CouponOrderBuilder builder, PromotionContext context)
    {
        List<PricedItem> lines = context.GetItems();
        for (int i = lines.Count - 1; i >= 0; i--)
        {
            PricedItem line = lines[i];
            if (line.MaxPrice.HasValue)
            {
                if (line.MaxPrice.Value.CompareTo(100m) != 0)
                {
                    OrderDraft draft = BuildSplitDraft(context, line);
                    if (draft != null)
                    {
                        context.GetOrderDrafts().Add(draft);
                        context.Entries.MergeEntry(draft);
                        lines.RemoveAt(i);
                    }
                }
            }
        }
    }
}
