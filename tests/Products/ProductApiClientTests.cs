using Dortetia.Pos.App.Sdk.Response.Product;
using Newtonsoft.Json.Linq;
using Xunit;

// ApiUrlPrefix is one setting for the whole test run: this class waits for the other client tests.
[Collection("ApiUrlPrefix")]
public class ProductApiClientTests
{
    [Fact]
    public void SyncAsksTheServerForTheProductWithTheSessionLoginAndMapsTheReply()
    {
        AppSession.GetInstance().Username = "shop1";
        AppSession.GetInstance().Password = "secret";
        CustomerClientTests.OneRequestServer server;
        ProductGetResponse response;
        using (server = new CustomerClientTests.OneRequestServer(200,
            "{\"successed\":true,\"msg\":\"ok\",\"sdkProduct\":{\"id\":7,\"categoryId\":2,\"name\":\"Milk\",\"barcode\":\"6901234\",\"sellPrice\":3.5,\"stock\":12}}"))
        {
            response = ProductApiClient.Instance().GetProduct(7);
        }

        JObject sent = JObject.Parse(server.Body);
        Assert.Equal("shop1", (string)sent["username"]);
        Assert.Equal("secret", (string)sent["password"]);
        Assert.Equal(7, (long)sent["productId"]);
        Assert.True(response.Successed);
        // The stock list writes the product that SdkModelMapper makes of the reply.
        Product2 product = SdkModelMapper.ConvertProduct(response.SdkProduct);
        Assert.Equal(7, product.Id);
        Assert.Equal(2, product.Category.Id);
        Assert.Equal("Milk", product.Name);
        Assert.Equal(3.5m, product.SellPrice);
        Assert.Equal(12m, product.Stock);
    }
}
