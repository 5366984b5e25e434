/*
 * Member-update reply with no fields of its own; the two-argument constructor hands the success
 * flag and message to ApiResponse unchanged.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Response.User
{
    /// <summary>
    /// 会员更新应答
    /// </summary>
    [Serializable]
    public class UserVipUpdateResponse : ApiResponse
    {
        public UserVipUpdateResponse() { }

        public UserVipUpdateResponse(bool successed, String msg)
            : base(successed, msg)
        {
        }
    }
}
