/*
 * Holds an order as loose pending items plus grouped entries, and answers item lookups and totals
 * over both. The filtered views pass both sets through ItemFilter.ApplyRules with the discounts
 * list. They keep an entry only when its first item survives, and they list pending items ahead of
 * entry items, sorted when sortComparer is set. LookupItem, GetItemsOf and GetAmountOf instead
 * search every item without filtering.
 */
using System.Collections.Generic;

internal sealed class SalesOrder
{
    public IComparer<PricedItem> sortComparer;
    public List<AreaInfo> discounts;
    public List<OrderDraft> entries = new List<OrderDraft>();
    public List<PricedItem> pendingItems = new List<PricedItem>();

    public SalesOrder()
    {
    }

    private List<PricedItem> GetEntryItems()
    {
        return BillingCalculator.FlattenAllocations(GetValidEntries());
    }

    private List<OrderDraft> GetValidEntries()
    {
        List<PricedItem> validItems = ItemFilter.ApplyRules(BillingCalculator.FlattenAllocations(entries), discounts);
        List<OrderDraft> result = new List<OrderDraft>();
        foreach (OrderDraft entry in entries)
        {
            // An entry's validity rests on its first item alone, so every entry must hold at least
            // one item or items[0] throws.
            if (validItems.Contains(entry.items[0]))
            {
                result.Add(entry);
            }
        }
        return result;
    }

    private List<PricedItem> GetValidPendingItems()
    {
        return ItemFilter.ApplyRules(pendingItems, discounts);
    }

    private List<PricedItem> GetSortedItems()
    {
        List<PricedItem> result = new List<PricedItem>();
        result.AddRange(GetValidPendingItems());
        result.AddRange(GetEntryItems());
        // With no comparer the order is valid pending items, then entry items. List.Sort is not
        // stable, so items that compare equal may change order.
        if (sortComparer != null)
        {
            result.Sort(sortComparer);
        }
        return result;
    }

    public PricedItem LookupItem(long id)
    {
        List<PricedItem> all = new List<PricedItem>();
        all.AddRange(pendingItems);
        all.AddRange(BillingCalculator.FlattenAllocations(entries));
        return LineItemHelper.FindLine(all, id);
    }

    public OrderDraft FindEntry(PricedItem item)
    {
        foreach (OrderDraft entry in entries)
        {
            if (entry.items.Contains(item))
            {
                return entry;
            }
        }
        return null;
    }

    public List<PricedItem> GetItemsOf(long id)
    {
        List<PricedItem> all = new List<PricedItem>();
        all.AddRange(pendingItems);
        all.AddRange(BillingCalculator.FlattenAllocations(entries));
        return LineItemHelper.FilterById(all, id);
    }

    public PricedItem GetItem(long id)
    {
        return LineItemHelper.FindLine(GetSortedItems(), id);
    }

    public List<PricedItem> GetItems(long id)
    {
        return LineItemHelper.FilterById(GetSortedItems(), id);
    }

    public List<PricedItem> GetAllItems()
    {
        return GetSortedItems();
    }

    public decimal GetTotal()
    {
        decimal pendingTotal = LineItemHelper.GetTotalWithTax(GetValidPendingItems());
        // Entries contribute through SumFirstAmounts and pending items through their total with
        // tax; TotalAmount computes the same value.
        return BillingCalculator.SumFirstAmounts(GetValidEntries()) + pendingTotal;
    }

    public decimal TotalAmount
    {
        get
        {
            decimal pendingTotal = LineItemHelper.GetTotalWithTax(GetValidPendingItems());
            return BillingCalculator.SumFirstAmounts(GetValidEntries()) + pendingTotal;
        }
    }

    public decimal GetAmountOf(long id)
    {
        decimal amount = 0m;
        List<PricedItem> items = GetItemsOf(id);
        if (items.Count <= 0)
        {
            return amount;
        }
        // Example: an entry holding two items with id 5, plus a loose id-5 item with BasePrice 3
        // and Weight 2, gives that entry's gross once plus 6.
        List<OrderDraft> countedEntries = new List<OrderDraft>();
        foreach (PricedItem item in items)
        {
            OrderDraft entry = FindEntry(item);
            if (entry != null)
            {
                // An item that belongs to an entry adds that entry's whole gross, and each entry
                // is counted once however many of its items match.
                if (!countedEntries.Contains(entry))
                {
                    countedEntries.Add(entry);
                    amount = amount + entry.CalculateTotalGross();
                }
            }
            else
            {
                amount = amount + item.BasePrice * item.Weight;
            }
        }
        return amount;
    }

    public void SetAmount(long id, decimal quantity)
    {
        // Only pending items are consumed; quantities inside entries are left as they are.
        LineItemHelper.ConsumeQuantity(pendingItems, id, quantity);
    }

    public void RemoveEntry(OrderDraft entry)
    {
        // An entry not in the list is ignored.
        if (entries.Contains(entry))
        {
            entries.Remove(entry);
        }
    }
}
