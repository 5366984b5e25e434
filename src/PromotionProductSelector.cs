/*
 * A plain data entity that joins a promotion rule, a product and a
 * PromotionSecondProductHalfPriceGroupId through their long ids. Each property only reads or
 * writes its backing field, with no checks and no change notification, and the class adds nothing
 * else to EntityBase.
 */
using App.Customers;

internal sealed class PromotionProductSelector : EntityBase
{
    private long promotionRuleId;
    private long productId;
    private long promotionSecondProductHalfPriceGroupId;

    public PromotionProductSelector()
    {
    }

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

    public long PromotionSecondProductHalfPriceGroupId
    {
        get
        {
            return promotionSecondProductHalfPriceGroupId;
        }
        set
        {
            promotionSecondProductHalfPriceGroupId = value;
        }
    }
}
