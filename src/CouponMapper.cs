/*
 * Converts a list of SdkPromotionCoupon objects into CouponDefinition2 objects by assigning the
 * same-named properties one by one. ToCouponList always returns a new list, and ToCoupon does the
 * per-item copy. The output keeps the order of the input, with one entry per input entry.
 */
using Dortetia.Pos.App.Sdk.Vo;
using System.Collections.Generic;

/// <summary>促销卡券 临时转换器</summary>
internal sealed class CouponMapper
{
    /// <summary>卡券</summary>
    /// <param name="coupons">促销卡券列表</param>
    /// <returns>卡券定义列表</returns>
    public static List<CouponDefinition2> ToCouponList(List<SdkPromotionCoupon> coupons)
    {
        List<CouponDefinition2> couponDefinitions = new List<CouponDefinition2>();

        // A null or empty input skips the loop and yields an empty list, never null, so callers
        // can iterate the result without a null check.
        if (coupons != null && coupons.Count > 0)
        {
            // Each element is converted in order, so output index i matches input index i; a null
            // element becomes a null entry rather than being dropped, e.g. [a, null, b] gives [A,
            // null, B].
            coupons.ForEach(item => couponDefinitions.Add(ToCoupon(item)));
        }
        return couponDefinitions;
    }

    /// <summary>卡券</summary>
    /// <param name="coupon">促销卡券</param>
    /// <returns>卡券定义</returns>
    private static CouponDefinition2 ToCoupon(SdkPromotionCoupon coupon)
    {
        CouponDefinition2 result = null;
        // A null coupon returns null instead of throwing, which is what lets a list with null
        // entries pass through ToCouponList.
        if (coupon != null)
        {
            // Every value is assigned directly from the source property of the same name, with no
            // conversion, defaulting or validation, so an out-of-range or empty field on the
            // coupon appears unchanged on the definition.
            result = new CouponDefinition2()
            {
                Uid = coupon.Uid
            ,
                Id = coupon.Id
            ,
                Enable = coupon.Enable
            ,
                CreatedDate = coupon.CreatedDate
            ,
                UpdatedDate = coupon.UpdatedDate
               ,
                Name = coupon.Name
               ,
                CouponType = coupon.CouponType
               ,
                CodeLength = coupon.CodeLength
               ,
                StartDate = coupon.StartDate
               ,
                EndDate = coupon.EndDate
               ,
                AvaliableBeginTime = coupon.AvaliableBeginTime
               ,
                AvaliableEndTime = coupon.AvaliableEndTime
               ,
                AvaliableQuantity = coupon.AvaliableQuantity
               ,
                AvaliableDays = coupon.AvaliableDays
               ,
                PrintingRequireCustomer = coupon.PrintingRequireCustomer
               ,
                PrintingRequireAmount = coupon.PrintingRequireAmount
               ,
                RequiredAmount = coupon.RequiredAmount
               ,
                CanUseJustInTime = coupon.CanUseJustInTime
               ,
                Printable = coupon.Printable
               ,
                Salable = coupon.Salable
               ,
                SellingPrice = coupon.SellingPrice
               ,
                CouponTemplate = coupon.CouponTemplate
               ,
                DefaultImagePath = coupon.DefaultImagePath
               ,
                Description = coupon.Description
            };
        }
        // The result is null only when the input coupon was null; otherwise it is the filled
        // definition.
        return result;


    }
}
