using System;

namespace Dortetia.Pos.App.Sdk.Net.Request
{
    /// <summary>
    /// 长连接请求的基类，T 为其应答的类型：Method 为调用的方法名，Param 为其参数
    /// </summary>
    [Serializable]
    public abstract class InvocationRequest<T> where T : Response.Response
    {
        protected InvocationRequest(string method, object param)
        {
            Method = method;
            Param = param;
        }

        public string Method { get; set; }
        public object Param { get; set; }
    }
}
