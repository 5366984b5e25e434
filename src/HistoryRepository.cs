/*
 * Wraps DiscountPlanDao and CustomerRepository behind a lazily created singleton that reads and
 * writes CustomerCategory2 records in SQLite. Each public method gets its own connection from
 * DatabaseSetup.OpenConnection, opens it, hands it to the DAO and disposes it at the end, so calls
 * share no connection. Writes that must be all-or-nothing run in a transaction; on failure it is
 * rolled back, the error is logged and a DataAccessException is thrown. SaveAll instead writes row
 * by row without a transaction. Every public method is synchronized, so calls through the instance
 * run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;
using Dortetia.Pos.App.Dao;

sealed class HistoryRepository : ServiceBase
{
    /// <summary>
    /// Fetches both collaborators' shared instances once, and every later method uses these fields.
    /// </summary>
    private HistoryRepository()
    {
        discountPlanDao = DiscountPlanDao.GetInstance();
        customerRepository = CustomerRepository.GetInstance();
    }

    /// <summary>
    /// On a static method, Synchronized locks on the type, so two threads cannot both see a null
    /// instance and build two repositories.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static HistoryRepository GetInstance()
    {
        // The first caller builds the instance, and later callers get the same object.
        bool flag = HistoryRepository.instance == null;
        if (flag)
        {
            HistoryRepository.instance = new HistoryRepository();
        }
        return HistoryRepository.instance;
    }

    /// <summary>
    /// Instance methods hold the lock on this object for their whole run, so reads and writes
    /// through the singleton cannot overlap.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerCategory2 GetById(long e)
    {
        CustomerCategory2 category = null;
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            sqliteConnection.Open();
            category = discountPlanDao.GetById(e, sqliteConnection);
        }
        return category;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerCategory2 GetByUid(string e)
    {
        CustomerCategory2 category = null;
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            sqliteConnection.Open();
            category = discountPlanDao.GetByUid(e, sqliteConnection);
        }
        return category;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CustomerCategory2> GetAll()
    {
        // Delegates to GetList with fixed arguments. Calling another synchronized method here
        // works because the monitor lock is reentrant for the thread that holds it.
        return GetList(1, string.Empty);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CustomerCategory2> GetList(int e, string n)
    {
        List<CustomerCategory2> list = new List<CustomerCategory2>();
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            sqliteConnection.Open();
            list = discountPlanDao.GetList(e, n, sqliteConnection);
        }
        return list;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteById(long e)
    {
        bool result = true;
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            sqliteConnection.Open();
            // The result reports whether the row existed before the delete, not what the delete
            // did. For a missing id this returns false, and the delete still runs.
            result = discountPlanDao.Exists(e, sqliteConnection);
            discountPlanDao.DeleteById(e, sqliteConnection);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteByUid(string e)
    {
        bool result = true;
        using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
        {
            sqliteConnection.Open();
            // Unlike DeleteById, the result here comes straight from the DAO's delete call.
            result = discountPlanDao.DeleteByUid(e, sqliteConnection);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(CustomerCategory2 e)
    {
        try
        {
            // A null entity, or one whose Id is not above ID_NONE, is skipped silently: nothing is
            // written and no exception is raised.
            bool flag = e == null || e.Id <= EntityBase.ID_NONE;
            if (!flag)
            {
                using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
                {
                    SQLiteTransaction sqliteTransaction = null;
                    try
                    {
                        sqliteConnection.Open();
                        sqliteTransaction = sqliteConnection.BeginTransaction();
                        // Exists followed by Update or Insert inside one transaction makes this an
                        // upsert by Id, so the caller must already have assigned the Id.
                        bool flag2 = discountPlanDao.Exists(e.Id, sqliteConnection);
                        if (flag2)
                        {
                            discountPlanDao.Update(e, sqliteConnection);
                        }
                        else
                        {
                            discountPlanDao.Insert(e, sqliteConnection);
                        }
                        sqliteTransaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The transaction is still null when Open or BeginTransaction failed, so a
                        // rollback is only tried once a transaction exists. The original exception
                        // is kept as the inner exception.
                        bool flag3 = sqliteTransaction != null;
                        if (flag3)
                        {
                            sqliteTransaction.Rollback();
                        }
                        Logger.Error(ex);
                        throw new DataAccessException(ex.Message, ex);
                    }
                }
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<CustomerCategory2> e)
    {
        bool result = true;
        // Null or empty input returns true without opening a connection.
        bool flag = e == null || e.Count == 0;
        bool result2;
        if (flag)
        {
            result2 = result;
        }
        else
        {
            using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
            {
                sqliteConnection.Open();
                // Rows are written one by one on a shared connection with no transaction, so
                // earlier rows stay saved when a later one fails.
                foreach (CustomerCategory2 category in e)
                {
                    try
                    {
                        bool flag2 = discountPlanDao.Exists(category.Id, sqliteConnection);
                        if (flag2)
                        {
                            discountPlanDao.Update(category, sqliteConnection);
                        }
                        else
                        {
                            discountPlanDao.Insert(category, sqliteConnection);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing row, including a null element, only clears the result and is
                        // logged, and the loop goes on. False therefore means at least one row was
                        // not saved. For example, with three rows where the second fails, rows one
                        // and three are saved and the method returns false.
                        result = false;
                        Logger.Error(ex);
                    }
                }
                result2 = result;
            }
        }
        return result2;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> e)
    {
        try
        {
            using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
            {
                SQLiteTransaction sqliteTransaction = null;
                try
                {
                    sqliteConnection.Open();
                    sqliteTransaction = sqliteConnection.BeginTransaction();
                    // All listed ids are deleted inside one transaction, so an exception part way
                    // through rolls back the deletes already made.
                    discountPlanDao.DeleteByIds(e, sqliteConnection);
                    sqliteTransaction.Commit();
                }
                catch (Exception ex)
                {
                    bool flag = sqliteTransaction != null;
                    if (flag)
                    {
                        sqliteTransaction.Rollback();
                    }
                    Logger.Error(ex);
                    throw new DataAccessException(ex.Message, ex);
                }
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        try
        {
            using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
            {
                SQLiteTransaction sqliteTransaction = null;
                try
                {
                    sqliteConnection.Open();
                    sqliteTransaction = sqliteConnection.BeginTransaction();
                    // Removes the discount plan rows through the DAO and leaves customers
                    // untouched, unlike UpdateEnableState and DeleteWithAuths.
                    discountPlanDao.DeleteAll(sqliteConnection);
                    sqliteTransaction.Commit();
                }
                catch (Exception ex)
                {
                    bool flag = sqliteTransaction != null;
                    if (flag)
                    {
                        sqliteTransaction.Rollback();
                    }
                    Logger.Error(ex);
                    throw new DataAccessException(ex.Message, ex);
                }
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool TrySaveAll(List<CustomerCategory2> e)
    {
        // Behaves the same as SaveAll, including its per-row error handling. The nested
        // synchronized call re-enters the lock this method already holds.
        return SaveAll(e);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Upsert(CustomerCategory2 e)
    {
        try
        {
            using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
            {
                SQLiteTransaction sqliteTransaction = null;
                // Open and BeginTransaction run outside the inner try, so an exception from them
                // reaches the caller without rollback, logging or wrapping.
                sqliteConnection.Open();
                sqliteTransaction = sqliteConnection.BeginTransaction();
                try
                {
                    // An Id above ID_NONE marks an existing row. That row is reloaded, and only
                    // UpdatedDate, Discount and IsPoint are copied from e, so other changed fields
                    // of e are not saved.
                    bool flag = e.Id > EntityBase.ID_NONE;
                    if (flag)
                    {
                        CustomerCategory2 category = discountPlanDao.GetById(e.Id, sqliteConnection);
                        category.UpdatedDate = DateHelper.FormatToday();
                        category.Discount = e.Discount;
                        category.IsPoint = e.IsPoint;
                        discountPlanDao.Update(category, sqliteConnection);
                    }
                    else
                    {
                        // A new row gets a fresh Uid and an Id generated on the same connection
                        // inside the transaction. It is marked enabled and stamped with today's
                        // date as both created and updated date. Because e is changed in place,
                        // the caller sees the new Id afterwards.
                        e.Uid = IdDao.GetInstance().GetNewGuid();
                        e.Id = IdDao.GetInstance().GenerateId(StringTable.GetString(-922842371), sqliteConnection);
                        e.Enable = EntityBase.ENABLE_ENABLED;
                        e.CreatedDate = DateHelper.FormatToday();
                        e.UpdatedDate = DateHelper.FormatToday();
                        discountPlanDao.Insert(e, sqliteConnection);
                    }
                    sqliteTransaction.Commit();
                }
                catch (Exception ex)
                {
                    bool flag2 = sqliteTransaction != null;
                    if (flag2)
                    {
                        sqliteTransaction.Rollback();
                    }
                    Logger.Error(ex);
                    throw new DataAccessException(ex.Message, ex);
                }
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnableState(long e, int n)
    {
        try
        {
            using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
            {
                SQLiteTransaction sqliteTransaction = null;
                sqliteConnection.Open();
                sqliteTransaction = sqliteConnection.BeginTransaction();
                try
                {
                    discountPlanDao.UpdateEnable(e, n, sqliteConnection);
                    // Any state other than 1 also deletes the customers of this category in the
                    // same transaction, so the state change and the deletions commit or roll back
                    // together. For example, n = 0 stores 0 for category 42 and removes its
                    // customers, while n = 1 leaves them in place.
                    bool flag = n != 1;
                    if (flag)
                    {
                        customerRepository.DeleteByCategoryId(e, sqliteConnection);
                    }
                    sqliteTransaction.Commit();
                }
                catch (Exception ex)
                {
                    bool flag2 = sqliteTransaction != null;
                    if (flag2)
                    {
                        sqliteTransaction.Rollback();
                    }
                    Logger.Error(ex);
                    throw new DataAccessException(ex.Message, ex);
                }
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteWithAuths(long e)
    {
        try
        {
            using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
            {
                SQLiteTransaction sqliteTransaction = null;
                sqliteConnection.Open();
                sqliteTransaction = sqliteConnection.BeginTransaction();
                try
                {
                    // The plan row and the customers under that category id are deleted in one
                    // transaction. If the customer delete fails, the plan delete is rolled back
                    // too.
                    discountPlanDao.DeleteById(e, sqliteConnection);
                    customerRepository.DeleteByCategoryId(e, sqliteConnection);
                    sqliteTransaction.Commit();
                }
                catch (Exception ex)
                {
                    bool flag = sqliteTransaction != null;
                    if (flag)
                    {
                        sqliteTransaction.Rollback();
                    }
                    Logger.Error(ex);
                    throw new DataAccessException(ex.Message, ex);
                }
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Set once in the constructor. All category reads and writes go through it.
    /// </summary>
    private DiscountPlanDao discountPlanDao;

    /// <summary>
    /// Used only to remove customers by category id. It receives the caller's connection, so the
    /// work runs on the connection that holds the open transaction.
    /// </summary>
    private CustomerRepository customerRepository;

    /// <summary>
    /// Holds the singleton, which is read and written only under the type lock in GetInstance.
    /// </summary>
    private static HistoryRepository instance;
}
