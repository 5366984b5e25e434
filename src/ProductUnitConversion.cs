/*
 * Plain entity for one product unit conversion, with settable properties only. New objects start
 * with EntityBase.ID_NONE unless an id is passed in.
 */
using System;
using App.Customers;

sealed class ProductUnitConversion : EntityBase
{
    public ProductUnitConversion() : base(EntityBase.ID_NONE)
    {
    }

    public ProductUnitConversion(long id) : base(id)
    {
    }

    public long ProductId { set; get; }
    public bool IsBase { set; get; }
    public bool IsRequest { set; get; }

    public decimal BaseUnitQuantity { set; get; }
    public long ProductUnitId { set; get; }
    public String ProductUnitName { set; get; }
    public decimal UnitQuantity { set; get; }

    public decimal ExchangeQuantity { set; get; }
}
