/// <summary>
/// 查询条件
/// </summary>
internal sealed class SearchFilter
{
    /// <summary>
    /// 起始ID
    /// </summary>
    public long fromId;

    /// <summary>
    /// 结束ID
    /// </summary>
    public long toId;

    /// <summary>
    /// 最小金额
    /// </summary>
    public decimal minAmount;

    /// <summary>
    /// 最大金额
    /// </summary>
    public decimal? maxAmount;

    /// <summary>
    /// 规则ID
    /// </summary>
    public long? ruleId;

    /// <summary>
    /// 仅有效数据
    /// </summary>
    public bool enabledOnly;

    /// <summary>
    /// 券ID
    /// </summary>
    public long ticketId;

    /// <summary>
    /// 状态
    /// </summary>
    public int? status = 0;
}
