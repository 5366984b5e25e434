using System;

namespace Dortetia.Pos.App.Sdk.Net.Param
{
    /// <summary>
    /// 通知查询参数：帐号与上次同步时间
    /// </summary>
    [Serializable]
    public class NotificationRequestParam
    {
        public NotificationRequestParam(string username, string password, string syncDatetime)
        {
            Username = username;
            Password = password;
            SyncDatetime = syncDatetime;
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public string SyncDatetime { get; set; }
    }
}
