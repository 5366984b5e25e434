/*
 * Holds one product line of a promotion rule: the ids linking it to a rule, combo group and option
 * package, the product id and a quantity. It is a plain data holder with no checks, so any value,
 * zero or negative included, is stored exactly as given.
 */
using App.Customers;

sealed class PromotionRuleItem : EntityBase
{
    private long promotionRuleId;
    private long promotionComboGroupId;
    private long promotionOptionPackageId;
    private long productId;
    private decimal productQuantity;

   public PromotionRuleItem()
    {
    }

    public long PromotionRuleId
    {
        get { return promotionRuleId; }
        set { promotionRuleId = value; }
    }

    public long PromotionComboGroupId
    {
        get { return promotionComboGroupId; }
        set { promotionComboGroupId = value; }
    }

    public long PromotionOptionPackageId
    {
        get { return promotionOptionPackageId; }
        set { promotionOptionPackageId = value; }
    }

    public long ProductId
    {
        get { return productId; }
        set { productId = value; }
    }

    public decimal ProductQuantity
    {
        get { return productQuantity; }
        set { productQuantity = value; }
    }
}
