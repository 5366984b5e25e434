/// <summary>
/// Converts promotion records from the SDK's Vo types into the application's promotion models, with
/// one pair of methods per record kind. Each element converter returns null for null input and
/// otherwise builds a new model by assigning the five shared base fields (Uid, Id, Enable,
/// CreatedDate, UpdatedDate) plus that kind's own fields. Each list overload is named
/// ConvertComboGroups, is chosen by the element type of its argument, and runs the matching element
/// converter over every entry. The class holds no state, so its methods can be called in any order.
/// </summary>
internal sealed class PromotionConverter
{
    /// <summary>
    /// A null list yields an empty list, not null. A null element yields a null entry at the same
    /// position, so a non-null input list and its output always have the same count.
    /// </summary>
    public static System.Collections.Generic.List<PromotionCampaign> ConvertComboGroups(System.Collections.Generic.List<Dortetia.Pos.App.Sdk.Vo.SdkPromotionRule> source)
    {
        var rules = new System.Collections.Generic.List<PromotionCampaign>();

        source?.ForEach(rule => rules.Add(ConvertRule(rule)));

        return rules;
    }

    /// <summary>
    /// Schedule fields (StartDatetime, EndDatetime, CronExpression, ExcludeDateTime) are assigned
    /// with no validation, so an end before the start or an empty cron expression passes through as
    /// given.
    /// </summary>
    public static PromotionCampaign ConvertRule(Dortetia.Pos.App.Sdk.Vo.SdkPromotionRule source)
    {
        if (source == null) return null;

        var rule = new PromotionCampaign()
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            Name = source.Name,
            Type = source.Type,
            StartDatetime = source.StartDatetime,
            EndDatetime = source.EndDatetime,
            ForRShop = source.ForRShop,
            ForEShop = source.ForEShop,
            ForCustomer = source.ForCustomer,
            CronExpression = source.CronExpression,
            ExcludeDateTime = source.ExcludeDateTime,
            EnjoyCustomerDiscount = source.EnjoyCustomerDiscount,
            MaxDiscountableQuantity = source.MaxDiscountableQuantity,
            UseType = source.UseType,
            PromotionCouponId = source.PromotionCouponId,
        };

