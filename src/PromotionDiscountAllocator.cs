/*
 * Applies the rules returned by FindGiftRules to the order lines held in the session. ApplyRule
 * fetches candidate rules for the order's date, coupons, customer and id, and drops those that
 * IsLinked rejects. It then orders rules by the order's quota keys and lines by descending
 * quantity and line total, and tries each rule against one shared line list. A matching rule
 * yields marker units and discounted units; each is recorded as an OrderDraft, and its quantity is
 * subtracted from the shared line weights. Lines that reach zero are pruned, so later rules see
 * only what is left.
 */
using System;
using System.Linq;

/// <summary>
/// Declares no fields, so all state lives in the OrderContext and SessionContext passed to
/// ApplyRule.
/// </summary>
internal sealed class PromotionDiscountAllocator : RuleMatcherBase
{
    /// <summary>
    /// Orders the rules using the id list from order.OrderBuilder.orderInfo.GetQuotaKeys(). For the first list id that
    /// either rule contains among its item ids, the rule containing it comes first. If neither rule contains
    /// any of the ids, the pair compares as equal.
    /// </summary>
    private void SortRules(OrderContext order, System.Collections.Generic.List<LazyItemCatalog> rules)
    {
        // A null or empty rule list returns before the order is read.
        if (rules == null || rules.Count <= 0) return;

        // Example: with quota keys [7, 3], a rule whose items include 7 sorts before one whose
        // items include only 3, because index 0 already decides the pair.
        System.Collections.Generic.List<long> totals = order.OrderBuilder.orderInfo.GetQuotaKeys();
        if (order != null && totals.Count > 0)
        {
            // List.Sort is not stable, so rules that compare equal may end up in any relative
            // order.
            rules.Sort(
            (left, right) =>
            {
                bool decided = false;
                int index = 0;
                while (!decided && index < totals.Count)
                {
                    // When both rules contain the same id, a rule with null MinimumAmount sorts after the
                    // other rule. When it is set on both, or on neither, the rules are ordered
                    // ascending by Id.
                    if (left.ItemsById().Keys.Contains(totals[index]))
                    {
                        if (right.ItemsById().Keys.Contains(totals[index]))
                        {
                            if (left.MinimumAmount == null && right.MinimumAmount != null)
                            {
                                decided = true;
                                return 1;
                            }
                            else if (right.MinimumAmount == null && left.MinimumAmount != null)
                            {
                                decided = true;
                                return -1;
                            }
                            else if (left.Id >= 0x186A0L && right.Id >= 0x186A0L) decided = true;

                            return left.Id.CompareTo(right.Id);
                        }

                        decided = true;
                        return -1;
                    }

                    if (right.ItemsById().Keys.Contains(totals[index]))
                    {
                        decided = true;
                        return 1;
                    }

                    index++;
                }

                return 0;
            }
            );
        }
    }

    private void ApplyGifts(
    SessionContext session,
    System.Collections.Generic.List<PricedItem> allItems,
    LazyItemCatalog rule,
    System.Collections.Generic.List<PricedItem> giftItems
    )
    {
        // Each target gives an item id and a quantity, drawn from the order lines with that id
        // starting at the last one. Example: a target of 3 over matching lines weighing 2 and 2
        // takes 2 from the last line and 1 from the one before, leaving weights 1 and 0.
        foreach (PricedItem target in giftItems)
        {
            System.Collections.Generic.List<PricedItem> orderItems = LineItemHelper.FilterById(allItems, target.Id);
            decimal needDiscountQuantity = target.Weight;

            for (int ii = orderItems.Count() - 1; ii >= 0; ii--)
            {
                PricedItem orderItem = orderItems[ii];
                // Zero-weight lines are skipped before the remaining-need check, so they never
                // produce a record.
                if (orderItem.Weight != decimal.Zero)
                {
                    if (needDiscountQuantity <= decimal.Zero) break;
                    decimal discountQuantity = orderItem.Weight;
                    if (discountQuantity.CompareTo(needDiscountQuantity) > 0)
                        discountQuantity = needDiscountQuantity;
                    needDiscountQuantity -= discountQuantity;

                    // The draft records a zero percent and the consumed quantity in taxRate. It
                    // then gets an Amount-type payment of the line's unit BasePrice tagged with
                    // rule.Id, and the same BasePrice as its discount.
                    OrderDraft promoRecord = new OrderDraft(session.GetSession(), orderItem.Id);
                    promoRecord.discountPercent = decimal.Zero;
                    promoRecord.taxRate = discountQuantity;
                    decimal orderItemAmount = orderItem.BasePrice;
                    promoRecord.AddPayment(DiscountType.Amount, decimal.Zero,
                    orderItemAmount, rule.Id);
                    promoRecord.SetDiscount(orderItemAmount);
                    promoRecord.SetReferenceId(rule.Id);
                    promoRecord.SetTermsId(rule.Id);

                    // The clone carries only the consumed quantity, so the draft's items describe
                    // exactly these units, while the original line keeps the rest after the
                    // subtraction below.
                    PricedItem toMarkDiscountOrderItem = LineItemHelper.CloneLine(orderItem);
                    toMarkDiscountOrderItem.Weight = discountQuantity;
                    promoRecord.items.Add(toMarkDiscountOrderItem);

                    session.GetSession().Entries.MergeEntry(promoRecord);

                    // Reducing the shared line's Weight is what stops a later target or rule from
                    // using these units again.
                    orderItem.Weight = orderItem.Weight - discountQuantity;

                    // Add is called once for each consumed line, not once per rule.
                    session.GetSession().AppliedRuleIds.Add(rule.ParentId);
                }
            }
        }
    }

