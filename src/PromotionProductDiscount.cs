/*
 * Plain data entity derived from EntityBase that holds a rule id, a product id, a selection rule
 * id and a decimal discount amount. Each property reads and writes its private field directly,
 * with no validation or change notification.
 */
using App.Customers;

/// <summary>促销商品优惠</summary>
internal sealed class PromotionProductDiscount : EntityBase
{
    /// <summary>
    /// The parameterless constructor leaves every field at its default of 0, so callers fill the
    /// properties after construction.
    /// </summary>
    public PromotionProductDiscount() { }

    /// <summary>促销规则ID</summary>
    public long PromotionRuleId
    {
        get
        {
            return promotionRuleId;
        }

        set
        {
            promotionRuleId = value;
        }
    }

    /// <summary>商品ID</summary>
    public long ProductId
    {
        get
        {
            return productId;
        }

        set
        {
            productId = value;
        }
    }

    /// <summary>促销商品选择规则ID</summary>
    public long PromotionProductSelectionRuleId
    {
        get
        {
            return promotionProductSelectionRuleId;
        }

        set
        {
            promotionProductSelectionRuleId = value;
        }
    }

    /// <summary>优惠金额</summary>
    public decimal Discount
    {
        get
        {
            return discount;
        }

        set
        {
            // Any decimal is accepted, including zero and negative amounts.
            discount = value;
        }
    }

    private long promotionRuleId;
    private long productId;
    private long promotionProductSelectionRuleId;
    private decimal discount;
}
