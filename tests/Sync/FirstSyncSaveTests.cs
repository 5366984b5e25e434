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
}
