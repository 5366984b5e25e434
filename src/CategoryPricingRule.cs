using App.Customers;

/// <summary>
/// 分类加价规则
/// </summary>
sealed class CategoryPricingRule : EntityBase
{
    /// <summary>
    /// 产品分类编号
    /// </summary>
    public long CategoryId { get; set; }

    /// <summary>
    /// 加价规则
    /// </summary>
    public int RuleType { get; set; }

    /// <summary>
    /// 固定值
    /// </summary>
    public decimal FixedPoint { get; set; }

    /// <summary>
    /// 售价百分比
    /// </summary>
    public decimal SellPricePercent { get; set; }

}