    private bool MatchRule(
    LazyItemCatalog rule,
    System.Collections.Generic.List<PricedItem> markerAllOrderItems,
    System.Collections.Generic.List<PricedItem> markerDiscountOrderItems,
    System.Collections.Generic.List<PricedItem> orderDiscountOrderItems
    )
    {
        // A set MaximumAmount selects the unit-count mode. Rules without it must instead meet
        // every required item quantity.
        if (rule.MaximumAmount.HasValue)
            return this.MatchByAmount(rule, markerAllOrderItems, markerDiscountOrderItems, orderDiscountOrderItems);

        return this.MatchByItems(rule, markerAllOrderItems, markerDiscountOrderItems, orderDiscountOrderItems);
    }

    private void MarkFullPrice(
    SessionContext session,
    System.Collections.Generic.List<PricedItem> allItems,
    LazyItemCatalog rule,
    System.Collections.Generic.List<PricedItem> markerItems
    )
    {
        // Used as the draft's discountPercent for every marker record.
        int defaultPriceDiscount = 100;

        foreach (PricedItem target in markerItems)
        {
            System.Collections.Generic.List<PricedItem> orderItems = LineItemHelper.FilterById(allItems, target.Id);
            decimal needMarkDiscountQuantity = target.Weight;

            // This is the same walk as in ApplyGifts: matching lines from last to first, skipping
            // zero weights, until the target quantity is covered.
            for (int ii = orderItems.Count() - 1; ii >= 0; ii--)
            {
                PricedItem orderItem = orderItems[ii];
                if (orderItem.Weight != decimal.Zero)
                {
                    if (needMarkDiscountQuantity <= decimal.Zero) break;

                    decimal markDiscountQuantity = orderItem.Weight;
                    if (markDiscountQuantity > needMarkDiscountQuantity)
                        markDiscountQuantity = needMarkDiscountQuantity;

                    needMarkDiscountQuantity -= markDiscountQuantity;

                    OrderDraft promoRecord = new OrderDraft(session.GetSession(), orderItem.Id);
                    promoRecord.discountPercent = defaultPriceDiscount;
                    promoRecord.taxRate = markDiscountQuantity;
                    // Unlike ApplyGifts, the payment is Percent type with 100 and a zero amount,
                    // and the discount is the line's BasePrice.
                    promoRecord.AddPayment(DiscountType.Percent, 100M, decimal.Zero, rule.Id);
                    promoRecord.SetDiscount(orderItem.BasePrice);
                    promoRecord.SetReferenceId(rule.Id);
                    promoRecord.SetTermsId(rule.Id);

                    PricedItem toMarkDiscountOrderItem = LineItemHelper.CloneLine(orderItem);
                    toMarkDiscountOrderItem.Weight = markDiscountQuantity;
                    promoRecord.items.Add(toMarkDiscountOrderItem);

                    // For an active rule only the cloned line is recorded in the order's productItems. Otherwise
                    // the whole record is merged into the context entries.
                    if (rule.IsActive)
                    {
                        session.GetSession().GetCouponOrder().productItems.Add(toMarkDiscountOrderItem);
                    }
                    else
                    {
                        session.GetSession().Entries.MergeEntry(promoRecord);
                    }

                    // The subtraction runs in both branches, so these units are no longer
                    // available to ApplyGifts or to later rules.
                    orderItem.Weight -= markDiscountQuantity;
                }
            }
        }
    }

