/*
 * Carries the sign-up result: the success flag and message go to ApiResponse's constructors, and
 * only the three-argument constructor also sets UserId, so the other constructors leave it at 0.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Response.User
{
    /// <summary>
    /// 用户注册应答
    /// </summary>
    [Serializable]
    public class UserSignUpResponse : ApiResponse
    {
        public UserSignUpResponse() { }

        public UserSignUpResponse(bool successed)
            : base(successed)
        {
        }
        public UserSignUpResponse(bool successed, String msg)
            : base(successed, msg)
        {
        }

        public UserSignUpResponse(bool successed, String msg, long userId)
            : base(successed, msg)
        {
            UserId = userId;
        }
        public long UserId { get; set; }
    }
}
