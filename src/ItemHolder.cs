/*
 * Wraps one public, initially empty, replaceable list of PricedItem entries.
 */
using System.Collections.Generic;

internal sealed class ItemHolder
{
    public List<PricedItem> Items = new List<PricedItem>();
}
