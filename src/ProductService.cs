/*
 * Lets the rest of the program work with TicketItem records in single calls by wrapping
 * TicketItemStore, whose methods need an open connection. Each public method gets its own
 * connection from DatabaseSetup.OpenConnection(false), opens it, calls the store and disposes the
 * connection before returning. Save, DeleteByUids and DeleteAll run inside a transaction: on any
 * exception they roll back, log, and rethrow as DataAccessException. SaveBatch instead logs
 * failures item by item and reports them through its return value. Every public method is
 * Synchronized, so calls on the single instance run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using App.Customers;
using System.Data.SQLite;

sealed class ProductService : ServiceBase
{

    // 数据存储对象
    private TicketItemStore ticketItemStore;

    //必须是私有函数构造函数  
    private ProductService()
    {
        // The store is fetched once here and reused for the life of this singleton.
        ticketItemStore = TicketItemStore.GetInstance();
    }

    /**静态变量引用 */
    private static ProductService instance = null;

    /**
     * 获取实例
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ProductService GetInstance()
    {
        // A Synchronized static method locks on the type, so concurrent first calls still build
        // only one instance.
        if (instance == null)
        {
            instance = new ProductService();
        }

        return instance;
    }

    /**
     * 查询单个数据
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TicketItem FindByUid(string aUid)
    {
        TicketItem oCatPdct = null;
        using (SQLiteConnection oConnect = DatabaseSetup.OpenConnection(false))
        {
            // The connection is opened explicitly, and the using block disposes it even if the
            // lookup throws.
            oConnect.Open();
            oCatPdct = ticketItemStore.FindByUid(aUid, oConnect);
        }
        return oCatPdct;
    }

    /**
     * 执行查询所有数据
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<TicketItem> SearchProducts(string category_id)
    {
        List<TicketItem> oCatPdctList = new List<TicketItem>();
        using (SQLiteConnection oConnect = DatabaseSetup.OpenConnection(false))
        {
            oConnect.Open();
            // category_id is passed directly to FindAllByTicketUid, and the empty list created
            // above is replaced by whatever the store returns.
            oCatPdctList = ticketItemStore.FindAllByTicketUid(category_id, oConnect);
        }

        return oCatPdctList;
    }

    /**
    * isExist方法
    */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ProductExists(string aUid)
    {
        bool isSuccess = true;
        using (SQLiteConnection oConnect = DatabaseSetup.OpenConnection(false))
        {
            oConnect.Open();
            isSuccess = ticketItemStore.Exists(aUid, oConnect);
        }

        return isSuccess;
    }

    /**
     * 新增或编辑
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(TicketItem aInfo)
    {
        // A null item, or one whose Id is not above EntityBase.ID_NONE, is ignored without error.
        // For example, an Id equal to ID_NONE returns here and nothing is written.
        if (aInfo == null || aInfo.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (SQLiteConnection oConnect = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction oTransaction = null;
            try
            {
                oConnect.Open();
                oTransaction = oConnect.BeginTransaction();

                // This is an upsert keyed on Uid, not Id: an existing Uid is updated, otherwise a
                // new row is inserted, and both happen inside the same transaction.
                if (ticketItemStore.Exists(aInfo.Uid, oConnect))
                {
                    ticketItemStore.Update(aInfo, oConnect);
                }
                else
                {
                    ticketItemStore.Insert(aInfo, oConnect);
                }

                oTransaction.Commit();
                return;
            }
            catch (Exception e)
            {
                // oTransaction stays null if Open or BeginTransaction threw, so rollback is
                // attempted only once a transaction exists.
                if (oTransaction != null)
                {
                    oTransaction.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /**
     * 批量新增或编辑
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveBatch(List<TicketItem> aInfos)
    {
        bool isSuccess = true;

        // Null or empty input counts as success and opens no connection.
        if (aInfos == null || aInfos.Count == 0)
        {
            return isSuccess;
        }

        using (SQLiteConnection oConnect = DatabaseSetup.OpenConnection(false))
        {
            try
            {
                oConnect.Open();

                foreach (TicketItem aInfo in aInfos)
                {
                    // Each item is saved on its own with no transaction. With three items where
                    // the second throws, the first and third are still written and the method
                    // returns false.
                    try
                    {
                        if (ticketItemStore.Exists(aInfo.Uid, oConnect))
                        {
                            ticketItemStore.Update(aInfo, oConnect);
                        }
                        else
                        {
                            ticketItemStore.Insert(aInfo, oConnect);
                        }
                    }
                    catch (Exception e)
                    {
                        isSuccess = false;
                        Logger.Error(e);
                    }
                }

                return isSuccess;
            }
            finally
            {
                if (oConnect != null)
                {
                    oConnect.Dispose();
                }
            }
        }
    }

    /**
     * 根据uid删除数据
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByUids(List<string> aUids)
    {
        using (SQLiteConnection oConnect = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction oTransaction = null;
            try
            {
                oConnect.Open();
                oTransaction = oConnect.BeginTransaction();
                // All uids go to the store's DisableAll inside one transaction, so a failure rolls
                // back the whole call.
                ticketItemStore.DisableAll(aUids, oConnect);
                oTransaction.Commit();
                return;
            }
            catch (Exception e)
            {
                if (oTransaction != null)
                {
                    oTransaction.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /**
     * 删除所有数据
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        SQLiteTransaction oTransaction = null;
        using (SQLiteConnection oConnect = DatabaseSetup.OpenConnection(false))
        {
            try
            {
                oConnect.Open();
                oTransaction = oConnect.BeginTransaction();
                // The store's DeleteAll runs inside one transaction, which is rolled back if it
                // throws.
                ticketItemStore.DeleteAll(oConnect);
                oTransaction.Commit();
                return;
            }
            catch (Exception e)
            {
                if (oTransaction != null)
                {
                    oTransaction.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveAll(List<TicketItem> aInfos)
    {
        // SaveBatch's success flag is discarded, so per-item failures show up only in the log.
        this.SaveBatch(aInfos);
    }
}
