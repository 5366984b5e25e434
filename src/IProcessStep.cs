/// <summary>
/// 订单优惠计算流程中的一步
/// </summary>
internal interface IProcessStep
{
    void Apply(CouponOrderBuilder builder, PromotionContext context);
}
