using System;
using Dortetia.Pos.App.Sdk.Response;

namespace Dortetia.Pos.App.Sdk.Request
{
    /// <summary>
    /// 所有请求的基类，T 为其应答的类型
    /// </summary>
    [Serializable]
    public abstract class ApiRequest<T> where T : ApiResponse
    {
    }
}
