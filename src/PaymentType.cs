using System;
using App.Customers;

/// <summary>
/// A payment-type entity. The fields are plain storage with no validation, so the values hold
/// whatever the caller sets.
/// </summary>
internal sealed class PaymentType : EntityBase
{
    /// <summary>
    /// 现金的支付方式代号
    /// </summary>
    public const int CODE_CASH = 1;

    #region 變數欄位設定
    private int code;
    private string name;
    private bool showInClient;
    private bool useForRecharge;
    /// <summary>
    /// Surcharge is stored as given. No range or sign is enforced.
    /// </summary>
    private decimal surcharge;
    /// <summary>
    /// Reorder is a sort key, and nothing here keeps it unique.
    /// </summary>
    private int reorder;
    private bool isSystem;


    #endregion
    #region 建構子

    /// <summary>
    /// 初始建構子
    /// </summary>   
    public PaymentType()
        : this(ID_NONE)
    {

    }

    /// <summary>
    /// 指定Id建構子
    /// </summary>    
    public PaymentType(Int64 e)
        : base(e)
    {
    }
    #endregion
    #region 欄位設定
    /// <summary>
    /// 方案代號
    /// </summary>
    public int Code
    {
        get { return code; }
        set { code = value; }
    }
    /// <summary>
    /// 方案名稱
    /// </summary>
    public String Name
    {
        get { return name; }
        set { name = value; }
    }
    /// <summary>
    /// 是否顯示於前台
    /// </summary>
    public bool ShowInClient
    {
        get { return showInClient; }
        set { showInClient = value; }
    }
    /// <summary>
    /// 是否用於儲值
    /// </summary>
    public bool UseForRecharge
    {
        get { return useForRecharge; }
        set { useForRecharge = value; }
    }
    /// <summary>
    /// 附加費
    /// </summary>
    public decimal Surcharge
    {
        get { return surcharge; }
        set { surcharge = value; }
    }
    /// <summary>
    /// 順序
    /// </summary>
    public int Reorder
    {
        get { return reorder; }
        set { reorder = value; }
    }
    /// <summary>
    /// 是否獨立支付：代號 11、12 的方案獨自付清整單（PaymentViewModel.AddPayment 加入時清空其他方案），
    /// 不與其他方案並列
    /// </summary>
    public bool IsCombined
    {
        get { return Code == 11 || Code == 12; }
    }

    /// <summary>
    /// 是否線上支付：收銀時經支付服務扣款的方案（TicketPaymentViewModel.Confirm 送出代號非現金者），
    /// 撤單時亦經支付服務退款
    /// </summary>
    public bool IsOnline
    {
        get { return Code != CODE_CASH; }
    }

    /// <summary>
    /// 是否為系統預設
    /// </summary>
    public bool IsSystem
    {
        get { return isSystem; }
        set { isSystem = value; }
    }
    #endregion
}
