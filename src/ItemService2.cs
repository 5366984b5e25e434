/*
 * Gives callers access to charge rule records without needing their own connection. Each public
 * method opens a fresh SQLite connection, delegates to ChargeRuleRecordStore (and to
 * ItemAttachmentStore for gift loading), then disposes the connection before returning. The
 * service is a lazily built singleton whose constructor fetches the store singletons, and every
 * public method is Synchronized, so calls on the shared instance run one at a time. Single saves
 * and the deletes run in a transaction and, on failure, log and rethrow as DataAccessException;
 * batch saves use no transaction and report failure only through their boolean result.
 */
using App.Customers;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

internal sealed partial class ItemService2 : ServiceBase
{
    /// <summary>
    /// Store singletons fetched once in the constructor; every shown read or write goes through
    /// recordStore, and GetItemsWithAttachments also uses attachmentStore.
    /// </summary>
    ChargeRuleRecordStore recordStore;
    ItemAttachmentStore attachmentStore;
    SettingsStore settingsStore;
    CouponRepository2 couponRepository;
    static ItemService2 instance;
    private ItemService2()
    {
        recordStore = ChargeRuleRecordStore.GetInstance();
        attachmentStore = ItemAttachmentStore.GetInstance();
        settingsStore = SettingsStore.GetInstance();
        couponRepository = CouponRepository2.GetInstance();

    }
    /// <summary>
    /// 获取唯一实例（线程安全）
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ItemService2 GetInstance()
    {
        // The first call builds the service, and with it fetches the store singletons; later calls
        // return that same object.
        if (ItemService2.instance == null)
        {
            ItemService2.instance = new ItemService2();
        }
        return ItemService2.instance;
    }

    /// <summary>
    /// Opens and disposes a connection just for this lookup and returns whatever the store finds
    /// for the id.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ChargeRuleRecord GetItem(long id)
    {
        ChargeRuleRecord record = null;
        using (SQLiteConnection sqlConn = DatabaseSetup.OpenConnection(false))
        {
            sqlConn.Open();
            record = this.recordStore.FindById(id, sqlConn);
        }
        return record;
    }

    /// <summary>
    /// Loads records for this id with the first argument fixed at 1. Only if any are found does it
    /// load all enabled attachments once and pass each to context.LoadGiftCoupon; each record is
    /// then passed to AttachGifts, even when the attachment list is empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ChargeRuleRecord> GetItemsWithAttachments(long id)
    {
        ItemLoadContext context = new ItemLoadContext();
        context.service = this;
        context.connection = DatabaseSetup.OpenConnection(false);
        try
        {
            context.connection.Open();
            List<ChargeRuleRecord> records = this.recordStore.FindByEnableAndCategory(1, id, context.connection);
            if (records.Count > 0)
            {
                AttachmentLoadContext attachmentContext = new AttachmentLoadContext();
                attachmentContext.attachments = this.attachmentStore.FindAllEnabled(context.connection);
                if (attachmentContext.attachments.Count > 0)
                {
                    attachmentContext.attachments.ForEach(new Action<RechargeRule>(context.LoadGiftCoupon));
                }
                records.ForEach(new Action<ChargeRuleRecord>(attachmentContext.AttachGifts));
            }
            return records;
        }
        finally
        {
            // Disposes the connection whether loading succeeds or throws; the returned records are
            // fully built before this runs.
            if (context.connection != null)
            {
                context.connection.Dispose();
            }
        }
    }

