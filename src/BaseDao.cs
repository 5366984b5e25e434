/// <summary>
/// 数据访问的共用常量
/// </summary>
internal static class BaseDao
{
    /// <summary>
    /// 表名前缀
    /// </summary>
    public const string TABLE_PREFIX = "";
}
