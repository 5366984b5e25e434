/*
 * Carries priced items added and removed, with a version number.
 */
using System.Collections.Generic;

class ItemChangeSet
{
    public List<PricedItem> addedItems;
    public List<PricedItem> removedItems;
    public long version;

    public ItemChangeSet() { }
}
