/*
 * Serves PromotionProductSelector records through one shared instance that delegates all storage
 * to SecondHalfPriceGroupRepository. Each public operation opens its own SQLite connection from
 * DatabaseSetup.OpenConnection(false), calls Open and disposes it when done, so no connection is
 * kept between calls. Save, DeleteByIds and DeleteAll run inside a transaction. On error they roll
 * back if the transaction was started, log, and rethrow as DataAccessException. SaveAll uses no
 * transaction and reports errors only through its bool result. Every public method is
 * Synchronized, so calls on the instance run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

sealed class StockFlowService2 : ServiceBase
{
    /// <summary>
    /// Fetched once in the private constructor and shared by every operation of the single
    /// instance.
    /// </summary>
    private SecondHalfPriceGroupRepository repository;
    private static StockFlowService2 _instance;

    private StockFlowService2()
    {
        repository = SecondHalfPriceGroupRepository.GetInstance();
    }

    /// <summary>
    /// 静态方法，以便于访问唯一实例
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StockFlowService2 GetInstance()
    {
        // The check and the creation sit in one synchronized static method, so concurrent first
        // calls still create only one service.
        if (_instance == null)
        {
            _instance = new StockFlowService2();
        }
        return _instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionProductSelector GetById(long id)
    {
        PromotionProductSelector selector = null;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // Returns whatever the repository finds for this id. The connection is disposed before
            // the result is handed back.
            selector = repository.FindById(id, connection);
        }
        return selector;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionProductSelector> GetByEnable(int enable)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // Returning from inside the using block still disposes the connection once the
            // repository call has finished.
            return repository.FindByEnable(enable, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionProductSelector> GetAllEnabled()
    {
        // Calling the synchronized GetByEnable from here does not deadlock, because the instance
        // monitor is re-entrant.
        return this.GetByEnable(EntityBase.ENABLE_ENABLED);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id)
    {
        // The initial true is always overwritten or never returned: if opening or the lookup
        // throws, the exception leaves the method.
        bool exists = true;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            exists = repository.Exists(id, connection);
        }
        return exists;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(PromotionProductSelector selector)
    {
        // A null selector, or one whose Id is not above ID_NONE, is skipped silently, with no
        // write and no exception.
        if (selector == null || selector.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // The existence check and the write share one transaction, so they commit
                // together. For example, id 7 already stored leads to Update, and id 7 absent
                // leads to Insert.
                if (repository.Exists(selector.Id, connection))
                {
                    repository.Update(selector, connection);
                }
                else
                {
                    repository.Insert(selector, connection);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // If Open or BeginTransaction failed, transaction is still null, so there is
                // nothing to roll back and the error is only logged and wrapped.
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
    public bool SaveAll(List<PromotionProductSelector> selectors)
    {
        bool result = true;
        // A null or empty list counts as success and returns true without opening a connection.
        if (selectors == null || selectors.Count == 0)
        {
            return result;
        }
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            foreach (PromotionProductSelector selector in selectors)
            {
                // Without a transaction, each item's write stands on its own. A failing item is
                // logged and sets the result to false, but the loop goes on with the rest. A null
                // element throws when its Id is read and is caught here too. Items are not checked
                // against ID_NONE, unlike in Save.
                try
                {
                    if (repository.Exists(selector.Id, connection))
                    {
                        repository.Update(selector, connection);
                    }
                    else
                    {
                        repository.Insert(selector, connection);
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

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // The whole id list is handed to the repository in one call inside one
                // transaction, so on failure none of the deletions are kept.
                repository.DeleteAll(ids, connection);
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
    public void DeleteAll()
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // Clears stored data by calling the repository's DropTable inside a transaction,
                // which is rolled back on error.
                repository.DropTable(connection);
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
    public bool SaveAllEntries(List<PromotionProductSelector> selectors)
    {
        // Gives the same result as SaveAll, including true for a null or empty list.
        return this.SaveAll(selectors);
    }
}
