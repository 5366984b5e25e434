using App.Customers;

/// <summary>
/// 套餐定义表模型
/// </summary>
internal sealed class PromotionRuleEntry : EntityBase {

    /// <summary>
    /// 优惠规则ID
    /// </summary>
    public long PromotionRuleId { get; set; }

    /// <summary>
    /// 产品名称
    /// </summary>
    public string ComboName { get; set; }

    /// <summary>
    /// 套餐价格
    /// </summary>
    public decimal ComboPrice { get; set; }

    /// <summary>
    /// 是否在终端显示
    /// </summary>
    public int ShowInCategory { get; set; }

    /// <summary>
    /// 产品图片
    /// </summary>
    public string DefaultImagePath { get; set; }
}
