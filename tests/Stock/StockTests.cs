using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.IO;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;
using Xunit;

/// <summary>
/// The stock jobs: what a stock-in, a transfer, a stock taking, a discard and a goods request hand
/// to the store's server, and the stock taking table on a SQLite file the test creates.
/// </summary>
public sealed class StockTests
{
    private static Product2 Product(long id, string barcode)
    {
        return new Product2(id) { Barcode = barcode, Name = "P" + id };
    }

    [Fact]
    public void StockIn_SentStockFlowCarriesTotalsLinesAndDropsThePlaceholderUnit()
    {
        StockFlowRecord stockFlow = new StockFlowRecord { Uid = "sf1", StockFlowType = 12, TotalQuantity = 4m, TotalAmount = 17.5m, TotalPaidQuantity = 4m, PaidMoney = 10m };
        stockFlow.StockFlowItems = new ObservableCollection<StockFlowItem>
        {
            new StockFlowItem { Product = Product(1, "A"), Supplier = new Supplier { Id = 7 }, Price = 2.5m, Quantity = 3m, PaidQuantity = 3m,
                ProductUnitExchange = new ProductUnitConversion { ProductUnitName = "箱", ExchangeQuantity = 12m } },
            // The screens give a product without units a placeholder unit named by the hidden string.
            new StockFlowItem { Product = Product(2, "B"), Supplier = new Supplier { Id = 0 }, Price = 10m, Quantity = 1m, PaidQuantity = 1m,
                ProductUnitExchange = new ProductUnitConversion { ProductUnitName = StringTable.Get(-923074964), ExchangeQuantity = 1m } }
        };

        SdkStockFlow sdk = StockFlowMapper.ToSdkStockFlow(stockFlow);

        Assert.Equal(12, sdk.StockFlowType);
        Assert.Equal(4m, sdk.TotalQuantity);
        Assert.Equal(17.5m, sdk.TotalAmount);
        Assert.Equal(10m, sdk.PaidMoney);
        Assert.Equal(2, sdk.SdkStockFlowItems.Count);
        Assert.Equal("A", sdk.SdkStockFlowItems[0].Barcode);
        Assert.Equal(7, sdk.SdkStockFlowItems[0].SupplierId);
        Assert.Equal("箱", sdk.SdkStockFlowItems[0].ProductUnitName);
        Assert.Equal(string.Empty, sdk.SdkStockFlowItems[1].ProductUnitName);
    }

    [Fact]
    public void StockIn_SentLineCarriesItsUidAndTheUnitExchangeItIsCountedIn()
    {
        StockFlowRecord stockFlow = new StockFlowRecord { Uid = "sf2", StockFlowType = 12 };
        stockFlow.StockFlowItems = new ObservableCollection<StockFlowItem>
        {
            new StockFlowItem { Uid = "line1", Product = Product(1, "A"), Supplier = new Supplier { Id = 7 }, Quantity = 2m,
                ProductUnitExchange = new ProductUnitConversion { Id = 31, ProductUnitName = "箱", ExchangeQuantity = 12m } }
        };

        SdkStockFlowItem line = Assert.Single(StockFlowMapper.ToSdkStockFlow(stockFlow).SdkStockFlowItems);

        Assert.Equal("line1", line.Uid);
        Assert.Equal(31, line.ProductUnitExchangeId);
    }

    [Fact]
    public void Transfer_StoresAreKeyedByTheirUserIdAndThoseWithoutOneAreLeftEmpty()
    {
        List<Store2> stores = StoreMapper.ToStoreList(new List<SdkStore>
        {
            new SdkStore(42L, 1, null, null, 0, 1L, "East", "1", "Road 1", null, null),
            new SdkStore(null, 1, null, null, 0, 1L, "Nowhere", null, null, null, null)
        });

        Assert.Equal(42, stores[0].Id);
        Assert.Equal("East", stores[0].Company);
        Assert.Equal(101, stores[0].Industry);
        Assert.Null(stores[1]);
    }

    [Fact]
    public void TransferNotice_IncomingStockFlowBecomesALocalRecordWithItsLines()
    {
        SdkStockFlow sdk = new SdkStockFlow
        {
            Uid = "n1", Id = 5, StockFlowType = 13, FromCompany = "East", NeedConfirm = 1, Status = 0, TotalQuantity = 2m,
            SdkStockFlowItems = new List<SdkStockFlowItem>
            {
                new SdkStockFlowItem { ProductId = 3, Barcode = "C", ProductName = "Cola", SupplierId = 9, ProductUnitExchangeId = 4, ProductUnitName = "瓶", Quantity = 2m, Price = 3m }
            }
        };

        StockFlowRecord record = StockFlowMapper.ToStockFlow(sdk);

        Assert.Equal(5, record.Id);
        Assert.Equal(0, record.Status);
        Assert.Equal(1, record.NeedConfirm);
        Assert.Equal("East", record.FromCompany);
        StockFlowItem item = Assert.Single(record.StockFlowItems);
        Assert.Equal("C", item.Product.Barcode);
        Assert.Equal(9, item.Supplier.Id);
        Assert.Equal(4, item.ProductUnitExchange.Id);
        Assert.Equal(2m, item.Quantity);
    }