    private bool MatchByItems(
    LazyItemCatalog rule,
    System.Collections.Generic.List<PricedItem> markerAllOrderItems,
    System.Collections.Generic.List<PricedItem> markerDiscountOrderItems,
    System.Collections.Generic.List<PricedItem> orderDiscountOrderItems
    )
    {
        // Every required item must be present, with at least its Weight summed across all order
        // lines of that id. The first shortfall returns false before either output list is
        // touched. Example: a requirement of 2 for id 5 is met by two id-5 lines of 1 each.
        foreach (PricedItem required in rule.ItemsById().Values)
        {
            System.Collections.Generic.List<PricedItem> matches = LineItemHelper.FilterById(markerAllOrderItems, required.Id);
            if (matches.Count() == 0) return false;
            if (LineItemHelper.SumQuantities(matches) < required.Weight) return false;
        }

        // On success the outputs come from the rule's own FirstItems and SecondItems, not from the
        // order lines, so their quantities are the rule's.
        markerDiscountOrderItems.AddRange(rule.FirstItems());
        orderDiscountOrderItems.AddRange(rule.SecondItems());

        return true;
    }

    private bool MatchByAmount(
    LazyItemCatalog rule,
    System.Collections.Generic.List<PricedItem> markerAllOrderItems,
    System.Collections.Generic.List<PricedItem> markerDiscountOrderItems,
    System.Collections.Generic.List<PricedItem> orderDiscountOrderItems
    )
    {
        // Both amounts act as unit counts here. MaximumAmount units go into
        // orderDiscountOrderItems, and MinimumAmount minus MaximumAmount further units go into
        // markerDiscountOrderItems.
        decimal discountAmount = rule.MaximumAmount.Value;
        // A rule without MinimumAmount keeps no units at full price.
        decimal? remainingAmount = rule.MinimumAmount.GetValueOrDefault() - rule.MaximumAmount;
        // Example: MinimumAmount 3 and MaximumAmount 1 give 2, while MinimumAmount 1 and
        // MaximumAmount 2 give -1, which is clamped to 0.
        if (remainingAmount.Value < decimal.Zero)
            remainingAmount = decimal.Zero;
        decimal needSearchMatchAmount = discountAmount;

        int ii;
        // First pass, in the sorted line order: each FirstItems id not yet taken draws from all
        // lines of that id until MaximumAmount units are collected. The orderDiscountOrderItems
        // check keeps a second line of the same id from being processed again.
        for (ii = 0; ii < markerAllOrderItems.Count(); ii++)
        {
            PricedItem item = markerAllOrderItems[ii];
            if (LineItemHelper.FilterById(rule.FirstItems(), item.Id).Count > 0 && LineItemHelper.FilterById(orderDiscountOrderItems, item.Id).Count <= 0)
            {
                foreach (
                PricedItem line in LineItemHelper.FilterById(markerAllOrderItems, item.Id)
                )
                {
                    decimal needDiscountQuantity = Math.Min(line.Weight,
                    needSearchMatchAmount);
                    needSearchMatchAmount = needSearchMatchAmount -
                    needDiscountQuantity;
                    PricedItem discountItem = LineItemHelper.CloneLine(line);
                    discountItem.Weight = needDiscountQuantity;
                    orderDiscountOrderItems.Add(discountItem);

                    if (needSearchMatchAmount == decimal.Zero)
                        break;
                }

                if (needSearchMatchAmount == decimal.Zero)
                    break;
            }
        }

        // When too few units qualify, partial entries stay in the caller's lists; ApplyRule
        // creates fresh lists for each attempt and drops them on false.
        if (needSearchMatchAmount > decimal.Zero)
            return false;

        // Second pass, from the last line back: for each eligible id, the units taken in the first
        // pass are set aside line by line. Any leftover on a line, capped by remainingAmount,
        // becomes a marker clone.
        for (ii = markerAllOrderItems.Count() - 1; ii >= 0; ii--)
        {
            PricedItem item = markerAllOrderItems[ii];
            if (LineItemHelper.FilterById(rule.FirstItems(), item.Id).Count > 0 && LineItemHelper.FilterById(markerDiscountOrderItems, item.Id).Count <= 0)
            {
                System.Collections.Generic.List<PricedItem> sameItems = LineItemHelper.FilterById(markerAllOrderItems, item.Id);
                decimal needSearchMarkerMatchAmounts = LineItemHelper.SumQuantities(
                LineItemHelper.FilterById(orderDiscountOrderItems, item.Id)
                );
                // Worked example: one id-9 line of weight 3 in FirstItems, with MaximumAmount 1
                // and MinimumAmount 3. The first pass takes 1 unit, and here 1 is set aside. Since
                // 3 != 1, min(2, 2) = 2 units become a marker, remainingAmount reaches 0, and the
                // match succeeds.
                foreach (PricedItem line in sameItems)
                {
                    decimal matchQuantity = Math.Min(line.Weight, needSearchMarkerMatchAmounts);
                    if (needSearchMarkerMatchAmounts > decimal.Zero)
                        needSearchMarkerMatchAmounts -= matchQuantity;

                    // A line whose whole weight went to the first pass adds nothing here.
                    if (line.Weight != matchQuantity)
                    {
                        matchQuantity = Math.Min(line.Weight - matchQuantity, remainingAmount.Value);
                        remainingAmount -= matchQuantity;
                        PricedItem orderMarkerDiscountOrderItem = LineItemHelper.CloneLine(line);
                        orderMarkerDiscountOrderItem.Weight = matchQuantity;
                        markerDiscountOrderItems.Add(orderMarkerDiscountOrderItem);

                        if (remainingAmount == decimal.Zero)
                            break;
                    }
                }

                if (remainingAmount == decimal.Zero)
                    break;
            }
        }

        // Fails when too few undiscounted FirstItems units remain to cover MinimumAmount minus
        // MaximumAmount.
        if (remainingAmount > decimal.Zero)
            return false;

        return true;
    }

