using System;

/// <summary>
/// 数据访问异常：本地数据库或服务器接口的错误，原异常作为内部异常
/// </summary>
internal sealed class DataAccessException : Exception
{
    public DataAccessException(string message)
        : base(message)
    {
    }

    public DataAccessException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
