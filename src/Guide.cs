/*
 * Holds a guide's contact details, commission percentages, photo path, daily product limit,
 * validity dates and remarks as plain get/set properties on top of EntityBase. It also provides
 * one shared placeholder guide. GetNone builds that placeholder lazily with id ID_NONE and a
 * display name from the string table, and hands the same object back on every later call.
 */
using App.Customers;
using S = StringTable;

/// 导游类。
/// 导游信息。
internal sealed class Guide : EntityBase
{
    #region fields
    /// <summary>
    /// Holds the placeholder built by GetNone; any change a caller makes to it is seen by every
    /// later GetNone caller.
    /// </summary>
    private static Guide instance;

    private string jobNumber;
    private string name;
    private string tel;
    /// <summary>
    /// The commission fields are decimals, stored exactly as set with no range check.
    /// </summary>
    private decimal commissionPercent;
    private decimal rechargeCommissionPercent;
    private decimal passProductCommissionPercent;
    private decimal shoppingCardCommissionPercent;
    private string photoPath;
    private int limitGuideProduct;
    /// <summary>
    /// Dates are kept as strings; this class neither parses nor checks them.
    /// </summary>
    private string startDate;
    private string validThru;
    private string remarks;
    #endregion

    #region constructors
    /// <summary>
    /// A new guide starts with id ID_NONE until one is assigned.
    /// </summary>
    public Guide()
        : this(ID_NONE)
    {
    }


    public Guide(long id) : base(id) { }
    #endregion

    #region methods

    public static Guide GetNone()
    {
        if (instance == null)
        {
            instance = new Guide();
            // The constructor already passed ID_NONE to the base; this sets it again through the
            // property.
            instance.Id = ID_NONE;
            instance.Name = S.Get(-923074964);
        }
        return instance;
    }
    #endregion

    #region properties

    /// 工号
    public string JobNumber
    {
        get { return jobNumber; }
        set { jobNumber = value; }
    }
    /// 姓名
    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    /// 电话
    public string Tel
    {
        get { return tel; }
        set { tel = value; }
    }
    /// 销售提成百分比
    public decimal CommissionPercent
    {
        get { return commissionPercent; }
        set { commissionPercent = value; }
    }
    /// 充值提成百分比
    public decimal RechargeCommissionPercent
    {
        get { return rechargeCommissionPercent; }
        set { rechargeCommissionPercent = value; }
    }
    /// 通票销售提成百分比
    public decimal PassProductCommissionPercent
    {
        get { return passProductCommissionPercent; }
        set { passProductCommissionPercent = value; }
    }
    /// 购物卡销售提成百分比
    public decimal ShoppingCardCommissionPercent
    {
        get { return shoppingCardCommissionPercent; }
        set { shoppingCardCommissionPercent = value; }
    }
    /// 照片
    public string PhotoPath
    {
        get { return photoPath; }
        set { photoPath = value; }
    }
    /// 每日限制导游产品张数
    public int LimitGuideProduct
    {
        get { return limitGuideProduct; }
        set { limitGuideProduct = value; }
    }
    /// 开始日期
    public string StartDate
    {
        get { return startDate; }
        set { startDate = value; }
    }
    /// 有效期至
    public string ValidThru
    {
        get { return validThru; }
        set { validThru = value; }
    }
    /// 备注
    public string Remarks
    {
        get { return remarks; }
        set { remarks = value; }
    }
    #endregion
}
