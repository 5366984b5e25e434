/*
 * Applies per-item customer discounts while an order is built. Apply runs only for a customer with
 * a positive id. Each qualifying pending or product item becomes a discount draft stored in the
 * context under its item id. Remaining product items get full-price drafts, and everything is
 * merged into the context entries and recalculated. Each order draft's ID payment is then replaced
 * by a compounded discount.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class RebateCalculator : IProcessStep {
    /// <summary>
    /// A full-price draft records a 100 percent PERCENTAGE payment of zero amount and carries one
    /// clone of the item with its weight.
    /// </summary>
    private OrderDraft CreateFullPriceDraft(PromotionContext context, PricedItem item) {
        const int percent = 100;
        var draft = new OrderDraft(context, item.Id) {discountPercent = percent};
        draft.AddPayment(DiscountType.PERCENTAGE, 100M, 0M);
        draft.taxRate = item.Weight;
        draft.SetDiscount(item.BasePrice);
        var line = LineItemHelper.CloneLine(item);
        line.Weight = item.Weight;
        draft.items.Add(line);
        return draft;
    }
    private OrderDraft CreateDiscountDraft(PromotionContext context, PricedItem item) {
        var rate = item.DiscountRate;
        if (rate == null || rate.Value == 100M || rate.Value <= 0M) {
            return null;
        }
        if (item.BasePrice.CompareTo(0M) <= 0) {
            return null;
        }
        // When a cost is set and differs from the base price, the discounted cost must not exceed
        // the base price. Cost 50 at rate 80 gives 40, so a base price of 45 passes but 35 returns
        // null.
        if (item.Cost != null) {
            var amount = item.Cost.Value;
            if (amount.CompareTo(item.BasePrice) != 0) {
                amount = item.Cost.Value * rate.Value / 100M;
                if (amount.CompareTo(item.BasePrice) > 0) {
                    return null;
                }
            }
        }
        if (item.IsDiscountable) {
            return null;
        }
        OrderDraft draft = null;
        // A draft already stored under this item id is reused, so repeated items accumulate in one
        // draft.
        if (context.DiscountDrafts.ContainsKey(item.Id)) {
            draft = context.DiscountDrafts[item.Id];
        }
        if (draft == null) {
            draft = new OrderDraft(context, item.Id);
            draft.discountPercent = rate;
            // For example, a base price of 20 at rate 80 gives a discount amount of 20 × 20 / 100
            // = 4.
            var discountAmount = item.BasePrice*(100M - rate)/100M;
            draft.AddPayment(DiscountType.DISCOUNT, rate.Value, discountAmount);
            draft.taxRate = decimal.Zero;
            draft.SetDiscount(item.BasePrice);
        }
        var line = LineItemHelper.FindMatchingLine(draft.items, item);
        if (line == null || line.Quantity == 1) {
            line = LineItemHelper.CloneLine(item);
            line.Weight = item.Weight;
            draft.items.Add(line);
        } else {
            line.Weight = line.Weight + item.Weight;
        }
        draft.taxRate = (decimal?) (draft.taxRate + item.Weight);
        return draft;
    }
    private void ApplyCustomerDiscount(OrderDraft draft) {
        var hasCustomerDiscount = draft.GetPaymentMethods().Contains(DiscountType.ID);
        if (!hasCustomerDiscount) {
            return;
        }
        draft.RemovePayment(DiscountType.ID);
        var line = draft.items[0];
        var rate = line.DiscountRate;
        // The ID payment is already removed here, so a first line with no rate or rate 100 leaves
        // the draft without it.
        if (rate == null || rate.Value.CompareTo(100) == 0) {
            return;
        }
        // The amount uses the old percent, so it must be computed before the percent changes.
        // Percent 80, line rate 90 and discount 100 give 100 × 80/100 × 10/100 = 8 and a new
        // percent of 72. The draft needs at least one item.
        var discountAmount = draft.GetDiscount()*draft.discountPercent.Value/100M*(100M - line.DiscountRate.Value)/100M;
        var percent = draft.discountPercent.Value*line.DiscountRate.Value/100M;
        draft.discountPercent = percent;
        draft.AddPayment(DiscountType.DISCOUNT, rate.Value, discountAmount);
    }
    public void Apply(CouponOrderBuilder builder, PromotionContext context) {
        if (builder.customerInfo == null || builder.customerInfo.Id <= 0) {
            return;
        }
        if (context.GetItems().Count > 0 || builder.productItems.Count > 0) {
            context.Recalculate();
        }

        var pendingItems = context.GetItems();
        var i = 0;
        // Walking backwards keeps the indices of unvisited items valid while RemoveAt drops the
        // items that got a discount draft.
        for (i = pendingItems.Count - 1; i >= 0; i--) {
            var item = pendingItems[i];
            var draft = CreateDiscountDraft(context, item);
            if (draft == null) {
                continue;
            }
            context.DiscountDrafts[item.Id] = draft;
            pendingItems.RemoveAt(i);
        }
        var j = 0;
        var productItems = builder.productItems;
        for (j = productItems.Count - 1; j >= 0; j--) {
            var item = productItems[j];
            var draft = CreateDiscountDraft(context, item);
            if (draft != null) {
                context.DiscountDrafts[item.Id] = draft;
            } else {
                draft = CreateFullPriceDraft(context, item);
                context.Entries.MergeEntry(draft);
            }
        }
        builder.productItems.Clear();
        context.Entries.MergeEntries(context.DiscountDrafts.Values.ToList());
        context.Recalculate();
        foreach (var draft in context.GetOrderDrafts()) {
            ApplyCustomerDiscount(draft);
        }
    }
}
