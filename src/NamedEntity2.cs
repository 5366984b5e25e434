/*
 * An EntityBase subtype holding a name, an alias and an integer ShowInFrontend value as plain
 * get/set properties; the parameterless constructor starts with EntityBase.ID_NONE as its id.
 */
using App.Customers;

internal sealed class NamedEntity2 : EntityBase
{
    private string name;
    private string alias;
    private int showInFrontend;

    public NamedEntity2() : base(EntityBase.ID_NONE)
    {
    }

    public NamedEntity2(long id) : base(id)
    {
    }

    public string Name { get { return name; } set { name = value; } }

    public string Alias { get { return alias; } set { alias = value; } }

    public int ShowInFrontend { get { return showInFrontend; } set { showInFrontend = value; } }
}
