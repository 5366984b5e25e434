/*
 * Gives CommonAttribute persistence as single calls that each open their own SQLite connection
 * through DatabaseSetup, pass it to the shared ProductPricingRuleRepository singleton, and dispose
 * it before returning. Save, RemoveAll and Purge wrap their repository work in a transaction; on
 * failure they roll back, log, and rethrow as DataAccessException. SaveAll writes item by item
 * with no transaction and reports any failure as false. The service is a lazily created singleton
 * whose public methods are all Synchronized, so only one runs at a time on the shared instance.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class PromotionRuleService2 : ServiceBase
{
    /// <summary>
    /// Obtained once in the constructor and reused by every method.
    /// </summary>
    private readonly ProductPricingRuleRepository repository;
    private static PromotionRuleService2 instance;

    private PromotionRuleService2()
    {
        this.repository = ProductPricingRuleRepository.GetInstance();
    }

    /// <summary>
    /// Locks on the type, so concurrent first calls still create only one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionRuleService2 GetInstance()
    {
        if (PromotionRuleService2.instance == null)
        {
            PromotionRuleService2.instance = new PromotionRuleService2();
        }
        return PromotionRuleService2.instance;
    }

    /// <summary>
    /// Opens a connection, reads by Id, and returns the repository's result after the connection is
    /// disposed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CommonAttribute GetById(long id)
    {
        CommonAttribute result = null;
        using (var sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            sQLiteConnection.Open();
            result = this.repository.GetById(id, sQLiteConnection);
        }
        return result;
    }

    /// <summary>
    /// Queries by product id through GetByProductId, not by the record Id.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CommonAttribute GetByIdWithDetails(long productId)
    {
        CommonAttribute result = null;
        using (var sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            sQLiteConnection.Open();
            result = this.repository.GetByProductId(productId, sQLiteConnection);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id)
    {
        var result = true;
        using (var sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            sQLiteConnection.Open();
            result = this.repository.ExistsById(id, sQLiteConnection);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Remove(long productId)
    {
        // Disables the product's row when it exists and reports whether it existed.
        var result = true;
        using (var sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            sQLiteConnection.Open();
            result = this.repository.ExistsByProductId(productId, sQLiteConnection);
            if (result)
            {
                // Reads the row by product id a second time on the same connection to get the Id
                // that DisableById takes.
                this.repository.DisableById(this.repository.GetByProductId(productId, sQLiteConnection).Id, sQLiteConnection);
            }
        }
        return result;
    }

    /// <summary>
    /// A null attribute, or one whose Id is at or below EntityBase.ID_NONE, makes the method return
    /// without touching the database or throwing.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(CommonAttribute attribute)
    {
        if (attribute == null || 
            attribute.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (var dbConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sQLiteTransaction = null;

            try
            {
                dbConnection.Open();
                // The existence check and the write both run inside this transaction, so a failure
                // in either one is rolled back together.
                sQLiteTransaction = dbConnection.BeginTransaction();

                if (repository.ExistsById(attribute.Id, dbConnection))
                {
                    repository.Update(attribute, dbConnection);
                }
                else
                {
                    repository.Insert(attribute, dbConnection);
                }

                sQLiteTransaction.Commit();
            }
            catch (Exception exception)
            {
                // The transaction is still null when Open or BeginTransaction threw, so there is
                // nothing to roll back.
                if (sQLiteTransaction != null)
                {
                    sQLiteTransaction.Rollback();
                }

                Logger.Error(exception);
                // The original exception is kept as the inner exception.
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    /// <summary>
    /// Null or empty input counts as success. Each item is written on its own, with no transaction.
    /// For example, with three items where the second throws, the first and third are still written
    /// and the result is false. A null element throws on attribute.Id inside the inner try and is
    /// handled the same way. A failure to open the connection is not caught here and propagates
    /// after the finally block disposes the connection.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<CommonAttribute> attributes)
    {
        if (attributes == null ||
            attributes.Count == 0)
        {
            return true;
        }

        var result = true;
        var dbConnection = DatabaseSetup.OpenConnection(false);
        
        try
        {
            dbConnection.Open();
            foreach (var attribute in attributes)
            {
                try
                {
                    if (repository.ExistsById(attribute.Id, dbConnection))
                    {
                        repository.Update(attribute, dbConnection);
                    }
                    else
                    {
                        repository.Insert(attribute, dbConnection);
                    }
                }
                catch (Exception exception)
                {
                    result = false;
                    Logger.Error(exception);
                }
            }

        }
        finally
        {
            if (dbConnection != null)
            {
                dbConnection.Dispose();
            }
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveAll(List<long> ids)
    {
        using (var dbConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sQLiteTransaction = null;
            try
            {
                dbConnection.Open();
                sQLiteTransaction = dbConnection.BeginTransaction();

                // Every id is disabled within one transaction, so a failure rolls back all of
                // them.
                repository.DisableAllByIds(ids, dbConnection);

                sQLiteTransaction.Commit();
            }
            catch (Exception exception)
            {
                if (sQLiteTransaction != null)
                {
                    sQLiteTransaction.Rollback();
                }

                Logger.Error(exception);
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Purge()
    {
        using (var dbConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sQLiteTransaction = null;
            try
            {
                dbConnection.Open();
                sQLiteTransaction = dbConnection.BeginTransaction();

                // Clearing runs inside a transaction, so a failure rolls back to the previous
                // contents.
                repository.ClearTable(dbConnection);

                sQLiteTransaction.Commit();
            }
            catch (Exception exception)
            {
                if (sQLiteTransaction != null)
                {
                    sQLiteTransaction.Rollback();
                }

                Logger.Error(exception);
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    /// <summary>
    /// Same behavior and return value as SaveAll.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Persist(List<CommonAttribute> attributes)
    {
        return this.SaveAll(attributes);
    }
}
