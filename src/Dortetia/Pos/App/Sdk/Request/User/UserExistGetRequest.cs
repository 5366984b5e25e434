/*
 * Carries only a username and no password, typed through its ApiRequest base to
 * UserExistGetResponse.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.User;

namespace Dortetia.Pos.App.Sdk.Request.User
{
    [Serializable]
    public class UserExistGetRequest : ApiRequest<UserExistGetResponse>
    {
        public UserExistGetRequest()
        {

        }

        public UserExistGetRequest(string username)
        {
            Username = username;
        }

        public string Username { get; set; }
    }
}
