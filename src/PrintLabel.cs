/// <summary>
/// Holds a code, a sequence number and a label behind plain get and set method pairs with no
/// checks; a new instance has null strings and sequence 0.
/// </summary>
internal sealed class PrintLabel
{
    private string code;
    private long sequence;
    private string label;

    public PrintLabel()
    {

    }

    public string GetCode()
    {
        return code;
    }

    public void SetCode(string code)
    {
        this.code = code;
    }

    public long GetSequence()
    {
        return sequence;
    }

    public void SetSequence(long sequence)
    {
        this.sequence = sequence;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string label)
    {
        this.label = label;
    }
}
