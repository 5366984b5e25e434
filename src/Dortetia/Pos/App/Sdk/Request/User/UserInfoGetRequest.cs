/*
 * Credentials-only request typed to UserInfoGetResponse. Both properties stay null when the
 * request is built with the empty constructor.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.User;

namespace Dortetia.Pos.App.Sdk.Request.User
{
    [Serializable]
    public class UserInfoGetRequest : ApiRequest<UserInfoGetResponse>
    {
        public UserInfoGetRequest()
        {

        }

        public UserInfoGetRequest(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; set; }
        public string Password { get; set; }
    }
}
