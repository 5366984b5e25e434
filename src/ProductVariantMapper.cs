/*
 * Converts SDK color or size records into DictionaryEntry objects by copying each field one to
 * one, with ToVariantList mapping a whole list through ToVariant.
 */
using Dortetia.Pos.App.Sdk.Vo;
using System;
using System.Collections.Generic;

sealed class ProductVariantMapper
{
    public static List<DictionaryEntry> ToVariantList(List<SdkProductColorOrSize> lstSdkProductColorOrSize)
    {
        List<DictionaryEntry> lstProductColorOrSize = new List<DictionaryEntry>();
        // Null or empty input yields a new empty list rather than null, so callers can iterate the
        // result without checking.
        if (lstSdkProductColorOrSize == null || lstSdkProductColorOrSize.Count <= 0) return lstProductColorOrSize;

        DictionaryEntry temp;
        foreach (SdkProductColorOrSize item in lstSdkProductColorOrSize)
        {
            // ToVariant returns null for a null element, so null items in the input become null
            // entries at the same positions.
            temp = ToVariant(item);
            lstProductColorOrSize.Add(temp);
        }

        return lstProductColorOrSize;
    }


    public static DictionaryEntry ToVariant(SdkProductColorOrSize sdkProductColorOrSize)
    {
        if (sdkProductColorOrSize == null) return null;

        return new DictionaryEntry
        {
            Uid = sdkProductColorOrSize.Uid,
            Id = sdkProductColorOrSize.Id,
            Enable = sdkProductColorOrSize.Enable,
            CreatedDate = sdkProductColorOrSize.CreatedDate,
            UpdatedDate = sdkProductColorOrSize.UpdatedDate,
            Name = sdkProductColorOrSize.Name,
            Pinyin = sdkProductColorOrSize.Pinyin,
            OrderNumber = sdkProductColorOrSize.OrderNumber,
            Type = sdkProductColorOrSize.Type,
        };
    }
}
