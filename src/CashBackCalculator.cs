/*
 * Applies cash-back tickets to the current order. ApplyRule loops and each time asks FindMatch for
 * the next qualifying ticket at or after a running index. FindMatch fetches linked tickets through
 * GetTickets, reorders them with SortTickets, and returns the first ticket whose amount fits under
 * a threshold. That threshold comes from the ticket's filtered lines plus whole-order discount
 * drafts that already cover those lines. ApplyRule then spreads the ticket's discount
 * proportionally over the lines, which become new drafts and leave the session items, and over
 * those drafts, then recalculates once.
 */
using System;
using System.Linq;
using System.Collections.Generic;

internal sealed partial class CashBackCalculator : RuleMatcherBase
{
    public CashBackCalculator()
    {
    }

    /// <summary>
    /// Builds one draft per line at the given rate: the payment amount is BasePrice × (100 − rate)
    /// / 100, so a price of 50 at rate 80 records 10. Reference and terms ids both take the
    /// ticket's orderId, and the draft holds a clone of the line, not the session's item.
    /// </summary>
    private OrderDraft CreateDraft(SessionContext session, TicketSummary ticket, PricedItem line, decimal rate)
    {

        OrderDraft draft = new OrderDraft(session.GetSession(), line.Id)
        {
            discountPercent = rate,
            taxRate = line.Weight,
        };

        decimal amount = line.BasePrice * (100 - rate) / 100;
        draft.AddPayment(DiscountType.SHOP_MANUAL_PROMOTION_TRADE, rate, amount, ticket.orderId);
        draft.SetReferenceId(ticket.orderId);
        draft.SetTermsId(ticket.orderId);

        draft.SetDiscount(line.BasePrice);

        PricedItem copy = LineItemHelper.CloneLine(line);
        copy.Weight = line.Weight;
        draft.items.Add(copy);
        return draft;
    }

    /// <summary>
    /// Returns either an empty list, meaning no ticket from index on qualifies, or exactly four
    /// items in the order ticket, lines, index, drafts, which ApplyRule unpacks by position.
    /// Tickets are fetched and sorted anew on every call, so resuming at index + 1 relies on that
    /// order staying the same between calls.
    /// </summary>
    private List<object> FindMatch(OrderContext context, SessionContext session, int index)
    {
        List<object> match = new List<object>();
        List<TicketSummary> tickets = GetTickets(context, session);
        if (tickets == null || tickets.Count <= 0)
        {
            return match;
        }
        SortTickets(context, tickets);
        for (; index < tickets.Count; index++)
        {
            TicketSummary ticket = tickets[index];
            // The ticket's area rules decide which session items count toward its threshold and
            // later receive its discount.
            List<AreaInfo> areas = OrderPipeline.GetInstance().GetCalculator().FindRules(ticket.ticketId, context.OrderBuilder.orderId);
            List<PricedItem> lines = ItemFilter.ApplyRules(session.GetItems(), areas);
            List<OrderDraft> discounted = new List<OrderDraft>();
            decimal threshold = 0;
            // With a pay amount set and no positive first coupon id, the coupon order's pay amount
            // is the threshold; ApplyRule tests the same condition when clamping.
            if (context.OrderBuilder.payAmount != null && context.OrderBuilder.GetFirstCouponId() <= 0)
            {
                //低消估算处理
                threshold = session.GetSession().GetCouponOrder().payAmount.Value;
            }
            else
            {
                threshold = LineItemHelper.GetTotalWithTax(lines);
                //顺序打折处理
                List<OrderDraft> orders = new List<OrderDraft>();//顺序类打折和会员打折处理
                orders.AddRange(session.GetSession().GetDrafts(DiscountType.TYPE_PROMOTION_ENTIRE_ORDER_DISCOUNT));
                if (ticket.isRefund)
                {
                    //会员类优惠包括会员打折等
                    orders.AddRange(session.GetSession().GetDrafts(DiscountType.PROMOTION_ENTIRE_ORDER_MEMBER_DISCOUNT));
                }
                if (orders.Count > 0)
                {
                    List<PricedItem> usedLines = ItemFilter.ApplyRules(BillingCalculator.FlattenAllocations(orders), areas);//已使用顺序打折的商品
                    // found is only a flag, reset per draft and set on the first allocated item
                    // whose Id equals the draft's GetCustomerId.
                    object found = null;
                    foreach (OrderDraft order in orders)
                    {
                        found = null;
                        foreach (PricedItem line in usedLines)
                        {
                            if (order.GetCustomerId() == line.Id)
                            {
                                found = 1;
                                break;
                            }
                        }
                        if (found != null)
                        {
                            discounted.Add(order);
                        }
                    }
                }
                if (discounted.Count > 0)
                {
                    //已经参与了其它类型优惠的金额更新为折后金额
                    threshold += BillingCalculator.SumFirstAmounts(discounted);
                }
            }
            // The first ticket in sorted order at or below its threshold wins: amount 100 against
            // lines of 80 plus matched drafts of 30 qualifies, since 100 ≤ 110.
            if (ticket.amount <= threshold)
            {
                match.Clear();
                match.Add(ticket);
                match.Add(lines);
                match.Add(index);
                match.Add(discounted);
                return match;
            }
        }
        return match;
    }

