/*
 * Entity pairing a name with a duration counted in days.
 */
using System;
using App.Customers;

sealed class ValidityPeriod : EntityBase
{
    public ValidityPeriod()
    {
    }

    public String Name { get; set; }

    public int DurationInDays { get; set; }
}
