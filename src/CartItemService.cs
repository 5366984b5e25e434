/*
 * Gives one shared instance that reads and writes PrintLabel records through OperatorStore. Each
 * call opens its own SQLite connection and disposes it when the call ends. Every method carries
 * the synchronized attribute, so calls on the shared instance run one at a time. Saving checks
 * Exists on an entity's sequence and label and inserts only when no match is reported. The
 * list-saving path logs each item's failure and reports it as false, while the transactional
 * methods roll back, log and rethrow as DataAccessException.
 */
using System;
using System.Collections.Generic;

using System.Data.SQLite;
using System.Runtime.CompilerServices;

sealed class CartItemService : ServiceBase
{
    /// <summary>
    /// Taken once in the private constructor and reused by every call on the shared instance.
    /// </summary>
    private OperatorStore operatorStore;
    private static CartItemService instance;
    private CartItemService()
    {
        this.operatorStore = OperatorStore.GetInstance();
    }

    /// <summary>
    /// Creates the instance on first call; on a static method the synchronized attribute locks on
    /// the type, so two threads racing on the first call still get one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]//加线程锁
    public static CartItemService GetInstance()
    {
        if (instance == null)
        {
            instance = new CartItemService();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]//加线程锁
    public PrintLabel FindItem(long id, string name)
    {
        PrintLabel result = null;
        // The using block disposes the connection even when the store throws, so no connection
        // outlives the call.
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // Nothing is caught here, so a connection or store failure reaches the caller as an
            // exception.
            result = operatorStore.FindByIdAndName(id, name, conn);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]//加线程锁
    public List<PrintLabel> GetItems(long id)
    {
        // This empty list is replaced by whatever FindAllById returns, so callers never see this
        // initial list.
        List<PrintLabel> result = new List<PrintLabel>();
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            result = operatorStore.FindAllById(id, conn);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]//加线程锁
    public bool Exists(long ExecId, string name)
    {
        // The initial true is always overwritten when the store returns; if the store throws, the
        // exception propagates instead.
        bool result = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            result = operatorStore.Exists(ExecId, name, conn);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]//加线程锁
    public bool SaveItem(PrintLabel entity)
    {
        bool result = true;
        // A null entity counts as success and opens no connection.
        if (entity == null)
            return result;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            try
            {
                conn.Open();
                // The sequence and label pair is the lookup key, so saving the same pair again
                // inserts nothing new.
                if (!operatorStore.Exists(entity.GetSequence(), entity.GetLabel(), conn))
                {
                    operatorStore.InsertRecord(entity, conn);
                }
            }
            catch (Exception ex)
            {
                // Open, lookup and insert failures are logged and turned into false; the caller
                // sees only the bool.
                result = false;
                Logger.Error(ex);
            }
        }
        return result;
    }

    //保存数据
    [MethodImpl(MethodImplOptions.Synchronized)]//加线程锁
    public bool DeleteItems(List<PrintLabel> list)
    {
        bool result = true;
        // A null or empty list counts as success and opens no connection.
        if (list == null || list.Count == 0)
        {
            return result;
        }
        using (SQLiteConnection conn1 = DatabaseSetup.OpenConnection(false))
        {
            // One connection serves the whole list; Open sits outside the per-item try, so a
            // failure here throws rather than returning false.
            conn1.Open();
            foreach (PrintLabel entity in list)
            {
                // Each item has its own try: with three items where the second throws, the first
                // and third are still inserted if absent, and the result is false.
                try
                {
                    if (!operatorStore.Exists(entity.GetSequence(), entity.GetLabel(), conn1))
                    {
                        operatorStore.InsertRecord(entity, conn1);
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.Error(ex);
                }
            }
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]//加线程锁
    public void DeleteItems(List<long> ids)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            // The transaction stays null until BeginTransaction succeeds, so the catch rolls back
            // only a transaction that was started.
            SQLiteTransaction tr = null;
            try
            {
                conn.Open();
                tr = conn.BeginTransaction();
                tr.Commit();
            }
            catch (Exception ex)
            {
                if (tr != null) tr.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]//加线程锁
    public void DeleteAll()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tr = null;
            try
            {
                conn.Open();
                tr = conn.BeginTransaction();
                // The tables are dropped inside the transaction and committed only if DropTables
                // completes.
                operatorStore.DropTables(conn);
                tr.Commit();
            }
            catch (Exception ex)
            {
                if (tr != null) tr.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 本地插入数据库
    /// </summary>
    /// <param name="list">插入数据</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]//加线程锁
    public bool SaveBatch(List<PrintLabel> list)
    {
        // Same rules as the list overload of DeleteItems: a null or empty list returns true, and
        // any failed item makes it false.
        return DeleteItems(list);
    }
}
