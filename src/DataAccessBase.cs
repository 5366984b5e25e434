using System.Data.SQLite;
using System.Reflection;
using System.Runtime.CompilerServices;
using log4net;

/// <summary>
/// 数据访问基类
/// </summary>
internal class DataAccessBase
{
    /// <summary>
    /// 日志
    /// </summary>
    protected ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// 构造函数
    /// </summary>
    public DataAccessBase()
    {

    }

    /// <summary>
    /// 打开默认数据库连接
    /// </summary>
    /// <returns>返回数据库SQLite连接</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected SQLiteConnection OpenConnection()
    {
        return DatabaseSetup.OpenConnection(false);
    }
}
