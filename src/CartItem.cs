/*
 * Holds one cart line's product, price, quantity, discount, remark and guide data as bindable
 * properties that report changes through INotifyPropertyChanged. Each setter compares the new
 * value with the stored one and returns early when they are equal. Otherwise it stores the value
 * and raises PropertyChanged with the property's name, so listeners get one event per real change.
 * No property is derived from another: SubTotal and the discounts are set by callers, not computed
 * here from Price and Quantity.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

/// <summary>
/// 商品信息视图
/// </summary>
sealed class CartItem : INotifyPropertyChanged
{
    /// <summary>
    /// 商品信息视图
    /// </summary>
    public CartItem()
    {

    }

    /// <summary>
    /// Every field and property pair below follows one pattern. The string passed to
    /// RaisePropertyChanged must match the property name exactly, so renaming a property means
    /// changing its literal too.
    /// </summary>
    private long productId;
    public long ProductId
    {
        get { return productId; }

        set
        {
            if (productId == value) return;

            productId = value;
            RaisePropertyChanged("ProductId");
        }
    }

    private long promotionRuleId;
    public long PromotionRuleId
    {
        get { return promotionRuleId; }

        set
        {
            if (promotionRuleId == value) return;

            promotionRuleId = value;
            RaisePropertyChanged("PromotionRuleId");
        }
    }

    private String productName;
    public String ProductName
    {
        get { return productName; }

        set
        {
            // String == compares by value, so assigning an equal string held in a different
            // instance raises no event, while changing null to empty text does raise one.
            if (productName == value) return;

            productName = value;
            RaisePropertyChanged("ProductName");
        }
    }

    private String barcode;
    public String Barcode
    {
        get { return barcode; }

        set
        {
            if (barcode == value) return;

            barcode = value;
            RaisePropertyChanged("Barcode");
        }
    }

    private Decimal price;
    public Decimal Price
    {
        get { return price; }

        set
        {
            // Decimal equality ignores scale, so setting 1.00m over a stored 1.0m returns here
            // with no event, and the stored value keeps its old scale.
            if (price == value) return;

            price = value;
            RaisePropertyChanged("Price");
        }
    }

    private Decimal quantity;
    public Decimal Quantity
    {
        get { return quantity; }

        set
        {
            if (quantity == value) return;

            quantity = value;
            RaisePropertyChanged("Quantity");
        }
    }

    private Decimal subTotal;
    public Decimal SubTotal
    {
        get { return subTotal; }

        set
        {
            if (subTotal == value) return;

            subTotal = value;
            RaisePropertyChanged("SubTotal");
        }
    }

    private Decimal manualDiscount;
    public Decimal ManualDiscount
    {
        get { return manualDiscount; }

        set
        {
            if (manualDiscount == value) return;

            manualDiscount = value;
            RaisePropertyChanged("ManualDiscount");
        }
    }

    private Decimal discount;
    public Decimal Discount
    {
        get { return discount; }

        set
        {
            if (discount == value) return;

            discount = value;
            RaisePropertyChanged("Discount");
        }
    }

    private String remarks;
    public String Remarks
    {
        get { return remarks; }

        set
        {
            if (remarks == value) return;

            remarks = value;
            RaisePropertyChanged("Remarks");
        }
    }

    private ObservableCollection<Guide> guiders;
    public ObservableCollection<Guide> Guiders
    {
        get { return guiders; }

        set
        {
            // This comparison is by reference. Assigning a new collection raises Guiders, but
            // adding or removing guides in the current collection raises nothing on this item.
            if (guiders == value) return;

            guiders = value;
            RaisePropertyChanged("Guiders");
        }
    }

    private int isCustomerDiscount;
    public int IsCustomerDiscount
    {
        get { return isCustomerDiscount; }

        set
        {
            if (isCustomerDiscount == value) return;

            isCustomerDiscount = value;
            RaisePropertyChanged("IsCustomerDiscount");
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    protected void RaisePropertyChanged(String p_strInfo)
    {
        // Raising is skipped when no handler is subscribed; the sender is always this item.
        if (this.PropertyChanged != null)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(p_strInfo));
        }
    }
}
