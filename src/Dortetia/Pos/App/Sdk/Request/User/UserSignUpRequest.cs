/*
 * Wraps one SdkRegister as the request body, typed to UserSignUpResponse, alongside two internal
 * static checks that each take the whole request.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.User;

namespace Dortetia.Pos.App.Sdk.Request.User
{
    [Serializable]
    public class UserSignUpRequest : ApiRequest<UserSignUpResponse>
    {
        public UserSignUpRequest()
        {
            
        }

        /// <summary>
        /// Keeps the SdkRegister exactly as passed; the empty constructor leaves it null.
        /// </summary>
        public UserSignUpRequest(Sdk.Vo.SdkRegister sdkRegister)
        {
            SdkRegister = sdkRegister;
        }

        public Sdk.Vo.SdkRegister SdkRegister { get; set; }

        internal static bool IsSignUpRequestValid(UserSignUpRequest request)
        {
            return true;
        }

        internal static bool IsSignUpRequestAccepted(UserSignUpRequest request)
        {
            return true;
        }
    }
}
