/*
 * Holds a discard record for data binding: a date-time string, a lost quantity, a cashier number,
 * remarks, a sent flag and a collection of InventoryDiscard items. Each setter stores the value
 * and calls RaisePropertyChanged from EntityBase only when the new value differs from the old one,
 * so assigning an equal value notifies no one.
 */
using System.Collections.ObjectModel;
using App.Customers;

sealed class DiscardRecord : EntityBase
{
    private string datetime;
    public string Datetime
    {
        get { return this.datetime; }
        set
        {
            // Strings compare by value here, so assigning an equal string held in a different
            // object raises no notification.
            if (this.datetime != value)
            {
                this.datetime = value;
                RaisePropertyChanged<string>(() => this.Datetime);
            }
        }
    }

    /// <summary>
    /// 损耗数量
    /// </summary>
    private decimal lossOfQuantity;
    /// <summary>
    /// 损耗数量
    /// </summary>
    public decimal LossOfQuantity
    {
        get { return this.lossOfQuantity; }
        set
        {
            // Decimal equality ignores trailing zeros: changing 1.0 to 1.00 counts as no change
            // and raises nothing.
            if (this.lossOfQuantity != value)
            {
                this.lossOfQuantity = value;
                RaisePropertyChanged<decimal>(() => this.LossOfQuantity);
            }
        }
    }

    /// <summary>
    /// 收银员工号
    /// </summary>
    private string cashierNumber;
    /// <summary>
    /// 收银员工号
    /// </summary>
    public string CashierNumber
    {
        get { return this.cashierNumber; }
        set
        {
            if (this.cashierNumber != value)
            {
                this.cashierNumber = value;
                RaisePropertyChanged<string>(() => this.CashierNumber);
            }
        }
    }

    /// <summary>
    /// 备注
    /// </summary>
    private string remarks;
    /// <summary>
    /// 备注
    /// </summary>
    public string Remarks
    {
        get { return this.remarks; }
        set
        {
            if (this.remarks != value)
            {
                this.remarks = value;
                RaisePropertyChanged<string>(() => this.Remarks);
            }
        }
    }

    /// <summary>
    /// 是否已发送至远程服务器
    /// </summary>
    private int isSent;
    /// <summary>
    /// 是否已发送至远程服务器
    /// </summary>
    public int IsSent
    {
        get { return this.isSent; }
        set
        {
            if (this.isSent != value)
            {
                this.isSent = value;
                RaisePropertyChanged<int>(() => this.IsSent);
            }
        }
    }
    /// <summary>
    /// Starts as an empty collection, so readers see null only if the setter is given null.
    /// </summary>
    private ObservableCollection<InventoryDiscard> discardInventoryItems = new ObservableCollection<InventoryDiscard>();
    public ObservableCollection<InventoryDiscard> DiscardInventoryItems
    {
        get
        {
            return this.discardInventoryItems;
        }
        set
        {
            // This is a reference comparison. Replacing the collection with another instance
            // notifies, while items added to or removed from the existing collection are reported
            // by that collection, not by this property.
            if (this.discardInventoryItems != value)
            {
                this.discardInventoryItems = value;
                base.RaisePropertyChanged<ObservableCollection<InventoryDiscard>>(() => this.DiscardInventoryItems);
            }
        }
    }
}
