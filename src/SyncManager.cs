using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;
using Dortetia.Pos.App.Sdk.Response.Misc;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// 数据同步管理: fetches the store's data from the server and saves it in the local stores. The
/// first sync brings everything, a second sync only what changed since the sync cursor.
/// </summary>
internal sealed class SyncManager : ServiceBase
{
    private static SyncManager instance;

    private AppSession session;
    private SyncService syncService;
    private SecondSyncService secondSyncService;
    private StockFlowRepository3 settings;

    private SyncManager()
    {
        session = AppSession.GetInstance();
        syncService = SyncService.GetInstance();
        secondSyncService = SecondSyncService.Instance();
        settings = StockFlowRepository3.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SyncManager GetInstance()
    {
        if (instance == null)
        {
            instance = new SyncManager();
        }
        return instance;
    }

    /// <summary>
    /// 首次同步门店数据. The cursor is saved with the data, so the sync thread that starts next
    /// asks only for later changes. False when the server refuses.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SyncStore(string username, string password)
    {
        SyncResponse response = syncService.SyncData(username, password);
        if (!response.Successed || response.SdkFirstSync == null)
        {
            Logger.Error(response.Msg);
            return false;
        }
        Save(response.SdkFirstSync);
        session.SyncDatetime = response.Datetime;
        settings.Save(new NameValuePair(StringTable.Get(-922842888), response.Datetime));
        return true;
    }

    /// <summary>
    /// Saves the changes a notification brought and moves the cursor to its next query time.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ApplySecondSync(SdkSecondSync data, string nextQueryTime)
    {
        Save(data);
        session.SyncDatetime = nextQueryTime;
    }

    /// <summary>
    /// 手动同步: asks the server for the changes since the cursor. A refusal is thrown with the
    /// server's message.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SyncSecondary()
    {
        SecondSyncResponse response = secondSyncService.SecondSync(session.Username, session.Password, session.SyncDatetime);
        if (!response.Successed || response.SdkSecondSync == null)
        {
            throw new DataAccessException(response.Msg);
        }
        ApplySecondSync(response.SdkSecondSync, response.Datetime);
    }

    /// <summary>
    /// Each list goes to the store that keeps it; an absent list is an empty one. Options whose
    /// code is in CodeEntry.ValidCodes are the store's receipt options, the others its settings.
    /// </summary>
    private void Save(SdkFirstSync data)
    {
        if (data.SdkStore != null)
        {
            List<NameValuePair> store = new List<NameValuePair>();
            store.Add(new NameValuePair("industry", (data.SdkStore.Industry ?? 101).ToString()));
            store.Add(new NameValuePair("vip", (data.SdkStore.Vip ?? 0).ToString()));
            settings.SaveAll(store);
            session.Industry = -1;
        }
        List<CodeEntry> options = StoreOptionMapper.ToStoreOptionItems(data.SdkStoreOptions);
        ItemRepository.GetInstance().SaveAll(options.FindAll(o => o != null && CodeEntry.ValidCodes.Contains(o.Name)));
        AppState.GetInstance().SaveAll(options.FindAll(o => o != null && !CodeEntry.ValidCodes.Contains(o.Name)));
        SqliteStore.Instance().SaveAll(CashierRoleMapper.ToEntities(data.SdkCashierRoles));
        CartItemService.GetInstance().SaveBatch(RoleAuthMapper.MapList(data.SdkCashierRoleAuths));
        StoreInfoService.GetInstance().SaveBatch(StorePrinterMapper.MapPrinters(data.SdkStorePrinters));
        PromotionService2.GetInstance().Save(PayMethodMapper.ToPaymentTypes(data.SdkPayMethods));
        UserService.GetInstance().UpsertAll(CashierMapper.ToOperators(data.SdkCashiers));
        AgentRepository2.GetInstance().SaveAll(GuideConvert.MapGuiders(data.SdkGuiders));
        SdkModelMapper.ConvertProducts(data.SdkProducts).ForEach(ProductRepository3.GetInstance().Save);
        TableRecordService.GetInstance().SaveAll(ProductUnitMapper.ToUnits(data.SdkProductUnits));
        ProductService2.GetInstance().TrySaveProducts(ProductUnitMapper.ToConversions(data.SdkProductUnitExchanges));
        EntityRepository.GetInstance().SaveAll(SupplierMapper.ConvertSuppliers(data.SdkSuppliers));
        RecordStore2.GetInstance().SaveAll(ProductVariantMapper.ToVariantList(data.SdkProductColorOrSizes));
        PromotionRuleService2.GetInstance().SaveAll(ProductCommonConverter.ConvertAll(data.SdkProductCommonAttributes));
        AgentService.GetInstance().SaveAll(SdkModelMapper.ConvertCategoryOptions(data.SdkCategoryOptions));
        PromotionRuleService4.GetInstance().TrySaveAll(SdkModelMapper.ConvertProductImages(data.SdkProductImages));
        RechargeLogService.GetInstance().SaveAll(ProductTagMapper.ToTagList(data.SdkProductTags));
        PromotionRuleService.GetInstance().SaveAll(ProductTagMapper.ToRelationList(data.SdkProductTagRelations));
        ComboService.GetInstance().SaveAll(ProductAttributeAliasMapper.MapAll(data.SdkProductAttributeAliases));
        SqliteRecordRepository.GetInstance().SaveBatch(CategoryMapper.MapCategories(data.SdkCateAttributes));
        HistoryRepository.GetInstance().SaveAll(CustomerMapper.ToCategoryList(data.SdkCustomerCategories));
        WordService.GetInstance().SaveAll(CustomerMapper.ToCategoryList(data.SdkCustomerTags));
        RestaurantService.GetInstance().SaveAll(RestaurantMapper.MapAreas(data.SdkRestaurantAreas));
        SqliteRecordStore.GetInstance().SaveBatch(RestaurantMapper.MapAreas(data.SdkRestaurantTables));
        ImageAssetRepository.GetInstance().UpsertItems(StoreImageMapper.MapImages(data.SdkStoreImages));
        RecordRepository3.GetInstance().SaveAll(CashBackMapper.ToEntities(data.SdkPromotionCashBacks));
        ChargeRuleService.GetInstance().SaveAll(CouponMapper.ToCouponList(data.SdkPromotionCoupons));
        ItemService2.GetInstance().SaveItems(RechargeRuleMapper.MapRechargeRules(data.SdkRechargeRules));
        StockTakingService2.GetInstance().SaveAll(RechargeRuleMapper.MapRechargeRuleGiftItems(data.SdkRechargeRuleGiftItems));
        CashBackService.GetInstance().SaveAll(SdkMapper.ToCustomerPassProductList(data.SdkPassProducts));
        EntryStore.GetInstance().SaveAllEntries(SdkMapper.ToCustomerPassProductList(data.SdkCustomerPassProducts));
        SqliteStockFlowRepository.GetInstance().SaveAllSucceeded(ShoppingCardMapper.ToBasisList(data.SdkShoppingCardRules));
        StockFlowDataAccess.GetInstance().Persist(ShoppingCardMapper.ToBasisList(data.SdkShoppingCardBasises));
        TicketPaymentService.GetInstance().SaveAll(ShoppingCardMapper.ToBasisList(data.SdkShoppingCards));
        PaymentRepository.GetInstance().SaveAll(PromotionConverter.ConvertComboGroups(data.SdkPromotionRules));
        PromotionService.Instance().SaveAll(PromotionConverter.ConvertComboGroups(data.SdkPromotionComboGroups));
        ShoppingCardService.GetInstance().SaveAll(PromotionConverter.ConvertComboGroups(data.SdkPromotionCombos));
        ItemService.Instance().SaveAll(PromotionConverter.ConvertComboGroups(data.SdkPromotionProductDiscounts));
        RecordRepository.GetInstance().Save(PromotionConverter.ConvertComboGroups(data.SdkPromotionSecondProductHalfPriceGroups));
        StockFlowService2.GetInstance().SaveAll(PromotionConverter.ConvertComboGroups(data.SdkPromotionSecondProductHalfPrices));
        StockTakingRepository.GetInstance().SaveAll(PromotionConverter.ConvertComboGroups(data.SdkPromotionOptionPackages));
        RecordService2.GetInstance().SaveRecords(PromotionConverter.ConvertComboGroups(data.SdkPromotionProductRedemptionGroups));
        RuleService.GetInstance().SaveAll(PromotionConverter.ConvertComboGroups(data.SdkPromotionProductRedemptionNews));
        TicketRepository.GetInstance().SaveAll(PromotionConverter.ConvertComboGroups(data.SdkPromotionProductSelectionRules));
        ItemRepository2.GetInstance().Save(PromotionConverter.ConvertComboGroups(data.SdkPromotionProductSelectionRuleItems));
        CouponService.GetInstance().SaveAll(IncomeExpensesMapper.MapIncomeExpenseList(data.SdkIncomeExpensesTypes));
        RecordStore4.GetInstance().SaveList(CurrencyRateMapper.ConvertAll(data.SdkCurrencyExchangeRates));
        CartService.GetInstance().Save(PointRuleMapper.ToPointRule(data.SdkCustomerPointRule));
        PromotionRuleStore.GetInstance().SaveAll(PointRuleMapper.ToCategoryRules(data.SdkCategoryPointRules));
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            SaveRows(data, conn);
        }
        StockFlowRepository.GetInstance().SaveStockFlows(StockFlowMapper.ToSdkStockFlowItems(data.SdkStockFlows));
        LocalStore.GetInstance().SaveEntries(StockFlowMapper.ToSdkStockFlowItems(data.SdkStockFlowItems));
    }

