/// <summary>
/// Carries paging state, search text, a sort choice and flags for a query, each in its own private
/// field. One value is a property; the rest are reached through Get/Set method pairs that read or
/// write a field with nothing else in between. No value is checked, so a zero or negative page size
/// or index is kept as given, and unset fields keep their type defaults of 0, false or null.
/// </summary>
internal sealed class PagingQuery : PagingFilter
{
    private string serialNumber;
    private int pageIndex;
    private bool isEnabled;
    private bool isSelected;
    private bool isVisible;
    private string keyword;
    private string sortField;
    private long recordId;
    private int pageSize;
    private int pageCount;

    public PagingQuery()
    {

    }

    public string SerialNumber
    {
        set { serialNumber = value; }
        get { return serialNumber; }
    }

    public int GetPageIndex() { return pageIndex; }
    public void SetPageIndex(int value) { pageIndex = value; }

    public bool GetIsEnabled() { return isEnabled; }
    public void SetIsEnabled(bool value) { isEnabled = value; }

    public bool GetIsSelected() { return isSelected; }
    public void SetIsSelected(bool value) { isSelected = value; }

    public bool GetIsVisible() { return isVisible; }
    public void SetIsVisible(bool value) { isVisible = value; }

    public string GetKeyword() { return keyword; }
    public void SetKeyword(string value) { keyword = value; }

    public string GetSortField() { return sortField; }
    public void SetSortField(string value) { sortField = value; }

    public long GetRecordId() { return recordId; }
    public void SetRecordId(long value) { recordId = value; }

    public int GetPageSize() { return pageSize; }
    public void SetPageSize(int value) { pageSize = value; }

    public int GetPageCount() { return pageCount; }
    public void SetPageCount(int value) { pageCount = value; }
}
