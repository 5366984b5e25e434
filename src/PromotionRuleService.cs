/*
 * Wraps ProductTagRepository calls for ProductTagLink records behind a single shared service
 * instance. Each call opens a fresh connection from DatabaseSetup and disposes it afterwards.
 * Save, DeleteAll and DropTable run their repository work in a transaction; on any error it is
 * rolled back, the error is logged and it is rethrown as DataAccessException. SaveAll instead
 * writes link by link without a transaction and reports failures through its return value. Every
 * public method is Synchronized on the instance, so calls run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;
internal sealed class PromotionRuleService : ServiceBase
{
    /// <summary>
    /// Taken once from ProductTagRepository.GetInstance in the constructor and shared by all calls.
    /// </summary>
    private ProductTagRepository repository;
    private static PromotionRuleService instance;

    private PromotionRuleService()
    {
        repository = ProductTagRepository.GetInstance();
    }

    static PromotionRuleService()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionRuleService GetInstance()
    {
        if (instance == null)
        {
            instance = new PromotionRuleService();
        }
        return instance;
    }
    /// <summary>
    /// Returns whatever the repository finds for id, which may be null; the connection is disposed
    /// when the using block ends.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductTagLink FindRule(long id)
    {
        ProductTagLink result = null;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            result = repository.FindById(id, connection);
        }
        return result;
    }
    /// <summary>
    /// The initial true is never returned on its own: either the repository answer replaces it or
    /// an exception leaves the method.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id)
    {
        bool exists = true;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            exists = repository.ExistsById(id, connection);
        }
        return exists;
    }
    /// <summary>
    /// Upserts one link by checking for an existing row, then updating or inserting, all inside one
    /// transaction so the check and the write commit together. A null link, or one whose Id is at
    /// or below EntityBase.ID_NONE, is skipped silently.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(ProductTagLink link)
    {
        if (link == null || link.Id <= EntityBase.ID_NONE)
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
                if (repository.ExistsById(link.Id, connection))
                {
                    repository.UpdateRecord(link, connection);
                }
                else
                {
                    repository.InsertRecord(link, connection);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // transaction is still null when Open or BeginTransaction failed, and then there
                // is nothing to roll back.
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
    /// <summary>
    /// Upserts each link on one connection without a transaction. A failed link is logged and sets
    /// the result to false, but the loop continues, so links before and after it are still written.
    /// A null or empty list returns true at once. A null element fails inside the inner try and
    /// counts as a failure. If Open itself throws, the finally disposes the connection and the
    /// exception leaves the method.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<ProductTagLink> links)
    {
        SQLiteConnection connection;

        bool success = true;
        if (links == null || links.Count == 0)
        {
            return success;
        }
        connection = DatabaseSetup.OpenConnection(false);
        try
        {
            connection.Open();
            foreach (ProductTagLink link in links)
            {
                try
                {
                    if (repository.ExistsById(link.Id, connection))
                    {
                        repository.UpdateRecord(link, connection);
                    }
                    else
                    {
                        repository.InsertRecord(link, connection);
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    Logger.Error(ex);
                }
            }
        }
        finally
        {
            if (connection != null)
            {
                connection.Dispose();
            }
        }
        return success;
    }
    /// <summary>
    /// Passes the whole id list to repository.DisableByIds inside one transaction, so the work
    /// either commits as a whole or is rolled back.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> ids)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                repository.DisableByIds(ids, connection);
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
    /// <summary>
    /// Calls repository.ClearTable in a transaction, with the same rollback, logging and
    /// DataAccessException wrapping as Save.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable()
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                repository.ClearTable(connection);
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
    /// <summary>
    /// Forwards to SaveAll. The instance lock is reentrant, so the nested Synchronized call does
    /// not block.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool TrySaveAll(List<ProductTagLink> links)
    {
        return this.SaveAll(links);
    }
}
