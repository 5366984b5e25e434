/*
 * Gives callers CustomerProductOrder records without handling connections: each public method
 * opens its own SQLite connection from DatabaseSetup, passes it to the shared
 * ProductListingRepository and disposes it when done. Writes choose between update and insert by
 * first asking the repository whether the ID exists. The single-item Save, Remove and ClearAll log
 * failures and rethrow them as DataAccessException, while the list Save logs each failure, keeps
 * going and reports the outcome as a bool. Every public instance method is Synchronized on the one
 * instance, so calls through it run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using App.Customers;

internal sealed class PromotionRuleService3 : ServiceBase
{
    /// <summary>
    /// Set once in the constructor and used by every method.
    /// </summary>
    private ProductListingRepository _entityRepository;
    private static PromotionRuleService3 instance;

    private PromotionRuleService3()
    {
        _entityRepository = ProductListingRepository.GetInstance();
    }

    /// <summary>
    /// Locks the type during the null check, so concurrent first calls create only one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionRuleService3 GetInstance()
    {
        if (instance == null)
        {
            instance = new PromotionRuleService3();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerProductOrder GetById(long id)
    {
        CustomerProductOrder item = null;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            item = _entityRepository.FindById(id,connection);
        }

        return item;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerProductOrder GetByIds(long id,long entitytype) 
    {
        CustomerProductOrder item = null;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            item = _entityRepository.FindByProductAndCategory(id,entitytype,connection);
        }

        return item;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    // Exist
    public bool Exists(long id)
    {
        // The initial true is always overwritten or bypassed by an exception, because a failure in
        // Open or the lookup propagates out.
        bool isExist = true;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            isExist = _entityRepository.ExistsById(id,connection);
        }

        return isExist;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool HasRelation(long id, long entitytype)
    {
        bool isExist = true;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            isExist = _entityRepository.ExistsByProductAndCategory(id, entitytype, connection);
        }

        return isExist;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    // InsertOrUpdate
    public void Save(CustomerProductOrder item)
    {
        // Null items and IDs at or below EntityBase.ID_NONE are ignored without error and without
        // opening a connection.
        if (item == null || item.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            // Errors are logged and passed on as DataAccessException, so the caller knows the save
            // failed.
            try
            {
                connection.Open();

                // An existing ID is updated and a new one inserted, so the same item can be saved
                // repeatedly.
                if (_entityRepository.ExistsById(item.Id, connection))
                {
                    _entityRepository.Update(item, connection);
                }
                else
                {
                    _entityRepository.Insert(item, connection);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// Returns true for a null or empty list without opening a connection. Unlike the single-item
    /// Save, items are not checked against ID_NONE.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Save(List<CustomerProductOrder> items)
    {
        SQLiteConnection connection = null;
        bool result = true;

        if (items == null || items.Count == 0)
        {
            return result;
        }

        try
        {
            connection = DatabaseSetup.OpenConnection(false);
            connection.Open();

            foreach (CustomerProductOrder item in items)
            {
                // Each item has its own try, so one failure, including a null item whose Id access
                // throws, sets result to false while later items are still saved; items written
                // before it stay written.
                try
                {
                    if (_entityRepository.ExistsById(item.Id, connection))
                    {
                        _entityRepository.Update(item, connection);
                    }
                    else
                    {
                        _entityRepository.Insert(item, connection);
                    }
                }
                catch (Exception e)
                {
                    result = false;
                    Logger.Error(e);
                }
            }
        }
        finally
        {
            // Disposal in finally also runs when Open fails; that exception is not caught here and
            // reaches the caller.
            if (connection != null)
            {
                connection.Dispose();
            }
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Remove(List<long> ids)
    {
        
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                // SQLite transactions cover the whole connection, so the changes DisableAll makes
                // are committed together or, on an exception, rolled back together.
                transaction = connection.BeginTransaction();
                _entityRepository.DisableAll(ids, connection);
                transaction.Commit();
            }
            catch (Exception e)
            {
                // transaction is still null when Open or BeginTransaction itself failed, so there
                // is nothing to roll back.
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    // Clear
    public void ClearAll()
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // Runs inside a transaction so that on failure the rollback leaves every row in
                // place.
                _entityRepository.DropTable(connection);
                transaction.Commit();
            }
            catch (Exception e)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }


    /// <summary>
    /// Another name for Save(items), with the same true or false result.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Persist(List<CustomerProductOrder> items)
    {
        return Save(items);
    }
}
