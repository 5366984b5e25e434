/*
 * A concrete EntityBase subclass that adds no fields or behavior.
 */
using App.Customers;

internal sealed class EmptyEntity : EntityBase
{
    public EmptyEntity()
    {
    }
}
