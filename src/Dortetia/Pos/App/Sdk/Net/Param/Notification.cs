using System;

namespace Dortetia.Pos.App.Sdk.Net.Param
{
    /// <summary>
    /// 服务器通知：MsgType 为消息类型，Json 为其内容，NextQueryTime 为下次查询的同步时间
    /// </summary>
    [Serializable]
    public class Notification
    {
        /// <summary>
        /// 公告
        /// </summary>
        public const int MSG_TYPE_BULLETIN = 1;

        /// <summary>
        /// 新的待处理网店订单
        /// </summary>
        public const int MSG_TYPE_NEW_PENDING_WEB_ORDER = 2;

        /// <summary>
        /// 资料同步，Json 为 SdkSecondSync
        /// </summary>
        public const int MSG_TYPE_SYNC = 3;

        public int MsgType { get; set; }
        public string Json { get; set; }
        public string NextQueryTime { get; set; }
    }
}
