/*
 * Wraps the CashBack repository for product records behind one lazily created instance. Each
 * public method is synchronized on that instance and opens, uses and disposes its own SQLite
 * connection, so callers never hold one. Single-record saves, id deletes and clearing run in a
 * transaction; on failure it is rolled back and the error is rethrown as a DataAccessException.
 * Batch saves run record by record without a transaction and report failure through their result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using App.Customers;


internal sealed class RecordRepository3 : ServiceBase
{

    /// <summary>
    /// The service.
    /// </summary>
    private CashBackRepository repository = null;

    //单例对象
    private static RecordRepository3 instance = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="RecordRepository3"/> class.
    /// </summary>
    private RecordRepository3()
    {

        // The repository runs the statements on the connections this class opens and passes in.
        repository = CashBackRepository.GetInstance();

    }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RecordRepository3 GetInstance()
    {
        if (instance == null)
        {
            instance = new RecordRepository3();
        }

        return instance;
    }

    /// <summary>
    /// 根据Id匹配记录
    /// </summary>
    /// <param name="id"></param>
    /// <returns>匹配则返回记录，否则返回null</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductRecord FindById(long id)
    {
        ProductRecord record = null;

        // The using block disposes the connection even when the lookup throws.
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            record = repository.FindById(id, connection);
        }

        return record;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductRecord> FindByEnable(int enable)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            return repository.FindAllByEnable(enable, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductRecord> FindAllEnabled()
    {
        // Monitors are reentrant, so calling the synchronized FindByEnable from here does not
        // block.
        return this.FindByEnable(EntityBase.ENABLE_ENABLED);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id)
    {
        bool exists = true;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            exists = repository.Exists(id, connection);
        }
        return exists;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(ProductRecord record)
    {
        // Null records and records whose Id is at or below ID_NONE are ignored without error.
        if (record == null || record.Id <= EntityBase.ID_NONE)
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

                // Upsert: Update when the id already exists, Insert otherwise, both inside the one
                // transaction.
                if (repository.Exists(record.Id.Value, connection))
                {
                    repository.Update(record, connection);
                }

                else
                {
                    repository.Insert(record, connection);
                }
                transaction.Commit();
            }

            catch (Exception ex)
            {
                // transaction stays null if opening the connection or beginning the transaction
                // failed, so there is nothing to roll back.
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
    public bool SaveAll(List<ProductRecord> records)
    {
        bool result = true;
        if (records == null || records.Count == 0)
        {
            // A null or empty list counts as success.
            return result;
        }

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();

            foreach (var item in records)
            {
                // Each record has its own try, so a failure, including a null Id, is logged and
                // sets the result to false. The loop goes on, and the records written before and
                // after stay written.
                try
                {
                    if (repository.Exists(item.Id.Value, connection))
                    {
                        repository.Update(item, connection);
                    }

                    else
                    {
                        repository.Insert(item, connection);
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

                // The whole id list is deleted inside one transaction, so a failure rolls back
                // every delete made in this call.
                repository.DeleteByIds(ids, connection);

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
    public void ClearAll()
    {

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();

                // Calls the repository's DropTable inside a transaction; errors are rolled back
                // and rethrown as in Save.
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
    public bool SaveBatch(List<ProductRecord> records)
    {

        // Behaves exactly like SaveAll, including partial success.
        return this.SaveAll(records);
    }
} 
