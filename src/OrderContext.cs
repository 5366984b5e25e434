/// <summary>
/// 优惠规则计算时的订单信息
/// </summary>
internal sealed class OrderContext
{
    public CouponOrderBuilder OrderBuilder;
}
