using System;
using Dortetia.Pos.App.Sdk.Response.Misc;

namespace Dortetia.Pos.App.Sdk.Request.Misc
{
    /// <summary>
    /// 增量同步请求：取上次同步时间之后的变动资料
    /// </summary>
    [Serializable]
    public class SecondSyncRequest : ApiRequest<SecondSyncResponse>
    {
        public SecondSyncRequest(string username, string password, string datetime)
        {
            Username = username;
            Password = password;
            Datetime = datetime;
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public string Datetime { get; set; }
    }
}
