/// <summary>
/// Mutable holder for an integer count reached through GetCount and SetCount, plus decimal Money
/// and Point.
/// </summary>
internal sealed class PointsAccount
{
    private int count;

    public int GetCount()
    {
        return count;
    }

    public void SetCount(int value)
    {
        count = value;
    }

    public decimal Money { get; set; }

    public decimal Point { get; set; }

    public PointsAccount()
    { 
    }
}
