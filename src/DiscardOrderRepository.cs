/*
 * Stores and loads suspended orders in an SQLite database, each made of a header record plus its
 * item lines. One shared instance holds the data-access helpers taken in the constructor, and the
 * data methods open a fresh connection per call and hand row work to those helpers. Reads load the
 * header first, then its lines, then QueryProduct swaps each line's product and unit-conversion
 * objects for the stored records. Most writes run in one transaction that is rolled back, logged
 * and rethrown as DataAccessException on failure; DeleteByUid and the batch Save run without one.
 * Every instance method is Synchronized, so calls on the shared instance run one at a time.
 */
using App.Customers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Data.SQLite;

/// <summary>
/// 适配挂单功能
/// </summary>
internal sealed class DiscardOrderRepository : ServiceBase
{
    /// <summary>
    /// Created lazily by Instance(); Synchronized on that static method locks on the type, so
    /// concurrent first calls still build only one repository.
    /// </summary>
    private static DiscardOrderRepository _instance;

    /// <summary>
    /// Handles the order header rows: lookup, existence checks, insert, update, delete and
    /// DisableAll.
    /// </summary>
    private CashDrawerEntryRepository _discardInventoryDao;
    private LookupDataAccess AssistancesProDao;
    /// <summary>
    /// Handles the item lines of an order: listing them by uid or by header Id, and inserting and
    /// updating them.
    /// </summary>
    private DiscardItemDao InventoryItemDao;
    /// <summary>
    /// InitProDao, UnitExchangeDao and ProUnitDao are read only by QueryProduct, to resolve
    /// products, unit conversions and unit names.
    /// </summary>
    private ProductRepository UnitExchangeDao;
    private ProductRepository2 InitProDao;
    private TagStore ProUnitDao;

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static DiscardOrderRepository Instance()
    {
        if (_instance == null)
        {
            _instance = new DiscardOrderRepository();
        }
        return _instance;
    }

    /// <summary>
    /// Private, so instances come only from Instance(); each helper comes from its own GetInstance
    /// call.
    /// </summary>
    private DiscardOrderRepository()
    {
        this._discardInventoryDao = CashDrawerEntryRepository.GetInstance();
        this.AssistancesProDao = LookupDataAccess.GetInstance();
        this.InventoryItemDao = DiscardItemDao.GetInstance();
        this.UnitExchangeDao = ProductRepository.GetInstance();
        this.InitProDao = ProductRepository2.GetInstance();
        this.ProUnitDao = TagStore.GetInstance();
    }

    #region 获取挂单信息

    /// <summary>
    /// 获取挂单
    /// </summary>
    /// <param name="uid"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DiscardRecord GetByUid(string uid)
    {
        DiscardRecord discardInventory = null;
        // The using block disposes the connection even when a lookup throws.
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();

            // When FindByUid yields null, no lines are loaded and the method returns null.
            discardInventory = _discardInventoryDao.FindByUid(uid, conn);
            if (discardInventory != null)
            {
                // Lines are matched to the header by uid and wrapped in an ObservableCollection
                // that replaces whatever collection the record held.
                discardInventory.DiscardInventoryItems = new ObservableCollection<InventoryDiscard>(this.InventoryItemDao.ListByUid(uid, conn));
                // Must run after the lines are set and on the same open connection, because it
                // walks DiscardInventoryItems.
                QueryProduct(discardInventory, conn);
            }
        }

