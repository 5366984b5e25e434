/*
 * Reads and writes customer pass-product items over SQLite through one shared instance, and runs
 * batch jobs that also touch purchase and refund records. The store and repositories are fetched
 * once in the constructor. Each database method opens its own connection through DatabaseSetup,
 * passes it to them and disposes it before returning. Writes that must succeed or fail together
 * share one transaction. On any error that transaction is rolled back, the exception is logged and
 * a DataAccessException wrapping it is thrown. The public instance methods are marked
 * Synchronized, so on the instance only one of them runs at a time; the internal batch methods are
 * not marked.
 */
using App.Customers;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

internal sealed class EntryStore : ServiceBase {
    private PassProductStore passProductStore;
    private PurchaseRepository purchaseRepository;
    private RefundRecordRepository refundRecordRepository;
    /// <summary>
    /// This field is created lazily by GetInstance and then reused.
    /// </summary>
    private static EntryStore instance;
    private EntryStore() {
        this.passProductStore = PassProductStore.GetInstance();
        this.purchaseRepository = PurchaseRepository.GetInstance();
        this.refundRecordRepository = RefundRecordRepository.GetInstance();
    }
       /// <summary>
       /// Synchronized on a static method locks on the type, so two threads calling this at once
       /// cannot each create an instance.
       /// </summary>
       [MethodImpl(MethodImplOptions.Synchronized)]
    
    public static EntryStore GetInstance() {
        if (EntryStore.instance == null) {
            EntryStore.instance = new EntryStore();
        }
        return EntryStore.instance;
    }
       [MethodImpl(MethodImplOptions.Synchronized)]
    
    public PassProductItem GetEntry(long id) {
        PassProductItem item = null;
        using (var connection = (SQLiteConnection)DatabaseSetup.OpenConnection(false)) {
            connection.Open();
            item = this.passProductStore.FindCustomerPassProduct(id, connection);
        }
        return item;
    }
       [MethodImpl(MethodImplOptions.Synchronized)]
    
    public List<PassProductItem> GetEntries(int type, long customerId) {
        // Returning from inside the using block still disposes the connection, after the list has
        // been fetched.
        using (var connection = (SQLiteConnection)DatabaseSetup.OpenConnection(false)) {
            connection.Open();
            return this.passProductStore.FindCustomerPassProducts(type, customerId, connection);
        }
    }
       [MethodImpl(MethodImplOptions.Synchronized)]
    
    public List<PassProductItem> GetEntriesByType(long customerId) {
        // This uses GetEntries with the fixed type 1. The call re-enters the instance lock the
        // same thread already holds, so it does not block.
        return this.GetEntries(1, customerId);
    }
       [MethodImpl(MethodImplOptions.Synchronized)]
    
    public bool EntryExists(long id) {
        var exists = true;
        using (var connection = (SQLiteConnection)DatabaseSetup.OpenConnection(false)) {
            connection.Open();
            exists = this.passProductStore.ExistsCustomerPassProduct(id, connection);
        }
        return exists;
    }
       [MethodImpl(MethodImplOptions.Synchronized)]
    
