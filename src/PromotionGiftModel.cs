using App.Customers;

/// <summary>买赠：购买商品及数量、赠送商品及数量</summary>
internal sealed class PromotionGiftModel : EntityBase
{
    /// <summary>促销规则ID</summary>
    public long PromotionRuleId { get; set; }

    /// <summary>购买商品及数量（"ID:数量|ID:数量"）</summary>
    public string BasketProductsAndCount { get; set; }

    /// <summary>赠送商品及数量（"ID:数量|ID:数量"）</summary>
    public string GiftProductsAndCount { get; set; }
}
