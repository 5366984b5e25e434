using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>
/// The data access classes run on a SQLite file that each test creates; the tables come from the
/// classes' own CREATE TABLE code.
/// </summary>
public sealed class LocalDatabaseTests : TempDatabase
{
    [Fact]
    public void TicketPaymentDao_ListsThePaymentsOfATicket()
    {
        TicketPaymentDao dao = TicketPaymentDao.GetInstance();
        dao.CreateSchema(conn);
        dao.Insert(new List<TicketPayment>
        {
            Payment("p1", "t1", 1, 12.5m),
            Payment("p2", "t1", 2, 7.5m),
            Payment("p3", "t2", 1, 3m)
        }, conn);

        List<TicketPayment> payments = dao.ListByUid("t1", conn);

        Assert.Equal(2, payments.Count);
        Assert.Contains(payments, p => p.PayMethod.Code == 2 && p.Amount == 7.5m);
        Assert.True(dao.ExistsByUid("p3", conn));
    }

    [Fact]
    public void TicketPaymentDao_DuplicateUidFailsAndTheCallersRollbackKeepsNone()
    {
        TicketPaymentDao dao = TicketPaymentDao.GetInstance();
        dao.CreateSchema(conn);
        SQLiteTransaction tran = conn.BeginTransaction();
        Assert.ThrowsAny<SQLiteException>(() => dao.Insert(new List<TicketPayment> { Payment("p1", "t1", 1, 1m), Payment("p1", "t1", 1, 2m) }, conn));
        tran.Rollback();

        Assert.Empty(dao.ListAll(conn));
    }

    [Fact]
    public void TicketPaymentDao_DisablingAPaymentKeepsItsAmountWhereTheDecimalSeparatorIsAComma()
    {
        TicketPaymentDao dao = TicketPaymentDao.GetInstance();
        dao.CreateSchema(conn);
        dao.Insert(new List<TicketPayment> { Payment("p1", "t1", 1, 12.5m) }, conn);
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // The amount is stored as the text "12.5", which a German reading takes as 125.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            dao.DisableByUid("p1", conn);

            TicketPayment payment = dao.FindByUid("p1", conn);
            Assert.Equal(0, payment.Enable);
            Assert.Equal(12.5m, payment.Amount);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void AgentRepository_SearchMatchesNameOrJobNumberAmongEnabled()
    {
        AgentRepository repository = AgentRepository.GetInstance();
        // The repository's CREATE TABLE text is a hidden string, so the test makes the table its
        // queries name.
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "CREATE TABLE UserInfo (Uid TEXT, Id INTEGER, Enable INTEGER, CreatedDate TEXT, UpdatedDate TEXT, JobNumber TEXT, Name TEXT, "
                + "Tel TEXT, CommissionPercent NUMERIC, RechargeCommissionPercent NUMERIC, PassProductCommissionPercent NUMERIC, "
                + "ShoppingCardCommissionPercent NUMERIC, PhotoPath TEXT, LimitGuideProduct INTEGER, StartDate TEXT, ValidThru TEXT, Remarks TEXT)";
            cmd.ExecuteNonQuery();
        }
        repository.Insert(new Guide { Uid = "g1", Id = 1, Enable = 1, JobNumber = "A100", Name = "Li" }, conn);
        repository.Insert(new Guide { Uid = "g2", Id = 2, Enable = 1, JobNumber = "B200", Name = "Wang" }, conn);
        repository.Insert(new Guide { Uid = "g3", Id = 3, Enable = 0, JobNumber = "A101", Name = "Zhao" }, conn);

        List<Guide> found = repository.SearchAgents(1, "A10", conn);

        Assert.Single(found);
        Assert.Equal("Li", found[0].Name);
        Assert.Equal(2, repository.SearchAgents(1, null, conn).Count);
    }

    [Fact]
    public void TableRepository_WritesAndReadsADiningArea()
    {
        TableRepository repository = TableRepository.GetInstance();
        repository.CreateTable(conn);
        repository.Insert(new RestaurantArea { Uid = "a1", Id = 1, Enable = 1, CreatedDate = "2024-01-02", UpdatedDate = "2024-01-02", Name = "Hall", TableNum = 6 }, conn);

        RestaurantArea area = repository.GetById(1, conn);

        Assert.Equal("Hall", area.Name);
        Assert.Equal(6, area.TableNum);
        Assert.True(repository.ExistsByName("Hall", conn));
    }

