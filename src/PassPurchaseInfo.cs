/// <summary>
/// 销售计次
/// </summary>
internal sealed class PassPurchaseInfo : App.Customers.EntityBase
{
    /// <summary>
    /// chargeUserId, cashierId and guiderId are three independent staff ids. Nothing ties them
    /// together, so each must be set on its own, and an unset one reads as 0.
    /// </summary>
    private long chargeUserId;
    private long customerId;
    private long passProductId;
    private long cashierId;
    private long guiderId;
    /// <summary>
    /// buyDate, expireDate and validStartTime are plain strings. This class neither parses nor
    /// compares them, so any order between them, such as expiry after start, is up to whoever fills
    /// them in.
    /// </summary>
    private string buyDate;
    private string expireDate;
    /// <summary>
    /// The usable count is stored as a long. The setter accepts any value, including zero and
    /// negatives.
    /// </summary>
    private long availableTimes;
    private string validStartTime;
    /// <summary>
    /// payMethod (text) and payMethodCode (number) are stored side by side. Setting one does not
    /// update the other, so the caller has to keep them consistent.
    /// </summary>
    private string payMethod;
    private int payMethodCode;
    /// <summary>
    /// Kept as decimal, so amounts stay exact in base 10 through arithmetic.
    /// </summary>
    private decimal payAmount;

    /// <summary>
    /// Leaves every field at its default: ids, counts and the amount are 0 and strings are null.
    /// </summary>
    public PassPurchaseInfo()
    {
    }

    /// <summary>
    /// 计次开卡员
    /// </summary>
    public long ChargeUserId
    {
        get
        {
            return this.chargeUserId;
        }
        set
        {
            this.chargeUserId = value;
        }
    }

    /// <summary>
    /// CustomerId
    /// </summary>
    public long CustomerId
    {
        get
        {
            return this.customerId;
        }
        set
        {
            this.customerId = value;
        }
    }

    /// <summary>
    /// PassProductId
    /// </summary>
    public long PassProductId
    {
        get
        {
            return this.passProductId;
        }
        set
        {
            this.passProductId = value;
        }
    }

    /// <summary>
    /// 收银员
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
    /// 导购员
    /// </summary>
    public long GuiderId
    {
        get
        {
            return this.guiderId;
        }
        set
        {
            this.guiderId = value;
        }
    }

    /// <summary>
    /// 购买日期
    /// </summary>
    public string BuyDate
    {
        get
        {
            return this.buyDate;
        }
        set
        {
            this.buyDate = value;
        }
    }

    /// <summary>
    /// 到期日期
    /// </summary>
    public string ExpireDate
    {
        get
        {
            return this.expireDate;
        }
        set
        {
            this.expireDate = value;
        }
    }

    /// <summary>
    /// 可用次数
    /// </summary>
    public long AvailableTimes
    {
        get
        {
            return this.availableTimes;
        }
        set
        {
            this.availableTimes = value;
        }
    }

    /// <summary>
    /// 生效时间
    /// </summary>
    public string ValidStartTime
    {
        get
        {
            return this.validStartTime;
        }
        set
        {
            this.validStartTime = value;
        }
    }

    /// <summary>
    /// 支付方式
    /// </summary>
    public string PayMethod
    {
        get
        {
            return this.payMethod;
        }
        set
        {
            this.payMethod = value;
        }
    }

    /// <summary>
    /// 支付方式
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
    /// 支付金额
    /// </summary>
    public decimal PayAmount
    {
        get
        {
            return this.payAmount;
        }
        set
        {
            this.payAmount = value;
        }
    }
}
