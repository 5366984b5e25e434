/*
 * Converts SDK category attribute records into ProductSettings objects one for one. Fields are
 * copied directly, and the two nullable flags become plain ints. MapCategories loops over the list
 * and hands each element to MapCategory.
 */
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// 分类属性转换
/// </summary>
internal sealed class CategoryMapper
{
    public CategoryMapper()
    {
    }

    public static List<ProductSettings> MapCategories(List<SdkCateAttribute> attributes)
    {
        List<ProductSettings> result = new List<ProductSettings>();
        // A null or empty input gives an empty list, never null, so callers can iterate the result
        // directly.
        if (attributes == null || attributes.Count <= 0)
        {
            return result;
        }
        ProductSettings settings;
        foreach (SdkCateAttribute attribute in attributes)
        {
            // A null element maps to null and is still added, so the result keeps the input's
            // count and order.
            settings = MapCategory(attribute);
            result.Add(settings);
        }
        return result;
    }

    public static ProductSettings MapCategory(SdkCateAttribute attribute)
    {
        if (attribute == null)
        {
            return null;
        }
        // An unset flag becomes 0, so a null CanSelfHelp ends up the same as an explicit 0.
        int canSelfHelp = attribute.CanSelfHelp.HasValue ? attribute.CanSelfHelp.Value : 0;
        int isWeighing = attribute.IsWeighing.HasValue ? attribute.IsWeighing.Value : 0;
        return new ProductSettings
        {
            Uid = attribute.Uid,
            Id = attribute.Id,
            Enable = attribute.Enable,
            CreatedDate = attribute.CreatedDate,
            UpdatedDate = attribute.UpdatedDate,
            ProductId = attribute.ProductId,
            PrinterIds = attribute.PrinterIds,
            CanSelfHelp = canSelfHelp,
            IsWeighing = isWeighing
        };
    }
}