    [Fact]
    public void ProductRepository_LoadsTheEnabledUnitsOfAProduct()
    {
        ProductRepository repository = ProductRepository.GetInstance();
        repository.CreateTable(conn);
        repository.Insert(new ProductUnitConversion(1) { Enable = 1, ProductId = 7, IsBase = true, ExchangeQuantity = 1m }, conn);
        repository.Insert(new ProductUnitConversion(2) { Enable = 1, ProductId = 7, IsRequest = true, ExchangeQuantity = 12m }, conn);
        repository.Insert(new ProductUnitConversion(3) { Enable = 0, ProductId = 7, ExchangeQuantity = 6m }, conn);
        ProductUnitConversion box = repository.Load(2, conn);
        box.ExchangeQuantity = 24m;
        repository.Update(box, conn);

        List<ProductUnitConversion> units = repository.LoadByProductId(7, conn);

        Assert.Equal(2, units.Count);
        Assert.True(units[0].IsBase);
        Assert.Equal(24m, units[1].ExchangeQuantity);
    }

    [Fact]
    public void PaymentTable_GivesUnassignedPaymentsToTheHandover()
    {
        PaymentTable table = PaymentTable.GetInstance();
        table.CreateTable(conn);
        table.saveHandoverPayment(new HandoverSummary { BussinessType = ModBussinessType.ONLINE_TICKET, Code = 1, Count = 2, Amount = 30m, EndDatetime = "2024-01-02" }, conn);
        table.saveHandoverPayment(new HandoverSummary { HandoverUid = "h0", BussinessType = ModBussinessType.ONLINE_RECHARGE, Code = 1, Amount = 5m, EndDatetime = "2024-01-01" }, conn);

        table.setHandoverId("h1", conn);

        List<HandoverSummary> payments = table.getPaymentsNotUpload("h1", conn);
        Assert.Single(payments);
        Assert.Equal(30m, payments[0].Amount);
        HeaderFooterModel criteria = new HeaderFooterModel();
        criteria.SetHeader("2024-01-02");
        criteria.SetFooter("2024-01-31");
        Assert.Single(table.GetTenderPayment(criteria, conn));
    }

    [Fact]
    public void DiscountPlanDao_ListsEnabledCategoriesMatchingTheKeyword()
    {
        DiscountPlanDao dao = DiscountPlanDao.GetInstance();
        dao.CreateTable(conn);
        dao.Insert(new CustomerCategory2 { Uid = "k1", Id = 1, Enable = 1, Name = "Gold", Discount = 90m, IsPoint = true }, conn);
        dao.Insert(new CustomerCategory2 { Uid = "k2", Id = 2, Enable = 1, Name = "Silver", Discount = 95m }, conn);
        dao.UpdateEnable(2, 0, conn);

        Assert.Single(dao.GetList(1, null, conn));
        Assert.Empty(dao.GetList(1, "Sil", conn));
        Assert.True(dao.GetByUid("k1", conn).IsPoint);
        Assert.True(dao.DeleteByUid("k1", conn));
        Assert.False(dao.DeleteByUid("k1", conn));
    }

    [Fact]
    public void StockTakingRepository3_FindLatestGivesTheEnabledCountWithTheHighestId()
    {
        StockTakingRepository3 table = StockTakingRepository3.GetInstance();
        table.CreateTable(conn);
        table.Insert(new StockTakingRecord { Uid = "st1", Id = 1, Enable = 1 }, conn);
        table.Insert(new StockTakingRecord { Uid = "st2", Id = 2, Enable = 1 }, conn);
        table.Insert(new StockTakingRecord { Uid = "st3", Id = 3, Enable = 0 }, conn);

        Assert.Equal("st2", table.FindLatest(conn).Uid);
    }

    [Fact]
    public void IdDao_ATableNameWithCapitalsGetsOneIdAfterAnother()
    {
        Dortetia.Pos.App.Dao.IdDao dao = Dortetia.Pos.App.Dao.IdDao.GetInstance();
        dao.CreateTable(conn);

        Assert.Equal(1L, dao.GenerateId("UserInfo", conn));
        Assert.Equal(2L, dao.GenerateId("UserInfo", conn));
    }

