/// <summary>
/// 分页查询参数
/// </summary>
sealed class PageQuery
{
    /// <summary>
    /// Plain public fields with no checks; a new instance leaves all four at zero until the caller
    /// assigns them.
    /// </summary>
    public long start;
    public long end;
    public long offset;
    public long limit;

    public PageQuery()
    {
    }
}
