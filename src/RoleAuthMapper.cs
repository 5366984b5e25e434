using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class RoleAuthMapper
{
	/// <summary>
	/// Returns an empty list, never null, for null or empty input.
	/// </summary>
	public static List<PrintLabel> MapList(List<SdkCashierRoleAuth> roleAuths)
	{
		List<PrintLabel> list = new List<PrintLabel>();
		bool isEmpty = roleAuths == null || roleAuths.Count <= 0;
		List<PrintLabel> result;
		if (isEmpty)
		{
			result = list;
		}
		else
		{
			foreach (SdkCashierRoleAuth current in roleAuths)
			{
				PrintLabel value = RoleAuthMapper.MapOne(current);
				// A null entry maps to null, so the result may contain null items.
				list.Add(value);
			}
			result = list;
		}
		return result;
	}

	/// <summary>
	/// RoleId becomes the sequence (the item id the auth is stored under), Uid the code and Auth the
	/// label.
	/// </summary>
	public static PrintLabel MapOne(SdkCashierRoleAuth roleAuth)
	{
		bool isMissing = roleAuth == null;
		PrintLabel result;
		if (isMissing)
		{
			result = null;
		}
		else
		{
			result = new PrintLabel();
			result.SetSequence(roleAuth.RoleId);
			result.SetCode(roleAuth.Uid);
			result.SetLabel(roleAuth.Auth);
		}
		return result;
	}
}
