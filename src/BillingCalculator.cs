/*
 * Splits, regroups, totals and orders order drafts and their priced lines for billing.
 * SplitByAmount turns each line into its own draft, cutting lines that IsSingleRecord accepts into
 * unit weights, then sorts the result with SortByPriority. AllocateAmount moves weight out of a
 * draft into a new one and changes the draft it is given. The other methods sum totals, flatten
 * lines, filter by reference id and derive a rounding remainder and a margin percentage.
 */
using System;
using System.Collections.Generic;

internal sealed partial class BillingCalculator
{
    /// <summary>
    /// 计算单据完成的价格和
    /// </summary>
    public static decimal SumFirstAmounts(List<OrderDraft> llist)
    {
        // Totals are added unrounded and only the sum is rounded to 5 places, half to even;
        // SumSecondAmounts does the same with CalculateTotalGross.
        decimal sum = 0;
        foreach (OrderDraft var in llist)
        {
            sum += var.CalculateTotal();
        }
        return Math.Round(sum, 5, MidpointRounding.ToEven);
    }

    /// <summary>
    /// 计算单据完成的进价和
    /// </summary>
    public static decimal SumSecondAmounts(List<OrderDraft> llist)
    {
        decimal sum = 0;
        foreach (OrderDraft var in llist)
        {
            sum += var.CalculateTotalGross();
        }
        return Math.Round(sum, 5, MidpointRounding.ToEven);
    }
    /// <summary>
    /// 拆分重量或捆绑商品 返回一条一条的重量商品 销售按选中的排序方式进行排序
    /// </summary>
    public static List<OrderDraft> SplitByAmount(List<OrderDraft> dlist)
    {
        // Each output draft holds just one line, and its taxRate equals that line's weight. A line
        // that IsSingleRecord accepts is cut into whole units first: weight 2.5 gives 1, 1, 0.5,
        // and weight 3 gives 1, 1, 1 and a last draft of weight 0.
        List<OrderDraft> lists = new List<OrderDraft>();
        foreach (OrderDraft nGood in dlist)
        {
            foreach (PricedItem var in nGood.items)
            {
                OrderDraft item = (OrderDraft)nGood.Clone();
                decimal last = var.Weight;
                if (IsSingleRecord(var, nGood.GetHeader().GetCouponOrder().chargeInfo))
                {
                    while (last >= 1)
                    {
                        item.taxRate = 1;
                        last--;
                        item.items = new List<PricedItem>();
                        PricedItem d = LineItemHelper.CloneLine(var);
                        d.Weight = 1;
                        item.items.Add(d);
                        lists.Add((OrderDraft)item.Clone());
                    }
                }

                item.taxRate = last;
                item.items = new List<PricedItem>();
                PricedItem c = LineItemHelper.CloneLine(var);
                c.Weight = last;
                item.items.Add(c);
                lists.Add((OrderDraft)item.Clone());
            }
        }
        SortByPriority(lists);
        return lists;
    }
    /// <summary>
    /// 从商品列表中获取出所有的明细
    /// </summary>
    public static List<PricedItem> FlattenAllocations(List<OrderDraft> dlist)
    {
        List<PricedItem> lits = new List<PricedItem>();
        foreach (OrderDraft item in dlist)
        {
            lits.AddRange(item.items);
        }
        return lits;
    }
    /// <summary>
    /// 将商品重新组合，拆分匹配的流水
    /// </summary>
    public static OrderDraft AllocateAmount(OrderDraft llist, decimal amount)
    {
        // The result starts from a clone of llist with no lines and taxRate 0; weight moved into
        // it is taken off llist and its lines.
        OrderDraft sr = (OrderDraft)llist.Clone();
        sr.taxRate = 0;
        sr.items = new List<PricedItem>();
        // Walking backwards keeps RemoveAt(i) from shifting lines not yet visited.
        for (int i = llist.items.Count - 1; i >= 0; i--)
        {
            var sitem = llist.items[i];
            var last = sitem.Weight;
            if (IsSingleRecord(sitem, llist.GetHeader().GetCouponOrder().chargeInfo))
            {
                // A qualifying line gives up exactly amount, and only if it holds that much;
                // amount is not reduced, so each such line contributes it. Example: amount 2 over
                // weights [5, 1] skips the 1 and leaves 3 on the other line.
                if (last >= amount)
                {
                    sr.taxRate = sr.taxRate + amount;
                    PricedItem d = LineItemHelper.CloneLine(sitem);
                    d.Weight = amount;
                    sr.items.Add(d);
                    llist.taxRate = llist.taxRate - amount;
                    sitem.Weight = sitem.Weight - amount;
                }
            }
            else
            {
                // A non-qualifying line moves whole, and taxRate is assigned here, not added.
                sr.taxRate = last;
                PricedItem d = LineItemHelper.CloneLine(sitem);
                d.Weight = last;
                sr.items.Add(d);
                llist.taxRate = llist.taxRate - last;
                sitem.Weight = sitem.Weight - last;
            }
            if (sitem.Weight == 0)
            {
                llist.items.RemoveAt(i);
            }
        }
        return sr;
    }
    /// <summary>
    /// 舍入
    /// </summary>
    public static decimal RoundRemainder(decimal rawMoney, DeliveryInfo roundStrategy)
    {
        // Returns what rounding removes, not the rounded value: 12.345 under TWO_CENT rounds to
        // 12.35, giving -0.005. ONE_JIAO_FIVE acts like ONE_JIAO and FIVE_YUAN like ONE_YUAN;
        // other strategies, and rawMoney of zero or less, give 0.
        decimal roundOffMoney = 0;
        if (rawMoney > 0)
        {
            if (roundStrategy == DeliveryInfo.TWO_CENT)
                roundOffMoney = Math.Round(rawMoney, 2, MidpointRounding.AwayFromZero);
            else if (roundStrategy == DeliveryInfo.ONE_JIAO_FIVE)
                roundOffMoney = Math.Round(rawMoney, 1, MidpointRounding.AwayFromZero);
            else if (roundStrategy == DeliveryInfo.ONE_JIAO)
                roundOffMoney = Math.Round(rawMoney, 1, MidpointRounding.AwayFromZero);
            else if (roundStrategy == DeliveryInfo.ONE_YUAN)
                roundOffMoney = Math.Round(rawMoney, 0, MidpointRounding.AwayFromZero);
            else if (roundStrategy == DeliveryInfo.FIVE_YUAN)
                roundOffMoney = Math.Round(rawMoney, 0, MidpointRounding.AwayFromZero);
            else
                roundOffMoney = rawMoney;
            roundOffMoney = rawMoney - roundOffMoney;
        }
        return Math.Round(roundOffMoney, 4, MidpointRounding.ToEven);
    }

