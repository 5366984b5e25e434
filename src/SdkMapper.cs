/*
 * Converts pass-product data between SDK value objects and the app's own models, one property at a
 * time. Each ToCustomerPassProductList overload, chosen by the list's element type, turns a null
 * list into an empty one and maps every element in order through the matching private Convert
 * overload. Only the PassProductItem overload maps outward to SDK objects; the others map SDK
 * objects inward. All conversion members are static and keep no state.
 */
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;
using System;
using System.Collections.Generic;

/// <summary>
/// 通行证适配器
/// </summary>
internal sealed class SdkMapper
{
    /// <summary>
    /// Empty constructor; every conversion here is static, so no instance is needed.
    /// </summary>
    public SdkMapper()
    {
    }
   
    /// <summary>
    /// 通行证商品转换
    /// </summary>
    /// <param name="sdkPassProducts"></param>
    /// <returns></returns>
    internal static List<PromotionRule> ToCustomerPassProductList(List<SdkPassProduct> sdkPassProducts)
    {
        // Never returns null: a null input gives an empty list, and the output matches the input
        // one-for-one in order.
        List<PromotionRule> passProducts = new List<PromotionRule>();
        if (sdkPassProducts != null)
        {
            // Convert reads each element without a null check, so the input list must hold no null
            // entries.
            sdkPassProducts.ForEach(sdkPassProduct => passProducts.Add(Convert(sdkPassProduct)));
        }
        
        return passProducts;
    }
    /// <summary>
    /// 通行证商品转换
    /// </summary>
    /// <param name="sdkPassProduct"></param>
    /// <returns></returns>
    private static PromotionRule Convert(SdkPassProduct sdkPassProduct)
    {
        // Straight copy of 18 properties; any PromotionRule property not listed keeps its default.
        return new PromotionRule
        {
            Uid = sdkPassProduct.Uid,
            Id = sdkPassProduct.Id,
            Enable = sdkPassProduct.Enable,
            CreatedDate = sdkPassProduct.CreatedDate,
            UpdatedDate = sdkPassProduct.UpdatedDate,
            Description = sdkPassProduct.Description,
            ProductId = sdkPassProduct.ProductId,
            Times = sdkPassProduct.Times,
            Price = sdkPassProduct.Price,
            TimeLimitType = sdkPassProduct.TimeLimitType,
            DurationInDays = sdkPassProduct.DurationInDays,
            LimitBeginDateTime = sdkPassProduct.LimitBeginDateTime,
            LimitEndDateTime = sdkPassProduct.LimitEndDateTime,
            UsageLimitType = sdkPassProduct.UsageLimitType,
            UsageLimitTimes = sdkPassProduct.UsageLimitTimes,
            PassProductType = sdkPassProduct.PassProductType,
            PromotionRuleUserId = sdkPassProduct.PromotionRuleUserId,
            PromotionRuleId = sdkPassProduct.PromotionRuleId
        };
    }

    /// <summary>
    /// 通行证商品促销关联转换
    /// </summary>
    /// <param name="sdkPromotions"></param>
    /// <returns></returns>
    internal static List<ProductPassModel> ToCustomerPassProductList(List<SdkPassProductPromotion> sdkPromotions)
    {
        // Same null-to-empty rule as the other overloads; picked when the elements are
        // SdkPassProductPromotion.
        List<ProductPassModel> passProductPromotions = new List<ProductPassModel>();
        if (sdkPromotions != null)
        {
            sdkPromotions.ForEach(sdkPromotion => passProductPromotions.Add(Convert(sdkPromotion)));
        }

        return passProductPromotions;
    }
    /// <summary>
    /// 通行证商品促销关联转换
    /// </summary>
    /// <param name="sdkPassProduct"></param>
    /// <returns></returns>
    private static ProductPassModel Convert(SdkPassProductPromotion sdkPassProduct)
    {
        // Copies the link between a pass product and a product, its two ids, plus the common
        // record properties.
        return new ProductPassModel
        {
            Uid = sdkPassProduct.Uid,
            Id = sdkPassProduct.Id,
            Enable = sdkPassProduct.Enable,
            CreatedDate = sdkPassProduct.CreatedDate,
            UpdatedDate = sdkPassProduct.UpdatedDate,
            PassProductId = sdkPassProduct.PassProductId,
            ProductId = sdkPassProduct.ProductId
        };
    }

