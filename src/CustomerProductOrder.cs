/*
 * Plain entity holding a product id, a customer user id, a category id and a decimal price, with
 * its row id kept by EntityBase. The parameterless constructor starts it with EntityBase.ID_NONE
 * as its id.
 */
using App.Customers;

/// <summary>
/// 绑定用户与商品的价格
/// </summary>
internal sealed class CustomerProductOrder : EntityBase
{
    private long productId;

    private long customerUserId;

    private long categoryId;

    private decimal price;

    public CustomerProductOrder() : base(EntityBase.ID_NONE)
    {
    }

    public CustomerProductOrder(long id) : base(id)
    {
    }

    public long ProductId
    {
        get { return productId; }
        set { productId = value; }
    }

    public long CustomerUserId
    {
        get { return customerUserId; }
        set { customerUserId = value; }
    }

    public long CategoryId
    {
        get { return categoryId; }
        set { categoryId = value; }
    }

    public decimal Price
    {
        get { return price; }
        set { price = value; }
    }
}
