/*
 * Applies bundle promotion rules to the current cart items and turns matched quantities into
 * discounted order drafts. ApplyRule loads the rules that are valid for the order and linked to
 * the customer's parent organisation, orders them by the order's quota keys and sorts each rule's
 * product groups by cart line order. It then runs two passes: first each rule is applied inside
 * cart bundles, then leftover items are matched without a bundle. GetFitRule checks a rule through
 * the recursive ruleCheck methods and prices it with CalDiscount and OrderedList. It also removes
 * the quantities it uses from the item list, which the loops watch.
 */
using System;
using System.Collections.Generic;
using System.Text;
using App.Customers;

sealed partial class PromotionEngine : RuleMatcherBase {
    /// <summary>
    /// Returns null when the order has no customer. Otherwise it returns the first cached record
    /// whose SortOrder equals the rule's startTicks and whose count is above zero, and that record
    /// selects the customer branch in GetFitRule.
    /// </summary>
    private SalesRecord OrderedList(HandoverSummaryData rule, SessionContext ctx) {
        CouponOrderBuilder order = ctx.GetSession().GetCouponOrder();
        if (order.customerInfo == null) {
            return null;
        }
        string KEY = StringTable.Get(-922858918);
        SalesRecord product;
        Dictionary<SalesRecord, int> dic;
        if (!ctx.GetSession().CacheData.ContainsKey(KEY))
        {
            dic = new Dictionary<SalesRecord, int>();
            // The dictionary goes into CacheData before the lookup runs. If Find returns nothing,
            // the empty dictionary stays cached, and every later call in the session finds no
            // match instead of running the query again.
            ctx.GetSession().CacheData.Add(KEY, dic);

            List<SalesRecord> p_list = OrderPipeline.GetInstance().GetCalculator().Find(order.customerInfo.Id, order.couponIds, order.orderId);
            if (p_list != null && p_list.Count > 0)
            {

                foreach (SalesRecord p in p_list)
                {
                    // Only records with a positive SortOrder are cached, so a rule whose
                    // startTicks is zero or below never finds a record.
                    if (p.SortOrder > 0)
                    {
                        dic.Add(p, p.ItemCount);
                    }
                }
            }
            else
            {
                return null;
            }
        }

        product = null;
        dic = (Dictionary<SalesRecord, int>)ctx.GetSession().CacheData.GetValue(KEY);
        foreach (SalesRecord id in dic.Keys)
        {
            if (id.SortOrder == rule.startTicks && dic[id] > 0)
            {
                product = id;
                break;
            }
        }
        return product;
    }

    /// <summary>
    /// productAmount is the cart base price of each matched product times its required amount, and
    /// each minimumAmount present is added to the incoming discount. With no record, the result is
    /// that discount as a percentage of productAmount: 20 over 200 gives 10. With a record, it is
    /// Price divided by Status as a percentage of productAmount: Price 10, Status 50 and
    /// productAmount 200 give 50 / 200 × 100 = 25, and 10 / 25 = 0.4.
    /// </summary>
    private decimal CalDiscount(decimal discount, List<RangeFilter> sdList, SalesRecord rule, SessionContext ctx) {
        discount += (decimal)0;
        decimal productAmount = 0;
        foreach (RangeFilter sd in sdList) {
            productAmount += LineItemHelper.FindLine(ctx.GetSession().GetCouponOrder().chargeInfo.Items, sd.startId).BasePrice * sd.amount;
            if (sd.minimumAmount != null)
                discount += sd.minimumAmount.Value;
        }

        // Returning 0 here keeps both divisions below from dividing by zero.
        if (productAmount == 0) {
            return 0;
        }
        if (rule == null) {
            return (discount / productAmount) * 100;
        } else {
            return rule.Price / ((decimal)rule.Status / productAmount * 100);
        }
    }

    /// <summary>
    /// With no bundle or an empty one, the group's list is returned as is. Otherwise only products
    /// whose id appears among the bundle items are kept, in the group's own order.
    /// </summary>
    private List<RangeFilter> _FilterWithWithoutSetting(List<RangeFilter> plist, ProductBundle querySetting) {
        if (null == querySetting || querySetting.Items.Count == 0) {
            return plist;
        }

        List<RangeFilter> nplist = new List<RangeFilter>();

        foreach (RangeFilter p in plist) {
            foreach (PricedItem wp in querySetting.Items) {
                if (wp.Id == p.startId) {
                    nplist.Add(p);
                    break;
                }
            }
        }

        return nplist;
    }

