/// <summary>
/// 带两个附加值的分页条件
/// </summary>
internal sealed class RemarkHolder : PagingFilter
{
    /// <summary>
    /// Two free-form string values carried alongside the inherited paging filter. Both start as
    /// null and are stored as given, without checks.
    /// </summary>
    private string firstValue;
    private string secondValue;

    public string GetFirstValue()
    {
        return this.firstValue;
    }

    public void SetFirstValue(string value)
    {
        this.firstValue = value;
    }

    public string GetSecondValue()
    {
        return this.secondValue;
    }

    public void SetSecondValue(string value)
    {
        this.secondValue = value;
    }
}
