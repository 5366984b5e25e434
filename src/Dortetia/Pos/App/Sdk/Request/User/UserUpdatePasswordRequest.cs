/*
 * Sends the login credentials along with the old and new passwords as public fields, typed to
 * UserUpdatePasswordResponse.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.User;

namespace Dortetia.Pos.App.Sdk.Request.User
{
    [Serializable]
    public class UserUpdatePasswordRequest : ApiRequest<UserUpdatePasswordResponse>
    {
        public string Username;
        public string Password;
        public string OldPassword;
        public string NewPassword;

        public UserUpdatePasswordRequest()
        {
        }

        /// <summary>
        /// Copies the arguments into the fields in order: username, password, oldPassword,
        /// newPassword. None of them is compared or checked here.
        /// </summary>
        public UserUpdatePasswordRequest(string username, string password, string oldPassword, string newPassword)
        {
            Username = username;
            Password = password;
            OldPassword = oldPassword;
            NewPassword = newPassword;
        }
    }
}