    /// <summary>
    /// Checks the rule's groups from ruleNum onward, one group per recursion step. A version of
    /// zero selects the mode where every listed product must be present; any other value selects
    /// the mode that collects a fixed number of entries.
    /// </summary>
    private bool ruleCheck(List<PricedItem> rdrs, List<ExportBundle> rules, ProductBundle qsp, int ruleNum, List<RangeFilter> calPrd)
    {
        if (rules[ruleNum].version == 0)
        {
            return ruleCheckChoseType(rdrs, rules, qsp, ruleNum, calPrd);
        }
        return ruleCheckChoseNum(rdrs, rules, qsp, ruleNum, calPrd);
    }
    private bool ruleCheckChoseType(List<PricedItem> rdrs, List<ExportBundle> rules, ProductBundle qsp, int ruleNum, List<RangeFilter> calPrd){
        bool pass = true;
        ExportBundle rule = rules[ruleNum];
        List<RangeFilter> ccPrd = new List<RangeFilter>();
        List<RangeFilter> plList = _FilterWithWithoutSetting(rule.PrintItems, qsp);
        // A group none of whose products is left takes nothing, so it does not match.
        if (plList.Count == 0) {
            return false;
        }

        // Each product needs a cart quantity at least equal to its amount, and products are added
        // to calPrd only after all of them pass. Quantities are read in full each time, not
        // reduced by what earlier groups took.
        foreach (RangeFilter p in plList) {
            if (LineItemHelper.SumQuantities(LineItemHelper.FilterById(rdrs, p.startId)).CompareTo(p.amount) < 0) {
                pass = false;
                break;
            }
            ccPrd.Add(p);
        }
        if (!pass) {
            return false;
        }

        calPrd.AddRange(ccPrd);
        ++ruleNum;
        return rules.Count == ruleNum || ruleCheck(rdrs, rules, qsp, ruleNum, calPrd);
    }
    /// <summary>
    /// Adds one entry per whole amount the cart quantity covers, across the group's products in
    /// order, until exactly version entries are collected. For version 3, product A with amount 2
    /// and quantity 5 is taken twice (1 is left), and product B with amount 1 is taken once, giving
    /// A, A, B. Entries added before a failure stay in calPrd, but GetFitRule drops the list when
    /// the check fails.
    /// </summary>
    private bool ruleCheckChoseNum(List<PricedItem> rdrs, List<ExportBundle> rules, ProductBundle qsp, int ruleNum, List<RangeFilter> calPrd) {
        int prdLenth=0;
        ExportBundle rule = rules[ruleNum];

        List<RangeFilter> plList = _FilterWithWithoutSetting(rule.PrintItems, qsp);
        foreach (RangeFilter p in plList)
        {
            decimal positive_stock = LineItemHelper.SumQuantities(LineItemHelper.FilterById(rdrs, p.startId));
            decimal nuti = p.amount;
           while (positive_stock.CompareTo(nuti) >= 0) {//库存充足
                ++prdLenth;
                calPrd.Add(p);
                positive_stock -= nuti;

                if (prdLenth == rule.version)
                {
                    break;
                }
            }

            if (prdLenth == rule.version) {
                break;
            }
        }
        if (prdLenth != rule.version) {
            return false;
        }

        int nextRuleIndex = ruleNum + 1;
        if (rules.Count == nextRuleIndex || ruleCheck(rdrs, rules, qsp, nextRuleIndex, calPrd)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes every session cache entry whose key starts with the string-table prefix; ApplyRule
    /// calls this as its last step.
    /// </summary>
    private void ClearUserData(SessionContext ctx) {
        foreach (string key in ctx.GetSession().CacheData.GetKeys()) {
            if (key.StartsWith(StringTable.Get(-922858985))) {
                ctx.GetSession().CacheData.Remove(key);
            }
        }
    }

    private void sortProductListByProdId(List<PricedItem> sdList, List<RangeFilter> plist)
    {
        ItemSortContext context = new ItemSortContext();
        context.Items = sdList;
        if (plist == null)
        {
            return;
        }

        if (context.Items.Count <= 0)
        {
            return;
        }

        // Sorts in place by the position of each product's cart line. With cart line ids 7 then 3,
        // filters for 3, 9 and 7 get indices 1, -1 and 0, so they end up as 9, 7, 3.
        plist.Sort(new Comparison<RangeFilter>(context.CompareItems));
    }
    //取得最优的优惠规则集合
    private void getOptimalPromo(OrderContext curSaleTickTemp, List<HandoverSummaryData> rules)
    {
        RuleSortContext context = new RuleSortContext();
        context.Rules = rules;
        if (context.Rules == null) {
            return;
        }
        context.RuleIds = curSaleTickTemp.OrderBuilder.orderInfo.GetQuotaKeys();
        if (context.RuleIds == null
        || context.RuleIds.Count <= 0) {
            return;
        }
        // Rules later in the key list go first and rules absent from it go last: keys 5 then 8
        // order the rules as 8, 5, then any others.
        context.Rules.Sort(new Comparison<HandoverSummaryData>(context.CompareRules));
    }

    //查询当前组织架构下可用的优惠规则
    private List<HandoverSummaryData> GetPromotionRules(OrderContext curSaleTickTemp, SessionContext ctx) {
        long orgId = 0;
        long companyId = 0;
        if (curSaleTickTemp.OrderBuilder.customerInfo != null)
        {
            companyId = curSaleTickTemp.OrderBuilder.customerInfo.Id;
            orgId = curSaleTickTemp.OrderBuilder.customerInfo.GetParentId();
        }

        List<HandoverSummaryData> plist = OrderPipeline.GetInstance().GetCalculator().Find(curSaleTickTemp.OrderBuilder.createdAt, GetCandidateIds(ctx), curSaleTickTemp.OrderBuilder.GetCouponIds(),
            companyId, curSaleTickTemp.OrderBuilder.orderId);

        if (plist == null)
        {
            return plist;
        }
        // Iterates backwards so RemoveAt does not shift entries that are still to be checked.
        for (int i = plist.Count - 1; i >= 0; i--)
        {
            if (!IsLinked(plist[i].startTicks, orgId, ctx))
            {
                plist.RemoveAt(i);
            }
        }
        return plist;
    }
    public override void ApplyRule(OrderContext curSaleTickTemp, SessionContext ctx) {
        //查询当前组织架构下可用的优惠规则
        List<HandoverSummaryData> plist = GetPromotionRules(curSaleTickTemp, ctx);
        if (plist == null) {
            return;
        }
        getOptimalPromo(curSaleTickTemp, plist);

        List<PricedItem> rdrs = ctx.GetItems();
        ProductBundle bundle;
        List<ExportBundle> ruleItems;

        foreach (HandoverSummaryData pr in plist) {
            foreach (ExportBundle ruleItem in pr.payments) {
                sortProductListByProdId(rdrs, ruleItem.PrintItems);
            }
        }

        // First pass: each rule is applied inside freshly built bundles for as long as the bundle
        // is applicable and the rule fits, and each bundle that fits is added to the cart.
        foreach (HandoverSummaryData pr in plist) {
            if (rdrs.Count <= 0) { 
                 break;
            }
            while (rdrs.Count > 0) {
                bundle = ctx.GetCart().BuildBundle(pr.startTicks, rdrs);
                if (!ctx.GetCart().IsApplicable(bundle)) {
                    break;
                }
                ruleItems = pr.payments;
                if (ruleItems == null || ruleItems.Count == 0
                    || !GetFitRule(rdrs, pr, ctx, bundle)) {
                    break;
                }
                ctx.GetCart().AddBundle(bundle);
            }
        }
        // Second pass: with a null bundle, ruleCheck sees every product of each group, so items
        // left after bundling can still match.
        if (rdrs.Count > 0) {
            foreach (HandoverSummaryData pr in plist) {
                if (rdrs.Count <= 0)
                {
                    break;
                }
                while (rdrs.Count > 0 && GetFitRule(rdrs, pr, ctx, null)) {
                }
            }
        }

        ClearUserData(ctx);
    }

    /// <summary>
    /// Returns false and changes nothing when the rule does not fit. Otherwise it builds one draft
    /// per entry in calPrd, so a product collected several times in count mode yields several
    /// drafts.
    /// </summary>
    private bool GetFitRule(List<PricedItem> rdrs, HandoverSummaryData rule, SessionContext ctx, ProductBundle bundle) {
        OrderDraft draft;
        decimal discount;
        List<RangeFilter> calPrd = new List<RangeFilter>();
        if (!ruleCheck(rdrs, rule.payments, bundle, 0, calPrd)) {
            return false;
        }
        SalesRecord record = OrderedList(rule, ctx);
        discount = CalDiscount(rule.total, calPrd, record, ctx);
        // The key joins startTicks with the total item quantity before anything is consumed: rule
        // 12 with 5 units left gives 12_5, and every draft of this application shares it.
        StringBuilder keyBuilder = new StringBuilder();
        keyBuilder.Append(rule.startTicks);
        keyBuilder.Append('_');
        keyBuilder.Append(LineItemHelper.SumQuantities(rdrs));
        string key = keyBuilder.ToString();
        foreach (RangeFilter filter in calPrd) {
            long productId = filter.startId;
            PricedItem line = LineItemHelper.FindLine(rdrs, productId);
            if (line != null) {
                decimal basePrice = line.BasePrice;
                draft = new OrderDraft(ctx.GetSession(), productId);
                draft.discountPercent = discount;
                draft.taxRate = filter.amount;
                // A base price of 50 with a discount of 20 gives 50 × 80 / 100 = 40.
                decimal price = basePrice * ((100 - discount) / 100);
                if (record != null) {
                    draft.AddPayment(DiscountType.CustomerPromotion, discount, price, rule.startTicks);
                    draft.AddPayment(DiscountType.Promotion, 100, 0, rule.startTicks);
                    draft.ownerId = record.CustomerId;
                } else {
                    draft.AddPayment(DiscountType.Promotion, discount, price, rule.startTicks);
                    draft.AddPayment(DiscountType.PromotionBase, 100, 0);
                }
                draft.SetReferenceId(rule.startTicks);
                draft.SetTerms(rule.startTicks, key, key);
                draft.SetDiscount(basePrice);
                decimal remaining = filter.amount;
                // Takes the filter's amount line by line. Each pass copies the line found for the
                // product, gives the copy the smaller of the amount still needed and the line's
                // weight, and passes that quantity to ConsumeLine. With amount 3 and a first line
                // of weight 2, one pass takes 2 and the next takes 1.
                do {
                    PricedItem source = LineItemHelper.FindLine(rdrs, productId);
                    PricedItem copy = LineItemHelper.CloneLine(source);
                    decimal taken = Math.Min(remaining, source.Weight);
                    copy.Weight = taken;
                    draft.items.Add(copy);
                    remaining -= taken;
                    LineItemHelper.ConsumeLine(rdrs, source, taken, true);
                } while (remaining.CompareTo(decimal.Zero) > 0);
                ctx.GetSession().Entries.MergeEntry(draft);
                ctx.GetSession().AppliedRuleIds.Add(rule.count);
            }
        }
        return true;
    }

    private sealed partial class RuleSortContext {
        public List<HandoverSummaryData> Rules;
        public List<long> RuleIds;

        /// <summary>
        /// Rules later in the order's rule id list come first.
        /// </summary>
        public int CompareRules(HandoverSummaryData x, HandoverSummaryData y) {
            return RuleIds.IndexOf(y.startTicks) - RuleIds.IndexOf(x.startTicks);
        }
    }

    private sealed partial class ItemSortContext {
        public List<PricedItem> Items;

        /// <summary>
        /// Products follow the order of the cart lines; products not in the cart come first.
        /// </summary>
        public int CompareItems(RangeFilter x, RangeFilter y) {
            return Items.FindIndex(line => line.Id == x.startId) - Items.FindIndex(line => line.Id == y.startId);
        }
    }
}
internal sealed class PromotionDiscountSettings : EntityBase {
    public long PromotionRuleId { get; set; }
    public decimal SecondProductDiscount { get; set; }
}
