/*
 * Static helpers over lists of PricedItem lines. They parse an id:amount string into lines, copy
 * lines, sum amounts, compute percentage-based charges and the tax split of those charges, and
 * consume or remove amounts from lines in place. Weight is the amount field that every sum, parse
 * and deduction works on; Quantity gates deduction in ConsumeQuantityFrom and is part of line
 * identity. IsSameLine, built on MergeLines for charge lists and on AmountEquals, decides which
 * lines count as the same product for FindMatchingLine and ConsumeLineFrom. Matchers implementing
 * ILineItemMatcher feed FilterBy and FindFirst.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 商品明细帮助类
/// </summary>
internal sealed class LineItemHelper
{
    /// <summary>
    /// 解析"ID:数量|ID:数量"格式的明细。
    /// </summary>
    public static List<PricedItem> ParseLines(string text)
    {
        // Null or empty text yields an empty list, never null.
        List<PricedItem> items = new List<PricedItem>();
        if (string.IsNullOrEmpty(text))
        {
            return items;
        }

        string[] lines = text.Split(new char[] { '|' });
        for (int i = 0; i < lines.Length; i++)
        {
            // Each segment is split on ':'. The first part becomes Id and the second becomes
            // Weight, and any extra parts are ignored. A segment without a colon, such as an empty
            // one left by a trailing '|', is skipped. For "12:1.5|30:2" the result is two lines:
            // Id 12 with Weight 1.5, and Id 30 with Weight 2.
            string[] parts = lines[i].Split(new char[] { ':' });
            if (parts.Length >= 2)
            {
                // long.Parse and decimal.Parse throw FormatException on a non-numeric part, so one
                // bad segment aborts the whole parse. decimal.Parse reads the decimal separator of
                // the current culture.
                long id = long.Parse(parts[0]);
                decimal weight = decimal.Parse(parts[1]);
                PricedItem item = new PricedItem() { Id = id, Weight = weight };
                items.Add(item);
            }
        }
        return items;
    }

    /// <summary>
    /// 复制明细列表。
    /// </summary>
    public static List<PricedItem> CloneLines(List<PricedItem> items)
    {
        // Each line is rebuilt through CloneLine, so changing Weight on a copy leaves the
        // originals untouched.
        List<PricedItem> result = new List<PricedItem>();
        foreach (PricedItem item in items)
        {
            result.Add(CloneLine(item));
        }
        return result;
    }

    /// <summary>
    /// 复制单条明细。
    /// </summary>
    public static PricedItem CloneLine(PricedItem item)
    {
        PricedItem result = new PricedItem();
        CopyLine(item, result);
        return result;
    }

    /// <summary>
    /// 把源明细的值复制到目标明细。
    /// </summary>
    public static void CopyLine(PricedItem source, PricedItem target)
    {
        // Every listed property is assigned directly. Charges is a list, which is a reference
        // type, so source and target end up referring to the same rule list.
        target.Id = source.Id;
        target.Weight = source.Weight;
        target.BasePrice = source.BasePrice;
        target.DiscountRate = source.DiscountRate;
        target.MaxPrice = source.MaxPrice;
        target.Options = source.Options;
        target.Surcharge = source.Surcharge;
        target.Deposit = source.Deposit;
        target.IsDiscountable = source.IsDiscountable;
        target.IsSelected = source.IsSelected;
        target.Unit = source.Unit;
        target.Quantity = source.Quantity;
        target.Charges = source.Charges;
        target.Code = source.Code;
        target.IsPrintable = source.IsPrintable;
        target.Category = source.Category;
        target.ProductIds = source.ProductIds;
        target.TaxRate = source.TaxRate;
        target.IsTaxIncluded = source.IsTaxIncluded;
        target.Cost = source.Cost;
    }

    /// <summary>
    /// 获取明细的ID列表。
    /// </summary>
    public static List<long> GetIds(List<PricedItem> items)
    {
        // Ids come out in list order, with duplicates kept.
        List<long> ids = new List<long>();
        foreach (PricedItem item in items)
        {
            ids.Add(item.Id);
        }
        return ids;
    }

    /// <summary>
    /// 按ID查找明细。
    /// </summary>
    public static PricedItem FindLine(List<PricedItem> items, long id)
    {
        // Returns the first line with this Id, or null when none matches.
        return items.FirstOrDefault(p => p.Id == id);
    }

    /// <summary>
    /// 获取单价加附加费用。
    /// </summary>
    public static decimal GetLineTotal(PricedItem item, decimal rateBase, decimal enabledRateBase)
    {
        // With both bases at 100, the result is BasePrice plus the plain sum of all rule amounts.
        // For example, BasePrice 10 with rules of 2 and 3 gives 15.
        return item.BasePrice + CalculateRateAmount(item, rateBase, enabledRateBase, null);
    }

    /// <summary>
    /// 计算附加费用，标签为空时计算全部。
    /// </summary>
    public static decimal CalculateRateAmount(PricedItem item, decimal rateBase, decimal enabledRateBase, string label)
    {
        // Each rule amount is treated as a percentage of its base: enabled rules scale by
        // enabledRateBase and the others by rateBase. An enabled rule with Amount 4 and
        // enabledRateBase 50 adds 2. A null label includes every rule; otherwise Label must equal
        // it.
        decimal total = decimal.Zero;
        foreach (PriceRule rule in item.Charges)
        {
            if (label == null || rule.Label.Equals(label))
            {
                if (rule.IsEnabled)
                {
                    total += rule.Amount * enabledRateBase / 100m;
                }
                else
                {
                    total += rule.Amount * rateBase / 100m;
                }
            }
        }
        return total;
    }

    /// <summary>
    /// 从前往后扣减指定ID的数量。
    /// </summary>
    public static void ConsumeQuantity(List<PricedItem> items, long id, decimal amount)
    {
        // Deducts front to back and removes lines that reach zero.
        ConsumeQuantityFrom(items, id, amount, true, true);
    }

    /// <summary>
    /// 扣减指定ID的数量。
    /// </summary>
    /// <param name="removeEmpty">数量为零时是否移除。</param>
    /// <param name="forward">是否从前往后扣减。</param>
    public static void ConsumeQuantityFrom(List<PricedItem> items, long id, decimal amount, bool removeEmpty, bool forward)
    {
        // Forward walks from the start, otherwise from the end. The walk always visits the whole
        // list rather than stopping once the amount is used up.
        int index = 0;
        if (!forward)
        {
            index = items.Count - 1;
        }

        List<PricedItem> emptyItems = new List<PricedItem>();
        while (index < items.Count && index >= 0 && items.Count != 0)
        {
            PricedItem item = items[index];
            if (item.Id != id)
            {
                index = forward ? index + 1 : index - 1;
            }
            else if (item.Quantity != 1 || item.Weight == amount)
            {
                // A line with Quantity 1 is touched only when its Weight equals the remaining
                // amount exactly; other matching lines give up as much as they hold. For two lines
                // with Quantity not 1 and Weights 3 and 4, an amount of 5 leaves them at 0 and 2,
                // and the first is removed when removeEmpty is set.
                decimal taken = item.Weight < amount ? item.Weight : amount;
                item.Weight = item.Weight - taken;
                amount -= taken;
                // Once the amount reaches zero, later matching lines lose nothing, but any
                // matching line already at zero Weight is still collected for removal.
                if (item.Weight == decimal.Zero && removeEmpty)
                {
                    emptyItems.Add(item);
                }
                index = forward ? index + 1 : index - 1;
            }
            else
            {
                index = forward ? index + 1 : index - 1;
            }
        }

        // Removal waits until after the walk so that indexes stay valid during iteration.
        foreach (PricedItem item in emptyItems)
        {
            items.Remove(item);
        }
    }

    /// <summary>
    /// 扣减相同明细的数量，数量为零时移除。
    /// </summary>
    public static void ConsumeLine(List<PricedItem> items, PricedItem line, decimal amount, bool forward)
    {
        ConsumeLineFrom(items, line, amount, true, forward);
    }

    /// <summary>
    /// 扣减相同明细的数量。
    /// </summary>
    /// <param name="removeEmpty">数量为零时是否移除。</param>
    /// <param name="forward">是否从前往后扣减。</param>
    public static void ConsumeLineFrom(List<PricedItem> items, PricedItem line, decimal amount, bool removeEmpty, bool forward)
    {
        // When line itself is in the list and the amount equals its whole Weight, it is zeroed.
        // With removeEmpty it is also removed at once, without scanning the other lines.
        int index = items.IndexOf(line);
        if (index >= 0 && line.Weight == amount)
        {
            line.Weight = decimal.Zero;
            items[index].Weight = decimal.Zero;
            if (removeEmpty)
            {
                items.RemoveAt(index);
                return;
            }
        }

        // The deduction is capped at the reference line's Weight. If line was just zeroed but
        // kept, the cap becomes 0.
        if (amount > line.Weight)
        {
            amount = line.Weight;
        }

        index = 0;
        if (!forward)
        {
            index = items.Count - 1;
        }

        List<PricedItem> emptyItems = new List<PricedItem>();
        // Walks the lines that IsSameLine treats as equal to line and takes from each until the
        // request is met. Going forward with an amount of 3 and matching lines of Weight 2 then 4,
        // the first drops to 0 and the second to 3, and then the loop stops.
        while (index < items.Count && index >= 0 && items.Count != 0)
        {
            PricedItem item = items[index];
            if (IsSameLine(item, line))
            {
                decimal taken = item.Weight < amount ? item.Weight : amount;
                item.Weight = item.Weight - taken;
                if (item.Weight == decimal.Zero && removeEmpty)
                {
                    emptyItems.Add(item);
                }
                // Because of this check, an amount of 0 halts at the first matching line and
                // changes nothing, apart from collecting that line if it was already empty.
                if (taken == amount)
                {
                    break;
                }
                amount -= taken;
                index = forward ? index + 1 : index - 1;
            }
            else
            {
                index = forward ? index + 1 : index - 1;
            }
        }

        foreach (PricedItem item in emptyItems)
        {
            items.Remove(item);
        }
    }

    /// <summary>
    /// 比较两组附加费用是否相同。
    /// </summary>
    public static bool MergeLines(List<PriceRule> rules, List<PriceRule> otherRules)
    {
        // Reference equality, including both lists being null, counts as equal. A null on only one
        // side throws when Count is read.
        if (rules == otherRules)
        {
            return true;
        }
        if (rules.Count != otherRules.Count)
        {
            return false;
        }

        // Order is ignored: each rule in rules must have some rule in otherRules with the same
        // IsEnabled, Amount and Label. Matches are not paired off, so with equal counts [a, a, b]
        // and [a, b, b] compare equal. Two empty lists stay true.
        bool found = true;
        foreach (PriceRule rule in rules)
        {
            found = false;
            foreach (PriceRule other in otherRules)
            {
                if (rule.IsEnabled == other.IsEnabled && rule.Amount == other.Amount && rule.Label == other.Label)
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Decimal Equals compares by value, so 1.0 and 1.00 are equal.
    /// </summary>
    private static bool AmountEquals(decimal value, decimal other)
    {
        return value.Equals(other);
    }

    /// <summary>
    /// Two nulls are equal; a null against a value is not.
    /// </summary>
    private static bool AmountEquals(decimal? value, decimal? other)
    {
        if (!value.HasValue && !other.HasValue)
        {
            return true;
        }
        if (value.HasValue && other.HasValue)
        {
            if (value.Value.Equals(other.Value))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 判断两条明细是否为相同商品。
    /// </summary>
    public static bool IsSameLine(PricedItem item, PricedItem other)
    {
        // Identity is decided by Id, DiscountRate, MaxPrice, Quantity, Code, charge rules,
        // BasePrice, Cost and Options. Weight is not compared, so lines that differ only in amount
        // count as the same product.
        if (item == other)
        {
            return true;
        }
        if (item.Id != other.Id)
        {
            return false;
        }
        if (!AmountEquals(item.DiscountRate, other.DiscountRate))
        {
            return false;
        }
        if (!AmountEquals(item.MaxPrice, other.MaxPrice))
        {
            return false;
        }
        if (item.Quantity != other.Quantity)
        {
            return false;
        }
        if (item.Code != other.Code)
        {
            return false;
        }
        if (!MergeLines(item.Charges, other.Charges))
        {
            return false;
        }
        if (!AmountEquals(item.BasePrice, other.BasePrice))
        {
            return false;
        }
        if (!AmountEquals(item.Cost, other.Cost))
        {
            return false;
        }

        // When the Options are not Equals, they are compared key by key as strings. Both must have
        // the same key count, every key must be present in both, and the values must match after a
        // null becomes an empty string, so a null value equals "".
        if (!item.Options.Equals(other.Options))
        {
            if (item.Options.AsDictionary().Count != other.Options.AsDictionary().Count)
            {
                return false;
            }
            foreach (string key in item.Options.AsDictionary().Keys)
            {
                if (!other.Options.AsDictionary().Keys.Contains(key))
                {
                    return false;
                }

                string value = string.Empty;
                if (item.Options.GetValue(key) != null)
                {
                    value = item.Options.GetValue(key).ToString();
                }
                string otherValue = string.Empty;
                if (other.Options.GetValue(key) != null)
                {
                    otherValue = other.Options.GetValue(key).ToString();
                }
                if (!value.Equals(otherValue))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// 查找与指定明细相同的明细。
    /// </summary>
    public static PricedItem FindMatchingLine(List<PricedItem> items, PricedItem line)
    {
        for (int i = 0; i < items.Count; i++)
        {
            PricedItem item = items[i];
            // Returns the first match in list order, or null.
            if (IsSameLine(line, item))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取附加费用的税额合计。
    /// </summary>
    public static decimal GetTotalTax(PricedItem item, decimal rateBase, decimal enabledRateBase, string label)
    {
        // Net charge plus its tax. On a tax-inclusive line with TaxRate 13, a charge of 11.3
        // splits into 10 net and 1.3 tax, giving 11.3 back. On a tax-exclusive line the same
        // charge gives 11.3 net plus 1.469 tax, for 12.769.
        return SumRoundedRates(item, rateBase, enabledRateBase, label) + SumCompoundRates(item, rateBase, enabledRateBase, label);
    }

    /// <summary>
    /// 获取附加费用的不含税金额。
    /// </summary>
    public static decimal SumRoundedRates(PricedItem item, decimal rateBase, decimal enabledRateBase, string label)
    {
        decimal total = decimal.Zero;
        foreach (PriceRule rule in item.Charges)
        {
            if (label == null || rule.Label.Equals(label))
            {
                decimal amount = decimal.Zero;
                if (rule.IsEnabled)
                {
                    amount = rule.Amount * enabledRateBase / 100m;
                }
                else
                {
                    amount = rule.Amount * rateBase / 100m;
                }

                decimal net = amount;
                // Only tax-inclusive lines with a rate are reduced to net. Lines without a TaxRate
                // contribute their full amount here, even though SumCompoundRates skips them.
                if (item.TaxRate.HasValue && item.IsTaxIncluded)
                {
                    // Net is amount / (1 + rate/100), rounded to ten decimal places with halves
                    // going to even; 11.3 at a rate of 13 gives 10.
                    net = decimal.Round(amount / (item.TaxRate.Value / 100m + decimal.One), 10, MidpointRounding.ToEven);
                }
                total += net;
            }
        }
        return total;
    }

    /// <summary>
    /// 获取附加费用的税额。
    /// </summary>
    public static decimal SumCompoundRates(PricedItem item, decimal rateBase, decimal enabledRateBase, string label)
    {
        decimal total = decimal.Zero;
        foreach (PriceRule rule in item.Charges)
        {
            // Lines without a TaxRate add no tax at all.
            if ((label == null || rule.Label.Equals(label)) && item.TaxRate.HasValue)
            {
                decimal amount = decimal.Zero;
                if (rule.IsEnabled)
                {
                    amount = rule.Amount * enabledRateBase / 100m;
                }
                else
                {
                    amount = rule.Amount * rateBase / 100m;
                }
                if (item.IsTaxIncluded)
                {
                    amount = decimal.Round(amount / (item.TaxRate.Value / 100m + decimal.One), 10, MidpointRounding.ToEven);
                }
                // Tax is taken on the pre-tax value, so inclusive and exclusive lines both pay
                // rate/100 of their net charge.
                total += amount * item.TaxRate.Value / 100m;
            }
        }
        return total;
    }

    /// <summary>
    /// 获取明细列表的合计金额。
    /// </summary>
    public static decimal GetTotalWithTax(List<PricedItem> items)
    {
        decimal total = decimal.Zero;
        foreach (PricedItem item in items)
        {
            // Uses full bases of 100, so each line adds Weight × (BasePrice + sum of rule
            // amounts). BasePrice 10 with charges of 2 and 3 and Weight 2 adds 30.
            total += item.Weight * GetLineTotal(item, 100m, 100m);
        }
        return total;
    }

    /// <summary>
    /// 按ID筛选明细。
    /// </summary>
    public static List<PricedItem> FilterById(List<PricedItem> items, long id)
    {
        // Wraps the Id in the private IdMatcher and delegates to FilterBy.
        return FilterBy(items, new IdMatcher(id));
    }

    /// <summary>
    /// 按条件筛选明细。
    /// </summary>
    public static List<PricedItem> FilterBy(List<PricedItem> items, ILineItemMatcher matcher)
    {
        // Keeps list order, and the returned list holds the same line objects rather than copies.
        List<PricedItem> result = new List<PricedItem>();
        for (int i = 0; i < items.Count; i++)
        {
            PricedItem item = items[i];
            if (matcher.Matches(item))
            {
                result.Add(item);
            }
        }
        return result;
    }

    /// <summary>
    /// 获取数量合计。
    /// </summary>
    public static decimal SumQuantities(List<PricedItem> items)
    {
        // Sums Weight, not Quantity.
        decimal total = decimal.Zero;
        foreach (PricedItem item in items)
        {
            total += item.Weight;
        }
        return total;
    }

    /// <summary>
    /// 移除明细。
    /// </summary>
    public static void RemoveLine(List<PricedItem> items, PricedItem line)
    {
        // Consumes the line's whole Weight going forward, with removal. When line is in the list,
        // this takes the early path that removes it by index.
        ConsumeLine(items, line, line.Weight, true);
    }

    /// <summary>
    /// 获取固定附加费用合计。
    /// </summary>
    public static decimal GetFixedTaxTotal(PricedItem item)
    {
        // Only rules with IsEnabled false count. They are taken at their raw Amount without any
        // rate base, and the sum is scaled by Weight: rules of 1 and 2 on Weight 3 give 9.
        decimal total = decimal.Zero;
        foreach (PriceRule rule in item.Charges)
        {
            if (!rule.IsEnabled)
            {
                total += rule.Amount;
            }
        }
        return total * item.Weight;
    }

    /// <summary>
    /// 获取按税率折算的附加费用。
    /// </summary>
    public static decimal SumRatedAmounts(PricedItem item, decimal rateBase, decimal enabledRateBase, string label)
    {
        decimal total = decimal.Zero;
        foreach (PriceRule rule in item.Charges)
        {
            if ((label == null || rule.Label.Equals(label)) && item.TaxRate.HasValue)
            {
                decimal amount = decimal.Zero;
                if (rule.IsEnabled)
                {
                    amount = rule.Amount * enabledRateBase / 100m;
                }
                else
                {
                    amount = rule.Amount * rateBase / 100m;
                }
                if (item.IsTaxIncluded)
                {
                    amount = decimal.Round(amount / (item.TaxRate.Value / 100m + decimal.One), 10, MidpointRounding.ToEven);
                }
                // Multiplies by rate/100, as SumCompoundRates does.
                total += amount * item.TaxRate.Value / 100m;
            }
        }
        return total;
    }

    /// <summary>
    /// 查找第一条符合条件的明细。
    /// </summary>
    public static PricedItem FindFirst(List<PricedItem> items, ILineItemMatcher matcher)
    {
        // Returns the first matching line in list order, or null.
        for (int i = 0; i < items.Count; i++)
        {
            PricedItem item = items[i];
            if (matcher.Matches(item))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 按ID合并两组明细的数量。
    /// </summary>
    public static Dictionary<long, PricedItem> MergeLines(List<PricedItem> items, List<PricedItem> otherItems)
    {
        // Keys are Ids. Each value is a clone whose Weight accumulates every line with that Id
        // from both lists; its other fields come from the first occurrence. For example, Id 7 with
        // Weight 2 in the first list and 3 in the second maps to Weight 5.
        Dictionary<long, PricedItem> result = new Dictionary<long, PricedItem>();
        foreach (PricedItem item in items)
        {
            // A duplicate Id within the first list is summed into its first line.
            if (result.ContainsKey(item.Id))
            {
                result[item.Id].Weight += item.Weight;
            }
            else
            {
                result.Add(item.Id, CloneLine(item));
            }
        }
        foreach (PricedItem item in otherItems)
        {
            if (result.ContainsKey(item.Id))
            {
                result[item.Id].Weight += item.Weight;
            }
            else
            {
                // Items that appear only in the second list are cloned too, so the sums leave the
                // caller's items unchanged.
                result.Add(item.Id, CloneLine(item));
            }
        }
        return result;
    }

    /// <summary>
    /// Matches on Id alone and backs FilterById.
    /// </summary>
    private sealed class IdMatcher : ILineItemMatcher
    {
        private long targetId;

        public IdMatcher(long id)
        {
            this.targetId = id;
        }

        public bool Matches(PricedItem item)
        {
            return item.Id == this.targetId;
        }
    }

    /// <summary>
    /// 明细筛选条件。
    /// </summary>
    public interface ILineItemMatcher
    {
        bool Matches(PricedItem item);
    }
}
