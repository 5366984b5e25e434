/*
 * Converts SDK product attribute alias objects into NamedEntity2 models by copying fields one to
 * one. MapAll applies Map to each element and returns a new list, which is empty for a null or
 * empty input.
 */
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class ProductAttributeAliasMapper
{
    public ProductAttributeAliasMapper()
    {
    }

    public static List<NamedEntity2> MapAll(List<SdkProductAttributeAlias> sdkLiquorSensoryIndexPropertys)
    {
        List<NamedEntity2> results = new List<NamedEntity2>();
        if (sdkLiquorSensoryIndexPropertys != null && sdkLiquorSensoryIndexPropertys.Count > 0)
        {
            NamedEntity2 model;
            foreach (SdkProductAttributeAlias sdkLiquorSensoryIndexProperty in sdkLiquorSensoryIndexPropertys)
            {
                // A null element maps to null and is still added, so the result keeps the input's
                // count and order.
                model = Map(sdkLiquorSensoryIndexProperty);
                results.Add(model);
            }
        }
        return results;
    }

    public static NamedEntity2 Map(SdkProductAttributeAlias sdkLiquorSensoryIndexProperty)
    {
        if (sdkLiquorSensoryIndexProperty == null)
            return null;

        // Only these eight properties are assigned here.
        return new NamedEntity2
        {
            Uid = sdkLiquorSensoryIndexProperty.Uid,
            Id = sdkLiquorSensoryIndexProperty.Id,
            Enable = sdkLiquorSensoryIndexProperty.Enable,
            CreatedDate = sdkLiquorSensoryIndexProperty.CreatedDate,
            UpdatedDate = sdkLiquorSensoryIndexProperty.UpdatedDate,
            Name = sdkLiquorSensoryIndexProperty.Name,
            Alias = sdkLiquorSensoryIndexProperty.Alias,
            ShowInFrontend = sdkLiquorSensoryIndexProperty.ShowInFrontend
        };
    }
}
