/*
 * Runs NamedEntity reads and writes against the local SQLite database through the RecordStore
 * singleton, behind one lazily created instance. Each public method opens its own connection from
 * DatabaseSetup and disposes it when its using block ends, so no connection is shared between
 * calls. Save, DeleteAll and Clear work inside a transaction that is rolled back and rethrown as
 * DataAccessException on any error. SaveAll instead logs each failing entity and carries on.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class RechargeLogService : ServiceBase
{
    /// <summary>
    /// Obtained once from RecordStore's singleton; every method passes it a connection that the
    /// method opened itself.
    /// </summary>
    private RecordStore store;

    private static RechargeLogService instance;

    private RechargeLogService()
    {
        this.store = RecordStore.GetInstance();
    }

    static RechargeLogService()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RechargeLogService GetInstance()
    {
        if (instance == null)
        {
            instance = new RechargeLogService();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public NamedEntity FindById(long e)
    {
        NamedEntity result = null;
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            sqliteConnection.Open();
            result = this.store.FindById(e, sqliteConnection);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public NamedEntity FindByUid(string e)
    {
        NamedEntity result = null;
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            sqliteConnection.Open();
            // The uid is looked up through the store's name-based query.
            result = this.store.FindByName(e, sqliteConnection);
        }
        return result;
    }

    /// <summary>
    /// Like the other methods, this one opens the connection it gets before querying.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long e)
    {
        // The starting true is always overwritten by the store's answer; if the lookup throws, the
        // exception propagates instead.
        var result = true;
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            sqliteConnection.Open();
            result = this.store.ExistsById(e, sqliteConnection);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string e)
    {
        var result = true;
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            sqliteConnection.Open();
            result = this.store.ExistsByName(e, sqliteConnection);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(NamedEntity e)
    {
        // Null entities and ids not above ID_NONE are skipped silently: nothing is written and no
        // exception is raised.
        if (e == null || e.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sqliteTransaction = null;
            try
            {
                sqliteConnection.Open();
                // An SQLite transaction spans its connection, so the store's statements on this
                // connection run inside it even though the transaction object is not passed to
                // them.
                sqliteTransaction = sqliteConnection.BeginTransaction();
                if (this.store.ExistsById(e.Id, sqliteConnection))
                {
                    store.Update(e, sqliteConnection);
                }
                else
                {
                    store.Insert(e, sqliteConnection);
                }
                sqliteTransaction.Commit();
            }
            catch (Exception ex)
            {
                // The transaction is still null when Open or BeginTransaction threw, so there is
                // nothing to roll back.
                if (sqliteTransaction != null)
                {
                    sqliteTransaction.Rollback();
                }
                Logger.Error((object) ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<NamedEntity> e)
    {
        // Null or empty input counts as success without opening a connection.
        if (e == null || e.Count == 0)
        {
            return true;
        }
        bool _result = true;
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            // Open sits outside the per-entity try, so a failure to open propagates rather than
            // returning false.
            sqliteConnection.Open();
            // No transaction is used: each entity is written on its own, and a failure is logged
            // and skipped. With three entities where the second throws, the first and third are
            // stored and the method returns false. Unlike Save, ids are not checked against
            // ID_NONE.
            foreach (NamedEntity entity in e)
            {
                try
                {
                    if (this.store.ExistsById(entity.Id, sqliteConnection))
                    {
                        store.Update(entity, sqliteConnection);
                    }
                    else
                    {
                        store.Insert(entity, sqliteConnection);
                    }
                }
                catch (Exception ex)
                {
                    _result = false;
                    Logger.Error((object) ex);
                }
            }
        }
        return _result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> e)
    {
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sqliteTransaction = null;
            try
            {
                sqliteConnection.Open();
                sqliteTransaction = sqliteConnection.BeginTransaction();
                // The ids go to the store's DisableAll inside one transaction, which either
                // commits for the whole list or rolls back.
                this.store.DisableAll(e, sqliteConnection);
                sqliteTransaction.Commit();
            }
            catch (Exception ex)
            {
                if (sqliteTransaction != null)
                {
                    sqliteTransaction.Rollback();
                }
                Logger.Error((object) ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Clear()
    {
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sqliteTransaction = null;
            try
            {
                sqliteConnection.Open();
                sqliteTransaction = sqliteConnection.BeginTransaction();
                // The store's table script runs inside a transaction, so a failure rolls back what
                // it had done on this connection.
                this.store.RunTableScript(sqliteConnection);
                sqliteTransaction.Commit();
            }
            catch (Exception ex)
            {
                if (sqliteTransaction != null)
                {
                    sqliteTransaction.Rollback();
                }
                Logger.Error((object) ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveBatch(List<NamedEntity> list)
    {
        // Synchronized takes a reentrant lock on the instance, so calling SaveAll from here does
        // not block.
        return this.SaveAll(list);
    }
}
