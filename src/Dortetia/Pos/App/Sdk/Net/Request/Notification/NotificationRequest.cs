using System;
using Dortetia.Pos.App.Sdk.Net.Param;
using Dortetia.Pos.App.Sdk.Net.Response.Notification;

namespace Dortetia.Pos.App.Sdk.Net.Request.Notification
{
    /// <summary>
    /// 查询通知请求，附带本机标识与程序版本
    /// </summary>
    [Serializable]
    public class NotificationRequest : InvocationRequest<NotificationResponse>
    {
        public NotificationRequest(string method, NotificationRequestParam param, string machineIdentification, string appVersion)
            : base(method, param)
        {
            MachineIdentification = machineIdentification;
            AppVersion = appVersion;
        }

        public string MachineIdentification { get; set; }
        public string AppVersion { get; set; }
    }
}
