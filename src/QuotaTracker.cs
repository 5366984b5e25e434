/*
 * Keeps two independent caches: a map from long keys to counts that AdjustQuota keeps above zero,
 * and a list of ProductBundle entries added per key by AddBundle and removed by key. FindBundle
 * wraps its arguments in a BundleFilter and returns the first stored bundle it accepts. Clear
 * empties both caches together. GetQuotaMap hands out the live dictionary, not a copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class QuotaTracker
{
	private List<ProductBundle> _CachePassPlanGroupByCardTypeIdData = new List<ProductBundle>();

	private Dictionary<long, int> _CacheChargeItemIdDic = new Dictionary<long, int>();

	public QuotaTracker() { }

	public void AdjustQuota(long key, int delta)
	{
		if (!_CacheChargeItemIdDic.ContainsKey(key))
		{
			_CacheChargeItemIdDic.Add(key, 0);
		}
		// Example: key 7 absent with delta 3 gives entry 0, then 3; a later delta of -5 gives -2,
		// and the check below removes it, so no stored count stays at zero or below.
		_CacheChargeItemIdDic[key] = _CacheChargeItemIdDic[key] + delta;
		if (_CacheChargeItemIdDic[key] <= 0)
		{
			_CacheChargeItemIdDic.Remove(key);
		}
	}

	public void AddBundle(long key, List<PricedItem> items)
	{
		ProductBundle fac = new ProductBundle
		{
			Items = items,
			BundleId = key
		};
		_CachePassPlanGroupByCardTypeIdData.Add(fac);
	}

	public void Clear()
	{
		_CacheChargeItemIdDic.Clear();
		_CachePassPlanGroupByCardTypeIdData.Clear();
	}

	public List<long> GetQuotaKeys()
	{
		// A copy of the keys, so a caller can loop over it while AdjustQuota adds or removes
		// entries.
		return new List<long>(_CacheChargeItemIdDic.Keys);
	}

	public int GetQuota(long key)
	{
		if (!_CacheChargeItemIdDic.ContainsKey(key))
		{
			return 0;
		}
		return _CacheChargeItemIdDic[key];
	}

	public Dictionary<long, int> GetQuotaMap()
	{
		return _CacheChargeItemIdDic;
	}

	public bool HasQuota(long key)
	{
		return _CacheChargeItemIdDic.ContainsKey(key);
	}

	/// <summary>
	/// Returns the first stored bundle that BundleFilter.Accepts takes for this key, item list and
	/// bundle list, or null if none does.
	/// </summary>
	public ProductBundle FindBundle(long key, List<PricedItem> items, List<ProductBundle> bundles)
	{
		BundleFilter filter = new BundleFilter();
		filter.BundleId = key;
		filter.Bundles = bundles;
		filter.Items = items;
		return _CachePassPlanGroupByCardTypeIdData.FirstOrDefault(new Func<ProductBundle, bool>(filter.Accepts));
	}

	public void RemoveBundles(long key)
	{
		// Walks backwards so RemoveAt does not shift entries not yet checked; every bundle with
		// the key is removed, not only the first.
		for (int i = _CachePassPlanGroupByCardTypeIdData.Count - 1; i >= 0; i--)
		{
			if (_CachePassPlanGroupByCardTypeIdData[i].BundleId == key)
			{
				_CachePassPlanGroupByCardTypeIdData.RemoveAt(i);
			}
		}
	}

	private sealed partial class BundleFilter
	{
		public long BundleId;

		public List<ProductBundle> Bundles;

		public List<PricedItem> Items;

		public BundleFilter() { }

		/// <summary>
		/// A stored bundle fits when it has this key, is not taken yet, and every one of its
		/// lines is still among the items.
		/// </summary>
		public bool Accepts(ProductBundle bundle)
		{
			// A null Bundles list excludes nothing.
			if (bundle.BundleId != BundleId || (Bundles != null && Bundles.Contains(bundle)))
			{
				return false;
			}
			foreach (PricedItem line in bundle.Items)
			{
				if (LineItemHelper.FindLine(Items, line.Id) == null)
				{
					return false;
				}
			}
			return true;
		}
	}
}
