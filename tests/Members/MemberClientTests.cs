using System.Collections.Generic;
using System.Linq;
using App.Customers;
using Newtonsoft.Json.Linq;
using Xunit;

// The member jobs' calls to the store server, each against a listener on 127.0.0.1 (see
// OneRequestServer in tests/Sdk/CustomerClientTests.cs).
public partial class CustomerClientTests
{
    [Fact]
    public void FindingMembersReadsEveryMatchWithItsCategory()
    {
        AppSession.GetInstance().Username = "shop1";
        OneRequestServer server;
        List<Customer2> customers;
        using (server = new OneRequestServer(200, "{\"successed\":true,\"sdkCustomers\":["
            + "{\"id\":7,\"number\":\"M001\",\"tel\":\"13800000000\",\"money\":50.5,\"credit\":1,\"sdkCustomerCategory\":{\"id\":3,\"name\":\"Gold\"}},"
            + "{\"id\":8,\"number\":\"M002\",\"tel\":\"13800000000\"}]}"))
        {
            customers = CustomerMapper.ToCategoryList(CustomerClient.GetInstance().GetCustomers("13800000000").SdkCustomers);
        }

        Assert.Equal("/api/na.sdk.customers.get", server.Path);
        Assert.Equal("13800000000", (string)JObject.Parse(server.Body)["keyword"]);
        Assert.Equal(new[] { "M001", "M002" }, customers.Select(c => c.Number));
        Assert.Equal(3, customers[0].CustomerCategory.Id);
        Assert.Equal(50.5m, customers[0].Money);
        Assert.True(customers[0].IsCredit);
        Assert.Null(customers[1].CustomerCategory);
    }

    [Fact]
    public void BuyingPassProductsSendsTheCardsAndReadsTheCardsAndSales()
    {
        OneRequestServer server;
        Dortetia.Pos.App.Sdk.Response.PassProduct.PassProductBuyResponse response;
        PassProductItem item = new PassProductItem { CustomerId = 7, CashierId = 2, PassProduct = new PromotionRule { Id = 40 }, PayMethod = "Cash", PayMethodCode = 1, PayAmount = 99m };
        using (server = new OneRequestServer(200, "{\"successed\":true,"
            + "\"sdkCustomerPassProducts\":[{\"id\":501,\"customerId\":7,\"passProductId\":40,\"availableTimes\":10,\"expireDate\":\"2030-01-01\"}],"
            + "\"sdkCustomerPassProductSales\":[{\"id\":601,\"customerId\":7,\"passProductId\":40,\"payAmount\":99}]}"))
        {
            response = PassProductService.GetInstance().BuyPassProduct(new List<PassProductItem> { item });
        }

        Assert.Equal("/api/PassProductBuyAction", server.Path);
        JObject sent = (JObject)JObject.Parse(server.Body)["sdkCustomerPassProducts"][0];
        Assert.Equal(40, (long)sent["passProductId"]);
        Assert.Equal(7, (long)sent["customerId"]);
        Assert.Equal(1, (int)sent["payMethodCode"]);
        PassProductItem card = SdkMapper.ToCustomerPassProductList(response.GetPassProducts()).Single();
        Assert.Equal(501, card.Id);
        Assert.Equal(10, card.AvailableTimes);
        Assert.Equal(40, card.PassProduct.Id);
        Assert.Equal(99m, SdkMapper.ToCustomerPassProductList(response.GetPassProductSales()).Single().PayAmount);
    }

