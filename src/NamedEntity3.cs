/*
 * An entity that carries only a Name; the parameterless constructor starts it at
 * EntityBase.ID_NONE.
 */
using System;

using App.Customers;

sealed class NamedEntity3 : EntityBase
{
    public NamedEntity3()
        : base(EntityBase.ID_NONE)
    {
    }

    public NamedEntity3(long id)
        : base(id)
    {
    }

    public String Name { get; set; }
}
