using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 角色权限
    /// </summary>
    [Serializable]
    public class SdkCashierRoleAuth
    {
        /// <summary>
        /// Has no Id of its own. It belongs to a role through RoleId and is matched across devices
        /// by Uid.
        /// </summary>
        public SdkCashierRoleAuth() {
        }

        /// <summary>
        /// 全局唯一ID，同一数据在不同设备上，都应有相同的此ID
        /// 可使用UUID生成
        /// </summary>
        public String Uid { get; set; }

        /// <summary>
        /// 角色
        /// </summary>
        public long RoleId { get; set; }

        /// <summary>
        /// 权限节点HASH
        /// </summary>
        public String Auth { get; set; }
    }
}