    /// <summary>
    /// Sorts the list in place by CompareByScope; with no quota keys the fetched order is kept.
    /// List.Sort is unstable, so equally ranked tickets may end in any order.
    /// </summary>
    private void SortTickets(OrderContext context, List<TicketSummary> tickets)
    {
        SortContext sort = new SortContext();
        sort.Rules = tickets;
        if (sort.Rules == null)
        {
            return;
        }

        sort.ScopeIds = context.OrderBuilder.orderInfo.GetQuotaKeys();
        if (sort.ScopeIds == null || sort.ScopeIds.Count <= 0)
        {
            return;
        }

        sort.Rules.Sort(sort.CompareByScope);
    }

    private List<TicketSummary> GetTickets(OrderContext context, SessionContext session)
    {
        long linkedId = 0, memberId = 0;
        if (context.OrderBuilder.customerInfo != null)
        {
            memberId = context.OrderBuilder.customerInfo.Id;
            linkedId = context.OrderBuilder.customerInfo.GetParentId();
        }
        List<TicketSummary> tickets = OrderPipeline.GetInstance().GetCalculator().FindCashBacks(context.OrderBuilder.createdAt, context.OrderBuilder.GetCouponIds(), memberId, context.OrderBuilder.orderId);
        if (tickets == null || tickets.Count <= 0)
        {
            return tickets;
        }
        // Walks backwards so RemoveAt does not shift entries still to be checked.
        for (int i = tickets.Count - 1; i >= 0; i--)
        {
            if (!IsLinked(tickets[i].orderId, linkedId, session))
            {
                tickets.RemoveAt(i);
            }
        }
        return tickets;
    }

    public override void ApplyRule(OrderContext context, SessionContext session)
    {

        int index = 0;
        while (true)
        {
            List<object> match = FindMatch(context, session, index);
            if (match == null || match.Count() == 0)
            {
                break;
            }
            TicketSummary ticket = (TicketSummary)match[0];
            List<PricedItem> lines = (List<PricedItem>)match[1];
            index = (int)match[2];
            List<OrderDraft> discounted = (List<OrderDraft>)match[3];
            session.SetActive(true);
            decimal lineTotal = LineItemHelper.GetTotalWithTax(lines);
            decimal discountedTotal = 0;
            decimal total = lineTotal;
            if (discounted.Count > 0)
            {
                discountedTotal = BillingCalculator.SumFirstAmounts(discounted);
                total += discountedTotal;
            }
            // A zero total ends the whole loop, not just this ticket, and keeps the divisions by
            // total from dividing by zero.
            if (total.CompareTo(0m) == 0)
            {
                break;
            }
            decimal remaining = total - ticket.discount;
            if (context.OrderBuilder.payAmount != null && context.OrderBuilder.GetFirstCouponId() <= 0)
            {
                // Here remaining may not drop below the pay amount: total 100, discount 30, pay
                // amount 80 gives remaining 80 and reduction 20.
                if (remaining.CompareTo(session.GetSession().GetCouponOrder().payAmount.Value) < 0)
                {
                    remaining = session.GetSession().GetCouponOrder().payAmount.Value;
                }
            }
            else
            {
                if (remaining < 0)
                {
                    remaining = 0;
                }
            }
            decimal reduction = total - remaining;
            decimal share, percent;
            decimal lineReduction = (reduction / total) * lineTotal;
            decimal discountedReduction = (reduction / total) * discountedTotal;
            if (lines.Count > 0)
            {
                // Each clone becomes one merged draft and then leaves the session items, so later
                // tickets no longer see these lines.
                List<PricedItem> clones = LineItemHelper.CloneLines(lines);
                decimal rate = BillingCalculator.CalculateMarginPercent(clones, lineTotal - lineReduction, session.GetSession().Rate);
                OrderDraft draft;
                foreach (PricedItem line in clones)
                {
                    draft = CreateDraft(session, ticket, line, rate);
                    session.GetSession().Entries.MergeEntry(draft);
                    LineItemHelper.RemoveLine(session.GetItems(), line);
                }
            }
            if (discounted != null && discounted.Count() > 0)
            {
                foreach (OrderDraft order in discounted)
                {
                    // A draft of 30 out of 50 with discountedReduction 5 and taxRate 1 gets share
                    // 3.
                    share = (order.CalculateTotal() / discountedTotal) * discountedReduction / order.taxRate.Value;
                    percent = BillingCalculator.CalculateMarginPercent(order.items, order.CalculateTotal() - (share * order.taxRate.Value), 100);
                    order.discountPercent = percent;
                    order.SetReferenceId(ticket.orderId);

                    order.AddPayment(DiscountType.SHOP_MANUAL_PROMOTION_TRADE, percent, share);
                    if (order.GetPaymentMethods().Contains(DiscountType.TYPE_PROMOTION_ENTIRE_ORDER_DISCOUNT))
                    {
                        order.GetPaymentMethods().Remove(DiscountType.TYPE_PROMOTION_ENTIRE_ORDER_DISCOUNT);
                    }
                }
            }
            // Records the ticket's storeId; the index++ that follows moves the search past the
            // ticket just used.
            session.GetSession().AppliedRuleIds.Add(ticket.storeId);
            index++;
        }
        session.GetSession().Recalculate();
    }

    private sealed partial class SortContext
    {
        public List<TicketSummary> Rules;
        public List<long> ScopeIds;

        /// <summary>
        /// Tickets whose rule stands later in the scope ids come first.
        /// </summary>
        public int CompareByScope(TicketSummary x, TicketSummary y)
        {
            // An id missing from ScopeIds counts as −1 and sorts after every present one: x
            // missing, y at 2 gives 3, placing x after y.
            return ScopeIds.IndexOf(y.orderId) - ScopeIds.IndexOf(x.orderId);
        }
    }
}
