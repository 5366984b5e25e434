///<summary>
///AreaInfo
///</summary>
internal sealed class AreaInfo
{
    /// <summary>
    /// Plain public fields; the empty constructor leaves each one at its default value.
    /// </summary>
    public long Identifier;
    public long Timestamp;
    public string Label;
    public long Sequence;
    public int Status;

    public AreaInfo()
    {

    }
}
