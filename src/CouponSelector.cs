/*
 * Picks at most one printable coupon for the current order and stores it on the shared
 * PromotionContext. SelectPrintableCoupon does nothing when the current order already has a saved
 * discount. Otherwise it fetches candidate coupons from the order pipeline's calculator and sorts
 * them through CalculateAmountDeduction. It then turns the first printable one into a
 * CouponCodeInfo with a random numeric code.
 */
using System.Collections.Generic;

internal sealed partial class CouponSelector
{
    private PromotionContext context;
    /// <summary>
    /// Codes are drawn only from the ten digits, so each generated code is numeric with the
    /// definition's CodeLength characters.
    /// </summary>
    private RandomStringGenerator randomString = new RandomStringGenerator("0123456789");

    public CouponSelector(PromotionContext context)
    {
        this.context = context;
    }

    private CouponCodeInfo CreateCoupon(CouponDefinition item)
    {
        CouponCodeInfo coupon = new CouponCodeInfo();
        coupon.PromotionCoupon = item;
        coupon.Code = randomString.GenerateRandomString(item.CodeLength);
        coupon.PromotionCouponId = item.Id;
        return coupon;
    }

    private long GetMemberId()
    {
        // The member id passed to the coupon lookup is 0 when the current order has no member.
        return context.GetCurrent().Member != null ? context.GetCurrent().Member.Id : 0;
    }

    private bool HasDiscount()
    {
        return context.GetCurrent().GetSavedDiscountPrice() > 0;
    }

    private void SortCoupons(List<CouponDefinition> items)
    {
        // List.Sort is not stable, so coupons with equal keys, such as several whose key is 0, may
        // end up in any relative order.
        items.Sort((item1, item2) => { return Sort(item1, item2); });
    }

    /// <summary>
    /// The coupon that asks the most spent comes first; those that ask nothing come last.
    /// </summary>
    private static int Sort(CouponDefinition item1, CouponDefinition item2)
    {
        return CalculateAmountDeduction(item1).CompareTo(CalculateAmountDeduction(item2));
    }

    public void SelectPrintableCoupon()
    {
        //有优惠不赠送优惠券
        if (HasDiscount())
            return;

        if (!HasDiscount())
        {
            var coupons = OrderPipeline.GetInstance().GetCalculator().FindCoupons(context.GetCurrent().StoreSubjectId, context.GetEnableBrandId(), GetMemberId(), context.GetCurrent().BirthdayDate);
            if (coupons == null || coupons.Count <= 0)
                return;

            SortCoupons(coupons);

            foreach (CouponDefinition item in coupons)
            {
                //一次生成一张优惠券，供打印使用
                if (item.Printable == (int)YesOrNoEnum.Yes)
                {
                    CouponCodeInfo promotionCoupon = CreateCoupon(item);
                    // Only the first printable coupon in sorted order is kept; if none is
                    // printable, context.PromotionCoupon keeps whatever value it had before.
                    context.PromotionCoupon = promotionCoupon;
                    break;
                }
            }
            return;
        }
    }

    internal static int CalculateAmountDeduction(CouponDefinition item)
    {
        if (item.PrintingRequireAmount == 0)
            return 0;
        // Example: RequiredAmount 50.5 gives decimal.ToInt32(50500) * -1 = -50500 and 20 gives
        // -20000, so the 50.5 coupon sorts first in ascending order; a coupon with
        // PrintingRequireAmount 0 gets 0 and lands after all positive amounts. ToInt32 drops
        // fractions below 0.001 and throws OverflowException once RequiredAmount * 1000 leaves the
        // int range.
        return decimal.ToInt32(item.RequiredAmount * 1000) * -1;
    }
}
