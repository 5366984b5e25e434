/*
 * Holds the editable fields of a recharge entry. Each setter raises a property-changed
 * notification through EntityBase's RaisePropertyChanged only when it receives a value different
 * from the stored one. Value-typed and string fields compare by value, while the object-typed
 * fields compare by reference.
 */
using App.Customers;
internal sealed class RechargeViewModel : EntityBase
{
    private string datetime;
    private string rechargeType;
    private PaymentType payMethod;
    private Operator cashier;
    private Guide guider;
    private Customer2 customer;
    private decimal? rechargeMoney;
    private decimal? giftMoney;
    private decimal? giftPoint;
    private long rechargeRuleId;
    private int status;

    /// <summary>
    /// GiftPoint starts at 0 while RechargeMoney and GiftMoney start null, so a null gift point
    /// only appears after a caller sets one.
    /// </summary>
    public RechargeViewModel()
    {
        giftPoint = 0m;
    }
    public string Datetime
    {
        get
        {
            return datetime;
        }
        set
        {
            // Strings compare by content here, so assigning an equal string raises no
            // notification.
            if (datetime != value)
            {
                datetime = value;
                this.RaisePropertyChanged<string>(() => Datetime);
            }
        }
    }
    public string RechargeType
    {
        get
        {
            return rechargeType;
        }
        set
        {
            if (rechargeType != value)
            {
                rechargeType = value;
                this.RaisePropertyChanged<string>(() => RechargeType);
            }
        }
    }
    public PaymentType PayMethod
    {
        get
        {
            return payMethod;
        }
        set
        {
            // The object casts make this a reference comparison. A different instance with equal
            // contents still counts as a change and raises a notification; assigning the same
            // instance does not.
            if ((object)payMethod != (object)value)
            {
                payMethod = value;
                this.RaisePropertyChanged<PaymentType>(() => PayMethod);
            }
        }
    }
    public Operator Cashier
    {
        get
        {
            return cashier;
        }
        set
        {
            // Same reference comparison as PayMethod: only a different instance, or a switch to or
            // from null, raises a notification.
            if ((object)cashier != (object)value)
            {
                cashier = value;
                this.RaisePropertyChanged<Operator>(() => Cashier);
            }
        }
    }
    public Guide Guider
    {
        get
        {
            return guider;
        }
        set
        {
            if ((object)guider != (object)value)
            {
                guider = value;
                this.RaisePropertyChanged<Guide>(() => Guider);
            }
        }
    }
    public Customer2 Customer
    {
        get
        {
            return customer;
        }
        set
        {
            if ((object)customer != (object)value)
            {
                customer = value;
                this.RaisePropertyChanged<Customer2>(() => Customer);
            }
        }
    }
    public decimal? RechargeMoney
    {
        get
        {
            return rechargeMoney;
        }
        set
        {
            // The lifted != on decimal? treats two nulls as equal but null and 0 as different.
            // Clearing 0 to null therefore raises a notification, while setting 1.00 over 1.0 does
            // not, since the two are numerically equal.
            if (rechargeMoney != value)
            {
                rechargeMoney = value;
                this.RaisePropertyChanged<decimal?>(() => RechargeMoney);
            }
        }
    }
    public decimal? GiftMoney
    {
        get
        {
            return giftMoney;
        }
        set
        {
            if (giftMoney != value)
            {
                giftMoney = value;
                this.RaisePropertyChanged<decimal?>(() => GiftMoney);
            }
        }
    }
    public decimal? GiftPoint
    {
        get
        {
            return giftPoint;
        }
        set
        {
            // Same lifted comparison as RechargeMoney; because the constructor sets 0, the first
            // assignment of null raises a notification.
            if (giftPoint != value)
            {
                giftPoint = value;
                this.RaisePropertyChanged<decimal?>(() => GiftPoint);
            }
        }
    }
    public long RechargeRuleId
    {
        get
        {
            return rechargeRuleId;
        }
        set
        {
            // Compared by value, so setting the same rule id again raises nothing.
            if (rechargeRuleId != value)
            {
                rechargeRuleId = value;
                this.RaisePropertyChanged<long>(() => RechargeRuleId);
            }
        }
    }
    public int Status
    {
        get
        {
            return status;
        }
        set
        {
            // Compared by value like RechargeRuleId; only a different number raises a
            // notification.
            if (status != value)
            {
                status = value;
                this.RaisePropertyChanged<int>(() => Status);
            }
        }
    }
}
