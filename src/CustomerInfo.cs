/// <summary>
/// Holds one customer's values in private fields. Id, CustomerNumber and the nullable Point are
/// properties, while parent id, level and note use Get/Set method pairs. No accessor validates or
/// changes the value it stores or returns.
/// </summary>
internal sealed class CustomerInfo
{
    private long id;
    private string customerNumber;
    private long parentId;
    /// <summary>
    /// Nullable, so a customer can have no point value at all, which is distinct from a point value
    /// of zero.
    /// </summary>
    private decimal? point;
    private int level;
    private string note;

    public long Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    public string CustomerNumber
    {
        get
        {
            return customerNumber;
        }
        set
        {
            customerNumber = value;
        }
    }

    public long GetParentId()
    {
        return parentId;
    }

    public void SetParentId(long value)
    {
        parentId = value;
    }

    public decimal? Point
    {
        get
        {
            return point;
        }
        set
        {
            point = value;
        }
    }

    public int GetLevel()
    {
        return level;
    }

    public void SetLevel(int value)
    {
        level = value;
    }

    public string GetNote()
    {
        return note;
    }

    public void SetNote(string value)
    {
        note = value;
    }
}
