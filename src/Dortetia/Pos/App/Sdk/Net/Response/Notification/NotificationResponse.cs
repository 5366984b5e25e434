using System;

namespace Dortetia.Pos.App.Sdk.Net.Response.Notification
{
    /// <summary>
    /// 查询通知应答，无新通知时 Notification 为 null
    /// </summary>
    [Serializable]
    public class NotificationResponse : Response
    {
        public Param.Notification Notification { get; set; }
    }
}
