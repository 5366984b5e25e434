/*
 * Sign-in reply with a nullable UserId, Vip and IsMaster besides the outcome. The one- and
 * two-argument constructors leave all three null, so null marks a value the reply never set, as
 * distinct from 0 or false.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.User
{
    [Serializable]
    public class UserSignInResponse : ApiResponse
    {
        public UserSignInResponse()
        {

        }

        public UserSignInResponse(bool successed) : base(successed)
        {

        }

        public UserSignInResponse(bool successed, string msg) : base(successed,msg)
        {
            
        }

        public UserSignInResponse(bool successed, string msg,
            long? userId, int? vip, bool? isMaster) : base(successed, msg)
        {
            UserId = userId;
            Vip = vip;
            IsMaster = isMaster;
        }

        public long? UserId { get; set; }
        public int? Vip { get; set; }
        public bool? IsMaster { get; set; }
    }
}
