using System;
using Dortetia.Pos.App.Sdk.Response.Handover;
using Dortetia.Pos.App.Sdk.Vo;

namespace Dortetia.Pos.App.Sdk.Request.Handover
{
    /// <summary>
    /// 新增交接班记录
    /// </summary>
    [Serializable]
    public class HandoverAddRequest : ApiRequest<HandoverAddResponse>
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public SdkHandover SdkHandover { get; set; }
    }
}
