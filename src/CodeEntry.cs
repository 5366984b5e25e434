/// <summary>
/// Entity pairing an integer Name with a string Value, built through the base's id or full-row
/// constructors, while the parameterless form passes ID_NONE. ValidCodes is a shared static list of
/// six integers whose contents stay mutable, and this class never consults it itself.
/// </summary>
internal sealed class CodeEntry : App.Customers.EntityBase
{
    public CodeEntry()
        : base(App.Customers.EntityBase.ID_NONE)
    {
    }

    public CodeEntry(long id)
        : base(id)
    {
    }

    public CodeEntry(long id, int status, string created, string updated, int name, string value)
        : base(id, status, created, updated)
    {
        Name = name;
        Value = value;
    }

    public static readonly System.Collections.Generic.List<int> ValidCodes = new System.Collections.Generic.List<int>(new int[]{120, 121, 123, 
            124, 126, 127
        });

    private int name;

    private string value;

    public int Name { get { return name; } set { name = value; } }

    public string Value { get { return this.value; } set { this.value = value; } }
}
