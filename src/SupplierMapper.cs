/*
 * Copies SDK supplier records into the app's Supplier type field by field. ConvertSuppliers loops
 * over a list and calls ConvertSupplier for each item.
 */
using Dortetia.Pos.App.Sdk.Vo;
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class SupplierMapper
{
   public static List<Supplier> ConvertSuppliers(List<SdkSupplier> rssList)
    {
        List<Supplier> rssVoList=new List<Supplier>();

        // A null or empty input returns an empty list, never null, so callers can iterate without
        // checks.
        if (rssList == null || rssList.Count <= 0)
        {
            return rssVoList;
        }
        foreach (SdkSupplier sdkrss in rssList)
        {
            Supplier rss = ConvertSupplier(sdkrss);
            rssVoList.Add(rss);
        }

        return rssVoList;

    }


    public static Supplier ConvertSupplier(SdkSupplier rss)
    {
        // A null item yields null, and ConvertSuppliers adds that null as it is, so null entries
        // come back as nulls in the same positions.
        if (rss == null)
        {
            return null;
        }
        SdkSupplier dao = rss as SdkSupplier;
        return new Supplier
        {
            Uid = dao.Uid,
            Id = dao.Id,
            Enable = dao.Enable,
            CreatedDate = dao.CreatedDate,
            UpdatedDate = dao.UpdatedDate,
            Number = dao.Number,
            Name = dao.Name,
            Pinyin = dao.Pinyin,
            Linkman = dao.Linkman,
            Gender = dao.Gender,
            Tel = dao.Tel,
            Email = dao.Email,
            Address = dao.Address,
            Remarks = dao.Remarks,
            DeliveryFee = dao.DeliveryFee,
            FixedRebate = dao.FixedRebate,
        };
    }
}
