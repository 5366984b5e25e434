using App.Customers;

/// <summary>
/// 商品通用属性：提成、积分、计时、批次、称重等设置，按商品一条
/// </summary>
internal sealed class CommonAttribute : EntityBase
{
    public CommonAttribute()
    {
    }

    public CommonAttribute(long id) : base(id)
    {
    }

    public long ProductId { get; set; }

    public int CommissionType { get; set; }

    public decimal CommissionValue { get; set; }

    public int RewardPointType { get; set; }

    public decimal RewardPoint { get; set; }

    public decimal DiscountValue { get; set; }

    public int CanAppointed { get; set; }

    public int IsTiming { get; set; }

    public int MinutesForSalePrice { get; set; }

    public int AtLeastMinutes { get; set; }

    public int EnableBatch { get; set; }

    public int StockDeductionType { get; set; }

    public int IsWeighing { get; set; }

    public int DisableEntireDiscount { get; set; }

    public int IsCurrent { get; set; }

    public int IsPrior { get; set; }

    public int HideFromClient { get; set; }

    public int HideFromSelfService { get; set; }

    public int DiscardPriceType { get; set; }
}