    /// <summary>
    /// 计算商品的刨除其他税后的基数
    /// </summary>
    public static decimal CalculateMarginPercent(List<PricedItem> dlist, decimal dvalue, decimal poundRage)
    {
        // Enabled charges are scaled by poundRage percent into pTax; disabled ones go into ltsm
        // whole. Example: weight 2, BasePrice 10, one enabled charge 5 and poundRage 10 give a =
        // 20 and pTax = 1, so dvalue 42 returns (42 - 0) / 21 * 100 = 200.
        decimal a = 0, ltsm = 0, pTax = 0;

        foreach (PricedItem varA in dlist)
        {
            a = varA.Weight * varA.BasePrice + a;
            foreach (PriceRule varB in varA.Charges)
            {
                if (varB.IsEnabled)
                {
                    pTax = varB.Amount * varA.Weight * poundRage / 100 + pTax;
                }
                else
                {
                    ltsm = varB.Amount * varA.Weight + ltsm;
                }
            }
        }
        // A zero base, such as an empty list, returns 100.
        if (a + pTax == 0)
        {
            return 100;
        }
        return Math.Round((dvalue - ltsm) / (a + pTax) * 100, 10, MidpointRounding.AwayFromZero);
    }
    /// <summary>
    /// 检查该商品是否为单条真实的记录
    /// </summary>
    private static bool IsSingleRecord(PricedItem tGood, ItemHolder dEn)
    {
        // a is the line's own weight, so both weight checks always match; the result is true only
        // when tGood.Quantity and the Quantity of every line in dEn.Items are 0.
        decimal a = tGood.Weight;
        if (a.CompareTo(a) != 0 || tGood.Quantity != 0)
        {
            return false;
        }
        foreach (PricedItem item in dEn.Items)
        {
            if (tGood.Weight.CompareTo(a) != 0 || item.Quantity != 0)
            {
                return false;
            }
        }
        return true;
    }

    public static List<OrderDraft> FilterById(List<OrderDraft> glists, long uid)
    {
        // Drafts with a null reference id are skipped; matches keep their order.
        List<OrderDraft> oldList = new List<OrderDraft>();
        long? id;
        foreach (var var in glists)
        {
            id = var.GetReferenceId();
            if (id != null)
            {
                id = var.GetReferenceId();
                if (id == uid)
                {
                    oldList.Add(var);
                }
            }
        }
        return oldList;
    }
    /// <summary>
    /// 计算该指明细的价格
    /// </summary>
    public static decimal SumItemTotal(OrderDraft item)
    {
        decimal r = 0;
        foreach (PricedItem var in item.items)
        {
            r += LineItemHelper.GetFixedTaxTotal(var);
        }
        return r;
    }

    /// <summary>
    /// 将商品排序
    /// </summary>
    public static void SortByPriority(List<OrderDraft> glist)
    {
        // The early return guards the read of glist[0], whose charge info supplies the order for
        // every draft; List.Sort is unstable, so drafts of equal rank may swap.
        if (glist.Count == 0)
        {
            return;
        }
        glist.Sort(new ItemOrderComparer(glist[0].GetHeader().GetCouponOrder().chargeInfo.Items));
    }
    public sealed partial class ItemOrderComparer : IComparer<OrderDraft>
    {
        private List<PricedItem> svlist;
        /// <summary>
        /// Ranks are cached per draft on first use, so later edits to a draft's lines go unseen by
        /// this comparer.
        /// </summary>
        private readonly Dictionary<OrderDraft, int> slist = new Dictionary<OrderDraft, int>();

        public ItemOrderComparer(List<PricedItem> vlist)
        {
            svlist = LineItemHelper.CloneLines(vlist);
        }
        public int Compare(OrderDraft x, OrderDraft y)
        {
            // Ranks lie between -1 and the reference count, so subtraction cannot overflow; drafts
            // with no lines or an unmatched first Id rank -1 and sort first.
            return IndexOfFirstLine(x) - IndexOfFirstLine(y);
        }

        /// <summary>
        /// A draft ranks by where its first line stands among the order's lines.
        /// </summary>
        private int IndexOfFirstLine(OrderDraft draft)
        {
            if (!slist.ContainsKey(draft))
            {
                slist.Add(draft, draft.items.Count == 0 ? -1 : svlist.FindIndex(line => line.Id == draft.items[0].Id));
            }
            return slist[draft];
        }
    }
}
