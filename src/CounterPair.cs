/// <summary>
/// Holds two integer values, first and second, behind plain get and set methods; both start at zero
/// and nothing checks the values.
/// </summary>
internal sealed class CounterPair : SearchCriteria
{
    private int first;
    private int second;

    public CounterPair()
    {
    }

    public int GetFirst()
    {
        return first;
    }

    public void SetFirst(int value)
    {
        first = value;
    }

    public int GetSecond()
    {
        return second;
    }

    public void SetSecond(int value)
    {
        second = value;
    }
}
