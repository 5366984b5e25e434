/*
 * Converts SDK cashier role objects into StoreInfo entities, one at a time or as a list. Each
 * entity's Items come from RoleAuthMapper.MapList, applied to the role's auth list.
 */
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

sealed class CashierRoleMapper
{
	public static List<StoreInfo> ToEntities(List<SdkCashierRole> e)
	{
		List<StoreInfo> list = new List<StoreInfo>();
		// Null or empty input yields an empty list, never null. A null element becomes a null
		// entry through ToEntity.
		bool flag = e == null || e.Count <= 0;
		List<StoreInfo> result;
		if (flag)
		{
			result = list;
		}
		else
		{
			foreach (SdkCashierRole e2 in e)
			{
				StoreInfo item = CashierRoleMapper.ToEntity(e2);
				list.Add(item);
			}
			result = list;
		}
		return result;
	}

	public static StoreInfo ToEntity(SdkCashierRole e)
	{
		bool flag = e == null;
		StoreInfo result;
		if (flag)
		{
			result = null;
		}
		else
		{
			StoreInfo storeInfo = new StoreInfo
			{
				Uid = e.Uid,
				Id = e.Id,
				Enable = e.Enable,
				CreatedDate = e.CreatedDate,
				UpdatedDate = e.UpdatedDate,
				Name = e.Name,
				LowestDiscount = e.LowestDiscount
			};
			List<PrintLabel> items = RoleAuthMapper.MapList(e.SdkCashierRoleAuths);
			storeInfo.Items = items;
			result = storeInfo;
		}
		return result;
	}
}
