/*
 * Converts SDK point-rule objects into the app's own types by copying each property one to one.
 * The single-rule method returns null for null input. The two list methods return a fresh list,
 * which is empty when the input is null or empty, and otherwise map each element through a private
 * per-item converter. No value is transformed, so every output mirrors its input exactly.
 */
using System.Collections.Generic;
using net.seltavel.Sdk.Vo;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// 积分规则转换
/// </summary>
internal sealed class PointRuleMapper
{
    /// <summary>
    /// Returns a CartRecord holding the customer point rule's settings, including ResetPoint and
    /// the reward and exchange switches; null input yields null rather than an empty record.
    /// </summary>
    internal static CartRecord ToPointRule(SdkCustomerPointRule rule)
    {
        CartRecord ret = null;
        if (rule != null)
        {
            ret = new CartRecord
            {
                Enable = rule.Enable,
                CreatedDate = rule.CreatedDate,
                UpdatedDate = rule.UpdatedDate,
                EnablePointReward = rule.EnablePointReward,
                EnablePointExchange = rule.EnablePointExchange,
                PointRewardType = rule.PointRewardType,
                AmountExchangePoint = rule.AmountExchangePoint,
                PointExchangeType = rule.PointExchangeType,
                BarcodeProductPoint = rule.BarcodeProductPoint,
                PointExchangeAmount = rule.PointExchangeAmount,
                AmountToExchange = rule.AmountToExchange,
                ResetPoint = rule.ResetPoint,
            };
        }
        return ret;
    }

    internal static List<ProductPointRate> ToProductPointRates(List<SdkCustomerPointExchangeProduct> list)
    {
        List<ProductPointRate> products = new List<ProductPointRate>();
        if (list != null && list.Count > 0)
        {
            // A null element is not skipped: ToProductPointRate returns null for it, so the output
            // keeps the input's count and order, with null entries where the input had them.
            list.ForEach(x => products.Add(ToProductPointRate(x)));
        }
        return products;
    }

    private static ProductPointRate ToProductPointRate(SdkCustomerPointExchangeProduct product)
    {
        ProductPointRate ret = null;
        if (product != null)
        {
            ret = new ProductPointRate
            {
                Uid = product.Uid,
                Id = product.Id,
                Enable = product.Enable,
                CreatedDate = product.CreatedDate,
                UpdatedDate = product.UpdatedDate,
                PointExchangeOneProduct = product.PointExchangeOneProduct,
                ProductId = product.ProductId,
            };
        }
        return ret;
    }

    internal static List<CategoryPricingRule> ToCategoryRules(List<SdkCategoryPointRule> list)
    {
        List<CategoryPricingRule> rules = new List<CategoryPricingRule>();
        if (list != null && list.Count > 0)
        {
            // As with products, output length and order match the input, and null rules map to
            // null entries.
            list.ForEach(x => rules.Add(ToCategoryRule(x)));
        }
        return rules;
    }

    private static CategoryPricingRule ToCategoryRule(SdkCategoryPointRule rule)
    {
        CategoryPricingRule ret = null;
        if (rule != null)
        {
            ret = new CategoryPricingRule
            {
                Uid = rule.Uid,
                Id = rule.Id,
                Enable = rule.Enable,
                CreatedDate = rule.CreatedDate,
                UpdatedDate = rule.UpdatedDate,
                CategoryId = rule.CategoryId,
                RuleType = rule.RuleType,
                FixedPoint = rule.FixedPoint,
                SellPricePercent = rule.SellPricePercent,
            };
        }
        return ret;
    }
}
