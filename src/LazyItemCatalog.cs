/*
 * Holds a catalog record whose two item lists are parsed from their source keys on first request
 * and then cached, and whose id map is built once by merging both lists. Nothing here clears these
 * caches, so changing FirstSourceKey or SecondSourceKey after a first call has no effect.
 */
using System.Collections.Generic;

internal sealed class LazyItemCatalog
{
    public long Id;

    private List<PricedItem> firstItems;
    private List<PricedItem> secondItems;
    private Dictionary<long, PricedItem> itemsById;

    public string FirstSourceKey;
    public string SecondSourceKey;
    public bool IsActive;
    public long ParentId;
    public decimal? MinimumAmount;
    public decimal? MaximumAmount;

    public List<PricedItem> FirstItems()
    {
        if (firstItems == null)
        {
            firstItems = LineItemHelper.ParseLines(FirstSourceKey);
        }
        return firstItems;
    }

    public List<PricedItem> SecondItems()
    {
        if (secondItems == null)
        {
            secondItems = LineItemHelper.ParseLines(SecondSourceKey);
        }
        return secondItems;
    }

    public Dictionary<long, PricedItem> ItemsById()
    {
        if (itemsById == null)
        {
            // Calling both list accessors here fills their caches too, so later FirstItems and
            // SecondItems calls reuse them.
            itemsById = LineItemHelper.MergeLines(FirstItems(), SecondItems());
        }
        return itemsById;
    }
}
