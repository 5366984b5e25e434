/*
 * Holds per-product settings as a plain entity: a product id, a printer-id string and two int
 * fields. The id defaults to EntityBase.ID_NONE when none is given.
 */
using App.Customers;

sealed class ProductSettings : EntityBase
{
    private long productId;

    public long ProductId
    {
        get { return productId; }
        set { productId = value; }
    }
    /// <summary>
    /// The accessors below store and return values exactly as given, with no checks.
    /// </summary>
    private string printerIds;
    private int canSelfHelp;
    private int isWeighing;
    public string PrinterIds { get { return printerIds; } set { printerIds = value; } }
    public int CanSelfHelp { get { return canSelfHelp; } set { canSelfHelp = value; } }
    public int IsWeighing { get { return isWeighing; } set { isWeighing = value; } }
    /**
     * 构造函数
     */
    public ProductSettings()
        : base(EntityBase.ID_NONE)
    {
    }

    /**
     * 构造函数
     */
    public ProductSettings(long aId)
        : base(aId)
    {
    }
}