    private System.Collections.Generic.List<LazyItemCatalog> GetRules(
    OrderContext order,
    SessionContext session
    )
    {
        // Without a customer both ids stay 0 and are passed on as such.
        long customerId = 0;
        long parentId = 0;
        CustomerInfo customer = order.OrderBuilder.customerInfo;
        if (customer != null)
        {
            customerId = order.OrderBuilder.customerInfo.Id;
            parentId = order.OrderBuilder.customerInfo.GetParentId();
        }

        System.Collections.Generic.List<LazyItemCatalog> list = OrderPipeline.GetInstance().GetCalculator().FindGiftRules(order.OrderBuilder.createdAt, order.OrderBuilder.GetCouponIds(), customerId, order.OrderBuilder.orderId);
        if (list == null || list.Count <= 0) return list;
        // Walks backwards so RemoveAt does not shift the entries still to be checked.
        for (int i = list.Count() - 1; i >= 0; i--)
        {
            // IsLinked receives the rule id, the customer's parent id and the session, and rules
            // it rejects are dropped before sorting.
            if (!this.IsLinked(list[i].Id, parentId, session)) list.RemoveAt(i);
        }

        return list;
    }

    private void SortItems(System.Collections.Generic.List<PricedItem> items)
    {
        items.Sort(
        (left, right) =>
        {
            // Negated comparisons give descending order: larger quantity first, then larger line
            // total. Example: weights 2 and 5 put the 5 first, and equal weights fall back to
            // GetLineTotal with both extra arguments set to 100.
            int result = -left.Weight.CompareTo(right.Weight);
            if (result != 0) return result;
            return -LineItemHelper.GetLineTotal(left, 100M, 100M).CompareTo(LineItemHelper.GetLineTotal(right, 100M, 100M));
        }
        );
    }

    public override void ApplyRule(
    OrderContext order,
    SessionContext session
    )
    {
        var rules = this.GetRules(order, session);

        // This list is sorted, matched and shrunk in place, and MarkFullPrice and ApplyGifts
        // reduce the weights on its lines.
        var markerAllOrderItems = session.GetItems();

        this.SortRules(order, rules);

        // order all order items.
        this.SortItems(markerAllOrderItems);

        int ii;
        // ii advances only when a rule fails to match or has MinimumAmount set. A matching rule
        // without MinimumAmount is tried again on the reduced quantities.
        for (ii = 0; ii <= rules.Count() - 1;)
        {
            LazyItemCatalog rule = rules[ii];
            System.Collections.Generic.List<PricedItem> markerItems = new System.Collections.Generic.List<PricedItem>();
            System.Collections.Generic.List<PricedItem> discountItems = new System.Collections.Generic.List<PricedItem>();
            if (this.MatchRule(rule, markerAllOrderItems, markerItems, discountItems))
            {
                if (rule.MinimumAmount.HasValue)
                    ii++;

                // Marker lines are processed before discounted lines, and both draw from the same
                // shared weights in that order.
                this.MarkFullPrice(session, markerAllOrderItems, rule, markerItems);
                this.ApplyGifts(session, markerAllOrderItems, rule, discountItems);

                // Pruning zero-weight lines is what lets the empty-list check below end the loop,
                // since reducing weights alone never changes the count.
                for (int from = markerAllOrderItems.Count() - 1; from >= 0; from--)
                {
                    PricedItem item = markerAllOrderItems[from];
                    if (item.Weight == decimal.Zero)
                        markerAllOrderItems.RemoveAt(from);
                }

                if (markerAllOrderItems.Count <= 0)
                    break;
            }
            else
            {
                ii++;
            }
        }
    }

    internal static int GetItemSortKey(PricedItem item)
    {
        // Scales the line total by 1000 and truncates toward zero with decimal.ToInt32, which
        // throws OverflowException outside the int range. Example: 12.3456 becomes 12345.
        return decimal.ToInt32(LineItemHelper.GetLineTotal(item, new decimal(100),
        new decimal(100)) * new decimal(1000));
    }
}
