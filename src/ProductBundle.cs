using System.Collections.Generic;

/// <summary>
/// 一组参与组合优惠的商品
/// </summary>
internal sealed class ProductBundle
{
    public List<PricedItem> Items;
    public long BundleId;
}
