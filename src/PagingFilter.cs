/// <summary>
/// Holds paging and keyword settings, defaulting to page 1 of 50 rows; Offset for page 3 is 100.
/// </summary>
internal class PagingFilter
{
    public PagingFilter()
    {
        PageIndex = 1;
        PageSize = 50;
    }

    public int PageIndex { get; set; }

    public int PageSize { get; set; }

    public string Keyword { get; set; }

    public bool IsFiltered { get; set; }

    public int Offset
    {
        get { return (PageIndex - 1) * PageSize; }
    }
}
