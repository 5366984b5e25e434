/*
 * Service layer for stock-flow records. It reads and writes a header row and its item rows through
 * DAO singletons, then fills in product, supplier and unit-conversion details on each item after
 * reading. Every public method locks the one shared instance and opens its own connection. Most
 * writes run inside a transaction that is rolled back, logged and rethrown as DataAccessException
 * on any error. SaveStockFlows instead writes record by record with no transaction and reports
 * failure only by returning false.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 库存流水db业务逻辑层
/// </summary>
internal sealed class StockFlowRepository : ServiceBase
{
    /// <summary>
    /// DAO singletons shared by all methods; dbProductUnitExchange and dbProductUnit resolve unit
    /// conversions and unit names in Load.
    /// </summary>
    private StockFlowRepository2 dbStockFlow;
    private StockFlowDetailDao dbStockFlowItem;
    private ProductRepository2 dbProduct;
    private LookupDataAccess dbSupplier;
    private ProductRepository dbProductUnitExchange;
    private TagStore dbProductUnit;

    private static StockFlowRepository dbStockFlowLogic;

    /// <summary>
    /// 构造函数
    /// </summary>
    private StockFlowRepository()
    {
        dbStockFlow = StockFlowRepository2.GetInstance();
        dbStockFlowItem = StockFlowDetailDao.GetInstance();
        dbProduct = ProductRepository2.GetInstance();
        dbSupplier = LookupDataAccess.GetInstance();
        dbProductUnitExchange = ProductRepository.GetInstance();
        dbProductUnit = TagStore.GetInstance();
    }

    /// <summary>
    /// 单例
    /// </summary>
    /// <returns>返回实例</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StockFlowRepository GetInstance()
    {
        // A static Synchronized method locks on the type, so only one instance is ever built.
        if (dbStockFlowLogic == null)
        {
            dbStockFlowLogic = new StockFlowRepository();
        }
        return dbStockFlowLogic;
    }

    /// <summary>
    /// 查询库存流水
    /// </summary>
    /// <param name="id">流水ID</param>
    /// <returns>返回查询得到的库存流水对象</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockFlowRecord GetStockFlow(int id)
    {
        StockFlowRecord obj = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // The id is looked up through GetByStockFlowType, and the item rows are then fetched
            // by the header's Uid.
            obj = dbStockFlow.GetByStockFlowType(id, conn);
            if (obj != null)
            {
                // The ObservableCollection constructor copies the DAO's list into a collection
                // that raises change notifications.
                obj.StockFlowItems = new System.Collections.ObjectModel.ObservableCollection<StockFlowItem>(dbStockFlowItem.GetByStockFlowUid(obj.Uid, conn));
                Load(obj, conn);
            }
        }
        return obj;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    private void Load(StockFlowRecord entity, SQLiteConnection conn)
    {
        // Runs on the caller's open connection. Synchronized on an instance method locks this,
        // which the callers already hold, and the monitor is reentrant.
        foreach (var item in entity.StockFlowItems)
        {
            // Each item must already carry Product and Supplier objects, since their Id is read. A
            // product missing from the table leaves the existing Product object in place.
            var product = dbProduct.GetById(item.Product.Id, conn);
            if (product != null)
            {
                item.Product = product;
            }
            if (item.Supplier.Id > EntityBase.ID_NONE)
            {
                item.Supplier = dbSupplier.FindById(item.Supplier.Id, conn);
            }

            // Default used when the item has no stored conversion: factor 1, with a fixed
            // string-table name.
            var pue = new ProductUnitConversion()
            {
                Id = EntityBase.ID_NONE,
                ProductUnitName = StringTable.GetString(-923074964),
                ExchangeQuantity = 1,
            };
            if (item.ProductUnitExchange != null && item.ProductUnitExchange.Id > EntityBase.ID_NONE)
            {
                // If FindById returns null, pue becomes null and the item's ProductUnitExchange is
                // set to null rather than to the default. A conversion that is found keeps its
                // stored name when the unit row is missing.
                pue = dbProductUnitExchange.FindById(item.ProductUnitExchange.Id, conn);
                if (pue != null)
                {
                    ProductUnit product_unit = null;
                    product_unit = dbProductUnit.FindById(pue.ProductUnitId, conn);
                    if (product_unit != null)
                    {
                        pue.ProductUnitName = product_unit.Name;
                    }
                }
            }
            item.ProductUnitExchange = pue;
        }
    }


    /// <summary>
    /// 查询所有有效库存流水
    /// </summary>
    /// <returns>返回查询得到的库存流水集合</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StockFlowRecord> GetAllStockFlows()
    {
        List<StockFlowRecord> obj = new List<StockFlowRecord>();
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // GetAll replaces the empty list created above, so the result is whatever the DAO
            // returns.
            obj = dbStockFlow.GetAll(conn);
            foreach (var entity in obj)
            {
                // Here the item rows are fetched by the header's Id, whereas GetStockFlow fetches
                // them by Uid.
                entity.StockFlowItems = new System.Collections.ObjectModel.ObservableCollection<StockFlowItem>(dbStockFlowItem.GetByStockFlowId(entity.Id, conn));
                Load(entity, conn);
            }
        }
        return obj;
    }

    /// <summary>
    /// 判断是否存在库存流水
    /// </summary>
    /// <returns>存在返回true否则返回false</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool HasStockFlows()
    {
        bool exists = false;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            exists = dbStockFlow.HasRows(conn);
        }
        return exists;
    }

    /// <summary>
    /// 新增或更新库存流水
    /// </summary>
    /// <param name="entity">流水对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveStockFlow(StockFlowRecord entity)
    {
        // Null records, and records whose Id is not above ID_NONE, are skipped without error. Only
        // the header row is written, never its items.
        if (entity == null || entity.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                // Existence is checked by Uid, not by Id, so a record with a known Uid updates
                // that row.
                if (dbStockFlow.Exists(entity.Uid, conn))
                {
                    dbStockFlow.Update(entity, conn);
                }
                else
                {
                    dbStockFlow.Insert(entity, conn);
                }

                tran.Commit();
            }
            catch (System.Exception e)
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
    /// 批量新增或更新库存流水
    /// </summary>
    /// <param name="data">流水集合</param>
    /// <returns>成功返回true失败返回false</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveStockFlows(List<StockFlowRecord> data)
    {
        bool result = true;
        // Null or empty input counts as success; unlike SaveStockFlow, no Id check is made here.
        if (data == null || data.Count == 0)
        {
            return result;
        }

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
                conn.Open();
                foreach (var entity in data)
                {
                    // Each record is written on its own with no transaction, so earlier successes
                    // stay saved when a later one fails. A failure sets the result to false and
                    // the loop continues with the rest.
                    try
                    {
                        if (dbStockFlow.Exists(entity.Uid, conn))
                        {
                            dbStockFlow.Update(entity, conn);
                        }
                        else
                        {
                            dbStockFlow.Insert(entity, conn);
                        }
                    }
                    catch (System.Exception e)
                    {
                        result = false;
                        Logger.Error(e);
                    }
                }
        }

        return result;
    }

    /// <summary>
    /// 删除流水
    /// </summary>
    /// <param name="uids">流水唯一标识集合</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteStockFlows(List<string> uids)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                //删除主表
                dbStockFlow.DisableAll(uids, conn);
                tran.Commit();
            }
            catch (System.Exception e)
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
    /// 新增库存流水和新增流水明细
    /// </summary>
    /// <param name="entity">库存流水对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertStockFlow(StockFlowRecord entity)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                //add主表
                dbStockFlow.Insert(entity, conn);

                // Items are stamped with the header's Uid before insertion, linking them to the
                // header just written. A failure on any item rolls back the header too.
                foreach (var item in entity.StockFlowItems)
                {
                    item.StockFlowUid = entity.Uid;
                    dbStockFlowItem.Insert(item, conn);
                }
                tran.Commit();
            }
            catch (System.Exception e)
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
    /// 修改库存流水和修改流水明细
    /// </summary>
    /// <param name="entity">库存流水对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ModifyStockFlow(StockFlowRecord entity)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                //修改主表
                dbStockFlow.Update(entity, conn);

                // Only Update is called for items, so items added to the collection are not
                // inserted and items removed from it stay in the table.
                foreach (var item in entity.StockFlowItems)
                {
                    //修改子表
                    dbStockFlowItem.Update(item, conn);
                }
                tran.Commit();
            }
            catch (System.Exception e)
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
    /// 删除库存流水表
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAllStockFlows()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                // Only the header DAO's DropTable is called; item rows are left as they are.
                dbStockFlow.DropTable(conn);

                tran.Commit();
            }
            catch (System.Exception e)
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
    /// 更新流水
    /// </summary>
    /// <param name="data">流水集合</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveStockFlowBatch(List<StockFlowRecord> data)
    {
        // Delegates to SaveStockFlows. Calling one Synchronized method from another on the same
        // instance works because the lock is reentrant.
        return SaveStockFlows(data);
    }

    /// <summary>
    /// 删除而且新增库存流水和新增流水明细
    /// <para>（删除原来的数据）</para>
    /// </summary>
    /// <param name="entity">库存流水对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpsertStockFlow(StockFlowRecord entity)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                // When the Uid exists, the old header and all its item rows are removed first, so
                // items missing from the entity do not survive. Because this happens inside the
                // transaction, a failed insert restores the old rows on rollback.
                if (dbStockFlow.Exists(entity.Uid, conn))
                {
                    //delete主表
                    dbStockFlow.DropNamedTable(entity.Uid, conn);
                    //delete子表
                    dbStockFlowItem.DeleteWhere(entity.Uid, conn);
                }
                //add主表
                dbStockFlow.Insert(entity, conn);

                foreach (var item in entity.StockFlowItems)
                {
                    item.StockFlowUid = entity.Uid;
                    dbStockFlowItem.Insert(item, conn);
                }
                tran.Commit();
            }
            catch (System.Exception e)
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