    [Fact]
    public void PriceRuleDao_CreatesTheTableTheSyncWritesItsCategoryRulesTo()
    {
        // The first start creates every table in one transaction, this one among them.
        PriceRuleDao dao = PriceRuleDao.GetInstance();
        dao.CreateTable(conn);
        dao.Insert(new CategoryPricingRule { Uid = "r1", Id = 1, Enable = 1, CreatedDate = "2024-01-02", UpdatedDate = "2024-01-02", CategoryId = 2, RuleType = 1, SellPricePercent = 90m }, conn);

        Assert.True(dao.Exists(1, conn));
        Assert.False(dao.Exists(2, conn));
    }

    [Fact]
    public void CustomerRepository_CreatesTheTableItsMemberQueriesRead()
    {
        CustomerRepository repository = CustomerRepository.GetInstance();
        repository.CreateTable(conn);

        Assert.False(repository.ExistsById(1, conn));
    }

    private static TicketPayment Payment(string uid, string ticketUid, int code, decimal amount)
    {
        return new TicketPayment { Uid = uid, Enable = 1, CreatedDate = "2024-01-02", UpdatedDate = "2024-01-02", TicketUid = ticketUid, PayMethod = new PaymentType { Code = code }, Amount = amount };
    }

    [Fact]
    public void ProductRepository2_StockListSearchKeepsEnabledProductsOfTheCategoryMatchingTheKeywordHighestIdFirst()
    {
        ProductRepository2 repository = ProductTables();
        repository.Insert(NewProduct(1, "Soy milk", 2, 1), conn);
        repository.Insert(NewProduct(2, "Milk tea", 3, 1), conn);
        repository.Insert(NewProduct(3, "Milk powder", 2, 0), conn);
        repository.Insert(NewProduct(4, "Bread", 2, 1), conn);

        // Category 0 is the tree's "all products" node.
        List<Product2> milk = repository.GetByCategoryAndKeyword(0, "milk", conn);
        List<Product2> drinks = repository.GetByCategoryAndKeyword(2, null, conn);

        Assert.Equal(new long[] { 2, 1 }, milk.ConvertAll(p => p.Id));
        Assert.Equal(new long[] { 4, 1 }, drinks.ConvertAll(p => p.Id));
        Assert.Equal("Drinks", drinks[0].Category.Name);
    }

    [Fact]
    public void ProductRepository2_APartOfABarcodeFindsTheEnabledProductsWhoseBarcodeStartsWithIt()
    {
        ProductRepository2 repository = ProductTables();
        repository.Insert(NewProduct(11, "Soy milk", 2, 1), conn);
        repository.Insert(NewProduct(12, "Milk tea", 2, 1), conn);
        repository.Insert(NewProduct(13, "Milk powder", 2, 0), conn);
        repository.Insert(NewProduct(2, "Bread", 2, 1), conn);

        // Barcodes 69011, 69012, 69013 (disabled) and 6902: the sales screen's several-matches
        // branch opens the search with the first two.
        Assert.Equal(new long[] { 11, 12 }, repository.GetEnabledByBarcodePrefix("6901", conn).ConvertAll(p => p.Id).OrderBy(id => id));
    }

    [Fact]
    public void CategoryOptionDao_CreatesItsTableAndReadsBackASavedSetting()
    {
        // The first start creates every table in one transaction, so this table must be valid
        // SQLite.
        CategoryOptionDao dao = CategoryOptionDao.GetInstance();
        dao.CreateTable(conn);
        dao.Insert(new CategoryDisplaySettings(5) { Uid = "c5", Enable = 1, CreatedDate = "2026-08-01 10:00:00", UpdatedDate = "2026-08-01 10:00:00", CategoryId = 2, EShopDisplayName = "Drinks" }, conn);

        Assert.Equal("Drinks", dao.GetById(5, conn).EShopDisplayName);
    }

    private ProductRepository2 ProductTables()
    {
        ProductRepository2 repository = ProductRepository2.GetInstance();
        repository.CreateTable(conn);
        // The category, supplier and unit tables are made from hidden SQL: the test makes the
        // columns the product query joins.
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = "CREATE TABLE categories (id INTEGER, name TEXT); CREATE TABLE suppliers (id INTEGER, name TEXT);"
                + " CREATE TABLE units (id INTEGER, name TEXT); INSERT INTO categories VALUES (2, 'Drinks');";
            command.ExecuteNonQuery();
        }
        return repository;
    }

    private static Product2 NewProduct(long id, string name, long categoryId, int enable)
    {
        return new Product2(id)
        {
            Uid = Guid.NewGuid().ToString(),
            Enable = enable,
            Name = name,
            Barcode = "690" + id,
            Category = new Category(categoryId),
            Supplier = new Supplier(0)
        };
    }
}
