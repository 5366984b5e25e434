/*
 * Serves cash records from the local SQLite database through one shared instance that hands every
 * query to the cash record store. Each public method opens its own connection, passes it to that
 * store and disposes it before returning, so no connection is kept between calls. The write paths
 * Reset, Save and SaveWithId run inside a transaction, roll back on error, log it and rethrow it
 * as a DataAccessException, while the reads and Delete let errors propagate as raised.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

internal sealed class SaleRecordStore : ServiceBase {

    private CashRecordStore cashRecordStore;
    private static SaleRecordStore instance;

    private SaleRecordStore() {
        cashRecordStore = CashRecordStore.GetInstance();
    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads cannot both see null and
    /// build two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SaleRecordStore Instance() {
        if (instance == null) {
            instance = new SaleRecordStore();
        }
        return instance;
    }

    /// <summary>
    /// Synchronized on instance methods locks on the instance itself, so all database calls through
    /// the singleton run one at a time.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CashRecord FindByCode(string uid) {
        CashRecord record = null;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false)) {
            connection.Open();
            record = cashRecordStore.FindByUid(uid, connection);
        }
        return record;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CashRecord> GetList(long cashierId, bool locked) {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false)) {
            connection.Open();
            return cashRecordStore.ListByCashierAndLock(cashierId, locked, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<string> GetNames() {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false)) {
            connection.Open();
            return cashRecordStore.ListAllUids(connection);
        }
    }

    /// <summary>
    /// Clears the whole table; a failure leaves the rows as they were because the transaction is
    /// rolled back.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Reset() {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction transaction = null;
            try {
                connection.Open();
                transaction = connection.BeginTransaction();
                cashRecordStore.ClearTable(connection);
                transaction.Commit();
            } catch (Exception ex) {
                // The transaction is null when opening the connection or starting the transaction
                // failed, so there is nothing to roll back.
                if (transaction != null) {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(CashRecord record) {

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction transaction = null;

            // Opening the connection and beginning the transaction sit outside the try here, so
            // failures at these two steps propagate unwrapped and unlogged.
            connection.Open();
            transaction = connection.BeginTransaction();
            try {
                // Upsert by Uid: an existing row is updated and a missing one is inserted, inside
                // the same transaction, so the check and the write commit together.
                if (cashRecordStore.ExistsByUid(record.Uid, connection)) {
                    cashRecordStore.Update(record, connection);
                } else {
                    cashRecordStore.Insert(record, connection);
                }
                transaction.Commit();
            } catch (Exception ex) {
                if (transaction != null) {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(string uid) {

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false)) {
            connection.Open();
            cashRecordStore.DeleteByUid(uid, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveWithId(string uid, long id) {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction transaction = null;
            try {
                connection.Open();
                transaction = connection.BeginTransaction();
                cashRecordStore.SetUidById(uid, id, connection);
                transaction.Commit();
            } catch (Exception ex) {
                if (transaction != null) {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
}
