/*
 * Gives single-instance access to hang order line records. Each call opens a new SQLite connection
 * and hands it to HangOrderLineStore for the actual work. Every public method is Synchronized, so
 * calls on the shared instance run one at a time, and each connection is disposed when its using
 * block ends.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

// 挂单明细的基本操作
sealed class DataAccessService : ServiceBase
{
    private HangOrderLineStore hangOrderLineStore;
    private static DataAccessService _instance;

    private DataAccessService() {
        this.hangOrderLineStore = HangOrderLineStore.GetInstance();
    }

    static DataAccessService() {
    }

    /// <summary>
    /// Synchronized on a static method locks the type, so concurrent first calls still create only
    /// one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static DataAccessService GetInstance()
    {
        if (DataAccessService._instance == null)
        {
            DataAccessService._instance = new DataAccessService();
        }
        return DataAccessService._instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public HangOrderItem FindByUid(string uid)
    {
        HangOrderItem item = null;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            item = hangOrderLineStore.GetByUid(uid, connection);
        }
        return item;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<HangOrderItem> FindAll(string hangOrderUid)
    {
        List<HangOrderItem> items = new List<HangOrderItem>();
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // The empty list made above is replaced by whatever the store returns.
            items = hangOrderLineStore.GetByHangOrderUid(hangOrderUid, connection);
        }
        return items;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Remove(string uid)
    {
        // Disables the line when it exists and reports whether it existed.
        bool bRst=true;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            bRst = hangOrderLineStore.ExistsByUid(uid, connection);
            if (bRst)
            {
                hangOrderLineStore.DisableByUid(uid, connection);
            }
        }
        return bRst;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ReplaceAll()
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            // tran stays null if Open or BeginTransaction fails, so the catch only rolls back a
            // transaction that was actually started.
            SQLiteTransaction tran = null;
            try
            {
                connection.Open();
                tran = connection.BeginTransaction();
                // Only the delete of all lines runs inside the transaction; no rows are written
                // back afterwards.
                hangOrderLineStore.DeleteAll(connection);
                tran.Commit();
            }
            catch (Exception e)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                // Failures are logged and rethrown as DataAccessException, with the original
                // exception kept as the inner exception.
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }
}
