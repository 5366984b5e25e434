/// <summary>
/// Plain data holder pairing a coupon code with its promotion coupon id and its definition.
/// </summary>
internal sealed class CouponCodeInfo
{
	public long PromotionCouponId;
	public string Code;
	public CouponDefinition PromotionCoupon;
}
