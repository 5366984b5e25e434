/// <summary>
/// 金额与ID范围条件
/// </summary>
internal sealed class RangeFilter
{
    /// <summary>
    /// 最低金额
    /// </summary>
    public decimal? minimumAmount;

    /// <summary>
    /// 金额
    /// </summary>
    public decimal amount;

    /// <summary>
    /// 起始ID
    /// </summary>
    public long startId;

    /// <summary>
    /// 结束ID
    /// </summary>
    public long endId;
}
