using System.Collections.Generic;

/// <summary>
/// 组合优惠的购物车：记录已经组成组合的商品
/// </summary>
internal sealed class PromotionCart
{
    private List<PricedItem> lines;
    private List<ProductBundle> bundles = new List<ProductBundle>();

    public PromotionCart(List<PricedItem> lines)
    {
        this.lines = lines;
    }

    /// <summary>
    /// 用剩余商品中属于本购物车的商品组成一个组合
    /// </summary>
    public ProductBundle BuildBundle(long ruleId, List<PricedItem> items)
    {
        ProductBundle bundle = new ProductBundle();
        bundle.BundleId = ruleId;
        bundle.Items = new List<PricedItem>();
        foreach (PricedItem item in items)
        {
            if (LineItemHelper.FindLine(lines, item.Id) != null)
            {
                bundle.Items.Add(item);
            }
        }
        return bundle;
    }

    public bool IsApplicable(ProductBundle bundle)
    {
        return bundle != null && bundle.Items.Count > 0;
    }

    public void AddBundle(ProductBundle bundle)
    {
        bundles.Add(bundle);
    }
}
