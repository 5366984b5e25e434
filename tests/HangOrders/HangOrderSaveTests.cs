using System.Linq;
using App.Customers;
using Xunit;

public class HangOrderSaveTests
{
    /// <summary>
    /// A dish added to a parked order (ConfirmHangOrderItems) comes from another cart. Save stores
    /// every line under the order, which loading goes by; the recall maps them back into the order.
    /// The store's SQL is hidden and there is no local database here, so Save ends in
    /// DataAccessException after the lines are put under the order.
    /// </summary>
    [Fact]
    public void ADishAddedToAParkedOrderIsSavedUnderTheOrder()
    {
        Cart parked = new Cart { Uid = "c1", Customer = Customer2.CreateDefault() };
        parked.CartItems.Add(new CartLineViewModel { Uid = "l1", CartUid = "c1", Product = new Product2(1), OriginalPrice = 4m, Quantity = 2m });
        HangOrder order = ModelMapper.ToHangOrder(parked);
        order.HangOrderItems.Add(ModelMapper.ToHangOrderItem("2024-01-02", new CartLineViewModel { Uid = "l2", CartUid = "c2", Product = new Product2(2), OriginalPrice = 3m, Quantity = 1m }));

        Assert.Throws<DataAccessException>(() => HangOrderService.GetInstance().Save(order));

        Assert.All(order.HangOrderItems, i => Assert.Equal("c1", i.HangOrderUid));
        Cart recalled = ModelMapper.ToCart(order);
        Assert.Equal(new[] { "l1", "l2" }, recalled.CartItems.Select(i => i.Uid));
        Assert.All(recalled.CartItems, i => Assert.Equal("c1", i.CartUid));
        Assert.Equal(11m, recalled.TotalOriginalAmount);
    }
}
