/*
 * Entity that adds a name to the id held by EntityBase; DefaultProductUnit is one shared static
 * instance with the no-id marker and a fixed name.
 */
using App.Customers;

internal sealed class ProductUnit : EntityBase
{
    public ProductUnit() : base(ID_NONE)
    {
    }

    public ProductUnit(long id) : base(id)
    {
    }

    public static ProductUnit DefaultProductUnit = new ProductUnit()
    {
        Id = ID_NONE,
        Name = StringTable.edr(-923074964)
    };

    private string _name;

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }
}