    [Fact]
    public void StockTaking_DifferenceFollowsCountAndStockAndTheCountIsSentWithItsZeroSubmitChoice()
    {
        StockTakingItem item = new StockTakingItem { ProductId = 8, BaseUnitStock = 10m, TakingStock = 1m };
        item.TakingStock = 12m;
        Assert.Equal(2m, item.DifferentStock);
        item.BaseUnitStock = 15m;
        Assert.Equal(-3m, item.DifferentStock);

        StockTakingRecord record = new StockTakingRecord { Uid = "st1", CashierNumber = "001", IsZeroSubmit = true };
        record.StockTakingItems = new ObservableCollection<StockTakingItem> { item };
        SdkStockTaking sdk = StockTakingMapper.ToSdkStockTaking(record);

        Assert.Equal(1, sdk.ZeroSubmit);
        Assert.Equal(12m, Assert.Single(sdk.SdkStockTakingItems).newStock);
        Assert.Equal(8, sdk.SdkStockTakingItems[0].ProductId);
    }

    [Fact]
    public void StockTakingTable_StoresAReplacesAndDeletesACountByUid()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
        try
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + path))
            {
                conn.Open();
                StockTakingRepository3 table = StockTakingRepository3.GetInstance();
                table.CreateTable(conn);
                StockTakingRecord count = new StockTakingRecord { Uid = "st1", Id = 3, Enable = 1, Datetime = "2020-01-01 10:00:00", CashierNumber = "001",
                    IsZeroSubmit = true, TotalOldStock = 10m, TotalNewStock = 12m, TotalDifferentStock = 2m, Remarks = "r", IsSent = 0 };
                table.Insert(count, conn);

                StockTakingRecord stored = table.FindByUid("st1", conn);
                Assert.True(stored.IsZeroSubmit);
                Assert.Equal(12m, stored.TotalNewStock);
                Assert.Equal(2m, stored.TotalDifferentStock);
                Assert.True(table.ExistsByUid("st1", conn));

                // A second insert of the same uid is ignored; the update replaces the stored count.
                count.IsSent = 1;
                count.TotalNewStock = 9m;
                table.Insert(count, conn);
                Assert.Equal(0, table.FindByUid("st1", conn).IsSent);
                table.Update(count, conn);
                Assert.Equal(1, table.FindByUid("st1", conn).IsSent);
                Assert.Equal(9m, table.FindById(3, conn).TotalNewStock);

                table.DeleteByUid("st1", conn);
                Assert.Null(table.FindByUid("st1", conn));
                Assert.False(table.ExistsByUid("st1", conn));
            }
        }
        finally
        {
            SQLiteConnection.ClearAllPools();
            File.Delete(path);
        }
    }

    [Fact]
    public void Discard_SentLinesCarryProductUnitQuantityAndReason()
    {
        DiscardRecord record = new DiscardRecord { Uid = "d1", CashierNumber = "001", Remarks = "broken", LossOfQuantity = 3m };
        record.DiscardInventoryItems = new ObservableCollection<InventoryDiscard>
        {
            new InventoryDiscard { Product = Product(1, "A"), Quantity = 2m, Reason = "expired", ProductUnitExchange = new ProductUnitConversion { ProductUnitId = 6 } },
            new InventoryDiscard { Product = Product(2, "B"), Quantity = 1m }
        };

        SdkDiscardInventory sdk = DiscardInventoryMapper.ToSdkDiscardInventory(record);

        Assert.Equal("broken", sdk.Remarks);
        Assert.Equal(2, sdk.SdkDiscardInventoryItems.Count);
        Assert.Equal(6, sdk.SdkDiscardInventoryItems[0].ProductUnitId);
        Assert.Equal("expired", sdk.SdkDiscardInventoryItems[0].Reason);
        Assert.Equal(EntityBase.ID_NONE, sdk.SdkDiscardInventoryItems[1].ProductUnitId);
        Assert.Equal(1m, sdk.SdkDiscardInventoryItems[1].Quantity);
    }

    [Fact]
    public void GoodsRequest_SentRequestCarriesTotalAndEachProductByNameBarcodeAndUnit()
    {
        ProductRequestSummary request = new ProductRequestSummary { Uid = "r1", CashierName = "Li", TotalQuantity = 5m, Remarks = "asap" };
        request.ProductRequestItems.Add(new ProductRequestItem { Uid = "i1", Product = Product(1, "A"), Quantity = 2m, UnitName = "箱" });
        request.ProductRequestItems.Add(new ProductRequestItem { Uid = "i2", Product = Product(2, "B"), Quantity = 3m, UnitName = "个" });

        SdkProductRequest sdk = ProductRequestMapper.ToProductRequest(request);

        Assert.Equal(5m, sdk.TotalQuantity);
        Assert.Equal("asap", sdk.Remarks);
        Assert.Equal(new[] { "A", "B" }, sdk.SdkProductRequestItems.ConvertAll(i => i.Barcode));
        Assert.Equal("P2", sdk.SdkProductRequestItems[1].ProductName);
        Assert.Equal(3m, sdk.SdkProductRequestItems[1].Quantity);
        Assert.Equal("个", sdk.SdkProductRequestItems[1].UnitName);
        Assert.Empty(ProductRequestMapper.ToProductRequest(new ProductRequestSummary()).SdkProductRequestItems);
    }

    [Fact]
    public void StockIn_PrintsTheLabelOfEachLinesProduct()
    {
        StockFlowRecord stockFlow = new StockFlowRecord();
        stockFlow.StockFlowItems = new ObservableCollection<StockFlowItem>
        {
            new StockFlowItem { Product = new Product2(1) { Name = "Milk", Barcode = "A", SellPrice = 3.5m } },
            new StockFlowItem { Product = new Product2(2) { Name = "Tea", Barcode = "B", SellPrice = 12m } }
        };

        string n = Environment.NewLine;
        Assert.Equal(new[] { "Milk" + n + "条码:A" + n + "售价:3.50" + n, "Tea" + n + "条码:B" + n + "售价:12.00" + n },
            StockFlowViewModel.LabelTexts(stockFlow));
    }
}