        return discardInventory;
    }

    /// <summary>
    /// 获取挂单
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DiscardRecord GetCurrent()
    {
        DiscardRecord discardInventory = null;
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // Takes the single header FindLatest yields; its lines are then loaded by that
            // header's Uid, as in GetByUid.
            discardInventory = _discardInventoryDao.FindLatest(conn);
            if (discardInventory != null)
            {
                discardInventory.DiscardInventoryItems = new ObservableCollection<InventoryDiscard>(this.InventoryItemDao.ListByUid(discardInventory.Uid, conn));
                QueryProduct(discardInventory, conn);
            }
        }

        return discardInventory;
    }

    /// <summary>
    /// 查询挂单关联商品及附属商品
    /// </summary>
    /// <param name="discardInventory"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private void QueryProduct(DiscardRecord discardInventory, SQLiteConnection conn)
    {
        // Each line's Product is replaced by the stored record fetched by its Id when found,
        // otherwise left as loaded; every line must carry a non-null Product, since its Id is read
        // without a check.
        foreach (InventoryDiscard inventoryItem in discardInventory.DiscardInventoryItems)
        {
            Product2 product = InitProDao.GetById(inventoryItem.Product.Id, conn);
            if (product != null)
            {
                //关联商品
                inventoryItem.Product = product;
            }

            // Lines with no conversion, or whose conversion Id is not above ID_NONE, keep their
            // original conversion and skip both lookups.
            if (inventoryItem.ProductUnitExchange != null && inventoryItem.ProductUnitExchange.Id > EntityBase.ID_NONE)
            {
                //附属商品
                ProductUnitConversion AssistancesProduct = UnitExchangeDao.GetById(inventoryItem.ProductUnitExchange.Id, conn);
                if (AssistancesProduct != null)
                {
                    // The unit's name is copied onto the fetched conversion; when the unit lookup
                    // yields null the name stays as fetched.
                    ProductUnit AssistancesProduct1 = ProUnitDao.FindById(AssistancesProduct.ProductUnitId, conn);
                    if (AssistancesProduct1 != null)
                    {
                        AssistancesProduct.ProductUnitName = AssistancesProduct1.Name;
                    }
                    // The line's conversion is replaced only when the stored one was found;
                    // otherwise the original object stays.
                    inventoryItem.ProductUnitExchange = AssistancesProduct;
                }

            }
        }
    }
    /// <summary>
    /// 获取挂单集合
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<DiscardRecord> GetAll()
    {
        List<DiscardRecord> discardInventoryList = new List<DiscardRecord>();
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            discardInventoryList = _discardInventoryDao.FindAll(conn);
            foreach (DiscardRecord discardInventory in discardInventoryList)
            {
                // Unlike the single-order reads, lines here are fetched by the header's numeric Id
                // through ListByDiscardInventoryId rather than by Uid.
                discardInventory.DiscardInventoryItems = new ObservableCollection<InventoryDiscard>(this.InventoryItemDao.ListByDiscardInventoryId(discardInventory.Id, conn));
                QueryProduct(discardInventory, conn);
            }
        }
        return discardInventoryList;
    }

    /// <param name="uid"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteByUid(string uid)
    {
        bool flag = true;
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // Returns whether the uid existed; a matching order header is deleted.
            flag = _discardInventoryDao.Exists(uid, conn);
            // Exists and Delete run without a transaction, and only the header helper is called;
            // no item-line helper is used here.
            if (flag)
            {
                _discardInventoryDao.Delete(uid, conn);
            }
        }
        return flag;
    }

    /// <summary>
    /// 保存挂单信息
    /// </summary>
    /// <param name="discardInventory"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(DiscardRecord discardInventory)
    {
        // A null record, or one whose Id is not above ID_NONE, is ignored without error, so a
        // record must already carry an Id to be written.
        if (discardInventory == null || discardInventory.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            // Declared outside try so the catch can roll back; it stays null when Open or
            // BeginTransaction throws, which the null check below covers.
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                // Upsert keyed on Uid: an existing header is updated, otherwise inserted; only the
                // header is written, not its lines.
                if (_discardInventoryDao.Exists(discardInventory.Uid, conn))
                {
                    _discardInventoryDao.Update(discardInventory, conn);
                }
                else
                {
                    _discardInventoryDao.Insert(discardInventory, conn);
                }

                tran.Commit();

            }
            catch (Exception e)
            {
                if (tran != null)
                {
                    // Rollback runs before logging and rethrowing, so no partial write remains
                    // when the caller catches DataAccessException, which carries the original
                    // exception as inner.
                    tran.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// 批量保存挂单信息
    /// </summary>
    /// <param name="lstDiscardInventory"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Save(List<DiscardRecord> lstDiscardInventory)
    {
        // Stays true unless some record fails; a null or empty list returns true without opening a
        // connection.
        bool flag = true;
        if (lstDiscardInventory == null || lstDiscardInventory.Count == 0)
        {
            return flag;
        }

        using (var conn = DatabaseSetup.OpenConnection(false))
        {
                conn.Open();
                
                // No transaction: each record is upserted on its own, and a failure is logged and
                // skipped so later records still run. With three records where the second throws,
                // the first and third are written and the result is false.
                foreach (DiscardRecord discardInventory in lstDiscardInventory)
                {
                    try
                    {
                        if (_discardInventoryDao.Exists(discardInventory.Uid, conn))
                        {
                            _discardInventoryDao.Update(discardInventory, conn);
                        }
                        else
                        {
                            _discardInventoryDao.Insert(discardInventory, conn);
                        }
                    }
                    catch (Exception e)
                    {
                        flag = false;
                        Logger.Error(e);
                    }
                }
        }

        return flag;
    }

    /// <summary>
    /// 批量同步挂单
    /// </summary>
    /// <param name="lstBlWebDiscardInventory"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<DiscardRecord> lstBlWebDiscardInventory)
    {
        // Takes the same lock as Save; Synchronized monitors are reentrant, so the nested call
        // does not block.
        return this.Save(lstBlWebDiscardInventory);
    }
    /// <summary>
    /// 批量删除挂单
    /// </summary>
    /// <param name="uids"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByUids(List<string> uids)
    {
        
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
               
                // The whole uid list goes to DisableAll in a single call inside the transaction;
                // this method calls no Delete.
                _discardInventoryDao.DisableAll(uids, conn);

                tran.Commit();

            }
            catch (Exception e)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// 普通的新增挂单
    /// </summary>
    /// <param name="discardInventory"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertWithItems(DiscardRecord discardInventory)
    {

        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                // The header goes in first, then each line is stamped with the header Uid before
                // its insert, linking lines to their order by Uid; any failure rolls back header
                // and lines together. DiscardInventoryItems must be non-null.
                _discardInventoryDao.Insert(discardInventory, conn);

                foreach (InventoryDiscard inventoryItem in discardInventory.DiscardInventoryItems)
                {
                    inventoryItem.DiscardInventoryUid = discardInventory.Uid;

                    InventoryItemDao.Insert(inventoryItem, conn);

                }
                tran.Commit();

            }
            catch (Exception e)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// 普通的修改挂单
    /// </summary>
    /// <param name="discardInventory"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateWithItems(DiscardRecord discardInventory)
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
               

                // Header and every line are updated in one transaction; lines go to Update as they
                // are, with no DiscardInventoryUid stamping and no inserts.
                _discardInventoryDao.Update(discardInventory, conn);
                foreach (InventoryDiscard inventoryItem in discardInventory.DiscardInventoryItems)
                {
                    InventoryItemDao.Update(inventoryItem, conn);
                }


                tran.Commit();

            }
            catch (Exception e)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// 删除全部挂单
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                // One helper call covers all headers, inside the transaction so a failure leaves
                // every row in place.
                _discardInventoryDao.DeleteAll(conn);

                tran.Commit();

            }
            catch (Exception e)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }
    #endregion
    /// <summary>
    /// Rewrites an order from scratch: if its Uid exists, the header is deleted and DropNamedTable
    /// is called with that Uid, then header and lines are inserted as in InsertWithItems. All steps
    /// share one transaction, so a failed insert also rolls back the deletions and the old order
    /// remains.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ReplaceWithItems(DiscardRecord discardInventory)
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                if (_discardInventoryDao.Exists(discardInventory.Uid, conn))
                {
                    _discardInventoryDao.Delete(discardInventory.Uid, conn);
                    InventoryItemDao.DropNamedTable(discardInventory.Uid, conn);
                }


                _discardInventoryDao.Insert(discardInventory, conn);
                foreach (InventoryDiscard inventoryItem in discardInventory.DiscardInventoryItems)
                {
                    inventoryItem.DiscardInventoryUid = discardInventory.Uid;
                    InventoryItemDao.Insert(inventoryItem, conn);
                }
                tran.Commit();

            }
            catch (Exception e)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }
}
