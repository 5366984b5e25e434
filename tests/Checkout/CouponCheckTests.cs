using Newtonsoft.Json.Linq;
using Xunit;

// The checkout's coupon check against a listener on 127.0.0.1 (see OneRequestServer in
// tests/Sdk/CustomerClientTests.cs).
public partial class CustomerClientTests
{
    /// <summary>
    /// PaymentViewModel puts GetCouponId() on the cart as its promotion coupon, which BuildOrder adds.
    /// </summary>
    [Fact]
    public void TheCouponCheckReadsTheCouponId()
    {
        OneRequestServer server;
        Dortetia.Pos.App.Sdk.Response.CustomerCoupon.CustomerCouponCheckResponse response;
        using (server = new OneRequestServer(200, "{\"successed\":true,\"couponId\":12}"))
        {
            response = CustomerCouponClient.GetInstance().CheckCustomerCoupon(7, "C-100");
        }

        Assert.Equal("C-100", (string)JObject.Parse(server.Body)["code"]);
        Assert.True(response.Successed);
        Assert.Equal(12, response.GetCouponId());
    }
}
