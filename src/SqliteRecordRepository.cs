/*
 * A lazily created singleton that reads and writes ProductSettings rows through
 * PrinterBindingRepository. Every method is marked Synchronized, which locks the type for
 * GetInstance and the single instance for the rest, so calls run one at a time. Nested calls, such
 * as Query into QueryMode, re-enter the same lock. Each data method opens its own connection with
 * DatabaseSetup.OpenConnection(false), hands it to the repository and disposes it on exit.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;


internal sealed class SqliteRecordRepository : ServiceBase
{
    /// <summary>
    /// Obtained once in the constructor and shared by every call.
    /// </summary>
    private PrinterBindingRepository repository;

    private static SqliteRecordRepository instance;
    
    private SqliteRecordRepository()
    {
        this.repository = PrinterBindingRepository.GetInstance();
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static SqliteRecordRepository GetInstance()
    {
        // The check and the assignment run under the type lock taken by Synchronized, so two
        // threads cannot both create an instance.
        if ((SqliteRecordRepository.instance == null))
        {
            SqliteRecordRepository.instance = new SqliteRecordRepository();
        }
        return SqliteRecordRepository.instance;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public ProductSettings GetById(long Id)
    {
        ProductSettings obj = null;
        using (SQLiteConnection dbConnect = DatabaseSetup.OpenConnection(false))
        {
            dbConnect.Open();
            obj = this.repository.FindById(Id, dbConnect);
        }
        return obj;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public ProductSettings GetByKey(long Id)
    {
        ProductSettings obj = null;
        using (SQLiteConnection dbConnect = DatabaseSetup.OpenConnection(false))
        {
            dbConnect.Open();
            obj = this.repository.FindByProductId(Id, dbConnect);
        }
        return obj;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public System.Collections.Generic.List<ProductSettings> QueryMode(string modifiedDate, System.Collections.Generic.List<string> transTypes, int queryState)
    {
        System.Collections.Generic.List<ProductSettings> list = new System.Collections.Generic.List<ProductSettings>();
        using (SQLiteConnection dbConnect = DatabaseSetup.OpenConnection(false))
        {
            dbConnect.Open();
            // The modifiedDate, transTypes and queryState arguments are not passed on; the result
            // is every row that GetAll returns.
            list = this.repository.GetAll(dbConnect);
        }
        return list;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public System.Collections.Generic.List<ProductSettings> Query(string modifiedDate, System.Collections.Generic.List<string> transTypes)
    {
        // Passes queryState 1, which QueryMode does not use.
        return this.QueryMode(modifiedDate, transTypes, 1);
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool Exists(long ticketId)
    {
        bool result = true;
        using (SQLiteConnection dbConnect = DatabaseSetup.OpenConnection(false))
        {
            dbConnect.Open();
            // Exceptions from opening or querying are not caught here and reach the caller.
            result = this.repository.ExistsById(ticketId, dbConnect);
        }
        return result;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool Remove(long ticketId)
    {
        bool result = true;
        using (SQLiteConnection dbConnect = DatabaseSetup.OpenConnection(false))
        {
            dbConnect.Open();
            // Returns the result of ExistsByProductId for the given id; this method deletes
            // nothing.
            result = this.repository.ExistsByProductId(ticketId, dbConnect);
        }
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Save(ProductSettings ticket)
    {
        // A null ticket, or one whose Id is not above ID_NONE, is ignored without error.
        if (ticket == null || ticket.Id <= global::App.Customers.EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection dbConnect = DatabaseSetup.OpenConnection(false))
        {
            dbConnect.Open();
            try
            {
                // Updates when the Id already exists and inserts otherwise; the check and the
                // write are not wrapped in a transaction.
                if (repository.ExistsById(ticket.Id, dbConnect))
                {
                    repository.Update(ticket, dbConnect);
                }
                else
                {
                    repository.Insert(ticket, dbConnect);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller cannot tell a failed save from a
                // successful one.
                Logger.Error(ex);
                return;
            }
        }                        
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool RemoveRange(System.Collections.Generic.List<ProductSettings> tickets)
    {
        bool retValue = true;
        // Null or empty input returns true without opening a connection.
        if (tickets == null || tickets.Count == 0)
        {
            return retValue;
        }
        using (SQLiteConnection dbConnect = DatabaseSetup.OpenConnection(false)) 
        {
            dbConnect.Open();
            foreach (ProductSettings item in tickets)
            {
                // Each item is saved on its own, so one failure does not stop the rest and items
                // already written stay written; any failure makes the result false.
                try
                {
                    if (repository.ExistsById(item.Id, dbConnect))
                    {
                        repository.Update(item, dbConnect);
                    }
                    else
                    {
                        repository.Insert(item, dbConnect);
                    }
                }
                catch (Exception ex)
                {
                    retValue = false;
                    Logger.Error(ex);
                }
            }                
        }
        return retValue;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveRange(System.Collections.Generic.List<long> ids)
    {
        using (SQLiteConnection dbConnect = DatabaseSetup.OpenConnection(false)) 
        {
            SQLiteTransaction dbTransaction = null;
            try
            {
                dbConnect.Open();
                // On any error the transaction is rolled back, the error is logged, and it is
                // rethrown as DataAccessException, unlike the save methods, which swallow errors.
                dbTransaction = dbConnect.BeginTransaction();
                repository.DisableAll(ids, dbConnect);
                dbTransaction.Commit();
            }
            catch (System.Exception ex)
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
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Clear()
    {
        using (SQLiteConnection dbConnect = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction dbTransaction = null;
            try
            {
                dbConnect.Open();
                dbTransaction = dbConnect.BeginTransaction();
                // Uses the same transaction, rollback and rethrow pattern as the id overload of
                // RemoveRange, here around DropTable.
                repository.DropTable(dbConnect);
                dbTransaction.Commit();
            }
            catch (System.Exception ex)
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
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SaveBatch(System.Collections.Generic.List<ProductSettings> tickets)
    {
        // Forwards to the ProductSettings overload of RemoveRange, which updates or inserts each
        // item.
        return RemoveRange(tickets);
    }
}
