/*
 * Creates, backs up and deletes the application's SQLite database file through one lazily created
 * shared instance. Initialize must run before the tables can be used. It makes sure the data
 * directory exists, replaces any existing database file with an empty one, and then TableCreate
 * encrypts that file and has each data-access singleton add its tables over one shared connection
 * and transaction. GetDatabasePassword supplies the encryption key. BackupDatabase copies the file
 * into a subfolder named by a stored setting, putting the current time and the app version in the
 * file name.
 */
using log4net;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Data.SQLite;

internal sealed class DatabaseManager
{
    /// <summary>
    /// Settings lookup fetched once from its own singleton, used only by BackupDatabase to read the
    /// backup subfolder name.
    /// </summary>
    private StockFlowRepository3 appSetting;

    #region 构造函数

    private DatabaseManager()
    {
        this.appSetting = StockFlowRepository3.GetInstance();
    }

    /// <summary>
    /// 日志
    /// </summary>
    protected static ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// 用于存放实例
    /// </summary>
    private static DatabaseManager db = null;

    #endregion

    #region 单例
    /// <summary>
    /// 单例
    /// <para>1.判断实例是否为空</para>
    /// <para>2.创建实例</para>
    /// </summary>
    /// <returns>返回实例</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static DatabaseManager GetInstance()
    {
        // Synchronized on a static method locks on the type, so two threads cannot both see null
        // here and build two instances.
        if (db == null)
        {
            db = new DatabaseManager();
        }
        return db;
    }

    #endregion

    /// <summary>
    /// 初始化db
    /// <para>1.创建数据库文件</para>
    /// <para>2.构建表结构</para>
    /// </summary>
    public void Initialize()
    {
        if (!Directory.Exists(StringTable.GetString(-923178588)))
        {
            Directory.CreateDirectory(StringTable.GetString(-923178588));
        }
        // Any previous database file is deleted, so calling Initialize on a system already in use
        // discards all stored data before the tables are rebuilt.
        if (File.Exists(StringTable.GetString(-923176788)))
        {
            File.Delete(StringTable.GetString(-923176788));
        }

        // File.Create opens the file with no sharing allowed, so the stream is closed at once;
        // otherwise SQLite could not open the zero-length file in TableCreate.
        File.Create(StringTable.GetString(-923176788)).Close();

        TableCreate();
        ReserveHook();
    }

