/*
 * Sends a username and password, typed through its ApiRequest base to UserResponse. No other data
 * travels with it.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.User;

namespace Dortetia.Pos.App.Sdk.Request.User
{
    [Serializable]
    public class UserRequest : ApiRequest<UserResponse>
    {
        public UserRequest()
        {
        }

        public UserRequest(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; set; }
        public string Password { get; set; }
    }
}
