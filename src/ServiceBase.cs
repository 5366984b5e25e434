using log4net;

/// <summary>
/// 本地数据服务基类
/// </summary>
internal abstract class ServiceBase
{
    /// <summary>
    /// 日志
    /// </summary>
    protected readonly ILog Logger;

    protected ServiceBase()
    {
        Logger = LogManager.GetLogger(GetType());
    }
}
