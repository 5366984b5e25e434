/*
 * Keeps a list of order drafts and folds each new draft into a compatible existing one instead of
 * storing it separately. MergeEntry scans the entries in order and merges into the first one that
 * passes every compatibility test. A draft that passes none is appended and its header
 * initialized. AppendEntry and MergeFrom add drafts directly, with no compatibility test and no
 * header initialization.
 */
using System.Collections.Generic;

internal sealed class EntryCollection
{
    public List<OrderDraft> entries = new List<OrderDraft>();

    /// <summary>
    /// A draft that Contains already finds in the list is ignored. Otherwise it is either merged
    /// into one existing entry or added as a new entry.
    /// </summary>
    public void MergeEntry(OrderDraft sales)
    {
        if (!entries.Contains(sales))
        {
            // Becomes true only after at least one incoming line has been merged or appended. A
            // draft with no lines never sets it, so it is always added as a new entry.
            var flag = false;
            foreach (var item in this.entries)
            {
                // A candidate must have the same customer id, the same discount percent and the
                // same number of payment methods before the finer checks run.
                if (item.GetCustomerId() == sales.GetCustomerId() && item.discountPercent == sales.discountPercent && item.GetPaymentMethods().Count == sales.GetPaymentMethods().Count)
                {
                    // A candidate whose first line has Quantity 1 is skipped outright.
                    if (item.items.Count > 0 && item.items[0].Quantity == 1) continue;
                    // When both drafts have lines, the last lines' Charges must pass MergeLines. A
                    // false result moves on to the next candidate.
                    if (item.items.Count > 0 && sales.items.Count > 0 && !LineItemHelper.MergeLines(item.items[item.items.Count - 1].Charges, sales.items[sales.items.Count - 1].Charges))
                    {
                        continue;
                    }
                    if (item.GetTerms().IsSameAs(sales.GetTerms()))
                    {
                        // Reference ids must match exactly. If either side has one, both must hold
                        // the same value. When both are null, the check passes.
                        if (item.GetReferenceId().HasValue && item.GetReferenceId() != sales.GetReferenceId()) continue;
                        if (sales.GetReferenceId().HasValue && sales.GetReferenceId() != item.GetReferenceId()) continue;

                        // The owner id follows the same rule: a value on either side requires an
                        // equal value on the other.
                        if (item.ownerId.HasValue && item.ownerId != sales.ownerId) continue;
                        if (sales.ownerId.HasValue && sales.ownerId != item.ownerId) continue;

                        // Stays true only if every payment method of the candidate also appears in
                        // the incoming draft. With equal counts, this means the two sets of
                        // methods match.
                        bool notExists = true;
                        foreach (var paymentMethod in item.GetPaymentMethods())
                        {
                            if (!sales.GetPaymentMethods().Contains(paymentMethod))
                            {
                                notExists = false;
                                break;
                            }
                        }
                        // Lines that match add their weight to the existing line; the others are
                        // appended. The draft merges into the first matching entry only.
                        if (notExists)
                        {
                            foreach (var newItem in sales.items)
                            {
                                var oldItem = LineItemHelper.FindMatchingLine(item.items, newItem);
                                if (oldItem != null)
                                {
                                    oldItem.Weight += newItem.Weight;
                                }
                                else
                                {
                                    item.items.Add(newItem);
                                }
                                item.taxRate += newItem.Weight;
                                flag = true;
                            }
                            // Stops the scan so that later compatible entries are not touched.
                            if (flag) break;
                        }
                    }

                }
            }
            //创建新节点
            if (!flag)
            {
                // A new entry has its header initialized here only. Merged drafts are not
                // initialized.
                this.entries.Add(sales);
                sales.GetHeader().Initialize();
            }
        }
    }

    /// <summary>
    /// Drafts are merged in list order, so an earlier draft in the same batch can absorb a later
    /// one.
    /// </summary>
    public void MergeEntries(List<OrderDraft> sales)
    {
        foreach (var m in sales)
        {
            MergeEntry(m);
        }
    }

    /// <summary>
    /// Adds the draft without the duplicate check, without merging and without header
    /// initialization.
    /// </summary>
    public void AppendEntry(OrderDraft sales)
    {
        this.entries.Add(sales);
    }

    /// <summary>
    /// Copies the other collection's list contents onto the end of this list without merging. The
    /// other collection keeps its own list.
    /// </summary>
    public void MergeFrom(EntryCollection order)
    {
        this.entries.AddRange(order.entries);
    }

    /// <summary>
    /// Remove drops only the first occurrence, so any second copy added through AppendEntry or
    /// MergeFrom stays in the list.
    /// </summary>
    public void RemoveEntry(OrderDraft sales)
    {
        if (entries.Contains(sales))
        {
            entries.Remove(sales);
        }
    }
}
