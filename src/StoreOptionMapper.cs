/*
 * Copies store option SDK objects field by field into CodeEntry objects, either one at a time or
 * as a whole list.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using Dortetia.Pos.App.Sdk.Vo;

sealed class StoreOptionMapper
{
    public static List<CodeEntry> ToStoreOptionItems(List<SdkStoreOption> list)
    {
        List<CodeEntry> listStoreOption = new List<CodeEntry>();
        // Null or empty input gives a new empty list, never null.
        if (list == null || list.Count <= 0)
        {
            return listStoreOption;
        }
        CodeEntry storeOption = null;
        foreach (SdkStoreOption o in list)
        {
            // A null element becomes a null entry, so the output has the same length and order as
            // the input.
            storeOption = ToStoreOptionItem(o);
            listStoreOption.Add(storeOption);
        }
        return listStoreOption;
    }
    public static CodeEntry ToStoreOptionItem(SdkStoreOption o)
    {
        // Null in gives null out.
        if (o == null)
        {
            return null;
        }
        CodeEntry storeOption = new CodeEntry();
        storeOption.Uid = o.Uid;
        storeOption.Id = o.Id;
        storeOption.Enable = o.Enable;
        storeOption.CreatedDate = o.CreatedDate;
        storeOption.UpdatedDate = o.UpdatedDate;
        storeOption.Name = o.Name;
        storeOption.Value = o.Value;
        return storeOption;
    }
}
