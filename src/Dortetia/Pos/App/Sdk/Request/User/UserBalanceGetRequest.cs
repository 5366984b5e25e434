/*
 * Credentials-only request typed to UserBalanceGetResponse. The two-argument constructor fills
 * Username and Password, while the empty one leaves them null.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.User;

namespace Dortetia.Pos.App.Sdk.Request.User
{
    [Serializable]
    public class UserBalanceGetRequest : ApiRequest<UserBalanceGetResponse>
    {
        public UserBalanceGetRequest()
        {

        }

        public UserBalanceGetRequest(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; set; }
        public string Password { get; set; }
    }
}
