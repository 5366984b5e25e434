/*
 * Holds one product entry of a case: ids for the case product and its unit, a product name,
 * barcode and unit name, and a list of CaseItem entries. It derives from EntityBase. The
 * parameterless constructor passes EntityBase.ID_NONE, so a new instance starts with no assigned
 * id, while the other constructor takes an existing id. Every property is a plain get/set over a
 * private field with no checks.
 */
using System.Collections.Generic;
using App.Customers;

internal sealed class CaseProduct : EntityBase
{
    private long caseProductId;
    private long caseProductUnitId;
    private List<CaseItem> caseProductItems;
    private string productName;
    private string productBarcode;
    private string productUnitName;

    public CaseProduct() : base(EntityBase.ID_NONE)
    {
    }

    public CaseProduct(long id) : base(id)
    {
    }

    public long CaseProductId
    {
        get
        {
            return this.caseProductId;
        }
        set
        {
            this.caseProductId = value;
        }
    }

    public long CaseProductUnitId
    {
        get
        {
            return this.caseProductUnitId;
        }
        set
        {
            this.caseProductUnitId = value;
        }
    }

    /// <summary>
    /// Neither constructor creates this list, so it stays null until a caller assigns one.
    /// </summary>
    public List<CaseItem> CaseProductItems
    {
        get
        {
            return this.caseProductItems;
        }
        set
        {
            this.caseProductItems = value;
        }
    }

    public string ProductName
    {
        get
        {
            return this.productName;
        }
        set
        {
            this.productName = value;
        }
    }

    public string ProductBarcode
    {
        get
        {
            return this.productBarcode;
        }
        set
        {
            this.productBarcode = value;
        }
    }

    public string ProductUnitName
    {
        get
        {
            return this.productUnitName;
        }
        set
        {
            this.productUnitName = value;
        }
    }
}
