/*
 * Request typed to UserVipUpdateResponse that takes a username and an int Vip in its constructor
 * and keeps them in private fields.
 */
using System;
using Dortetia.Pos.App.Sdk.Response.User;

namespace Dortetia.Pos.App.Sdk.Request.User
{
    [Serializable]
    public class UserVipUpdateRequest : ApiRequest<UserVipUpdateResponse>
    {
        private string Username;
        private int Vip;

        public UserVipUpdateRequest()
        {

        }

        public UserVipUpdateRequest(string username,int vip)
        {
            Username = username;
            Vip = vip;
        }
    }
}
