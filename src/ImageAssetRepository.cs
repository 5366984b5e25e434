/*
 * Exposes one shared repository that reads and writes DownloadItem records through ItemDataAccess
 * over SQLite. Each public method gets a new connection from DatabaseSetup.OpenConnection(false),
 * opens it, makes one or a few data-access calls and disposes it, so no connection is kept between
 * calls. Every public method is marked Synchronized, which locks on the instance, or on the type
 * for the static GetInstance, so calls run one at a time. The write methods run in a transaction
 * that is rolled back on error, after which the error is logged and rethrown as
 * DataAccessException. UpsertItems, and SaveItems, which delegates to it, are the exceptions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using App.Customers;

internal sealed class ImageAssetRepository : ServiceBase
{
    /// <summary>
    /// Set once in the constructor and reused by every method; each call passes it the connection
    /// to use.
    /// </summary>
    private ItemDataAccess itemDataAccess;
    /// <summary>
    /// Created lazily by GetInstance. That static method locks on the type, so concurrent first
    /// calls still create only one instance.
    /// </summary>
    private static ImageAssetRepository instance;

    /// <summary>
    /// Private, so the only instance comes from GetInstance.
    /// </summary>
    private ImageAssetRepository()
    {
        this.itemDataAccess = ItemDataAccess.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ImageAssetRepository GetInstance()
    {
        if (instance == null)
        {
            instance = new ImageAssetRepository();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public DownloadItem GetById(long id)
    {
        // The read methods wrap nothing: an exception from opening or querying reaches the caller
        // as is, without logging.
        DownloadItem item;
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            cnn.Open();
            item = this.itemDataAccess.FindById(id, cnn);
        }
        return item;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public DownloadItem GetByTypeAndId(int baudId, long id)
    {
        DownloadItem item;
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            cnn.Open();
            item = this.itemDataAccess.FindByTypeAndBid(baudId, id, cnn);
        }
        return item;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<DownloadItem> GetAllByCategory(int baudId)
    {
        List<DownloadItem> list;
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            cnn.Open();
            list = this.itemDataAccess.GetByType(baudId, cnn);
        }
        return list;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id)
    {
        bool flag;
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            cnn.Open();
            flag = this.itemDataAccess.Exists(id, cnn);
        }
        return flag;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateItem(DownloadItem value)
    {
        // A null item, or one whose Id is not above ID_NONE, returns without error. An id that is
        // not stored is skipped, because unlike SaveItem this method never inserts.
        if ((value != null) && (value.Id > EntityBase.ID_NONE))
        {
            using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
            {
                SQLiteTransaction transaction = null;
                try
                {
                    cnn.Open();
                    transaction = cnn.BeginTransaction();
                    if (this.itemDataAccess.Exists(value.Id, cnn))
                    {
                        this.itemDataAccess.UpdateItem(value, cnn);
                    }
                    transaction.Commit();
                }
                catch (Exception exception)
                {
                    // The transaction stays null if Open or BeginTransaction throws, so only a
                    // transaction that was started gets rolled back.
                    if (transaction != null)
                    {
                        transaction.Rollback();
                    }
                    Logger.Error(exception);
                    // The original exception is kept as the inner exception.
                    throw new DataAccessException(exception.Message, exception);
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveItem(DownloadItem value)
    {
        // Same guard as UpdateItem: null, or an Id not above ID_NONE, returns without doing
        // anything.
        if ((value != null) && (value.Id > EntityBase.ID_NONE))
        {
            using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
            {
                SQLiteTransaction transaction = null;
                try
                {
                    cnn.Open();
                    transaction = cnn.BeginTransaction();
                    // The existence check and the update or insert run in one transaction, so a
                    // failure rolls the write back.
                    if (this.itemDataAccess.Exists(value.Id, cnn))
                    {
                        this.itemDataAccess.UpdateItem(value, cnn);
                    }
                    else
                    {
                        this.itemDataAccess.InsertItem(value, cnn);
                    }
                    transaction.Commit();
                }
                catch (Exception exception)
                {
                    if (transaction != null)
                    {
                        transaction.Rollback();
                    }
                    Logger.Error(exception);
                    throw new DataAccessException(exception.Message, exception);
                }
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool UpsertItems(List<DownloadItem> images)
    {
        // Null or empty input returns true, because nothing is attempted.
        bool flag = true;
        if ((images != null) && (images.Count != 0))
        {
            // No transaction is opened here, so each item's write stands on its own. If Open
            // itself throws, the finally still disposes the connection and the exception reaches
            // the caller unwrapped.
            SQLiteConnection cnn = DatabaseSetup.OpenConnection(false);
            try
            {
                cnn.Open();
                foreach (DownloadItem item in images)
                {
                    try
                    {
                        if (this.itemDataAccess.Exists(item.Id, cnn))
                        {
                            this.itemDataAccess.UpdateItem(item, cnn);
                        }
                        else
                        {
                            this.itemDataAccess.InsertItem(item, cnn);
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failing item is logged and turns the result false, and the loop goes
                        // on. For example, with three items where the second fails, the first and
                        // third are still written and the method returns false.
                        flag = false;
                        Logger.Error(exception);
                    }
                }
            }
            finally
            {
                if (cnn != null)
                {
                    cnn.Dispose();
                }
            }
        }
        return flag;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteItems(List<long> imageIds)
    {
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                cnn.Open();
                transaction = cnn.BeginTransaction();
                // All ids are passed in one call inside one transaction, so a failure rolls back
                // the whole batch.
                this.itemDataAccess.DisableAllByIds(imageIds, cnn);
                transaction.Commit();
            }
            catch (Exception exception)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(exception);
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                cnn.Open();
                transaction = cnn.BeginTransaction();
                // The whole clear runs in one transaction and is rolled back as a unit on error.
                this.itemDataAccess.DeleteAll(cnn);
                transaction.Commit();
                cnn.Close();
            }
            catch (Exception exception)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(exception);
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveItems(List<DownloadItem> images)
    {
        // Behaves exactly like UpsertItems, including the per-item error handling and the true
        // result on empty input.
        return this.UpsertItems(images);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<DownloadItem> GetAll()
    {
        List<DownloadItem> list = new List<DownloadItem>();
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            try
            {
                cnn.Open();
                // Unlike the other read methods, a failure here is logged and wrapped in
                // DataAccessException.
                list = this.itemDataAccess.GetFilteredItems(cnn);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
                throw new DataAccessException(exception.Message, exception);
            }
        }
        return list;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteItem(long imageId)
    {
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                cnn.Open();
                transaction = cnn.BeginTransaction();
                // Removes a single id in its own transaction; errors are handled as in the other
                // write methods.
                this.itemDataAccess.DeleteById(imageId, cnn);
                transaction.Commit();
            }
            catch (Exception exception)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(exception);
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }
}
