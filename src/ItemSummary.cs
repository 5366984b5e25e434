/// <summary>
/// 统计项
/// </summary>
sealed class ItemSummary
{
    /// <summary>
    /// A labelled total value for display.
    /// </summary>
    public string Label;
    public decimal Value;
}
