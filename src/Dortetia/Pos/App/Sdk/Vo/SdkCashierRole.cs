/*
 * Role record made of the BaseSdkVO fields plus a name, an optional lowest discount and a list of
 * SdkCashierRoleAuth entries. No constructor creates that list, so it is null until set.
 */
using System;
using System.Collections.Generic;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 角色
    /// </summary>
    [Serializable]
    public class SdkCashierRole : BaseSdkVO
    {
        public SdkCashierRole()
            : this(BaseSdkVO.ID_NONE)
        {
        }

        public SdkCashierRole(long id)
            : base(id)
        {
        }


        /// <summary>
        /// 角色名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 最低折扣
        /// </summary>
        public int? LowestDiscount { get; set; }

        /// <summary>
        /// 权限
        /// </summary>
        public List<SdkCashierRoleAuth> SdkCashierRoleAuths { get; set; }
    }
}
