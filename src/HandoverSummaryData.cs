using System.Collections.Generic;

internal sealed class HandoverSummaryData
{
    public long startTicks;
    public long endTicks;
    public string label;
    public decimal total;
    public long count;
    public List<RangeFilter> items = new List<RangeFilter>();
    public List<ExportBundle> payments = new List<ExportBundle>();
    public HandoverSummaryData()
    {
    }
}
