/*
 * Holds one link between two products as a pair of ids, PassProductId and ProductId, with plain
 * get and set accessors and no checks.
 */
using App.Customers;

/// <summary>
/// 商品关联
/// </summary>
internal sealed class ProductPassModel : EntityBase
{
    private long _passProductId;
    private long _productId;

    public ProductPassModel()
    {
    }

    public long PassProductId
    {
        get { return _passProductId; }
        set { _passProductId = value; }
    }

    public long ProductId
    {
        get { return _productId; }
        set { _productId = value; }
    }
}
