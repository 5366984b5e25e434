/*
 * Carries only Successed and Msg, and the two-argument constructor passes both to ApiResponse.
 */
using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Response.User
{
    [Serializable]
    public class UserResponse : ApiResponse
    {
        public UserResponse()
        {

        }

        public UserResponse(bool successed, string msg)
            : base(successed, msg)
        {

        }
    }
}
