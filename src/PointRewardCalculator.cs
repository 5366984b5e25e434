/// <summary>
/// 会员积分：按最终金额计算本单赠送的积分
/// </summary>
internal sealed class PointRewardCalculator : IProcessStep
{
    /// <summary>
    /// Only a member whose category earns points (level 1) gets reward points.
    /// </summary>
    public void Apply(CouponOrderBuilder builder, PromotionContext context)
    {
        if (builder.customerInfo == null || builder.customerInfo.Id <= 0 || builder.customerInfo.GetLevel() != 1)
        {
            return;
        }
        context.SetCustomerRewardPoint(new DiscountCalculator(context).CalculateDiscount());
    }
}
