/*
 * An entity linking one product id to one product tag id, with no behaviour beyond EntityBase and
 * the two properties.
 */
using App.Customers;

internal sealed class ProductTagLink : EntityBase
{
    private long productId;
    private long productTagId;

    public ProductTagLink() : base(EntityBase.ID_NONE)
    {
    }

    public ProductTagLink(long id) : base(id)
    {
    }

    public long ProductId
    {
        get { return productId; }
        set { productId = value; }
    }

    public long ProductTagId
    {
        get { return productTagId; }
        set { productTagId = value; }
    }
}