    /// <summary>
    /// 表部分
    /// <para>1.构建表结构</para>
    /// </summary>
    private void TableCreate()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(true))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                // Sets the encryption password on the new empty file before the transaction:
                // sqlite3mc encrypts it with a VACUUM, which cannot run inside one. A failure is
                // rethrown as a DataAccessException.
                conn.ChangePassword(GetDatabasePassword());
                // Every create call below runs on this one connection and transaction, so if any
                // of them throws, none of these tables are committed. The file still exists and
                // already carries the password set above.
                tran = conn.BeginTransaction();

                SettingRepository.GetInstance().CreateTable(conn);
                SettingsRepository.GetInstance().CreateTable(conn);
                OperatorStore.GetInstance().CreateTables(conn);
                StoreInfoRepository.GetInstance().CreateTable(conn);
                UserDao.GetInstance().CreateTable(conn);
                AgentRepository.GetInstance().CreateTable(conn);
                PaymentTypeRepository.GetInstance().CreateSchema(conn);
                PrintConfigRepository.GetInstance().CreateTable(conn);
                ItemDataAccess.GetInstance().CreateSchema(conn);
                DiscountPlanDao.GetInstance().CreateTable(conn);
                CustomerRepository.GetInstance().CreateTable(conn);
                LookupDataAccess.GetInstance().CreateSchema(conn);
                DictionaryDao.GetInstance().CreateTable(conn);
                TagStore.GetInstance().CreateTable(conn);
                ProductRepository.GetInstance().CreateTable(conn);
                RecordStore.GetInstance().CreateTable(conn);
                ProductTagRepository.GetInstance().CreateTable(conn);
                PrinterBindingRepository.GetInstance().CreateTable(conn);
                CategoryRepository.GetInstance().CreateTable(conn);
                CategoryOptionDao.GetInstance().CreateTable(conn);
                ComboDataAccess.GetInstance().CreateTable(conn);
                ProductListingRepository.GetInstance().CreateTable(conn);
                ProductPricingRuleRepository.GetInstance().CreateSchema(conn);
                ProductImageRepository.GetInstance().CreateTable(conn);
                ProductRepository2.GetInstance().CreateTable(conn);
                TableRepository.GetInstance().CreateTable(conn);
                TableRepository2.Instance().CreateTable(conn);
                PromotionRuleDetailStore.GetInstance().CreateTable(conn);
                PassProductRepository.GetInstance().CreateTable(conn);
                PassProductStore.GetInstance().CreateTable(conn);
                PurchaseRepository.GetInstance().CreateTable(conn);
                RefundRecordRepository.GetInstance().CreateTable(conn);
                ChargeRuleRecordStore.GetInstance().CreateTable(conn);
                ItemAttachmentStore.GetInstance().CreateTable(conn);
                SettingsStore.GetInstance().CreateTables(conn);
                RuleRepository.GetInstance().CreateTables(conn);
                ShoppingCardUserDao.GetInstance().CreateTable(conn);
                ShoppingCardRuleDao.GetInstance().CreateTables(conn);
                PromotionRepository.GetInstance().CreateTable(conn);
                CashBackRepository.GetInstance().CreateTable(conn);
                ComboRepository.GetInstance().CreateTable(conn);
                PromotionItemDao.GetInstance().CreateTable(conn);
                PromotionRuleDao.GetInstance().CreateTable(conn);
                PackageStore.GetInstance().CreateTable(conn);
                PromotionProductRepository.GetInstance().CreateTable(conn);
                PromotionRedemptionStore.GetInstance().CreateTable(conn);
                PromotionRedemptionDao.GetInstance().CreateTable(conn);
                RecordStore3.GetInstance().CreateTables(conn);
                PromotionProductSelectionRuleRepository.GetInstance().CreateTable(conn);
                SecondHalfPriceGroupRepository.GetInstance().CreateTable(conn);
                PromotionRuleRepository.Instance().CreateTables(conn);
                CouponRepository2.GetInstance().CreateTable(conn);
                RecordRepository4.GetInstance().CreateTable(conn);
                ProductRequestItemDao.GetInstance().CreateTable(conn);
                StockFlowRepository2.GetInstance().CreateTable(conn);
                StockFlowDetailDao.GetInstance().CreateTable(conn);
                StockTakingRepository3.GetInstance().CreateTable(conn);
                StockTakingItemTable.GetInstance().CreateTable(conn);
                CashDrawerEntryRepository.GetInstance().CreateTable(conn);
                DiscardItemDao.GetInstance().CreateSchema(conn);
                OrderStore.GetInstance().CreateTables(conn);
                TicketItemStore.GetInstance().CreateTable(conn);
                TicketPaymentDao.GetInstance().CreateSchema(conn);
                SettlementStore2.GetInstance().CreateTable(conn);
                HangOrderLineStore.GetInstance().CreateTable(conn);
                RechargeRecordStore.GetInstance().CreateTable(conn);
                ShiftRepository.GetInstance().CreateTables(conn);
                PaymentTable.GetInstance().CreateTable(conn);
                KeyValueDao.GetInstance().CreateSchema(conn);
                RecordRepository2.GetInstance().CreateTables(conn);
                CashRecordStore.GetInstance().CreateTable(conn);
                RateRecordRepository.GetInstance().CreateTables(conn);
                CartRepository.GetInstance().CreateTable(conn);
                Dortetia.Pos.App.Dao.IdDao.GetInstance().CreateTable(conn);
                PriceRuleDao.GetInstance().CreateTable(conn);
                SqliteDataAccess.GetInstance().CreateTables(conn);
                SettingsStore2.GetInstance().CreateSettingsTable(conn);
                SettingsStore2.GetInstance().CreateRecordTable(conn);
                // KeyValueDao is called a second time here, through CreateTables, after its
                // earlier CreateSchema call. SettingsStore2 likewise creates its two tables
                // through two separate methods.
                KeyValueDao.GetInstance().CreateTables(conn);

                tran.Commit();
            }
            catch (System.Exception e)
            {
                // tran stays null if Open, ChangePassword or BeginTransaction threw, so in that
                // case there is nothing to roll back.
                if (tran != null)
                {
                    tran.Rollback();
                }
                log.Error(e);
                // Callers see only DataAccessException, with the original exception kept as
                // InnerException after it is logged.
                throw new DataAccessException(e.Message, e);
            }
            finally
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Builds the encryption key by joining thirteen string-table fragments in this order with no
    /// separator; some fragment ids repeat, so the order matters. TableCreate sets this value on a
    /// new file, so any connection that later opens that file needs the same key.
    /// </summary>
    internal static string GetDatabasePassword()
    {
        return string.Join(string.Empty, new string[] {    StringTable.GetString(-923176894),
        StringTable.GetString(-923176886),
        StringTable.GetString(-923176846),
        StringTable.GetString(-923101962),
        StringTable.GetString(-923176838),
        StringTable.GetString(-923176846),
        StringTable.GetString(-923176862),
        StringTable.GetString(-923176838),
        StringTable.GetString(-923176838),
        StringTable.GetString(-923176854),
        StringTable.GetString(-923101962),
        StringTable.GetString(-923176942),
        StringTable.GetString(-923176934)});
    }

    /// <summary>
    /// Empty hook called last by Initialize; code placed here runs after all tables are committed.
    /// </summary>
    public void ReserveHook()
    {

    }

    /// <summary>
    /// 备份数据库
    /// </summary>
    public void BackupDatabase()
    {
        // Backup is refused with a DataAccessException when StaticData.IsHaveRgt() is false,
        // before any file is touched.
        if (!StaticData.IsHaveRgt())
        {
            throw new DataAccessException(StringTable.GetString(-923176958));
        }

        // With no database file, or with an empty setting value below, the method returns quietly
        // without making a backup.
        if (!File.Exists(StringTable.GetString(-923176788)))
        {
            return;
        }

        // FindByNo looks up a stored setting by key; its Value names the backup subfolder under
        // the base directory.
        String dbDir = appSetting.FindByNo(StringTable.GetString(-923104185)).Value;
        if (String.IsNullOrEmpty(dbDir))
        {
            return;
        }

        // Path.Combine returns dbDir unchanged when it is an absolute path, so a rooted setting
        // value places backups outside the base directory.
        string dirFinal = Path.Combine(StringTable.GetString(-923176557), dbDir);

        if (!Directory.Exists(dirFinal))
        {
            Directory.CreateDirectory(dirFinal);
        }

        // The name is a format string filled with the current local time and AppSession's
        // AppVersion. FileInfo.CopyTo without overwrite throws IOException if that name already
        // exists, for example when two backups fall within the timestamp format's resolution.
        String file = Path.Combine(dirFinal, String.Format(StringTable.GetString(-923176548), DateTime.Now.ToString(StringTable.GetString(-923176562)), AppSession.GetInstance().AppVersion));

        FileInfo oldFile = new FileInfo(StringTable.GetString(-923176788));
        oldFile.CopyTo(file);
    }

    /// <summary>
    /// 清空数据库
    /// </summary>
    public void DeleteDatabase()
    {
        // FileInfo.Delete does nothing when the file is absent, and it removes only the file,
        // leaving the data directory in place.
        new FileInfo(StringTable.GetString(-923176788)).Delete();
    }
}
