using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// 收银员：服务器的收银员转为本地员工，同步时保存，收银员登录按其工号和密码查找
/// </summary>
internal static class CashierMapper
{
    /// <summary>
    /// A null list gives an empty list; a missing role or authority flag becomes 0 / false.
    /// </summary>
    public static List<Operator> ToOperators(List<SdkCashier> cashiers)
    {
        List<Operator> result = new List<Operator>();
        if (cashiers == null)
        {
            return result;
        }
        foreach (SdkCashier c in cashiers)
        {
            result.Add(new Operator(c.Id)
            {
                Uid = c.Uid,
                Enable = c.Enable,
                CreatedDate = c.CreatedDate,
                UpdatedDate = c.UpdatedDate,
                JobNumber = c.JobNumber,
                Password = c.Password,
                Name = c.Name,
                Tel = c.Tel,
                RoleId = c.RoleId ?? 0,
                HasFrontendAuth = c.AuthFrontend == 1,
                HasBackendAuth = c.AuthBackend == 1,
            });
        }
        return result;
    }
}
