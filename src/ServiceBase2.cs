using log4net;

/// <summary>
/// 服务器接口客户端基类
/// </summary>
internal abstract class ServiceBase2
{
    /// <summary>
    /// 日志
    /// </summary>
    protected readonly ILog ApiLogger;

    protected ServiceBase2()
    {
        ApiLogger = LogManager.GetLogger(GetType());
    }
}