    [Fact]
    public void UsingRefundingAndExtendingPassProductsSendTheCheckedCardsAndReadTheReply()
    {
        OneRequestServer server;
        using (server = new OneRequestServer(200, "{\"successed\":false,\"msg\":\"not enough\"}"))
        {
            Assert.Equal("not enough", PassProductService.GetInstance().ConsumePassProduct(2, 5, "2024-05-01 10:00:00", 3, 7, new List<long> { 501, 502 }).Msg);
        }
        JObject consume = JObject.Parse(server.Body);
        Assert.Equal("/api/PassProductConsumeAction", server.Path);
        Assert.Equal(3, (int)consume["consumeTime"]);
        Assert.Equal(5, (long)consume["guiderId"]);
        Assert.Equal(new long[] { 501, 502 }, consume["customerPassProductIds"].Select(t => (long)t));

        Dortetia.Pos.App.Sdk.Response.PassProduct.PassProductRefundResponse refund;
        using (server = new OneRequestServer(200, "{\"successed\":true,\"sdkCustomerPassProductRefunds\":[{\"id\":801,\"customerPassProductId\":501,\"price\":30}]}"))
        {
            refund = PassProductService.GetInstance().RefundPassProduct(2, "2024-05-01 10:00:00", 7, new List<long> { 501 });
        }
        Assert.Equal("/api/PassProductRefundAction", server.Path);
        PassProductRefundRecord record = SdkMapper.ToCustomerPassProductList(refund.GetPassProductRefunds()).Single();
        Assert.Equal(501, record.CustomerPassProductId);
        Assert.Equal(30m, record.Price);

        Dortetia.Pos.App.Sdk.Response.PassProduct.PassProductDelayResponse delay;
        using (server = new OneRequestServer(200, "{\"successed\":true,\"sdkCustomerPassProducts\":[{\"id\":501,\"expireDate\":\"2030-02-01\"}]}"))
        {
            delay = PassProductService.GetInstance().DelayPassProduct(2, "2024-05-01 10:00:00", 31, 7, new List<long> { 501 });
        }
        Assert.Equal(31, (int)JObject.Parse(server.Body)["delayDay"]);
        Assert.Equal("2030-02-01", SdkMapper.ToCustomerPassProductList(delay.GetDelayedPassProducts()).Single().ExpireDate);
    }

    [Fact]
    public void PassProductAndShoppingCardHistoriesAreRead()
    {
        OneRequestServer server;
        Dortetia.Pos.App.Sdk.Response.PassProduct.PassProductHistoryResponse passHistory;
        using (server = new OneRequestServer(200, "{\"successed\":true,\"sdkCustomerPassProductHistories\":[{\"description\":\"Swim 10\",\"times\":10,\"availableTimes\":4}]}"))
        {
            passHistory = PassProductService.GetInstance().GetPassProductHistory(7);
        }
        Assert.Equal(7, (long)JObject.Parse(server.Body)["customerId"]);
        Assert.Equal(4, passHistory.GetPassProductHistories().Single().AvailableTimes);

        ShoppingCardHistoryResponse cardHistory;
        using (server = new OneRequestServer(200, "{\"successed\":true,\"sdkShoppingCardHistories\":[{\"name\":\"Card 100\",\"balance\":60.5}]}"))
        {
            cardHistory = ShoppingCardService2.GetInstance().GetShoppingCardHistory(7);
        }
        Assert.Equal("/api/shoppingcard/history", server.Path);
        Assert.Equal(60.5m, cardHistory.GetShoppingCardHistories().Single().Balance);
    }

    [Fact]
    public void ARechargeIsSentWithItsPaymentMethodGiftAndRule()
    {
        RechargeViewModel log = new RechargeViewModel
        {
            Uid = "r-1",
            PayMethod = new PaymentType { Code = 2 },
            Customer = new Customer2 { Id = 7 },
            Guider = Guide.GetNone(),
            RechargeMoney = 500m,
            GiftMoney = 50m,
            GiftPoint = 20m,
            RechargeRuleId = 12
        };
        OneRequestServer server;
        using (server = new OneRequestServer(200, "{\"successed\":true}"))
        {
            Assert.True(RechargeLogService2.GetInstance().AddRechargeLog(log).Successed);
        }

        Assert.Equal("/api/rechargelog/add", server.Path);
        JObject sent = (JObject)JObject.Parse(server.Body)["sdkRechargeLog"];
        Assert.Equal(2, (int)sent["payMethodCode"]);
        Assert.Equal(7, (long)sent["customerId"]);
        Assert.Equal(0, (long)sent["guiderId"]);
        Assert.Equal(500m, (decimal)sent["rechargeMoney"]);
        Assert.Equal(50m, (decimal)sent["giftMoney"]);
        Assert.Equal(12, (long)sent["rechargeRuleId"]);
    }
}
