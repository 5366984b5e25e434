/*
 * Holds one cashier payment as plain get/set properties on top of BaseSdkVO: the cashier and type
 * ids, the amount, a remark, a numeric pay-method code and a timestamp kept as text. No property
 * validates, converts or links to another, so any value set is read back unchanged.
 */
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class CashierPaymentVo : BaseSdkVO
{
    private long cashierId;
    /// <summary>
    /// Kept as decimal, so money amounts add in base 10 without binary rounding.
    /// </summary>
    private decimal amount;
    /// <summary>
    /// Stored as text rather than DateTime, and nothing here checks its format, so writers and
    /// readers must agree on the pattern themselves.
    /// </summary>
    private string datetime;
    private string remark;
    private int payMethodCode;
    private long typeId;

    public CashierPaymentVo()
    {
    }

    /// <summary>
    /// cashierId
    /// </summary>
    public long CashierId
    {
        get
        {
            return this.cashierId;
        }
        set
        {
            this.cashierId = value;
        }
    }

    /// <summary>
    /// amount
    /// </summary>
    public decimal Amount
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

    /// <summary>
    /// datetime
    /// </summary>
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

    /// <summary>
    /// remark
    /// </summary>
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

    /// <summary>
    /// PayMethodCode
    /// </summary>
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

    /// <summary>
    /// TypeId
    /// </summary>
    public long TypeId
    {
        get
        {
            return this.typeId;
        }
        set
        {
            this.typeId = value;
        }
    }
}
