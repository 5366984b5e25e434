/*
 * Serves Supplier records from SQLite through one process-wide instance that hands every query to
 * a shared LookupDataAccess object. Each public method opens its own connection with
 * DatabaseSetup.OpenConnection(false) and calls Open on it. It then runs one or more data-access
 * calls, and the using block disposes the connection. Every method is marked Synchronized, so only
 * one call runs at a time on the single instance. Save, the id-list DeleteAll and Truncate run
 * inside a transaction that is rolled back, logged and rethrown as DataAccessException on failure.
 * The supplier-list DeleteAll and SaveAll keep going past failures and report them through a false
 * result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using App.Customers;

internal sealed class EntityRepository : ServiceBase
{
    /// <summary>
    /// Created lazily by GetInstance and null until the first call.
    /// </summary>
    private static EntityRepository instance = null;

    /// <summary>
    /// Fetched once in the private constructor. Every query goes through it, with a connection
    /// passed in on each call.
    /// </summary>
    LookupDataAccess dao;

    private EntityRepository()
    {
        this.dao = LookupDataAccess.GetInstance();
    }

    static EntityRepository()
    {
    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads racing on the first call
    /// cannot both see null and build two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static EntityRepository GetInstance()
    {
        if (instance == null)
        {
            instance = new EntityRepository();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public Supplier FindById(long id)
    {
        Supplier supplier = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            supplier = this.dao.FindById(id, conn);
        }
        return supplier;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public Supplier FindByKey(String code)
    {
        Supplier supplier = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // Looks up by number through FindByNumber, and the code argument is passed through
            // unchanged.
            supplier = this.dao.FindByNumber(code, conn);
        }
        return supplier;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Supplier> GetAll()
    {
        // This empty list is overwritten, so the caller gets exactly the list GetEnabledContacts
        // returns.
        List<Supplier> suppliers = new List<Supplier>();
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            suppliers = this.dao.GetEnabledContacts(conn);
        }
        return suppliers;
    }

    /// <summary>
    /// Deletes the supplier when it exists and reports whether it existed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteById(long id)
    {
        bool result = true;

        // The existence check and the delete share one connection but no transaction. An absent id
        // returns false without any delete being issued.
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            result = this.dao.ExistsById(id, conn);
            if (result)
            {
                this.dao.DeleteById(id, conn);
            }
        }
        return result;
    }

    /// <summary>
    /// This only returns whether a supplier with this code exists, without removing it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteByKey(String code)
    {
        // The initial true is always overwritten once the connection opens. If opening throws, the
        // exception propagates instead.
        bool result = true;

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            result = this.dao.ExistsByNumber(code, conn);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(Supplier supplier)
    {
        // A null supplier, or one whose Id is at or below EntityBase.ID_NONE, is ignored silently,
        // so this method never writes a record that has no id yet.
        if (supplier == null || supplier.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                // The existence check and the chosen update or insert run in one transaction, so
                // they commit or roll back together.
                tran = conn.BeginTransaction();
                if (this.dao.ExistsById(supplier.Id, conn))
                {
                    this.dao.UpdateContact(supplier, conn);
                }
                else
                {
                    this.dao.InsertContact(supplier, conn);
                }
                tran.Commit();
            }
            catch (Exception ex)
            {
                // tran is still null when Open or BeginTransaction threw, and then there is
                // nothing to roll back.
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(ex);
                // The caller receives a DataAccessException with the original message and the
                // original exception as its inner exception, after it has been logged.
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteAll(List<Supplier> suppliers)
    {
        bool result = true;
        // A null or empty list counts as success and opens no connection.
        if (suppliers == null || suppliers.Count == 0)
        {
            return result;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            try
            {
                conn.Open();
                foreach (Supplier supplier in suppliers)
                {
                    // Each supplier is upserted on its own, with no transaction. A failure is
                    // logged, flips the result to false, and the loop moves on. Example: with
                    // three suppliers where the second throws, rows one and three are written and
                    // the method returns false.
                    try
                    {
                        if (this.dao.ExistsById(supplier.Id, conn))
                        {
                            this.dao.UpdateContact(supplier, conn);
                        }
                        else
                        {
                            this.dao.InsertContact(supplier, conn);
                        }
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        Logger.Error(ex);
                    }
                }
            }
            finally
            {
                if (conn != null)
                {
                    conn.Dispose();
                }
            }
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> ids)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                // All ids are deleted in one transaction, so a failure part-way leaves none of
                // them deleted.
                this.dao.DeleteByIds(ids, conn);

                tran.Commit();
            }
            catch (Exception ex)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Truncate()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                // Removes every supplier row through the data-access DeleteAll. The transaction
                // makes this all or nothing.
                this.dao.DeleteAll(conn);

                tran.Commit();
            }
            catch (Exception ex)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<Supplier> suppliers)
    {
        // Delegates to the supplier-list DeleteAll, which upserts each supplier and returns false
        // if any one of them failed.
        return this.DeleteAll(suppliers);
    }
}
