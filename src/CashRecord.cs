/*
 * Holds one cash income or expense entry as a plain property bag: every property reads and writes
 * its backing field directly, with no validation, conversion or change notification, so any rules
 * on these values must be kept by the code that fills or reads it.
 */
using App.Customers;

internal sealed class CashRecord : EntityBase
{
    public bool IsInComeOrExpenses
    {
        get
        {
            return this.isInComeOrExpenses;
        }
        set
        {
            this.isInComeOrExpenses = value;
        }
    }

    public Operator Cashier
    {
        get
        {
            return this.cashier;
        }
        set
        {
            this.cashier = value;
        }
    }

    public decimal? Amount
    {
        get
        {
            return this.amount;
        }
        set
        {
            this.amount = value;
        }
    }

    public string Datetime
    {
        get
        {
            return this.datetime;
        }
        set
        {
            this.datetime = value;
        }
    }

    public string Remark
    {
        get
        {
            return this.remark;
        }
        set
        {
            this.remark = value;
        }
    }

    public int PayMethodCode
    {
        get
        {
            return this.payMethodCode;
        }
        set
        {
            this.payMethodCode = value;
        }
    }

    public ContentEntity IncomeExpensesType
    {
        get
        {
            return this.incomeExpensesType;
        }
        set
        {
            this.incomeExpensesType = value;
        }
    }

    public bool IsLock
    {
        get
        {
            return this.isLock;
        }
        set
        {
            this.isLock = value;
        }
    }

    public bool IsUpload
    {
        get
        {
            return this.isUpload;
        }
        set
        {
            this.isUpload = value;
        }
    }

    private bool isInComeOrExpenses;
    private Operator cashier;
    /// <summary>
    /// Nullable, so an entry can carry no amount at all, which stays distinct from an amount of
    /// zero.
    /// </summary>
    private decimal? amount;
    /// <summary>
    /// Kept as text exactly as assigned; nothing here parses or checks its format.
    /// </summary>
    private string datetime;
    private string remark;
    /// <summary>
    /// Stored as a raw integer with no range check.
    /// </summary>
    private int payMethodCode;
    private ContentEntity incomeExpensesType;
    private bool isLock;
    private bool isUpload;
}
