/*
 * Loads and stores stock-taking records and their items in SQLite through one shared instance.
 * Every public method opens its own connection and works through the record and item tables. The
 * connection is disposed when the using block ends. Write methods wrap their work in a
 * transaction; on failure they roll back, log and rethrow as DataAccessException. Read methods
 * attach each record's items, then SetValue fills product names, stock and unit conversions from
 * the product and tag stores. Every method is marked Synchronized, so calls on the instance run
 * one at a time.
 */
using System;
using System.Collections.Generic;
using App.Customers;
using System.Data.SQLite;
using System.Data.Common;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

internal sealed class StockTakingRepository2 : ServiceBase
{
    #region Fields

    private readonly StockTakingRepository3 _StockTakingResultService;
    private readonly StockTakingItemTable _StockTakingItemService;
    private readonly ProductRepository2 _ProductUnitService;
    private readonly LookupDataAccess _LookupDataAccess;
    private readonly ProductRepository _ProductUnitExchangeService;
    private readonly TagStore _ProductUnitTypeService;
    /// <summary>
    /// Set once by GetInstance; the other fields are read-only references taken in the constructor.
    /// </summary>
    private static StockTakingRepository2 _Instance;

    #endregion

    #region Ctors

    private StockTakingRepository2()
    {
        _StockTakingResultService = StockTakingRepository3.GetInstance();
        _StockTakingItemService = StockTakingItemTable.GetInstance();
        _ProductUnitService = ProductRepository2.GetInstance();
        _LookupDataAccess = LookupDataAccess.GetInstance();
        _ProductUnitExchangeService = ProductRepository.GetInstance();
        _ProductUnitTypeService = TagStore.GetInstance();
    }

    static StockTakingRepository2() { }

    #endregion

    #region Instance

    /// <summary>
    /// On a static method Synchronized locks on the type, so two threads cannot both see null and
    /// create two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StockTakingRepository2 GetInstance()
    {
        if (_Instance == null)
        {
            _Instance = new StockTakingRepository2();
        }

        return _Instance;
    }

    #endregion

    #region Methods

    /// <summary>
    /// 通过盘点编号获取盘点对象
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockTakingRecord GetStockTaking(String uid)
    {
        StockTakingRecord stockTakingResult = null;

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();

            // A null result is returned as is, without reading any items.
            stockTakingResult = this._StockTakingResultService.FindByUid(uid, conn);
            if (stockTakingResult != null)
            {
                // Items go into a new ObservableCollection, which raises change notifications.
                // SetValue then fills their product data over the same open connection.
                stockTakingResult.StockTakingItems = new ObservableCollection<StockTakingItem>(this._StockTakingItemService.ListByStockTakingUid(uid, conn));
                this.SetValue(stockTakingResult, conn);
            }
        }

        return stockTakingResult;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockTakingRecord GetCurrentStockTaking()
    {
        StockTakingRecord stockTakingResult =null;

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();

            // Takes whatever record FindLatest returns; a null result is returned without further
            // reads.
            stockTakingResult = this._StockTakingResultService.FindLatest(conn);
            if (stockTakingResult != null)
            {
                stockTakingResult.StockTakingItems = new ObservableCollection<StockTakingItem>(this._StockTakingItemService.ListByStockTakingUid(stockTakingResult.Uid, conn));
                this.SetValue(stockTakingResult, conn);
            }
        }

