using System;

/// <summary>
/// 促銷方案：上層Id在期間內的倍數
/// </summary>
internal sealed class ListItem
{
    public long fdo;
    public DateTime fdp;
    public DateTime fdq;
    public decimal fdr;
}
