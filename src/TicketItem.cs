/// <summary>
/// An observable line of a ticket. It carries the product, prices, quantities, the manual, customer
/// and promotion discount settings, a guider and the line's sub-amounts, and it raises
/// property-change notifications for most of them so bound views refresh. It computes nothing
/// itself: every amount is stored exactly as set, and keeping Price, Discount and the sub-amounts
/// consistent is up to the code that sets them.
/// </summary>
internal sealed class TicketItem : App.Customers.EntityBase
{
    /// <summary>
    /// TicketUid, ItemIndex, OldQuantity, SubOriginalAmount and SubProfit have plain setters that
    /// raise no notification, so a binding on them doesn't update when they change.
    /// </summary>
    private string ticketUid;
    private long ticketId;
    private int itemIndex;
    private Product2 product;
    private decimal originalPrice;
    private decimal price;
    private decimal oldQuantity;
    private decimal quantity;
    private decimal discount;
    private bool isManualDiscount;
    private decimal manualDiscount;
    private decimal manualDiscountAmount;
    private bool isCustomerDiscount;
    private decimal customerDiscount;
    private Guide guider;
    private PromotionCampaign promotionRule;
    private string remarks;
    private decimal subOriginalAmount;
    private decimal subAmount;
    private decimal subProfit;
    private bool isRefund;
    /// <summary>
    /// Starts with EntityBase.ID_NONE as its id; the other constructor takes an explicit id.
    /// </summary>
    public TicketItem() : base(App.Customers.EntityBase.ID_NONE)
	{
	}
    public TicketItem(long id) : base(id)
	{
	}
    public string TicketUid
    {
        get
        {
            return this.ticketUid;
        }
        set
        {
            this.ticketUid = value;
        }
    }
    public long TicketId
    {
        get
        {
            return this.ticketId;
        }
        set
        {
            // As in the other notifying setters, assigning the current value again stores nothing
            // and raises no event.
            if (this.ticketId != value)
            {
                this.ticketId = value;
                // The lambda names the property that the event reports, so renaming the property
                // carries the new name into the event.
                this.RaisePropertyChanged<long>((System.Linq.Expressions.Expression<System.Func<long>>)(() => this.TicketId));
            }
        }
    }
    public int ItemIndex
    {
        get
        {
            return this.itemIndex;
        }
        set
        {
            this.itemIndex = value;
        }
    }
    public Product2 Product
    {
        get
        {
            return this.product;
        }
        set
        {
            // For reference-type properties the check uses the type's != operator, which compares
            // references unless Product2 overloads it, so assigning a distinct but equal object
            // still raises the event.
            if (this.product != value)
            {
                this.product = value;
                this.RaisePropertyChanged<Product2>((System.Linq.Expressions.Expression<System.Func<Product2>>)(() => this.Product));
            }
        }
    }
    public decimal OriginalPrice
    {
        get
        {
            return this.originalPrice;
        }
        set
        {
            if (this.originalPrice != value)
            {
                this.originalPrice = value;
                this.RaisePropertyChanged<decimal>((System.Linq.Expressions.Expression<System.Func<decimal>>)(() => this.OriginalPrice));
            }
        }
    }
    public decimal Price
    {
        get
        {
            return this.price;
        }
        set
        {
            // Decimal equality ignores scale, so with Price at 2.5, assigning 2.50 counts as no
            // change: the stored value keeps the scale of 2.5 and no event fires.
            if (this.price != value)
            {
                this.price = value;
                this.RaisePropertyChanged<decimal>((System.Linq.Expressions.Expression<System.Func<decimal>>)(() => this.Price));
            }
        }
    }
    public decimal OldQuantity
    {
        get
        {
            return this.oldQuantity;
        }
        set
        {
            this.oldQuantity = value;
        }
    }
    public decimal Quantity
    {
        get
        {
            return this.quantity;
        }
        set
        {
            // Quantity is a decimal, so fractional amounts such as 0.5 are accepted as they are;
            // nothing here rejects zero or negative values.
            if (this.quantity != value)
            {
                this.quantity = value;
                this.RaisePropertyChanged<decimal>((System.Linq.Expressions.Expression<System.Func<decimal>>)(() => this.Quantity));
            }
        }
    }
    public decimal Discount
    {
        get
        {
            return this.discount;
        }
        set
        {
            // Discount, ManualDiscount, ManualDiscountAmount and CustomerDiscount are stored as
            // given; no range is enforced, and none of them changes another or the sub-amounts.
            if (this.discount != value)
            {
                this.discount = value;
                this.RaisePropertyChanged<decimal>((System.Linq.Expressions.Expression<System.Func<decimal>>)(() => this.Discount));
            }
        }
    }
    public bool IsManualDiscount
    {
        get
        {
            return this.isManualDiscount;
        }
        set
        {
            // IsManualDiscount and ManualDiscount are independent: turning the flag off leaves the
            // stored ManualDiscount and ManualDiscountAmount as they were.
            if (this.isManualDiscount != value)
            {
                this.isManualDiscount = value;
                this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<System.Func<bool>>)(() => this.IsManualDiscount));
            }
        }
    }
    public decimal ManualDiscount
    {
        get
        {
            return this.manualDiscount;
        }
        set
        {
            if (this.manualDiscount != value)
            {
                this.manualDiscount = value;
                this.RaisePropertyChanged<decimal>((System.Linq.Expressions.Expression<System.Func<decimal>>)(() => this.ManualDiscount));
            }
        }
    }
    public decimal ManualDiscountAmount
    {
        get
        {
            return this.manualDiscountAmount;
        }
        set
        {
            if (this.manualDiscountAmount != value)
            {
                this.manualDiscountAmount = value;
                this.RaisePropertyChanged<decimal>((System.Linq.Expressions.Expression<System.Func<decimal>>)(() => this.ManualDiscountAmount));
            }
        }
    }
    public bool IsCustomerDiscount
    {
        get
        {
            return this.isCustomerDiscount;
        }
        set
        {
            // IsCustomerDiscount and CustomerDiscount are independent in the same way.
            if (this.isCustomerDiscount != value)
            {
                this.isCustomerDiscount = value;
                this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<System.Func<bool>>)(() => this.IsCustomerDiscount));
            }
        }
    }
    public decimal CustomerDiscount
    {
        get
        {
            return this.customerDiscount;
        }
        set
        {
            if (this.customerDiscount != value)
            {
                this.customerDiscount = value;
                this.RaisePropertyChanged<decimal>((System.Linq.Expressions.Expression<System.Func<decimal>>)(() => this.CustomerDiscount));
            }
        }
    }
    public Guide Guider
    {
        get
        {
            return this.guider;
        }
        set
        {
            // Guider and PromotionRule are compared the same way as Product.
            if (this.guider != value)
            {
                this.guider = value;
                this.RaisePropertyChanged<Guide>((System.Linq.Expressions.Expression<System.Func<Guide>>)(() => this.Guider));
            }
        }
    }
    public PromotionCampaign PromotionRule
    {
        get
        {
            return this.promotionRule;
        }
        set
        {
            if (this.promotionRule != value)
            {
                this.promotionRule = value;
                this.RaisePropertyChanged<PromotionCampaign>((System.Linq.Expressions.Expression<System.Func<PromotionCampaign>>)(() => this.PromotionRule));
            }
        }
    }
    public string Remarks
    {
        get
        {
            return this.remarks;
        }
        set
        {
            // String != compares text, so assigning an equal string held in a different instance
            // raises nothing; null and an empty string differ, so switching between them does
            // raise.
            if (this.remarks != value)
            {
                this.remarks = value;
                this.RaisePropertyChanged<string>((System.Linq.Expressions.Expression<System.Func<string>>)(() => this.Remarks));
            }
        }
    }
    public decimal SubOriginalAmount
    {
        get
        {
            return this.subOriginalAmount;
        }
        set
        {
            this.subOriginalAmount = value;
        }
    }
    public decimal SubAmount
    {
        get
        {
            return this.subAmount;
        }
        set
        {
            // SubAmount notifies while SubOriginalAmount and SubProfit don't, so when all three
            // are set, only SubAmount bindings refresh.
            if (this.subAmount != value)
            {
                this.subAmount = value;
                this.RaisePropertyChanged<decimal>((System.Linq.Expressions.Expression<System.Func<decimal>>)(() => this.SubAmount));
            }
        }
    }
    public decimal SubProfit
    {
        get
        {
            return this.subProfit;
        }
        set
        {
            this.subProfit = value;
        }
    }
    public bool IsRefund
    {
        get
        {
            return this.isRefund;
        }
        set
        {
            // Only a flag; setting it changes no amount or quantity.
            if (this.isRefund != value)
            {
                this.isRefund = value;
                this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<System.Func<bool>>)(() => this.IsRefund));
            }
        }
    }
}