        return rule;
    }

    /// <summary>
    /// Every list overload has the same name and differs only in element type. A bare null argument
    /// is therefore ambiguous at compile time and needs a typed variable or a cast.
    /// </summary>
    public static System.Collections.Generic.List<PromotionRuleEntry> ConvertComboGroups(System.Collections.Generic.List<Dortetia.Pos.App.Sdk.Vo.SdkPromotionComboGroup> source)
    {
        var comboGroups = new System.Collections.Generic.List<PromotionRuleEntry>();

        source?.ForEach(comboGroup => comboGroups.Add(ConvertComboGroup(comboGroup)));

        return comboGroups;
    }

    /// <summary>
    /// PromotionRuleId is assigned as a plain value. Nothing here checks that a converted rule with
    /// that id exists.
    /// </summary>
    public static PromotionRuleEntry ConvertComboGroup(Dortetia.Pos.App.Sdk.Vo.SdkPromotionComboGroup source)
    {
        if (source == null) return null;

        var comboGroup = new PromotionRuleEntry()
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            PromotionRuleId = source.PromotionRuleId,
            ComboName = source.ComboName,
            ComboPrice = source.ComboPrice,
            ShowInCategory = source.ShowInCategory,
            DefaultImagePath = source.DefaultImagePath,
        };

        return comboGroup;
    }

    public static System.Collections.Generic.List<PromotionRuleItem> ConvertComboGroups(System.Collections.Generic.List<Dortetia.Pos.App.Sdk.Vo.SdkPromotionCombo> source)
    {
        var combos = new System.Collections.Generic.List<PromotionRuleItem>();

        source?.ForEach(combo => combos.Add(ConvertCombo(combo)));

        return combos;
    }

    /// <summary>
    /// The three parent ids (rule, combo group, option package) are copied as plain values. The
    /// returned lists are flat, and any grouping by these ids is left to callers.
    /// </summary>
    public static PromotionRuleItem ConvertCombo(Dortetia.Pos.App.Sdk.Vo.SdkPromotionCombo source)
    {
        if (source == null) return null;

        var combo = new PromotionRuleItem()
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            PromotionRuleId = source.PromotionRuleId,
            PromotionComboGroupId = source.PromotionComboGroupId,
            PromotionOptionPackageId = source.PromotionOptionPackageId,
            ProductId = source.ProductId,
            ProductQuantity = source.ProductQuantity,
        };

        return combo;
    }

    public static System.Collections.Generic.List<PromotionGiftModel> ConvertComboGroups(System.Collections.Generic.List<Dortetia.Pos.App.Sdk.Vo.SdkPromotionGift> source)
    {
        var gifts = new System.Collections.Generic.List<PromotionGiftModel>();

        source?.ForEach(gift => gifts.Add(ConvertGift(gift)));

        return gifts;
    }

    /// <summary>
    /// BasketProductsAndCount and GiftProductsAndCount are assigned as they are. Their format is
    /// neither parsed nor checked here.
    /// </summary>
    public static PromotionGiftModel ConvertGift(Dortetia.Pos.App.Sdk.Vo.SdkPromotionGift source)
    {
        if (source == null) return null;

        var gift = new PromotionGiftModel()
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            PromotionRuleId = source.PromotionRuleId,
            BasketProductsAndCount = source.BasketProductsAndCount,
            GiftProductsAndCount = source.GiftProductsAndCount,
        };

        return gift;
    }

    public static System.Collections.Generic.List<PromotionProductDiscount> ConvertComboGroups(System.Collections.Generic.List<Dortetia.Pos.App.Sdk.Vo.SdkPromotionProductDiscount> source)
    {
        var productDiscounts = new System.Collections.Generic.List<PromotionProductDiscount>();

        source?.ForEach(productDiscount => productDiscounts.Add(ConvertProductDiscount(productDiscount)));

        return productDiscounts;
    }

    /// <summary>
    /// The source's ProductSelectionRuleId lands in PromotionProductSelectionRuleId. Because the
    /// names differ, a rename on either side must also update this mapping.
    /// </summary>
    public static PromotionProductDiscount ConvertProductDiscount(Dortetia.Pos.App.Sdk.Vo.SdkPromotionProductDiscount source)
    {
        if (source == null) return null;

        var productDiscount = new PromotionProductDiscount()
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            PromotionRuleId = source.PromotionRuleId,
            ProductId = source.ProductId,
            PromotionProductSelectionRuleId = source.ProductSelectionRuleId,
            Discount = source.Discount
        };

        return productDiscount;
    }

    public static System.Collections.Generic.List<PromotionProductSelector> ConvertComboGroups(System.Collections.Generic.List<Dortetia.Pos.App.Sdk.Vo.SdkPromotionSecondProductHalfPrice> source)
    {
        var secondProductHalfPrices = new System.Collections.Generic.List<PromotionProductSelector>();

        source?.ForEach(secondProductHalfPrice => secondProductHalfPrices.Add(ConvertHalfPrice(secondProductHalfPrice)));

        return secondProductHalfPrices;
    }

    /// <summary>
    /// The source property is read under the name PromotiionRuleId, which differs from the target's
    /// PromotionRuleId, so search for both spellings when tracing this field.
    /// </summary>
    public static PromotionProductSelector ConvertHalfPrice(Dortetia.Pos.App.Sdk.Vo.SdkPromotionSecondProductHalfPrice source)
    {
        if (source == null) return null;

        var secondProductHalfPrice = new PromotionProductSelector()
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            PromotionRuleId = source.PromotiionRuleId,
            ProductId = source.ProductId,
            PromotionSecondProductHalfPriceGroupId = source.PromotionSecondProductHalfPriceGroupId,
        };

        return secondProductHalfPrice;
    }

    public static System.Collections.Generic.List<PromotionDiscountSettings> ConvertComboGroups(System.Collections.Generic.List<Dortetia.Pos.App.Sdk.Vo.SdkPromotionSecondProductHalfPriceGroup> source)
    {
        var groups = new System.Collections.Generic.List<PromotionDiscountSettings>();

        source?.ForEach(group => groups.Add(ConvertHalfPriceGroup(group)));

        return groups;
    }

    /// <summary>
    /// SecondProductDiscount is the only kind-specific field, and it is assigned without any range
    /// check.
    /// </summary>
    public static PromotionDiscountSettings ConvertHalfPriceGroup(Dortetia.Pos.App.Sdk.Vo.SdkPromotionSecondProductHalfPriceGroup source)
    {
        if (source == null) return null;

        var secondProductHalfPriceGroup = new PromotionDiscountSettings()
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            PromotionRuleId = source.PromotionRuleId,
            SecondProductDiscount = source.SecondProductDiscount,
        };
        return secondProductHalfPriceGroup;
    }

    /// <summary>
    /// This overload and the ones below are internal, while their element converters are private.
    /// Code outside this class can therefore convert these kinds only as whole lists.
    /// </summary>
    internal static System.Collections.Generic.List<PackageOption> ConvertComboGroups(System.Collections.Generic.List<Dortetia.Pos.App.Sdk.Vo.SdkPromotionOptionPackage> source)
    {
        var optionPackages = new System.Collections.Generic.List<PackageOption>();

        source?.ForEach(optionPackage => optionPackages.Add(ConvertOptionPackage(optionPackage)));

        return optionPackages;
    }

    /// <summary>
    /// Only PackageName and OptionQuantity are set beyond the base fields. This model receives no
    /// rule id from this method.
    /// </summary>
    private static PackageOption ConvertOptionPackage(Dortetia.Pos.App.Sdk.Vo.SdkPromotionOptionPackage source)
    {
        if (source == null) return null;

        var optionPackage = new PackageOption()
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            PackageName = source.PackageName,
            OptionQuantity = source.OptionQuantity,
        };
        return optionPackage;
    }

    internal static System.Collections.Generic.List<RedemptionRule> ConvertComboGroups(System.Collections.Generic.List<Dortetia.Pos.App.Sdk.Vo.SdkPromotionProductRedemptionGroup> source)
    {
        var redemptionGroups = new System.Collections.Generic.List<RedemptionRule>();

        source?.ForEach(redemptionGroup => redemptionGroups.Add(ConvertRedemptionGroup(redemptionGroup)));

        return redemptionGroups;
    }

    /// <summary>
    /// RequireTotalAmount and RedemptionPrice are assigned as given, and neither is compared with
    /// the other here.
    /// </summary>
    private static RedemptionRule ConvertRedemptionGroup(Dortetia.Pos.App.Sdk.Vo.SdkPromotionProductRedemptionGroup source)
    {
        if (source == null) return null;

        var redemptionGroup = new RedemptionRule()
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            PromotionRuleId = source.PromotionRuleId,
            RequireTotalAmount = source.RequireTotalAmount,
            RedemptionPrice = source.RedemptionPrice,
        };
        return redemptionGroup;
    }

    internal static System.Collections.Generic.List<PromotionRuleKey> ConvertComboGroups(System.Collections.Generic.List<Dortetia.Pos.App.Sdk.Vo.SdkPromotionProductRedemptionNew> source)
    {
        var redemptions = new System.Collections.Generic.List<PromotionRuleKey>();

        source?.ForEach(redemption => redemptions.Add(ConvertRedemptionNew(redemption)));

        return redemptions;
    }

    /// <summary>
    /// Four ids are copied as plain values: the rule, redemption group, option package and product.
    /// </summary>
    private static PromotionRuleKey ConvertRedemptionNew(Dortetia.Pos.App.Sdk.Vo.SdkPromotionProductRedemptionNew source)
    {
        if (source == null) return null;

        var redemption = new PromotionRuleKey()
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            PromotionRuleId = source.PromotionRuleId,
            PromotionProductRedemptionGroupId = source.PromotionProductRedemptionGroupId,
            ProductId = source.ProductId,
            PromotionOptionPackageId = source.PromotionOptionPackageId,
        };
        return redemption;
    }

    internal static System.Collections.Generic.List<EmptyEntity> ConvertComboGroups(System.Collections.Generic.List<Dortetia.Pos.App.Sdk.Vo.SdkPromotionProductSelectionRule> source)
    {
        var productSelectionRules = new System.Collections.Generic.List<EmptyEntity>();

        source?.ForEach(productSelectionRule => productSelectionRules.Add(ConvertSelectionRule(productSelectionRule)));

        return productSelectionRules;
    }

    /// <summary>
    /// Only the five base fields are set. Every other property of EmptyEntity keeps whatever its
    /// constructor or initializers give it.
    /// </summary>
    private static EmptyEntity ConvertSelectionRule(Dortetia.Pos.App.Sdk.Vo.SdkPromotionProductSelectionRule source)
    {
        if (source == null) return null;

        var productSelectionRule = new EmptyEntity()
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
        };
        return productSelectionRule;
    }

    internal static System.Collections.Generic.List<PromotionTarget> ConvertComboGroups(System.Collections.Generic.List<Dortetia.Pos.App.Sdk.Vo.SdkPromotionProductSelectionRuleItem> source)
    {
        var ruleItems = new System.Collections.Generic.List<PromotionTarget>();

        source?.ForEach(ruleItem => ruleItems.Add(ConvertSelectionRuleItem(ruleItem)));

        return ruleItems;
    }

    /// <summary>
    /// EntityType, EntityKey and IncludeType are assigned without interpretation. How they select
    /// products is decided by the code that reads PromotionTarget.
    /// </summary>
    private static PromotionTarget ConvertSelectionRuleItem(Dortetia.Pos.App.Sdk.Vo.SdkPromotionProductSelectionRuleItem source)
    {
        if (source == null) return null;

        var ruleItem = new PromotionTarget()
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            PromotionProductSelectionRuleId = source.PromotionProductSelectionRuleId,
            EntityType = source.EntityType,
            EntityKey = source.EntityKey,
            IncludeType = source.IncludeType,
        };
        return ruleItem;
    }
}
