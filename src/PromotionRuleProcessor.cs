/*
 * Applies pairing promotion rules to a session's items. Rules come from the order pipeline's
 * calculator, are filtered by IsLinked and ordered by the order's quota keys, and items are sorted
 * by line value. Each qualifying pair adds one unit to a per-product discounted draft and creates
 * a separate free-item draft, and both units are taken off the item list. A first pass pairs only
 * lines of the same product and sets mixed pairs aside. A second pass, run after those lines
 * return, pairs any matching lines. The discounted draft's taxRate doubles as a match counter, and
 * each rule's optional limit is checked against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// 处理买一送一
/// </summary>
internal sealed class PromotionRuleProcessor : RuleMatcherBase
{

    /// <summary>
    /// 从items中查找采购到的商品
    /// </summary>
    /// <param name="items"></param>
    /// <param name="rule"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    int FindPairedIndex(List<PricedItem> items, StockQuery rule, int index)
    {
        // Searches backwards from index, including index itself, for a line with the same product
        // Id; TryApplyRule uses the returned position as the paired line.
        for (int i = index; i >= 0; i--)
        {
            if (items[index].Id.Equals(items[i].Id))
            {
                return i;
            }
        }

        //买一送一的商品
        for (; index >= 0; index--)
        {
            foreach (RecordStamp condition in rule.Items)
            {
                if (condition.Identifier.Equals(items[index].Id))
                {
                    return index;//最后采购到的商品
                }
            }
        }

        return -1;
    }

    void SortRules(OrderContext context, List<StockQuery> rules)
    {
        if (rules == null)
        {
            return;
        }
        // Quota keys define the rule order; without any, rules keep the order GetRules returned.
        List<long> ids = context.OrderBuilder.orderInfo.GetQuotaKeys();
        if(ids == null || ids.Count == 0)
        {
            return;
        }
        // Rules are ordered by descending position of their ProductId in ids, and a ProductId
        // missing from ids gets -1 and sorts last. Example: ids [7, 9] puts the rule for 9 first,
        // then 7, then any other.
        rules.Sort(delegate(StockQuery a, StockQuery b)
        {//降序 
            int xx = (ids.IndexOf(a.ProductId) - ids.IndexOf(b.ProductId));
            if (xx == 0)
            {
                return 0;
            }
            if (xx < 0)
            {//a比较小
                return 1;
            }
            return -1;//a比较大
        });
    }

    /// <summary>
    /// 添加打折的商品
    /// </summary>
    void AddDiscountedItem(PricedItem item, long ruleId, decimal percent, SessionContext session)
    {
        long productId = item.Id;
        decimal price = item.BasePrice;
        OrderDraft draft = null;
        // One discounted draft per product id is kept in SecondItemDrafts, so repeated matches for the same
        // product add to one draft instead of creating new ones.
        if (session.GetSession().SecondItemDrafts.ContainsKey(productId))
        {
            draft = session.GetSession().SecondItemDrafts[productId];
        }

        // A new draft starts its taxRate at zero; the increment below then makes it count the
        // units added under it.
        if (draft == null)
        {
            draft = new OrderDraft(session.GetSession(), productId);
            // On reuse, a draft keeps the percent and rule id from its creation, even if a later
            // rule passes different ones.
            draft.discountPercent = percent;
            draft.taxRate = decimal.Zero;
            // Example: BasePrice 20 and percent 50 give 20 * 50 / 100 = 10 as the payment amount.
            decimal discountedPrice = price * ((decimal)100 - percent) / (decimal)100;
            draft.AddPayment(DiscountType.SecondItem, percent, discountedPrice, ruleId);
            draft.SetReferenceId(ruleId);
            draft.SetTermsId(ruleId);
            draft.SetDiscount(price);
            session.GetSession().SecondItemDrafts.Add(productId, draft);
            session.GetSession().Entries.MergeEntry(draft);
        }

        // Counts one more matched unit on this draft; IsLimitReached sums these counts against the
        // rule's MinPrice.
        draft.taxRate = draft.taxRate + decimal.One;

        // Units of the same line are merged: a matching line gains one in Weight, otherwise a
        // one-unit clone is added.
        PricedItem line = LineItemHelper.FindMatchingLine(draft.items, item);
        if (line == null)
        {
            PricedItem copy = LineItemHelper.CloneLine(item);
            copy.Weight = decimal.One;
            draft.items.Add(copy);
            return;
        }
        line.Weight = line.Weight + decimal.One;
    }

    /// <summary>
    /// 添加赠送的商品
    /// </summary>
    void AddFreeItem(PricedItem item, SessionContext session, StockQuery rule)
    {
        int percent = 100;
        PricedItem line = LineItemHelper.CloneLine(item);
        line.Weight = decimal.One;
        // Unlike discounted drafts, each free unit gets its own new draft, which is not stored in
        // SecondItemDrafts.
        OrderDraft draft = new OrderDraft(session.GetSession(), item.Id);
        draft.taxRate = decimal.One;
        draft.discountPercent = (decimal)percent;
        draft.SetDiscount(item.BasePrice);
        draft.items.Add(line);
        // The free unit's payment is 100 percent with a zero amount, tied to the rule's ProductId.
        draft.AddPayment(DiscountType.Normal, (decimal)100, decimal.Zero, rule.ProductId);
        draft.SetTermsId(rule.ProductId);
        session.GetSession().Entries.MergeEntry(draft);
    }

    /// <summary>
    /// 是否已达到活动的限制数量
    /// </summary>
    bool IsLimitReached(SessionContext session, StockQuery rule)
    {
        // A rule without MinPrice has no limit.
        if (!rule.MinPrice.HasValue)
        {
            return false;
        }
        long ruleId = rule.ProductId;
        List<OrderDraft> drafts = BillingCalculator.FilterById(session.GetSession().GetOrderDrafts(), ruleId);
        decimal count = decimal.Zero;
        // Only drafts carrying a SecondItem payment count. Example: with MinPrice 3 and draft
        // counts 2 and 1, the limit is reached at the second draft.
        foreach (OrderDraft draft in drafts)
        {
            if (draft.GetPaymentMethods().Contains(DiscountType.SecondItem))
            {
                count += draft.taxRate.Value;
                if (count.CompareTo(rule.MinPrice) >= 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 能否赠送的判断，赠送后返回true
    /// </summary>
    bool TryApplyRule(List<PricedItem> items, StockQuery rule, SessionContext session, List<PricedItem> repeated)
    {
        // Walks from the end of the list, which after SortItems holds the lowest sort keys. It
        // returns after the first pairing or deferral, so the caller rescans the changed list.
        for (int i = items.Count() - 1; i >= 0; i--)
        {
            foreach (RecordStamp condition in rule.Items)
            {
                // The limit is checked before every candidate, so once it is reached no further
                // pairs are made for this rule.
                if (IsLimitReached(session, rule) || !condition.Identifier.Equals(items[i].Id))
                {
                    continue;
                }

                // Two or more units on one line pair with themselves, since pair equals i here.
                // The two RemoveOne calls take two units from that line, so a Weight of 2 leaves
                // it removed.
                if (items[i].Weight.CompareTo((decimal)2) >= 0)
                {
                    AddDiscountedItem(items[i], rule.ProductId, rule.MaxPrice, session);
                    int pair = FindPairedIndex(items, rule, i);
                    AddFreeItem(items[pair], session, rule);
                    RemoveOne(items, i);
                    RemoveOne(items, pair);
                    // The rule's WarehouseId is recorded as applied.
                    session.GetSession().AppliedRuleIds.Add(rule.WarehouseId);
                    return true;
                }

                // Otherwise an earlier line, with a higher or equal sort key, that also matches
                // the rule is looked for.
                for (int k = i - 1; k >= 0; k--)
                {
                    foreach (RecordStamp other in rule.Items)
                    {
                        if (!other.Identifier.Equals(items[k].Id))
                        {
                            continue;
                        }
                        int pair = FindPairedIndex(items, rule, k);
                        // With repeated null, in the second pass, any two matching lines pair; in
                        // the first pass, only a line of the same product pairs.
                        if (repeated == null || items[pair].Id.Equals(items[i].Id))
                        {
                            AddDiscountedItem(items[i], rule.ProductId, rule.MaxPrice, session);
                            AddFreeItem(items[pair], session, rule);
                            session.GetSession().AppliedRuleIds.Add(rule.WarehouseId);
                            // Removing at i first keeps pair valid, since pair is at or below k
                            // and k is below i, and removal at i shifts only later entries.
                            RemoveOne(items, i);
                            RemoveOne(items, pair);
                        }
                        else
                        {
                            // The whole line, whatever its Weight, is set aside for the second
                            // pass, and true is returned so the caller keeps scanning.
                            repeated.Add(items[i]);
                            items.RemoveAt(i);
                        }
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public override void ApplyRule(OrderContext info, SessionContext model)
    {
        //获取buyTwo
        List<StockQuery> buyTwo = GetRules(info, model);
        SortRules(info, buyTwo);
        
        List<PricedItem> items = model.GetItems();

        //采购到的商品排序
        SortItems(items);
        //加完减完的重复商品
        List<PricedItem> repate = new List<PricedItem>();

        if (buyTwo != null)
        {
            foreach (var buyTwoItem in buyTwo)
            {
                
                // No pair is possible with an empty list or a single line under two units, so the
                // remaining rules are skipped too.
                if (items.Count() <= 0)
                {
                    break;
                }


                if (items.Count() == 1 && items[0].Weight.CompareTo((decimal)2) < 0)
                {
                    break;
                }

                //能否赠送的判断
                while (items.Count() > 0)
                {
                    // Each successful call removes units or moves a line aside, so the loop ends
                    // when the rule finds nothing or the list empties.
                    if (!TryApplyRule(items, buyTwoItem, model, repate))
                    {
                        break;
                    }
                }
            }


        }
        //把加完减完的重复商品添加到最终列表中
        items.AddRange(repate);

        //采购到的商品排序
        SortItems(items);

        if (buyTwo == null)
        {
            return;
        }

        //可能只有一个商品了

        foreach (var buyTwoItem in buyTwo)
        {
            if (items.Count <= 0)
            {
                return;
            }
            if (items.Count() == 1 && items[0].Weight.CompareTo((decimal)2) < 0)
            {
                return;
            }

            while (items.Count() > 0)
            {
                // Second pass: with repeated null, lines of different products can now pair.
                if (!TryApplyRule(items, buyTwoItem, model, null))
                {
                    break;
                }
            }
        }
    }


    /// <summary>
    /// 从采购清单删减
    /// </summary>
    /// <param name="items"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    void RemoveOne(List<PricedItem> items, int index)
    {
        // Takes one unit; a line reaching exactly zero is dropped, which shifts later indexes down
        // by one.
        items[index].Weight--;
        if (items[index].Weight.CompareTo(0.0m) == 0L)
        {
            items.RemoveAt(index);
        }
    }

    /// <summary>
    /// 获取买一送一
    /// </summary>
    /// <returns>买一送一活动</returns>
    /// <param name="context">订单信息</param>
    /// <param name="session">会话</param>
    List<StockQuery> GetRules(OrderContext context, SessionContext session)
    {

        long linkId = 0L;
        long memberId = 0L;

        // Without a customer, the member and link ids stay 0 for the lookup and for the IsLinked
        // filter.
        if (context.OrderBuilder.customerInfo != null)
        {
            memberId = context.OrderBuilder.customerInfo.Id;
            linkId = context.OrderBuilder.customerInfo.GetParentId();
        }

        var rules = OrderPipeline.GetInstance().GetCalculator().FindSecondItemRules(context.OrderBuilder.createdAt, GetCandidateIds(session), context.OrderBuilder.GetCouponIds(), memberId, context.OrderBuilder.orderId);

        // A null or empty result is returned unchanged; ApplyRule then skips both passes.
        if (rules == null || rules.Count() <= 0)
        {
            return rules;
        }

        // Iterates backwards so RemoveAt does not skip the element after each removal.
        for (int ex = rules.Count() - 1; ex >= 0;ex-- )
        {
            if(!IsLinked(rules[ex].ProductId, linkId, session))
            {
                rules.RemoveAt(ex);
            }
        }

        return rules;
    }

    /// <summary>
    /// 采购到的商品排序
    /// </summary>
    /// <param name="items"></param>
    void SortItems(List<PricedItem> items)
    {
        items.Sort(
            //descending desc, ascending asc
            delegate(PricedItem a, PricedItem b)
            {
                // b is compared with a, so higher keys come first.
                return ComputeSortKey(b).CompareTo(ComputeSortKey(a));
            }
        );
    }


    /// <summary>
    /// 计算排序用的键值
    /// </summary>
    /// <param name="item"></param>
    internal static int ComputeSortKey(PricedItem item)
    {
        // The line total times 1000 is truncated to int. Example: 12.3456 gives 12345.
        // decimal.ToInt32 throws OverflowException if the product leaves the int range.
        return decimal.ToInt32(LineItemHelper.GetLineTotal(item, (decimal)100, 100.0m) * 1000);
    }

}
