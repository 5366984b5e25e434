using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    /// <summary>
    /// 员工
    /// </summary>
    [Serializable]
    public class SdkCashier : BaseSdkVO
    {

        /// <summary>
        /// New staff start with Id 0 and enabled. RoleId, AuthFrontend and AuthBackend may be null.
        /// When they are set, a higher Auth level grants more rights, so compare levels by size.
        /// </summary>
        public SdkCashier()
            : this(BaseSdkVO.ID_NONE)
        {
        }

        public SdkCashier(long id)
            : base(id)
        {
        }


        /// <summary>
        /// 工号
        /// </summary>
        public string JobNumber { get; set; }



        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        public string Tel { get; set; }

        /// <summary>
        /// 角色ID
        /// </summary>
        public long? RoleId { get; set; }

        /// <summary>
        /// 前台权限级别，值越高，权限越大
        /// </summary>
        public int? AuthFrontend { get; set; }

        /// <summary>
        /// 后台权限级别，值越高，权限越大
        /// </summary>
        public int? AuthBackend { get; set; }
    }
}
