using System;

namespace Dortetia.Pos.App.Sdk.Net.Response
{
    /// <summary>
    /// 长连接应答的基类
    /// </summary>
    [Serializable]
    public class Response
    {
        public bool Successed { get; set; }
        public string Msg { get; set; }
    }
}
