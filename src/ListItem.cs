using System;

/// <summary>
/// 促銷方案：上層Id在期間內的倍數
/// </summary>
internal sealed class ListItem
{
    public long ParentId;
    public DateTime StartTime;
    public DateTime EndTime;
    public decimal Rate;
}
