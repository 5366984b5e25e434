/*
 * Turns the promotion context's items and stored entries into pricing groups keyed by reference
 * id. CollectDrafts builds one draft per context item and then merges in the context's existing
 * entries. SortDrafts orders the drafts through BillingCalculator. GroupCartLines then buckets
 * each draft by its reference id plus its terms suffix. Each group counts the distinct terms
 * templates it holds and gets a maximum summed from its drafts.
 */
using System.Collections.Generic;

internal sealed class
CartGrouper
{
  private PromotionContext context;

  public CartGrouper(PromotionContext context)
  {
    this.context = context;
  }

  private
  void AddItemEntries(EntryCollection collection)
  {
    // Each item draft starts with a discount percent of 100 and uses the item's Weight as its tax
    // rate, before the base price and a cloned line are attached.
    int discount = 100;
    foreach (PricedItem item in context.GetItems())
    {
      OrderDraft draft = new OrderDraft(context, item.Id);
      draft.discountPercent = discount;
      draft.taxRate = item.Weight;
      draft.AddPayment(DiscountType.None, 100m, decimal.Zero);
      draft.SetDiscount(item.BasePrice);
      draft.items.Add(LineItemHelper.CloneLine(item));
      collection.MergeEntry(draft);
    }
  }

  private
  List<OrderDraft> CollectDrafts()
  {
    // With no items, the context's own entry list is returned as it is rather than a new
    // collection.
    if (context.GetItems().Count <= 0)
    {
      return context.Entries.entries;
    }

    EntryCollection collection = new EntryCollection();
    AddItemEntries(collection);
    collection.MergeFrom(context.Entries);
    return collection.entries;
  }

  private
  void SortDrafts(List<OrderDraft> drafts)
  {
    BillingCalculator.SortByPriority(drafts);
  }

  public
  List<PricingCriteria> GroupCartLines()
  {
    List<OrderDraft> drafts = CollectDrafts();
    SortDrafts(drafts);

    List<PricingCriteria> groups = new List<PricingCriteria>();
    Dictionary<string, PricingCriteria> groupsByKey = new Dictionary<string, PricingCriteria>();
    List<string> countedKeys = new List<string>();

    foreach (OrderDraft draft in drafts)
    {
      long? referenceId = draft.GetReferenceId();

      string key;
      // Drafts without a reference id all share one fixed key from the string table; others use
      // the id plus "_", so id 42 with suffix "A" gives "42_A".
      if (!referenceId.HasValue)
      {
        key = StringTable.Get(-922859073);
      }
      else
      {
        key = referenceId.Value.ToString() + "_";
      }

      if (draft.GetTerms().Suffix != null)
      {
        key = key + draft.GetTerms().Suffix;
      }

      if (!groupsByKey.ContainsKey(key))
      {
        PricingCriteria group = new PricingCriteria();
        group.storeId = referenceId;
        group.minimumAmount = decimal.Zero;
        groupsByKey.Add(key, group);
        groups.Add(group);
      }

      groupsByKey[key].GetItems().Add(draft);

      // minimumAmount counts distinct TemplateIds per group: drafts in "42_A" with templates 7, 7
      // and 9 raise it to 2.
      string termKey = key + "_" + draft.GetTerms().TemplateId;
      if (!countedKeys.Contains(termKey))
      {
        groupsByKey[key].minimumAmount += decimal.One;
        countedKeys.Add(termKey);
      }
    }

    foreach (PricingCriteria group in groups)
    {
      group.maximumAmount = BillingCalculator.SumFirstAmounts(group.GetItems());
    }

    return groups;
  }
}
