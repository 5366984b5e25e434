using System.Collections.ObjectModel;
using App.Customers;

/// <summary>
/// 购物车：销售界面正在录入的单据，结账时转换为销售单
/// </summary>
internal sealed class Cart : EntityBase
{
    private ObservableCollection<CartLineViewModel> cartItems = new ObservableCollection<CartLineViewModel>();
    private int saleMode;
    private string sn;
    private string datetime;
    private decimal totalQuantity;
    private decimal totalOriginalAmount;
    private decimal totalAmount;
    private decimal totalProfit;
    private decimal totalDiscount;
    private decimal wholeDiscount = 100;
    private decimal? entireTotalAmount;
    private decimal rounding;
    private decimal takeMoney;
    private decimal changeMoney;
    private Operator cashier;
    private Guide guider;
    private Customer2 customer;
    private decimal customerBalance;
    private decimal customerPoint;
    private bool isReversed;
    private string reverseTime;
    private string reverseRemark;
    private Operator reverseCashier;
    private long deliveryId;
    private string webOrderNo;
    private string markNo;
    private decimal alreadyCalculatePointToMoney;
    private decimal? appliedMoneyFromCustomerPoint;
    private decimal customerRewardPoint;
    private string tables;
    private int peopleNum;
    private decimal taxFee;
    private decimal serviceFee;
    private int spendOutStore;
    private bool isWholeSale;
    private bool isRefund;
    private string remarks;
    private long promotionCouponId;
    private string couponCode;
    private CouponCodeInfo coupon;

    /// <summary>
    /// 购物车明细
    /// </summary>
    public ObservableCollection<CartLineViewModel> CartItems
    {
        get { return cartItems; }
        set { Set(ref cartItems, value); }
    }

    /// <summary>
    /// 销售模式：奇数为退货
    /// </summary>
    public int SaleMode
    {
        get { return saleMode; }
        set { Set(ref saleMode, value); }
    }

    public string Sn
    {
        get { return sn; }
        set { Set(ref sn, value); }
    }

    public string Datetime
    {
        get { return datetime; }
        set { Set(ref datetime, value); }
    }

    public decimal TotalQuantity
    {
        get { return totalQuantity; }
        set { Set(ref totalQuantity, value); }
    }

    public decimal TotalOriginalAmount
    {
        get { return totalOriginalAmount; }
        set { Set(ref totalOriginalAmount, value); }
    }

    public decimal TotalAmount
    {
        get { return totalAmount; }
        set { Set(ref totalAmount, value); }
    }

    public decimal TotalProfit
    {
        get { return totalProfit; }
        set { Set(ref totalProfit, value); }
    }

    public decimal TotalDiscount
    {
        get { return totalDiscount; }
        set { Set(ref totalDiscount, value); }
    }

    /// <summary>
    /// 整单折扣（百分比，100为不打折）
    /// </summary>
    public decimal WholeDiscount
    {
        get { return wholeDiscount; }
        set { Set(ref wholeDiscount, value); }
    }

    /// <summary>
    /// 整单改价后的应收金额，未改价为 null
    /// </summary>
    public decimal? EntireTotalAmount
    {
        get { return entireTotalAmount; }
        set { Set(ref entireTotalAmount, value); }
    }

    public decimal Rounding
    {
        get { return rounding; }
        set { Set(ref rounding, value); }
    }

    public decimal TakeMoney
    {
        get { return takeMoney; }
        set { Set(ref takeMoney, value); }
    }

    public decimal ChangeMoney
    {
        get { return changeMoney; }
        set { Set(ref changeMoney, value); }
    }

    public Operator Cashier
    {
        get { return cashier; }
        set { Set(ref cashier, value); }
    }

    public Guide Guider
    {
        get { return guider; }
        set { Set(ref guider, value); }
    }

    public Customer2 Customer
    {
        get { return customer; }
        set { Set(ref customer, value); }
    }

    public decimal CustomerBalance
    {
        get { return customerBalance; }
        set { Set(ref customerBalance, value); }
    }

    public decimal CustomerPoint
    {
        get { return customerPoint; }
        set { Set(ref customerPoint, value); }
    }

    public bool IsReversed
    {
        get { return isReversed; }
        set { Set(ref isReversed, value); }
    }

    public string ReverseTime
    {
        get { return reverseTime; }
        set { Set(ref reverseTime, value); }
    }

    public string ReverseRemark
    {
        get { return reverseRemark; }
        set { Set(ref reverseRemark, value); }
    }

    public Operator ReverseCashier
    {
        get { return reverseCashier; }
        set { Set(ref reverseCashier, value); }
    }

    public long DeliveryId
    {
        get { return deliveryId; }
        set { Set(ref deliveryId, value); }
    }

    public string WebOrderNo
    {
        get { return webOrderNo; }
        set { Set(ref webOrderNo, value); }
    }

    public string MarkNo
    {
        get { return markNo; }
        set { Set(ref markNo, value); }
    }

    public decimal AlreadyCalculatePointToMoney
    {
        get { return alreadyCalculatePointToMoney; }
        set { Set(ref alreadyCalculatePointToMoney, value); }
    }

    public decimal? AppliedMoneyFromCustomerPoint
    {
        get { return appliedMoneyFromCustomerPoint; }
        set { Set(ref appliedMoneyFromCustomerPoint, value); }
    }

    public decimal CustomerRewardPoint
    {
        get { return customerRewardPoint; }
        set { Set(ref customerRewardPoint, value); }
    }

    public string Tables
    {
        get { return tables; }
        set { Set(ref tables, value); }
    }

    public int PeopleNum
    {
        get { return peopleNum; }
        set { Set(ref peopleNum, value); }
    }

    public decimal TaxFee
    {
        get { return taxFee; }
        set { Set(ref taxFee, value); }
    }

    public decimal ServiceFee
    {
        get { return serviceFee; }
        set { Set(ref serviceFee, value); }
    }

    public int SpendOutStore
    {
        get { return spendOutStore; }
        set { Set(ref spendOutStore, value); }
    }

    public bool IsWholeSale
    {
        get { return isWholeSale; }
        set { Set(ref isWholeSale, value); }
    }

    public bool IsRefund
    {
        get { return isRefund; }
        set { Set(ref isRefund, value); }
    }

    public string Remarks
    {
        get { return remarks; }
        set { Set(ref remarks, value); }
    }

    public long PromotionCouponId
    {
        get { return promotionCouponId; }
        set { Set(ref promotionCouponId, value); }
    }

    public string CouponCode
    {
        get { return couponCode; }
        set { Set(ref couponCode, value); }
    }

    public CouponCodeInfo Coupon
    {
        get { return coupon; }
        set { Set(ref coupon, value); }
    }
}
