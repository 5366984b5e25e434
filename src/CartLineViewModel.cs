/*
 * Holds the state of one line, namely its product, prices, quantity, discounts, guide, promotion,
 * remarks and subtotal, as bindable state for an MVVM Light view. Most properties write a backing
 * field and raise PropertyChanged only when the new value differs, so bindings refresh on real
 * changes alone. IsPromotionRule has no field of its own and is computed from PromotionRule, whose
 * setter raises both names. The ids, OldQuantity, SubOriginalAmount, SubProfit and UpdateByLib are
 * plain auto-properties that raise nothing.
 */
using System;

using GalaSoft.MvvmLight;
using App.Customers;

sealed class CartLineViewModel : ViewModelBase
{
    private Product2 product;
    private decimal originalPrice;
    private decimal price;
    private decimal quantity;
    /// <summary>
    /// Discount, ManualDiscount and CustomerDiscount start at 100 rather than 0, so a new instance
    /// carries 100 in each until it is set.
    /// </summary>
    private decimal discount = 100m;
    private bool isManualDiscount;
    private decimal manualDiscount = 100m;
    private decimal manualDiscountAmount;
    private bool isCustomerDiscount;
    private decimal customerDiscount = 100m;
    private Guide guider;
    private PromotionCampaign promotionRule;
    private String remarks;
    private decimal subAmount;
    private bool isRefund;

    public String Uid { get; set; }

    public long Id { get; set; }

    public String CartUid { get; set; }

    public long CartId { get; set; }

    public Product2 Product
    {
        get { return product; }
        set
        {
            // Compared with !=, so assigning the same object again raises no notification.
            if (product != value)
            {
                product = value;
                RaisePropertyChanged(() => Product);
            }
        }
    }

    public decimal OriginalPrice
    {
        get { return originalPrice; }
        set
        {
            // Decimal equality compares value, not scale: setting 5.00m while 5.0m is stored
            // counts as no change, raises nothing and keeps 5.0m.
            if (originalPrice != value)
            {
                originalPrice = value;
                RaisePropertyChanged(() => OriginalPrice);
            }
        }
    }

    public decimal Price
    {
        get { return price; }
        set
        {
            if (price != value)
            {
                price = value;
                RaisePropertyChanged(() => Price);
            }
        }
    }

    /// <summary>
    /// Writing this notifies no binding, and nothing in this class keeps it in step with Quantity.
    /// </summary>
    public decimal OldQuantity { get; set; }

    public decimal Quantity
    {
        get { return quantity; }
        set
        {
            if (quantity != value)
            {
                quantity = value;
                RaisePropertyChanged(() => Quantity);
            }
        }
    }

    /// <summary>
    /// Independent of the manual and customer values; nothing here combines them or updates this
    /// when they or their flags change.
    /// </summary>
    public decimal Discount
    {
        get { return discount; }
        set
        {
            if (discount != value)
            {
                discount = value;
                RaisePropertyChanged(() => Discount);
            }
        }
    }

    public bool IsManualDiscount
    {
        get { return isManualDiscount; }
        set
        {
            if (isManualDiscount != value)
            {
                isManualDiscount = value;
                RaisePropertyChanged(() => IsManualDiscount);
            }
        }
    }

    public decimal ManualDiscount
    {
        get { return manualDiscount; }
        set
        {
            if (manualDiscount != value)
            {
                manualDiscount = value;
                RaisePropertyChanged(() => ManualDiscount);
            }
        }
    }

    /// <summary>
    /// Starts at 0, unlike the three discount fields that default to 100.
    /// </summary>
    public decimal ManualDiscountAmount
    {
        get { return manualDiscountAmount; }
        set
        {
            if (manualDiscountAmount != value)
            {
                manualDiscountAmount = value;
                RaisePropertyChanged(() => ManualDiscountAmount);
            }
        }
    }

    public bool IsCustomerDiscount
    {
        get { return isCustomerDiscount; }
        set
        {
            if (isCustomerDiscount != value)
            {
                isCustomerDiscount = value;
                RaisePropertyChanged(() => IsCustomerDiscount);
            }
        }
    }

    public decimal CustomerDiscount
    {
        get { return customerDiscount; }
        set
        {
            if (customerDiscount != value)
            {
                customerDiscount = value;
                RaisePropertyChanged(() => CustomerDiscount);
            }
        }
    }

    public Guide Guider
    {
        get { return guider; }
        set
        {
            if (guider != value)
            {
                guider = value;
                RaisePropertyChanged(() => Guider);
            }
        }
    }

    public PromotionCampaign PromotionRule
    {
        get { return promotionRule; }
        set
        {
            if (promotionRule != value)
            {
                promotionRule = value;
                RaisePropertyChanged(() => PromotionRule);
                // IsPromotionRule has no setter, so this second raise is the only way bindings
                // learn that its value may have changed.
                RaisePropertyChanged(() => IsPromotionRule);
            }
        }
    }

    public bool IsPromotionRule
    {
        // True only for a set rule whose Id is above ID_NONE; a rule assigned with Id equal to
        // ID_NONE reads as false.
        get { return PromotionRule != null && PromotionRule.Id > EntityBase.ID_NONE; }
    }

    public String Remarks
    {
        get { return remarks; }
        set
        {
            // String != compares content, so assigning equal text raises nothing, but changing
            // null to an empty string does raise.
            if (remarks != value)
            {
                remarks = value;
                RaisePropertyChanged(() => Remarks);
            }
        }
    }

    public decimal SubOriginalAmount { get; set; }

    /// <summary>
    /// Not recomputed when Price, Quantity or any discount changes; whoever sets those must also
    /// set this.
    /// </summary>
    public decimal SubAmount
    {
        get { return subAmount; }
        set
        {
            if (subAmount != value)
            {
                subAmount = value;
                RaisePropertyChanged(() => SubAmount);
            }
        }
    }

    public decimal SubProfit { get; set; }

    public bool IsRefund
    {
        get { return isRefund; }
        set
        {
            if (isRefund != value)
            {
                isRefund = value;
                RaisePropertyChanged(() => IsRefund);
            }
        }
    }

    /// <summary>
    /// A plain flag that nothing in this class reads.
    /// </summary>
    public bool UpdateByLib { get; set; }
}
