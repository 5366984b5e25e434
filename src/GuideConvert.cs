/*
 * Converts SDK guider objects into the application's Guide model field by field; MapGuiders
 * applies MapGuider to each element in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Dortetia.Pos.App.Sdk.Vo;

sealed class GuideConvert
{
    public GuideConvert()
    { }

    public static List<Guide> MapGuiders(List<SdkGuider> list)
    {
        List<Guide> result = new List<Guide>();
        // A null or empty input yields a new empty list, never null.
        if (list == null || list.Count <=0 )
        {
            return result;
        }

        Guide item;
        foreach (SdkGuider v in list)
        {
            // A null element maps to null and is still added, so the result keeps the input's
            // count and order.
            item = MapGuider(v);
            result.Add(item);
        }
        return result;
    }

    public static Guide MapGuider(SdkGuider v)
    {
        if(v == null)
        {
            return null;
        }

        // A missing LimitGuideProduct becomes 0; every other field is copied as is.
        int limitGuide = v.LimitGuideProduct.HasValue ? v.LimitGuideProduct.Value : 0;
        return new Guide()
        {
            Uid = v.Uid,
            Id = v.Id, 
            Enable = v.Enable,
            CreatedDate = v.CreatedDate, 
            UpdatedDate = v.UpdatedDate, 
            JobNumber = v.JobNumber, 
            Name = v.Name, 
            Tel = v.Tel, 
            CommissionPercent = v.CommissionPercent, 
            RechargeCommissionPercent = v.RechargeCommissionPercent, 
            PassProductCommissionPercent = v.PassProductCommissionPercent, 
            ShoppingCardCommissionPercent = v.ShoppingCardCommissionPercent, 
            PhotoPath = v.PhotoPath, 
            LimitGuideProduct = limitGuide,
            StartDate = v.StartDate,
            ValidThru = v.ValidThru, 
            Remarks = v.Remarks
        };
    }
}
