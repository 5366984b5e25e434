/*
 * Holds optional ticket filter criteria on top of the paging state inherited from PagingFilter:
 * start, end and total tick counts, an enable flag and a keyword. Each value is read and written
 * on its own, with no validation or checks between values.
 */
using System;

sealed class FilterOptions : PagingFilter
{
    /// <summary>
    /// Null means the criterion is unset. The tick bounds are only stored, so a start after the end
    /// is kept as given.
    /// </summary>
    private System.Nullable<long> startTicks = null;
    private System.Nullable<long> endTicks = null;
    private System.Nullable<long> totalTicks = null;
    private System.Nullable<int> enable = null;
    private string keyword;

    public FilterOptions()
    {
    }


    public System.Nullable<long> StartTicks()
    {
        return startTicks;
    }

    public void StartTicks(System.Nullable<long> value)
    {
        this.startTicks = value;
    }

    public System.Nullable<long> EndTicks()
    {
        return endTicks;
    }

    public void EndTicks(System.Nullable<long> value)
    {
        this.endTicks = value;
    }

    public System.Nullable<long> TotalTicks()
    {
        return totalTicks;
    }

    public void TotalTicks(System.Nullable<long> value)
    {
        this.totalTicks = value;
    }

    public System.Nullable<int> Enable
    {
        get { return enable; }
        set { enable = value; }
    }

    public string Keyword
    {
        get { return keyword; }
        set { keyword = value; }
    }
}