    /// <summary>
    /// 会员通行证商品转换
    /// </summary>
    /// <param name="sdkCustomerPassProducts"></param>
    /// <returns></returns>
    internal static List<PassProductItem> ToCustomerPassProductList(List<SdkCustomerPassProduct> sdkCustomerPassProducts)
    {
        // Null input gives an empty list; elements must be non-null, since this direction's
        // Convert has no null check.
        List<PassProductItem> customerPassProducts = new List<PassProductItem>();
        if (sdkCustomerPassProducts != null)
        {
            sdkCustomerPassProducts.ForEach(sdkCustomerPassProduct => customerPassProducts.Add(Convert(sdkCustomerPassProduct)));
        }

        return customerPassProducts;
    }
    /// <summary>
    /// 会员通行证商品转换
    /// </summary>
    /// <param name="sdkCustomerPassProduct"></param>
    /// <returns></returns>
    private static PassProductItem Convert(SdkCustomerPassProduct sdkCustomerPassProduct)
    {
        // Only the pass product's id is available here, so a PromotionRule stub carries it and
        // leaves every other property at its default; PassProductId 42 becomes PassProduct.Id 42.
        PromotionRule passProduct = new PromotionRule()
        {
            Id = sdkCustomerPassProduct.PassProductId
        };
        return new PassProductItem
        {
            Uid = sdkCustomerPassProduct.Uid,
            Id = sdkCustomerPassProduct.Id,
            Enable = sdkCustomerPassProduct.Enable,
            CreatedDate = sdkCustomerPassProduct.CreatedDate,
            UpdatedDate = sdkCustomerPassProduct.UpdatedDate,
            ChargeUserId = sdkCustomerPassProduct.ChargeUserId,
            CustomerId = sdkCustomerPassProduct.CustomerId,
            PassProduct = passProduct,
            CashierId = sdkCustomerPassProduct.CashierId,
            GuiderId = sdkCustomerPassProduct.GuiderId,
            BuyDate = sdkCustomerPassProduct.BuyDate,
            ExpireDate = sdkCustomerPassProduct.ExpireDate,
            AvailableTimes = sdkCustomerPassProduct.AvailableTimes,
            ValidStartTime = sdkCustomerPassProduct.ValidStartTime,
            PayMethod = sdkCustomerPassProduct.PayMethod,
            PayMethodCode = sdkCustomerPassProduct.PayMethodCode,
            PayAmount = sdkCustomerPassProduct.PayAmount
        };
    }
    /// <summary>
    /// 会员通行证商品转换
    /// </summary>
    /// <param name="customerPassProducts"></param>
    /// <returns></returns>
    internal static List<SdkCustomerPassProduct> ToCustomerPassProductList(List<PassProductItem> customerPassProducts)
    {
        // The one overload that maps app models back to SDK objects; null entries come back as
        // null entries at the same position, because Convert returns null for them.
        List<SdkCustomerPassProduct> sdkCustomerPassProducts = new List<SdkCustomerPassProduct>();
        if (customerPassProducts != null)
        {
            customerPassProducts.ForEach(customerPassProduct => sdkCustomerPassProducts.Add(Convert(customerPassProduct)));
        }

        return sdkCustomerPassProducts;
    }
    /// <summary>
    /// 会员通行证商品转换
    /// </summary>
    /// <param name="customerPassProduct"></param>
    /// <returns></returns>
    private static SdkCustomerPassProduct Convert(PassProductItem customerPassProduct)
    {
        // A null item maps to null rather than throwing, so the output list may hold nulls.
        if (customerPassProduct == null)
        {
            return null;
        }

        // PassProduct must be non-null: its Id becomes PassProductId, the reverse of the stub
        // built when converting inward, so a round trip keeps the id.
        return new SdkCustomerPassProduct
        {
            Uid = customerPassProduct.Uid,
            Id = customerPassProduct.Id,
            Enable = customerPassProduct.Enable,
            CreatedDate = customerPassProduct.CreatedDate,
            UpdatedDate = customerPassProduct.UpdatedDate,
            ChargeUserId = customerPassProduct.ChargeUserId,
            CustomerId = customerPassProduct.CustomerId,
            PassProductId = customerPassProduct.PassProduct.Id,
            CashierId = customerPassProduct.CashierId,
            GuiderId = customerPassProduct.GuiderId,
            BuyDate = customerPassProduct.BuyDate,
            ExpireDate = customerPassProduct.ExpireDate,
            AvailableTimes = customerPassProduct.AvailableTimes,
            ValidStartTime = customerPassProduct.ValidStartTime,
            PayMethod = customerPassProduct.PayMethod,
            PayMethodCode = customerPassProduct.PayMethodCode,
            PayAmount = customerPassProduct.PayAmount
        };
    }

