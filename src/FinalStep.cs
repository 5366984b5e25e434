/*
 * Applies an order-wide discount percentage from the builder to a promotion context. Existing
 * drafts that qualify get their percentage scaled and a coupon payment added; then each
 * non-discountable item still in the item list is moved into a new draft of its own, and the
 * context is recalculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 整单折扣处理
/// </summary>
sealed class FinalStep : IProcessStep
{
    public FinalStep() { }

    private OrderDraft CreateDiscountOrder(PromotionContext context, PricedItem item, decimal discount)
    {
        OrderDraft order = new OrderDraft(context, item.Id)
        {
            discountPercent = discount,
            taxRate = item.Weight
        };
        // For example, BasePrice 50 with discount 90 gives 50 * (100 - 90) / 100 = 5.00.
        decimal amount = item.BasePrice * (100m - discount) / 100m;
        order.AddPayment(DiscountType.Coupon, discount, amount);
        order.SetDiscount(item.BasePrice);
        PricedItem line = LineItemHelper.CloneLine(item);
        line.Weight = item.Weight;
        order.items.Add(line);
        return order;
    }

    public void Apply(CouponOrderBuilder builder, PromotionContext context)
    {
        // No discount value, or a value of exactly 100, leaves the context untouched.
        if (!builder.discountAmount.HasValue || builder.discountAmount.Value.CompareTo(100m) == 0)
        {
            return;
        }

        foreach (OrderDraft draft in context.GetOrderDrafts())
        {
            if (!draft.items[0].IsDiscountable && !draft.GetPaymentMethods().Contains(DiscountType.Manual))
            {
                // Example: GetDiscount 200, discountPercent 80, discount 90 gives amount 200 * 80
                // / 100 * 10 / 100 = 16 and new percent 80 * 90 / 100 = 72.
                decimal amount = draft.GetDiscount() * draft.discountPercent.Value / 100m * (100m - builder.discountAmount.Value) / 100m;
                decimal percent = draft.discountPercent.Value * builder.discountAmount.Value / 100m;
                draft.discountPercent = percent;
                draft.AddPayment(DiscountType.Coupon, builder.discountAmount.Value, amount);
            }
        }

        List<PricedItem> items = context.GetItems();
        // Walks backwards so RemoveAt does not shift items not yet visited.
        for (int i = items.Count - 1; i >= 0; i--)
        {
            PricedItem item = items[i];
            if (!item.IsDiscountable)
            {
                OrderDraft order = CreateDiscountOrder(context, item, builder.discountAmount.Value);
                if (order != null)
                {
                    context.Entries.MergeEntry(order);
                    items.RemoveAt(i);
                }
            }
        }
        context.Recalculate();
    }
}
