/*
 * Service layer over CouponStore for NamedEntity3 records, giving each call its own SQLite
 * connection. A single instance from GetInstance holds the store, and every public method is
 * Synchronized, so calls through that instance run one at a time. Each method gets a connection
 * from DatabaseSetup.OpenConnection(false), opens it, passes it to one or more store calls and
 * disposes it at the end of its using block. Save, DeleteByIds and Clear wrap their work in a
 * transaction that is rolled back on failure, with the error logged and rethrown as
 * DataAccessException. SaveAll instead saves item by item and reports failure through its return
 * value.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 本地数据读写服务
/// </summary>
internal sealed class WordService : ServiceBase
{
    /// <summary>
    /// Fetched once in the private constructor and shared by every method.
    /// </summary>
    private CouponStore store;

    private static WordService instance;

    private WordService()
    {
        store = CouponStore.GetInstance();
    }

    /// <summary>
    /// 线程安全的获取类的实例
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static WordService GetInstance()
    {
        // Synchronized on the static method locks on the type, so two threads cannot both build an
        // instance.
        if (instance == null)
        {
            instance = new WordService();
        }

        return instance;
    }

    /// <summary>
    /// 根据ID获取数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public NamedEntity3 GetById(long id)
    {
        NamedEntity3 model = null;
        // The connection is opened explicitly and closed when the using block disposes it; every
        // method below follows the same open, use, dispose pattern.
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            model = store.FindById(id, conn);
        }
        return model;
    }

    /// <summary>
    /// 根据uid获取数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public NamedEntity3 GetByUid(string uid)
    {
        NamedEntity3 model = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // The lookup goes through store.FindByName with the uid as its argument.
            model = store.FindByName(uid, conn);
        }
        return model;
    }

    /// <summary>
    /// 查询全部数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<NamedEntity3> Search(string keyword, List<string> columns, int page)
    {
        List<NamedEntity3> list = new List<NamedEntity3>();
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // The result is whatever store.ListAll reads over this connection, and it replaces the
            // empty list created above.
            list = store.ListAll(conn);
        }
        return list;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<NamedEntity3> SearchDefault(string keyword, List<string> columns)
    {
        return this.Search(keyword, columns, 1);
    }

    /// <summary>
    /// 判断是否存在该记录
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id)
    {
        bool exists = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // The true set above is always replaced here, because an exception from Open or from
            // the store leaves the method without returning.
            exists = store.ExistsById(id, conn);
        }
        return exists;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string uid)
    {
        bool exists = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            exists = store.ExistsByName(uid, conn);
        }
        return exists;
    }

    /// <summary>
    /// 保存一条数据，存在则更新，否则增加
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(NamedEntity3 model)
    {
        // A null model, or one whose Id is at or below EntityBase.ID_NONE, is dropped without
        // saving and without an error.
        if (model == null || model.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            // Stays null if Open or BeginTransaction throws, which is why the catch checks it
            // before rolling back.
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // The existence check and the write share the transaction, so the update-or-insert
                // choice and its result commit together.
                if (store.ExistsById(model.Id, conn))
                {
                    store.Update(model, conn);
                }
                else
                {
                    store.Insert(model, conn);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                // The original exception is kept as the inner exception of the wrapper.
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 逐条保存数据，返回是否全部成功
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<NamedEntity3> list)
    {
        bool success = true;
        // A null or empty list counts as success, and no connection is opened.
        if (list == null || list.Count == 0)
        {
            return success;
        }

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            // An exception from Open is not caught here and reaches the caller.
            conn.Open();
            foreach (NamedEntity3 model in list)
            {
                // Each item runs without a transaction, and its failure is caught here, so later
                // items are still tried. With three items where the second throws, the first and
                // third are written and the method returns false. A null item throws on model.Id
                // and counts as a failure the same way.
                try
                {
                    if (store.ExistsById(model.Id, conn))
                    {
                        store.Update(model, conn);
                    }
                    else
                    {
                        store.Insert(model, conn);
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    Logger.Error(ex);
                }
            }
        }
        return success;
    }

    /// <summary>
    /// 将多条数据设置为不可操作
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // store.DisableAll handles all the ids inside one transaction, so an exception
                // rolls back every change made so far on this connection.
                store.DisableAll(ids, conn);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 清空数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Clear()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // Whatever store.DropTables changes runs in one transaction and is undone together
                // if it fails.
                store.DropTables(conn);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveBatch(List<NamedEntity3> list)
    {
        // Behaves and returns the same as SaveAll. The nested Synchronized call re-enters the lock
        // this thread already holds.
        return this.SaveAll(list);
    }
}
