/// <summary>
/// 订单优惠计算流程中排在积分兑换之后、促销规则之前的一步。
/// Leaves the order as it is.
/// </summary>
internal sealed class DiscountStep : IProcessStep
{
    public void Apply(CouponOrderBuilder builder, PromotionContext context)
    {
    }
}