    /// <summary>
    /// Shorthand for GetItemsByTypeAndBid with type 1; unlike GetItemsWithAttachments, it attaches
    /// no gifts.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ChargeRuleRecord> GetItemsByBid(long id)
    {
        return this.GetItemsByTypeAndBid(1, id);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ChargeRuleRecord> GetItemsByTypeAndBid(int type, long id)
    {
        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            dbConnection.Open();
            return this.recordStore.FindByEnableAndCategory(type, id, dbConnection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ItemExists(long id)
    {
        // The initial true is replaced by the store's answer; if opening or the query throws, the
        // exception reaches the caller instead.
        bool flag = true;
        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            dbConnection.Open();
            flag = this.recordStore.Exists(id, dbConnection);
        }
        return flag;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveItem(ChargeRuleRecord record)
    {
        // A null record, or an id at or below EntityBase.ID_NONE, is ignored without any error.
        if (record == null || record.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction dbTransaction = null;
            try
            {
                dbConnection.Open();
                dbTransaction = dbConnection.BeginTransaction();

                // The existence check and the Update or Insert run in one transaction, so a
                // failure in either rolls back and leaves the stored record unchanged.
                if (this.recordStore.Exists(record.Id, dbConnection))
                {
                    this.recordStore.Update(record, dbConnection);
                }
                else
                {
                    this.recordStore.Insert(record, dbConnection);
                }
                dbTransaction.Commit();
            }
            catch (Exception ex)
            {
                if (dbTransaction != null)
                {
                    dbTransaction.Rollback();
                }
                Logger.Error(ex);
                // Keeps the original exception as the inner exception.
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveItems(List<ChargeRuleRecord> records)
    {
        // Returns true only if every record saved; a null or empty list also returns true.
        bool result = true;
        if (records == null || records.Count == 0)
        {
            return result;
        }
        // Uses one connection for the whole batch and no transaction, so each record's write takes
        // effect on its own as soon as its statement completes.
        SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false);
        try
        {
            dbConnection.Open();
            using (List<ChargeRuleRecord>.Enumerator enumerator = records.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ChargeRuleRecord record = enumerator.Current;
                    // Failures are per record: with three records where the second throws, the
                    // first and third are still saved and the method returns false. A null entry
                    // also ends up here, because reading record.Id throws inside this try.
                    try
                    {
                        if (this.recordStore.Exists(record.Id, dbConnection))
                        {
                            this.recordStore.Update(record, dbConnection);
                        }
                        else
                        {
                            this.recordStore.Insert(record, dbConnection);
                        }
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        Logger.Error(ex);
                    }
                }
            }
        }
        finally
        {
            // Disposes the connection even when Open throws; that exception is not caught and
            // reaches the caller.
            if (dbConnection != null)
            {
                dbConnection.Dispose();
            }
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteItems(List<long> ids)
    {
        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction dbTransaction = null;
            try
            {
                dbConnection.Open();
                dbTransaction = dbConnection.BeginTransaction();

                // Deletes all the ids in one transaction, so on failure none of the deletes take
                // effect.
                this.recordStore.DeleteAll(ids, dbConnection);

                dbTransaction.Commit();
            }
            catch (Exception ex)
            {
                if (dbTransaction != null)
                {
                    dbTransaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAllItems()
    {
        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction dbTransaction = null;
            try
            {
                dbConnection.Open();
                dbTransaction = dbConnection.BeginTransaction();

                // Calls the store's DropTable inside a transaction; a failure is rolled back,
                // logged and rethrown like the other writes.
                this.recordStore.DropTable(dbConnection);

                dbTransaction.Commit();
            }
            catch (Exception ex)
            {
                if (dbTransaction != null)
                {
                    dbTransaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// Behaves exactly like SaveItems: the same per-record upsert, no transaction and the same
    /// result rules.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveItemBatch(List<ChargeRuleRecord> records)
    {
        return this.SaveItems(records);
    }

    private sealed partial class ItemLoadContext
    {
        /// <summary>
        /// Set by GetItemsWithAttachments before LoadGiftCoupon is handed to ForEach; the
        /// connection stays open only until that method returns.
        /// </summary>
        public SQLiteConnection connection;
        public ItemService2 service;
    }

    private sealed partial class AttachmentLoadContext
    {
        /// <summary>
        /// Filled with the enabled attachments before AttachGifts runs over the records.
        /// </summary>
        public List<RechargeRule> attachments;
    }

    private sealed class ItemHolder
    {
        public ChargeRuleRecord item;
    }
}
