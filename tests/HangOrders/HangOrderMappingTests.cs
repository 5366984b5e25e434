using System.Linq;
using App.Customers;
using Xunit;

/// <summary>
/// Hanging the cart and recalling it (ModelMapper), as the sales screen does around
/// HangOrderService.
/// </summary>
public class HangOrderMappingTests
{
    [Fact]
    public void HungCartIsRecalledAtListPriceWithItsTables()
    {
        Cart cart = new Cart { Uid = "c1", Customer = Customer2.CreateDefault(), Remarks = "window" };
        cart.CartItems.Add(new CartLineViewModel { Uid = "l1", CartUid = "c1", Product = new Product2(1), OriginalPrice = 4.5m, Price = 4m, Discount = 80m, Quantity = 2m });
        cart.CartItems.Add(new CartLineViewModel { Uid = "l2", CartUid = "c1", Product = new Product2(2), OriginalPrice = 3m, Price = 3m, Quantity = 1m });

        HangOrder order = ModelMapper.ToHangOrder(cart);
        Assert.Equal(3m, order.TotalQuantity);
        Assert.Equal(12m, order.TotalAmount);
        Assert.Equal(9m, order.HangOrderItems[0].SubOriginalAmount);
        Assert.Equal("c1", order.HangOrderItems[0].HangOrderUid);
        order.Tables = "3,5";
        Assert.Equal(new long[] { 3, 5 }, order.TableIds);

        Cart recalled = ModelMapper.ToCart(order);
        Assert.Equal("c1", recalled.Uid);
        Assert.Equal("3,5", recalled.Tables);
        Assert.Equal("window", recalled.Remarks);
        Assert.Equal(new[] { "l1", "l2" }, recalled.CartItems.Select(o => o.Uid));
        CartLineViewModel first = recalled.CartItems[0];
        Assert.Equal(4.5m, first.Price);
        Assert.Equal(100m, first.Discount);
        Assert.Equal(2m, first.Quantity);
        Assert.Equal(12m, recalled.TotalOriginalAmount);
    }
}
