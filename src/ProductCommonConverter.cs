/*
 * Maps SDK product common attributes into CommonAttribute objects, either a whole list or a single
 * item. Nullable SDK values become plain ints and decimals, with a default when they are missing.
 * Identity and date fields are copied unchanged.
 */
using System;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

sealed class ProductCommonConverter
{
    /// <summary>
    /// Holds no state; all conversion goes through the static methods.
    /// </summary>
    public ProductCommonConverter()
    {
    }

    /// <summary>
    /// Always returns a new list: empty for null or empty input, otherwise one entry per input in
    /// the same order.
    /// </summary>
    public static List<CommonAttribute> ConvertAll(List<SdkProductCommonAttribute> sdkCommonAttrList)
    {
        List<CommonAttribute> commonAttrList = new List<CommonAttribute>();
        if(sdkCommonAttrList == null || sdkCommonAttrList.Count <= 0)
        {
            return commonAttrList;
        }
        
        CommonAttribute commonAttribute;
        foreach (SdkProductCommonAttribute productCommonAttr in sdkCommonAttrList)
        {
            // A null element makes Convert return null, and that null is still added, so the
            // result can hold null entries.
            commonAttribute = Convert(productCommonAttr);
            commonAttrList.Add(commonAttribute);
        }
        return commonAttrList;
    }
    /// <summary>
    /// Returns null for null input; otherwise every optional value is unwrapped before building the
    /// result.
    /// </summary>
    public static CommonAttribute Convert(SdkProductCommonAttribute productCommonAttr)
    {
        if(productCommonAttr == null)
        {
            return null;
        }
        // Each ternary turns a missing SDK value into 0, so CommonAttribute never receives null
        // for these fields. For example, a null CommissionValue becomes 0m while 2.5 stays 2.5.
        int CommissionType = productCommonAttr.CommissionType == null ? 0 : (int)productCommonAttr.CommissionType;
        decimal CommissionValue = productCommonAttr.CommissionValue == null ? 0 : (decimal)productCommonAttr.CommissionValue;
        int RewardPointType = productCommonAttr.RewardPointType == null ? 0 : (int)productCommonAttr.RewardPointType;
        decimal RewardPoint = productCommonAttr.RewardPoint == null ? 0 : (decimal)productCommonAttr.RewardPoint;
        int CanAppointed = productCommonAttr.CanAppointed == null ? 0 : (int)productCommonAttr.CanAppointed;
        int IsTiming = productCommonAttr.IsTiming == null ? 0 : (int)productCommonAttr.IsTiming;
        int MinutesForSalePrice = productCommonAttr.MinutesForSalePrice == null ? 0 : (int)productCommonAttr.MinutesForSalePrice;
        int AtLeastMinutes = productCommonAttr.AtLeastMinutes == null ? 0 : (int)productCommonAttr.AtLeastMinutes;
        // EnableBatch is the one field whose missing value defaults to 1 instead of 0, so an SDK
        // item without it ends up with EnableBatch 1.
        int EnableBatch = productCommonAttr.EnableBatch == null ? 1 : (int)productCommonAttr.EnableBatch;
        int StockDeductionType = productCommonAttr.StockDeductionType == null ? 0 : (int)productCommonAttr.StockDeductionType;
        int IsWeighing = productCommonAttr.IsWeighing == null ? 0 : (int)productCommonAttr.IsWeighing;
        int DisableEntireDiscount = productCommonAttr.DisableEntireDiscount == null ? 0 : (int)productCommonAttr.DisableEntireDiscount;
        int IsCurrent = productCommonAttr.IsCurrent == null ? 0 : (int)productCommonAttr.IsCurrent;
        int IsPrior = productCommonAttr.IsPrior == null ? 0 : (int)productCommonAttr.IsPrior;
        int HideFromClient = productCommonAttr.HideFromClient == null ? 0 : (int)productCommonAttr.HideFromClient;
        int HideFromSelfService = productCommonAttr.HideFromSelfService == null ? 0 : (int)productCommonAttr.HideFromSelfService;
        int DiscardPriceType = productCommonAttr.DiscardPriceType == null ? 0 : (int)productCommonAttr.DiscardPriceType;
        // Uid, Id, Enable, CreatedDate, UpdatedDate and ProductId are copied as they are, with no
        // defaults.
        return new CommonAttribute
        {
            Uid = productCommonAttr.Uid,
            Id = productCommonAttr.Id,
            Enable = productCommonAttr.Enable,
            CreatedDate = productCommonAttr.CreatedDate,
            UpdatedDate = productCommonAttr.UpdatedDate,
            ProductId = productCommonAttr.ProductId,
            CommissionType = CommissionType,
            CommissionValue = CommissionValue,
            RewardPointType = RewardPointType,
            RewardPoint = RewardPoint,
            CanAppointed = CanAppointed,
            IsTiming = IsTiming,
            MinutesForSalePrice = MinutesForSalePrice,
            AtLeastMinutes = AtLeastMinutes,
            EnableBatch = EnableBatch,
            StockDeductionType = StockDeductionType,
            IsWeighing = IsWeighing,
            DisableEntireDiscount = DisableEntireDiscount,
            IsCurrent = IsCurrent,
            IsPrior = IsPrior,
            HideFromClient = HideFromClient,
            HideFromSelfService = HideFromSelfService,
            DiscardPriceType = DiscardPriceType,
        };
    }
}