    public void SaveEntry(PassProductItem item) {
        // Null items and items with no id assigned (at or below EntityBase.ID_NONE) are skipped
        // silently, with nothing written and no error raised.
        if (item == null || item.Id <= EntityBase.ID_NONE) {
            return;
        }
        using (var connection = (SQLiteConnection)DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction transaction = null;
            try {
                connection.Open();
                transaction = connection.BeginTransaction();
                // The existence check and the write share the transaction, so insert-or-update is
                // decided and applied as one unit.
                if (this.passProductStore.ExistsCustomerPassProduct(item.Id, connection)) {
                    this.passProductStore.UpdateCustomerPassProduct(item, connection);
                } else {
                    this.passProductStore.InsertCustomerPassProduct(item, connection);
                }
                transaction.Commit();
            } catch (Exception ex) {
                // The transaction is still null if opening the connection or beginning it failed,
                // so there is nothing to roll back then.
                if (transaction != null) {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
       [MethodImpl(MethodImplOptions.Synchronized)]
    
    public bool DeleteEntries(List<PassProductItem> items) {
        var success = true;
        // Null or empty input counts as success.
        if (items == null || items.Count == 0) {
            return success;
        }
        var connection = (SQLiteConnection)DatabaseSetup.OpenConnection(false);
        try {
            connection.Open();
            foreach (var item in items) {
                try {
                    if (this.passProductStore.ExistsCustomerPassProduct(item.Id, connection)) {
                        this.passProductStore.UpdateCustomerPassProduct(item, connection);
                    } else {
                        this.passProductStore.InsertCustomerPassProduct(item, connection);
                    }
                    continue;
                } catch (Exception ex) {
                    success = false;
                    Logger.Error(ex);
                    continue;
                }
            }
        } finally {
            // The finally block still disposes the connection when opening it throws, because that
            // exception is outside the per-item catch and leaves the method.
            if (connection != null) {
                connection.Dispose();
            }
        }
        return success;
    }
       [MethodImpl(MethodImplOptions.Synchronized)]
    
    public void DeleteEntries(List<long> ids) {
        using (var connection = (SQLiteConnection)DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction transaction = null;
            try {
                connection.Open();
                transaction = connection.BeginTransaction();
                this.passProductStore.DeleteByIds(ids, connection);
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
    
    public void ClearEntries() {
        using (var connection = (SQLiteConnection)DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction transaction = null;
            try {
                connection.Open();
                transaction = connection.BeginTransaction();
                // Clearing is handed to the store's DropTable inside a transaction, and errors are
                // wrapped like the other writes.
                this.passProductStore.DropTable(connection);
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
    
    public bool SaveAllEntries(List<PassProductItem> items) {
        // This delegates to the item-list DeleteEntries, so saving happens per item without a
        // transaction and returns false if any item failed.
        return this.DeleteEntries(items);
    }
       /// <summary>
       /// Items are inserted or updated by existence and every purchase is inserted, all in one
       /// transaction. Both lists must be non-null. A null list throws inside the try and comes out
       /// as a DataAccessException after rollback.
       /// </summary>
       internal void SaveWithChanges(List<PassProductItem> items, List<PassPurchaseInfo> purchases) {
        using (var connection = (SQLiteConnection)DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction transaction = null;
            try {
                connection.Open();
                transaction = connection.BeginTransaction();
                items.ForEach(delegate(PassProductItem item) {
                    if (this.passProductStore.ExistsCustomerPassProduct(item.Id, connection)) {
                        this.passProductStore.UpdateCustomerPassProduct(item, connection);
                    } else {
                        this.passProductStore.InsertCustomerPassProduct(item, connection);
                    }
                });
                purchases.ForEach(delegate(PassPurchaseInfo purchase) {
                    this.purchaseRepository.Insert(purchase, connection);
                });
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
       /// <summary>
       /// Each refund record is first set to enable 0 and then deleted by id, all in one
       /// transaction. Both steps take their ids from the same list.
       /// </summary>
       internal void DeleteEntries(List<PassProductRefundRecord> records) {
        using (var connection = (SQLiteConnection)DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction transaction = null;
            try {
                connection.Open();
                transaction = connection.BeginTransaction();
                records.ForEach(delegate(PassProductRefundRecord record) {
                    this.refundRecordRepository.UpdateEnable(record.Id, 0, connection);
                });
                this.refundRecordRepository.DeleteByIds(records.ConvertAll(record => record.Id), connection);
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
       /// <summary>
       /// Each listed pass-product id gets its enable value set to mode, in one transaction.
       /// </summary>
       internal void ReplaceLinks(long customerId, long productId, string remark, int mode, long cashierId, List<long> ids) {
        using (var connection = (SQLiteConnection)DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction transaction = null;
            try {
                connection.Open();
                transaction = connection.BeginTransaction();
                ids.ForEach(delegate(long id) {
                    this.passProductStore.UpdateEnableById(id, mode, connection);
                });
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
       /// <summary>
       /// Updates every item the server returned, which the local store already holds. Any update
       /// that fails rolls back the entire batch.
       /// </summary>
       internal void RemoveEntries(List<PassProductItem> items) {
        using (var connection = (SQLiteConnection)DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction transaction = null;
            try {
                connection.Open();
                transaction = connection.BeginTransaction();
                // No existence check is made here, unlike SaveEntry and SaveWithChanges, and each
                // item goes straight to UpdateCustomerPassProduct.
                items.ForEach(delegate(PassProductItem item) {
                    this.passProductStore.UpdateCustomerPassProduct(item, connection);
                });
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
