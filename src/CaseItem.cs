/*
 * Stores one line of a composite product: the id of the product it belongs to, the contained
 * product's id, its unit id and its quantity, plus copied name, barcode and unit name and a
 * Product2 reference. Each property is a plain get/set over its own field with no checks, so
 * nothing here keeps the copied fields matching the ids.
 */
using App.Customers;

internal sealed class CaseItem : EntityBase
{
    private long caseProductId;
    private long caseItemProductId;
    private long caseItemProductUnitId;
    /// <summary>
    /// Decimal, so fractional quantities such as 0.5 can be stored.
    /// </summary>
    private decimal caseItemProductQuantity;
    private string productName;
    private string productBarcode;
    private string productUnitName;
    private Product2 itemProduct;
    /// <summary>
    /// Starts with EntityBase.ID_NONE as the id, for an item that has no stored row yet.
    /// </summary>
    public CaseItem() : base(EntityBase.ID_NONE)
    {

    }

    public CaseItem(long id) : base(id)
    {
    }

    public long CaseProductId
    {
        set { caseProductId = value; }
        get { return caseProductId; }
    }
    public long CaseItemProductId
    {
        set { caseItemProductId = value; }
        get { return caseItemProductId; }
    }
    public long CaseItemProductUnitId
    {
        set { caseItemProductUnitId = value; }
        get { return caseItemProductUnitId; }
    }
    public decimal CaseItemProductQuantity
    {
        set { caseItemProductQuantity = value; }
        get { return caseItemProductQuantity; }
    }

    /// <summary>
    /// 冗余字段
    /// </summary>
    public string ProductName
    {
        set { productName = value; }
        get { return productName; }
    }

    /// <summary>
    /// 冗余字段
    /// </summary>
    public string ProductBarcode
    {
        set { productBarcode = value; }
        get { return productBarcode; }
    }

    /// <summary>
    /// 冗余字段
    /// </summary>
    public string ProductUnitName
    {
        set { productUnitName = value; }
        get { return productUnitName; }
    }

    /// <summary>
    /// 冗余字段
    /// </summary>
    public Product2 ItemProduct
    {
        set { itemProduct = value; }
        get { return itemProduct; }
    }
}
