/*
 * Converts SDK server store objects into local Store2 objects, one at a time or as a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;

class StoreMapper
{
    public static List<Store2> ToStoreList(List<SdkStore> serverList)
    {
        List<Store2> list = new List<Store2>();
        // Null or empty input yields an empty list, never null.
        if (serverList == null || serverList.Count <= 0)
        {
            return list;
        }
        Store2 obj;
        foreach (SdkStore serverObj in serverList)
        {
            // Entries ToStore rejects come back null and are still added, so the result has the
            // same count as the input.
            obj = ToStore(serverObj);
            list.Add(obj);
        }
        return list;
    }

    public static Store2 ToStore(SdkStore serverObj)
    {
        // A missing or non-positive UserId rejects the object. Missing optional numbers default to
        // 0, except Industry, which defaults to 101.
        if (serverObj == null || serverObj.UserId == null || serverObj.UserId <= 0)
        {
            return null;
        }
        long id = serverObj.UserId == null ? 0 : serverObj.UserId.Value;
        int isMaster = serverObj.IsMaster == null ? 0 : serverObj.IsMaster.Value;
        long masterId = serverObj.MasterId == null ? 0 : serverObj.MasterId.Value;
        int industry = serverObj.Industry == null ? 101 : serverObj.Industry.Value;
        int vip = serverObj.Vip == null ? 0 : serverObj.Vip.Value;
        Store2 obj = new Store2(id, serverObj.Enable, serverObj.CreatedDate, serverObj.UpdatedDate, isMaster, masterId, serverObj.Company, serverObj.Tel, serverObj.Address, industry, vip);
        return obj;
    }
}
