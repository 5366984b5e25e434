/*
 * Password-change reply that adds nothing to ApiResponse; the two-argument constructor passes the
 * success flag and message to the base class.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Response.User
{
    /// <summary>
    /// 修改密码应答
    /// </summary>
    [Serializable]
    public class UserUpdatePasswordResponse : ApiResponse
    {
        public UserUpdatePasswordResponse() { }

        public UserUpdatePasswordResponse(bool successed, String msg)
            : base(successed, msg)
        {
        }
    }
}