    /// <summary>
    /// 会员通行证商品销售转换
    /// </summary>
    /// <param name="sdkCustomerPassProductSales"></param>
    /// <returns></returns>
    internal static List<PassPurchaseInfo> ToCustomerPassProductList(List<SdkCustomerPassProductSale> sdkCustomerPassProductSales)
    {
        // Null input gives an empty list; each sale must be non-null, since its Convert
        // dereferences it directly.
        List<PassPurchaseInfo> customerPassProductSales = new List<PassPurchaseInfo>();
        if (sdkCustomerPassProductSales != null)
        {
            sdkCustomerPassProductSales.ForEach(sdkCustomerPassProductSale => customerPassProductSales.Add(Convert(sdkCustomerPassProductSale)));
        }

        return customerPassProductSales;
    }
    /// <summary>
    /// 会员通行证商品销售转换
    /// </summary>
    /// <param name="sdkCustomerPassProductSale"></param>
    /// <returns></returns>
    private static PassPurchaseInfo Convert(SdkCustomerPassProductSale sdkCustomerPassProductSale)
    {
        // PassPurchaseInfo takes PassProductId as a plain value, unlike PassProductItem, which
        // wraps it in a PromotionRule stub.
        return new PassPurchaseInfo
        {
            Uid = sdkCustomerPassProductSale.Uid,
            Id = sdkCustomerPassProductSale.Id,
            Enable = sdkCustomerPassProductSale.Enable,
            CreatedDate = sdkCustomerPassProductSale.CreatedDate,
            UpdatedDate = sdkCustomerPassProductSale.UpdatedDate,
            ChargeUserId = sdkCustomerPassProductSale.ChargeUserId,
            CustomerId = sdkCustomerPassProductSale.CustomerId,
            PassProductId = sdkCustomerPassProductSale.PassProductId,
            CashierId = sdkCustomerPassProductSale.CashierId,
            GuiderId = sdkCustomerPassProductSale.GuiderId,
            BuyDate = sdkCustomerPassProductSale.BuyDate,
            ExpireDate = sdkCustomerPassProductSale.ExpireDate,
            AvailableTimes = sdkCustomerPassProductSale.AvailableTimes,
            ValidStartTime = sdkCustomerPassProductSale.ValidStartTime,
            PayMethod = sdkCustomerPassProductSale.PayMethod,
            PayMethodCode = sdkCustomerPassProductSale.PayMethodCode,
            PayAmount = sdkCustomerPassProductSale.PayAmount
        };
    }

    /// <summary>
    /// 会员通行证退货转换
    /// </summary>
    /// <param name="sdkCustomerPassProductRefunds"></param>
    /// <returns></returns>
    internal static List<PassProductRefundRecord> ToCustomerPassProductList(List<SdkCustomerPassProductRefund> sdkCustomerPassProductRefunds)
    {
        // Null input gives an empty list; null refunds inside the list pass through as nulls.
        List<PassProductRefundRecord> customerPassProductRefunds = new List<PassProductRefundRecord>();
        if (sdkCustomerPassProductRefunds != null)
        {
            sdkCustomerPassProductRefunds.ForEach(sdkCustomerPassProductRefund => customerPassProductRefunds.Add(Convert(sdkCustomerPassProductRefund)));
        }

        return customerPassProductRefunds;
    }
    /// <summary>
    /// 会员通行证退货转换
    /// </summary>
    /// <param name="sdkCustomerPassProductRefund"></param>
    /// <returns></returns>
    private static PassProductRefundRecord Convert(SdkCustomerPassProductRefund sdkCustomerPassProductRefund)
    {
        // Null refunds map to null, so for input [r1, null] the result is [converted r1, null].
        if (sdkCustomerPassProductRefund == null)
        {
            return null;
        }

        // Copies 12 properties by name; nothing is derived or defaulted beyond what the refund
        // object holds.
        return new PassProductRefundRecord
        {
            Uid = sdkCustomerPassProductRefund.Uid,
            Id = sdkCustomerPassProductRefund.Id,
            Enable = sdkCustomerPassProductRefund.Enable,
            CreatedDate = sdkCustomerPassProductRefund.CreatedDate,
            UpdatedDate = sdkCustomerPassProductRefund.UpdatedDate,
            CustomerPassProductId = sdkCustomerPassProductRefund.CustomerPassProductId,
            PassProductId = sdkCustomerPassProductRefund.PassProductId,
            CustomerId = sdkCustomerPassProductRefund.CustomerId,
            RefundDatetime = sdkCustomerPassProductRefund.RefundDatetime,
            Description = sdkCustomerPassProductRefund.Description,
            Price = sdkCustomerPassProductRefund.Price,
            CashierId = sdkCustomerPassProductRefund.CashierId
        };
    }
}
