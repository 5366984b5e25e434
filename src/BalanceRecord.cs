using App.Customers;

/// <summary>
/// 账目
/// </summary>
internal sealed class BalanceRecord : EntityBase
{
    /// <summary>
    /// 操作用户
    /// </summary>
    private long _tradeUserId;

    /// <summary>
    /// 交易类型
    /// </summary>
    private int _changeType;

    /// <summary>
    /// 交易时间
    /// </summary>
    private string _datetime;

    /// <summary>
    /// 业务Uid
    /// </summary>
    private string _bussinessUid;

    /// <summary>
    /// 业务Id
    /// </summary>
    private long _bussinessId;

    /// <summary>
    /// 选择会员
    /// </summary>
    private Customer2 _customer;

    /// <summary>
    /// 原有金额
    /// </summary>
    private decimal _oldMoney;

    /// <summary>
    /// 充值金额
    /// </summary>
    private decimal _rechargeMoney;

    /// <summary>
    /// 赠送金额
    /// </summary>
    private decimal _giftMoney;

    /// <summary>
    /// 消费金额
    /// </summary>
    private decimal _buyMoney;

    /// <summary>
    /// 新金额
    /// </summary>
    private decimal _newMoney;

    /// <summary>
    /// 备注
    /// </summary>
    private string _remarks;

    /// <summary>
    /// Gets or sets 操作用户
    /// </summary>
    public long TradeUserId
    {
        // TradeUserId is the user who made the change. It is written to the TradeUserId column,
        // which defaults to 0 when omitted.
        get { return this._tradeUserId; }
        set { this._tradeUserId = value; }
    }

    /// <summary>
    /// Gets or sets 交易类型
    /// </summary>
    public int ChangeType
    {
        // ChangeType is stored as a plain integer. The column defaults to 1.
        get { return this._changeType; }
        set { this._changeType = value; }
    }

    /// <summary>
    /// Gets or sets 交易时间
    /// </summary>
    public string Datetime
    {
        // Datetime is ignored on insert, where the current date is stamped. It is written back as
        // given on update.
        get { return this._datetime; }
        set { this._datetime = value; }
    }

    /// <summary>
    /// Gets or sets 业务Uid
    /// </summary>
    public string BussinessUid
    {
        // BussinessUid is a string here but the column is declared INT. Convert reads it back with
        // ToString, so non-numeric text survives the round trip.
        get { return this._bussinessUid; }
        set { this._bussinessUid = value; }
    }

    /// <summary>
    /// Gets or sets 业务Id
    /// </summary>
    public long BussinessId
    {
        get { return this._bussinessId; }
        set { this._bussinessId = value; }
    }

    /// <summary>
    /// Gets or sets 选择会员
    /// </summary>
    public Customer2 Customer
    {
        // Customer must be non-null for Insert and Update, which read Customer.Id. A loaded record
        // carries only the member's Id.
        get { return this._customer; }
        set { this._customer = value; }
    }

    /// <summary>
    /// Gets or sets 原有金额
    /// </summary>
    public decimal OldMoney
    {
        // OldMoney and NewMoney are persisted as text columns and fall back to zero on load when
        // unparsable.
        get { return this._oldMoney; }
        set { this._oldMoney = value; }
    }

    /// <summary>
    /// Gets or sets 充值金额
    /// </summary>
    public decimal RechargeMoney
    {
        get { return this._rechargeMoney; }
        set { this._rechargeMoney = value; }
    }

    /// <summary>
    /// Gets or sets 赠送金额
    /// </summary>
    public decimal GiftMoney
    {
        get { return this._giftMoney; }
        set { this._giftMoney = value; }
    }

    /// <summary>
    /// Gets or sets 消费金额
    /// </summary>
    public decimal BuyMoney
    {
        get { return this._buyMoney; }
        set { this._buyMoney = value; }
    }

    /// <summary>
    /// Gets or sets 新金额
    /// </summary>
    public decimal NewMoney
    {
        get { return this._newMoney; }
        set { this._newMoney = value; }
    }

    /// <summary>
    /// Gets or sets 备注
    /// </summary>
    public string Remarks
    {
        get { return this._remarks; }
        set { this._remarks = value; }
    }
}