    /// <summary>
    /// The lists whose stores are repositories on the given connection: the categories, the pass
    /// products' promotions and the promotion gifts.
    /// </summary>
    internal void SaveRows(SdkFirstSync data, SQLiteConnection conn)
    {
        CategoryRepository categories = CategoryRepository.GetInstance();
        Upsert(SdkModelMapper.ConvertCategories(data.SdkCategories), conn, categories.ExistsById, categories.Update, categories.Insert);
        PassProductRepository passProducts = PassProductRepository.GetInstance();
        Upsert(SdkMapper.ToCustomerPassProductList(data.SdkPassProductPromotions), conn, passProducts.Exists, passProducts.Update, passProducts.Insert);
        PromotionRuleDao gifts = PromotionRuleDao.GetInstance();
        Upsert(PromotionConverter.ConvertComboGroups(data.SdkPromotionGifts), conn, gifts.Exists, gifts.Update, gifts.Insert);
    }

    /// <summary>
    /// As the stores' SaveAll: a row whose id is stored is updated, another inserted; a failing row
    /// is logged and the others are still saved.
    /// </summary>
    private void Upsert<T>(List<T> rows, SQLiteConnection conn, Func<long, SQLiteConnection, bool> exists,
        Action<T, SQLiteConnection> update, Action<T, SQLiteConnection> insert) where T : EntityBase
    {
        foreach (T row in rows)
        {
            try
            {
                if (exists(row.Id, conn))
                {
                    update(row, conn);
                }
                else
                {
                    insert(row, conn);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }
    }
}
