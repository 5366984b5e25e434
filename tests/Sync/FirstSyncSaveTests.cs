using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;
using Xunit;

/// <summary>
/// The store sync's save on a SQLite file the test creates, one row of each list whose store's SQL
/// is written out. The stores that open the program's own database (whose path is a hidden string)
/// get their rows through the save's mapper and the store's repository on the test's file; the
/// screens' own queries read them back.
/// </summary>
public sealed class FirstSyncSaveTests : TempDatabase
{
    [Fact]
    public void FirstSync_EachListReachesItsTableAndTheScreensReadIt()
    {
        SdkFirstSync data = new SdkFirstSync
        {
            // The categories' and gifts' SQL is hidden here: those rows fail, are logged, and the
            // pass products' promotions between them are still saved.
            SdkCategories = new List<SdkCategory> { new SdkCategory(2) { Uid = "c2", Enable = 1, Name = "Drinks" } },
            SdkPassProductPromotions = new List<SdkPassProductPromotion> { new SdkPassProductPromotion { Uid = "pp5", Id = 5, Enable = 1, PassProductId = 8, ProductId = 9 } },
            SdkPromotionGifts = new List<SdkPromotionGift> { new SdkPromotionGift { Uid = "g1", Id = 1, Enable = 1 } },
            SdkIncomeExpensesTypes = new List<SdkIncomeExpensesType> { new SdkIncomeExpensesType { Uid = "t3", Id = 3, Enable = 1, Content = "Tips" } },
            SdkPassProducts = new List<SdkPassProduct> { new SdkPassProduct { Uid = "p8", Id = 8, Enable = 1, CreatedDate = "2024-01-02", UpdatedDate = "2024-01-02",
                Description = "Ten washes", ProductId = 9, Times = 10, Price = 88m, LimitBeginDateTime = "2024-01-01", LimitEndDateTime = "2024-12-31" } },
            SdkCurrencyExchangeRates = new List<SdkCurrencyExchangeRate> { new SdkCurrencyExchangeRate { Uid = "r4", Id = 4, Enable = 1, Code = "USD", Name = "Dollar", Rate = 7.1m } },
            SdkProductColorOrSizes = new List<SdkProductColorOrSize> { new SdkProductColorOrSize(6) { Uid = "s6", Enable = 1, Name = "XL", Type = 2 } }
        };
        PassProductRepository passProductPromotions = PassProductRepository.GetInstance();
        passProductPromotions.CreateTable(conn);

        SyncManager.GetInstance().SaveRows(data, conn);

        Assert.True(passProductPromotions.Exists(5, conn));

        // Cash in/out's type list (CouponService.GetAll).
        RecordRepository2 types = RecordRepository2.GetInstance();
        types.CreateTables(conn);
        IncomeExpensesMapper.MapIncomeExpenseList(data.SdkIncomeExpensesTypes).ForEach(t => types.InsertRecord(t, conn));
        Assert.Equal("Tips", Assert.Single(types.GetRecordsByEnable(1, conn)).Content);

        // The pass products to buy (CashBackService.SearchEnabled).
        PromotionRuleDetailStore passProducts = PromotionRuleDetailStore.GetInstance();
        passProducts.CreateTable(conn);
        SdkMapper.ToCustomerPassProductList(data.SdkPassProducts).ForEach(p => passProducts.Insert(p, conn));
        Assert.Equal(88m, Assert.Single(passProducts.SearchByEnableAndDescription(1, "wash", conn)).Price);

        RateRecordRepository rates = RateRecordRepository.GetInstance();
        rates.CreateTables(conn);
        CurrencyRateMapper.ConvertAll(data.SdkCurrencyExchangeRates).ForEach(r => rates.InsertRecord(r, conn));
        Assert.Equal(7.1m, Assert.Single(rates.FindByEnable(1, conn)).Rate);

        DictionaryDao sizes = DictionaryDao.GetInstance();
        sizes.CreateTable(conn);
        ProductVariantMapper.ToVariantList(data.SdkProductColorOrSizes).ForEach(s => sizes.InsertEntry(s, conn));
        Assert.Equal("XL", Assert.Single(sizes.FindAll(conn)).Name);
    }

    [Fact]
    public void FirstSync_PayMethodsAndUnitExchangesReachTheirTables()
    {
        SdkFirstSync data = new SdkFirstSync
        {
            SdkPayMethods = new List<SdkPayMethod>
            {
                new SdkPayMethod(7) { Uid = "m7", CreatedDate = "2024-01-02", UpdatedDate = "2024-01-02", Code = 3, Name = "Card", ShowInClient = 1, Surcharge = 0.6m, Reorder = 2 },
                new SdkPayMethod(1) { Uid = "m1", CreatedDate = "2024-01-02", UpdatedDate = "2024-01-02", Code = PaymentType.CODE_CASH, Name = "Cash", ShowInClient = 1, UseForRecharge = 1, Reorder = 1, IsSystem = 1 }
            },
            SdkProductUnitExchanges = new List<SdkProductUnitExchange>
            {
                new SdkProductUnitExchange(4) { Uid = "x4", ProductId = 9, IsRequest = 1, BaseUnitQuantity = 12m, ProductUnitId = 2, UnitQuantity = 1m, ExchangeQuantity = 12m }
            }
        };

        // The checkout's pay method list (PromotionService2.GetAll), through the store's own upsert.
        PaymentTypeRepository payMethods = PaymentTypeRepository.GetInstance();
        payMethods.CreateSchema(conn);
        PayMethodMapper.ToPaymentTypes(data.SdkPayMethods).ForEach(p => payMethods.Insert(p, conn));
        List<PaymentType> offered = payMethods.GetAll(conn);
        Assert.Equal(new[] { "Cash", "Card" }, offered.ConvertAll(p => p.Name));
        Assert.True(offered[0].UseForRecharge && offered[0].IsSystem && !offered[0].IsOnline);
        Assert.True(offered[1].ShowInClient && !offered[1].UseForRecharge && offered[1].IsOnline);
        Assert.Equal(0.6m, offered[1].Surcharge);

        // The units stock-in offers for product 9 (ProductService2.LoadProductsWithUnitNames, whose
        // unit names TagStore reads with hidden SQL).
        ProductRepository exchanges = ProductRepository.GetInstance();
        exchanges.CreateTable(conn);
        ProductUnitMapper.ToConversions(data.SdkProductUnitExchanges).ForEach(x => exchanges.Insert(x, conn));
        ProductUnitConversion box = Assert.Single(exchanges.LoadByProductId(9, conn));
        Assert.True(box.IsRequest && !box.IsBase);
        Assert.Equal(2, box.ProductUnitId);
        Assert.Equal(12m, box.BaseUnitQuantity);
    }
}
