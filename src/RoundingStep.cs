/// <summary>
/// 订单优惠计算流程中排在分摊之后的舍入一步。
/// Leaves the order as it is; the round-off of a payment is BillingCalculator.RoundRemainder.
/// </summary>
internal sealed class RoundingStep : IProcessStep
{
    public void Apply(CouponOrderBuilder builder, PromotionContext context)
    {
    }
}