        return stockTakingResult;
    }


    /// <summary>
    /// Synchronized adds nothing for callers already holding the lock: Monitor locks are
    /// re-entrant, so calls from the public methods on the same thread go straight through.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private void SetValue(StockTakingRecord stockTakingResult, SQLiteConnection conn)
    {
        foreach (var stockTakingItem in stockTakingResult.StockTakingItems)
        {
            // A product that is not found leaves the item's own ProductId, name and stock
            // untouched.
            Product2 product = this._ProductUnitService.GetById(stockTakingItem.ProductId, conn);
            if (product != null)
            {
                stockTakingItem.ProductId = product.Id;
                stockTakingItem.ProductName = product.Name;
                stockTakingItem.BaseUnitStock = product.Stock;
            }

            // Only a conversion whose id is above EntityBase.ID_NONE is reloaded; otherwise the
            // stock stays in base units.
            if (stockTakingItem.ProductUnitExchange != null && stockTakingItem.ProductUnitExchange.Id > EntityBase.ID_NONE)
            {
                ProductUnitConversion productUnitExchange = this._ProductUnitExchangeService.GetById(stockTakingItem.ProductUnitExchange.Id, conn);
                if (productUnitExchange != null)
                {
                    ProductUnit productUnitType = this._ProductUnitTypeService.FindById(productUnitExchange.ProductUnitId, conn);
                    if (productUnitType != null)
                    {
                        // The unit name is filled in only when the unit is found; the conversion
                        // is attached to the item either way.
                        productUnitExchange.ProductUnitName = productUnitType.Name;
                    }

                    stockTakingItem.ProductUnitExchange = productUnitExchange;
                    // Converts the base stock into the counted unit: 24 in base units with an
                    // ExchangeQuantity of 12 becomes 2. It divides BaseUnitStock as it stands at
                    // this point, which is the item's previous value if the product lookup above
                    // found nothing.
                    stockTakingItem.BaseUnitStock = stockTakingItem.BaseUnitStock / stockTakingItem.ProductUnitExchange.ExchangeQuantity;
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StockTakingRecord> GetAllStockTakings()
    {
        List<StockTakingRecord> stockTakingResults = new List<StockTakingRecord>();

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();

            // Each record returned is loaded with its items and enriched, so the cost is one item
            // query per record plus product lookups for every item.
            stockTakingResults = this._StockTakingResultService.GetAll(conn);
            foreach (var stockTakingResult in stockTakingResults)
            {
                stockTakingResult.StockTakingItems = new ObservableCollection<StockTakingItem>(this._StockTakingItemService.ListByStockTakingUid(stockTakingResult.Uid, conn));
                this.SetValue(stockTakingResult, conn);
            }
        }

        return stockTakingResults;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(String uid)
    {
        // The initial true is always overwritten; an exception from opening or querying propagates
        // instead of returning a value.
        bool res = true;

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();

            res = this._StockTakingResultService.ExistsByUid(uid, conn);
        }

        return res;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveStockTaking(StockTakingRecord stockTakingResult)
    {
        // Null records, or ones whose Id is not above ID_NONE, are ignored without error. Only the
        // record itself is inserted or updated; its items are not written here.
        if (stockTakingResult == null || stockTakingResult.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();

                // The record's Uid, not its Id, decides between update and insert.
                if (this._StockTakingResultService.ExistsByUid(stockTakingResult.Uid, conn))
                {
                    this._StockTakingResultService.Update(stockTakingResult, conn);
                }
                else
                {
                    this._StockTakingResultService.Insert(stockTakingResult, conn);
                }


                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    // The guard is needed because the failure can come from Open or
                    // BeginTransaction, before trans is assigned.
                    trans.Rollback();
                }
                Logger.Error(ex);

                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteStockTakings(List<StockTakingRecord> stockTakingResults)
    {
        // A null or empty list counts as success.
        if (stockTakingResults  == null||stockTakingResults.Count == 0)
        {
            return true;
        }

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            bool result = true;
            try
            {
                // No transaction is used: each record is inserted or updated on its own. A failure
                // sets the result to false and is logged, and the loop goes on, so writes made
                // before it stay.
                conn.Open();

                foreach (var stockTakingResult in stockTakingResults)
                {
                    try
                    {
                        if (this._StockTakingResultService.ExistsByUid(stockTakingResult.Uid, conn))
                        {
                            this._StockTakingResultService.Update(stockTakingResult, conn);
                        }
                        else
                        {
                            this._StockTakingResultService.Insert(stockTakingResult, conn);
                        }
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        Logger.Error(ex);
                    }
                }
            }
            finally 
            {
                if (conn != null)
                {
                    conn.Dispose();
                }
            }

            return result;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteStockTakings(List<String> uids)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();

                // The whole uid list goes to DisableAll inside one transaction, which is rolled
                // back if DisableAll throws.
                this._StockTakingResultService.DisableAll(uids, conn);

                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);

                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertStockTaking(StockTakingRecord stockTakingResult)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();

                this._StockTakingResultService.Insert(stockTakingResult, conn);

                foreach (var stockTakingItem in stockTakingResult.StockTakingItems)
                {
                    // Each item gets the record's Uid before insert; ListByStockTakingUid looks
                    // items up by that value when reading.
                    stockTakingItem.StockTakingUid = stockTakingResult.Uid;
                    this._StockTakingItemService.Insert(stockTakingItem, conn);
                }

                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);

                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateStockTaking(StockTakingRecord stockTakingResult)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();

                this._StockTakingResultService.Update(stockTakingResult, conn);

                foreach (var stockTakingItem in stockTakingResult.StockTakingItems)
                {
                    // Each item in the collection goes through Update; this method inserts none.
                    this._StockTakingItemService.Update(stockTakingItem, conn);
                }

                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);

                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearStockTakings()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();

                // DeleteAll is run in a transaction, so if it throws the rollback undoes its
                // changes.
                this._StockTakingResultService.DeleteAll(conn);

                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);

                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAllStockTakings(List<StockTakingRecord> stockTakingResults)
    {
        // Forwards to the record-list overload of DeleteStockTakings, which inserts or updates
        // each record and reports false if any of them failed.
        return this.DeleteStockTakings(stockTakingResults);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ReplaceStockTaking(StockTakingRecord stockTakingResult)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();

                // An existing record is removed by DeleteByUid, and DropTableNamed is called with
                // the same uid. Both run inside the one transaction, so a failed insert below
                // rolls back the removal too.
                if (this._StockTakingResultService.ExistsByUid(stockTakingResult.Uid, conn))
                {
                    this._StockTakingResultService.DeleteByUid(stockTakingResult.Uid, conn);
                    this._StockTakingItemService.DropTableNamed(stockTakingResult.Uid, conn);
                }

                // The record and its items are then inserted anew, each item stamped with the
                // record's Uid as in InsertStockTaking.
                this._StockTakingResultService.Insert(stockTakingResult, conn);

                foreach (var stockTakingItem in stockTakingResult.StockTakingItems)
                {
                    stockTakingItem.StockTakingUid = stockTakingResult.Uid;
                    this._StockTakingItemService.Insert(stockTakingItem, conn);
                }

                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);

                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    #endregion
}
