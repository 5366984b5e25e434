/*
 * Request that holds only a username and password, typed through its ApiRequest base to
 * StoreGetsResponse. The empty constructor leaves both null for a caller or serializer to fill.
 */
using System;
using Dortetia.Pos.App.Sdk;
using Dortetia.Pos.App.Sdk.Response.Store;

namespace Dortetia.Pos.App.Sdk.Request.Stores
{
    [Serializable]
    public class StoreGetsRequest : ApiRequest<StoreGetsResponse>
    {
        public StoreGetsRequest()
        {
        }

        public StoreGetsRequest(string username, string password)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; set; }
        public string Password { get; set; }
    }
}
