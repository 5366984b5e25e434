/*
 * Bundles one snapshot of store, staff, customer, product, promotion and point data into a single
 * serializable object. The constructor assigns nothing, so every member starts as null until it is
 * filled, and readers should treat a null list as no data rather than as an empty list. Each list
 * holds records of a single type. Related types, such as case products and their items or stock
 * flows and their items, sit side by side as flat sibling lists, not nested inside one another.
 */
using System;
using System.Collections.Generic;
using net.seltavel.Sdk.Vo;

namespace  Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkFirstSync
    {
        /// <summary>
        /// Leaves every property null, so a partly filled snapshot shows its missing parts as
        /// nulls.
        /// </summary>
        public SdkFirstSync()
        {
        }
        /// <summary>
        /// SdkStore is a single object, while every other member apart from the point rule is a
        /// list.
        /// </summary>
        public SdkStore SdkStore { get; set; }
        /// <summary>
        /// Store configuration, staff, roles, guiders, payment methods, printers and images make up
        /// the store-level part of the snapshot.
        /// </summary>
        public List<SdkStoreOption> SdkStoreOptions { get; set; }
        public List<SdkCashierRoleAuth> SdkCashierRoleAuths { get; set; }
        public List<SdkCashierRole> SdkCashierRoles { get; set; }
        public List<SdkCashier> SdkCashiers { get; set; }
        public List<SdkGuider> SdkGuiders { get; set; }
        public List<SdkPayMethod> SdkPayMethods { get; set; }
        public List<SdkStorePrinter> SdkStorePrinters { get; set; }
        public List<SdkStoreImage> SdkStoreImages { get; set; }

        /// <summary>
        /// Customer-side data. Unqualified names resolve first to types in this namespace and only
        /// then through the imported net.seltavel.Sdk.Vo namespace, so SdkCustomerTag here is the
        /// class declared in this namespace.
        /// </summary>
        public List<SdkCustomerCategory> SdkCustomerCategories { get; set; }
        public List<SdkCustomerTag> SdkCustomerTags { get; set; }
        public List<SdkCustomer> SdkCustomers { get; set; }
        public List<SdkSupplier> SdkSuppliers { get; set; }

        /// <summary>
        /// Product data, including units and their exchanges, tags, categories, attributes,
        /// customer prices and images, each in its own list.
        /// </summary>
        public List<SdkProductColorOrSize> SdkProductColorOrSizes { get; set; }
        public List<SdkProductUnit> SdkProductUnits { get; set; }
        public List<SdkProductUnitExchange> SdkProductUnitExchanges { get; set; }
        public List<SdkProductTag> SdkProductTags { get; set; }
        public List<SdkProductTagRelation> SdkProductTagRelations { get; set; }
        public List<SdkCateAttribute> SdkCateAttributes { get; set; }
        public List<SdkCategory> SdkCategories { get; set; }
        public List<SdkCategoryOption> SdkCategoryOptions { get; set; }
        public List<SdkProductAttributeAlias> SdkProductAttributeAliases { get; set; }
        public List<SdkProductCustomerPrice> SdkProductCustomerPrices { get; set; }
        public List<SdkProductCommonAttribute> SdkProductCommonAttributes { get; set; }
        public List<SdkProductImage> SdkProductImages { get; set; }
        public List<SdkProduct> SdkProducts { get; set; }
        public List<SdkCaseProduct> SdkCaseProducts { get; set; }
        public List<SdkCaseProductItem> SdkCaseProductItems { get; set; }
        public List<SdkRestaurantArea> SdkRestaurantAreas { get; set; }
        public List<SdkRestaurantTable> SdkRestaurantTables { get; set; }
        /// <summary>
        /// Stock flows and their items arrive as two parallel lists, not as one nested structure.
        /// </summary>
        public List<SdkStockFlow> SdkStockFlows { get; set; }
        public List<SdkStockFlowItem> SdkStockFlowItems { get; set; }
        /// <summary>
        /// Pass product data. SdkCustomerPassProducts resolves to the SdkCustomerPassProduct class
        /// declared in this namespace.
        /// </summary>
        public List<SdkPassProduct> SdkPassProducts { get; set; }
        public List<SdkPassProductPromotion> SdkPassProductPromotions { get; set; }
        public List<SdkCustomerPassProduct> SdkCustomerPassProducts { get; set; }
        public List<SdkRechargeRule> SdkRechargeRules { get; set; }
        public List<SdkRechargeRuleGiftItem> SdkRechargeRuleGiftItems { get; set; }
        /// <summary>
        /// Shopping card rules, bases and cards are each kept in their own list.
        /// </summary>
        public List<SdkShoppingCardRule> SdkShoppingCardRules { get; set; }
        public List<SdkShoppingCardBasis> SdkShoppingCardBasises { get; set; }
        public List<SdkShoppingCard> SdkShoppingCards { get; set; }
        /// <summary>
        /// Each promotion kind has its own list, and grouped kinds send their groups and their
        /// members as separate lists.
        /// </summary>
        public List<SdkPromotionRule> SdkPromotionRules { get; set; }
        public List<SdkPromotionCashBack> SdkPromotionCashBacks { get; set; }
        public List<SdkPromotionComboGroup> SdkPromotionComboGroups { get; set; }
        public List<SdkPromotionCombo> SdkPromotionCombos { get; set; }
        public List<SdkPromotionCoupon> SdkPromotionCoupons { get; set; }
        public List<SdkPromotionGift> SdkPromotionGifts { get; set; }
        public List<SdkPromotionProductDiscount> SdkPromotionProductDiscounts { get; set; }
        public List<SdkPromotionSecondProductHalfPriceGroup> SdkPromotionSecondProductHalfPriceGroups { get; set; }
        public List<SdkPromotionSecondProductHalfPrice> SdkPromotionSecondProductHalfPrices { get; set; }
        public List<SdkPromotionOptionPackage> SdkPromotionOptionPackages { get; set; }
        public List<SdkPromotionProductRedemptionGroup> SdkPromotionProductRedemptionGroups { get; set; }
        public List<SdkPromotionProductRedemptionNew> SdkPromotionProductRedemptionNews { get; set; }
        public List<SdkPromotionProductSelectionRule> SdkPromotionProductSelectionRules { get; set; }
        public List<SdkPromotionProductSelectionRuleItem> SdkPromotionProductSelectionRuleItems { get; set; }
        /// <summary>
        /// Income and expense types, product brands and currency exchange rates close the general
        /// reference data.
        /// </summary>
        public List<SdkIncomeExpensesType> SdkIncomeExpensesTypes { get; set; }
        public List<SdkProductBrand> SdkProductBrands { get; set; }
        public List<SdkCurrencyExchangeRate> SdkCurrencyExchangeRates { get; set; }
        /// <summary>
        /// The type is written with its full namespace, so it comes from net.seltavel.Sdk.Vo and
        /// not from this namespace. It is a single object, not a list.
        /// </summary>
        public net.seltavel.Sdk.Vo.SdkCustomerPointRule SdkCustomerPointRule { get; set; }
        /// <summary>
        /// Point exchange entries resolve to the SdkCustomerPointExchangeProduct class in this
        /// namespace, and category point rules follow in their own list.
        /// </summary>
        public List<SdkCustomerPointExchangeProduct> SdkCustomerPointExchangeProducts { get; set; }
        public List<SdkCategoryPointRule> SdkCategoryPointRules { get; set; }
    }
}
