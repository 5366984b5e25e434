using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// The store sync's product units and their exchanges, as stock-in, discard and goods requests
/// offer them.
/// </summary>
internal sealed class ProductUnitMapper
{
    /// <summary>
    /// Null input gives an empty list; a null item becomes a null entry.
    /// </summary>
    public static List<ProductUnit> ToUnits(List<SdkProductUnit> source)
    {
        return source == null ? new List<ProductUnit>() : source.ConvertAll(ToUnit);
    }

    /// <summary>
    /// Null input gives an empty list; a null item becomes a null entry.
    /// </summary>
    public static List<ProductUnitConversion> ToConversions(List<SdkProductUnitExchange> source)
    {
        return source == null ? new List<ProductUnitConversion>() : source.ConvertAll(ToConversion);
    }

    private static ProductUnit ToUnit(SdkProductUnit source)
    {
        if (source == null)
        {
            return null;
        }
        return new ProductUnit
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            Name = source.Name,
        };
    }

    private static ProductUnitConversion ToConversion(SdkProductUnitExchange source)
    {
        if (source == null)
        {
            return null;
        }
        return new ProductUnitConversion
        {
            Uid = source.Uid,
            Id = source.Id,
            Enable = source.Enable,
            CreatedDate = source.CreatedDate,
            UpdatedDate = source.UpdatedDate,
            ProductId = source.ProductId,
            IsBase = source.IsBase == 1,
            IsRequest = source.IsRequest == 1,
            BaseUnitQuantity = source.BaseUnitQuantity,
            ProductUnitId = source.ProductUnitId,
            ProductUnitName = source.ProductUnitName,
            UnitQuantity = source.UnitQuantity,
            ExchangeQuantity = source.ExchangeQuantity,
        };
    }
}
