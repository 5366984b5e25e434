/*
 * Provides one shared service that loads, saves and deletes purchase records through
 * PurchaseRepository, opening a fresh SQLite connection for each call and disposing it when the
 * call ends. Every public method carries MethodImplOptions.Synchronized, which locks on the
 * instance, or on the type for GetInstance, so calls on the shared object run one at a time.
 * Writes run inside a transaction that is rolled back on any exception, which is logged and
 * rethrown as DataAccessException; reads and DeleteById use no transaction.
 */
using App.Customers;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

internal sealed class ProductDataService : ServiceBase
{
    
    /// <summary>
    /// Obtained once in the constructor and used by every method with the connection that method
    /// opened.
    /// </summary>
    private PurchaseRepository repository;
    
    /// <summary>
    /// Created lazily by GetInstance and never reset.
    /// </summary>
    private static ProductDataService instance;

    /// <summary>
    /// Private, so GetInstance is the only way to create the service.
    /// </summary>
    private ProductDataService()
    {
        this.repository = PurchaseRepository.GetInstance();
    }

    static ProductDataService()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public PassPurchaseInfo GetById(long id)
    {
        PassPurchaseInfo productMode = null;
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            productMode = this.repository.FindById(id, connection);
        }
        return productMode;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Save(PassPurchaseInfo product)
    {
        // A null product or an Id at or below EntityBase.ID_NONE is skipped without error, so a
        // record whose Id is still ID_NONE is never written here.
        if (((product == null) 
                    || (product.Id <= EntityBase.ID_NONE)))
        {
            return;
        }
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // Exists and the following write run on the same connection inside the
                // transaction, so the check and the insert or update commit together.
                if (this.repository.Exists(product.Id, connection))
                {
                    this.repository.Update(product, connection);
                }
                else
                {
                    this.repository.Insert(product, connection);
                }
                transaction.Commit();
                return;
            }
            catch (System.Exception e)
            {
                // transaction stays null if Open or BeginTransaction threw, and then there is
                // nothing to roll back.
                if ((transaction != null))
                {
                    transaction.Rollback();
                }
                Logger.Error(e);
                // The original exception is kept as the inner exception, so callers catch
                // DataAccessException.
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// get productService
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static ProductDataService GetInstance()
    {
        // The Synchronized lock on this static method covers the null check, so two threads cannot
        // each create an instance.
        if (instance == null)
        {
            instance = new ProductDataService();
        }
        return instance;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void SaveAll(System.Collections.Generic.List<PassPurchaseInfo> products)
    {
        // Null or empty input returns at once without opening a connection.
        if (((products == null) 
                    || (products.Count == 0)))
        {
            return;
        }
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // All products share one transaction: an error on any of them, including a null
                // element, rolls back those already written. Unlike Save, Ids at or below ID_NONE
                // are not filtered out.
                foreach (PassPurchaseInfo product in products)
                {
                    if (this.repository.Exists(product.Id, connection))
                    {
                        this.repository.Update(product, connection);
                    }
                    else
                    {
                        this.repository.Insert(product, connection);
                    }
                }
                transaction.Commit();
                return;
            }
            catch (System.Exception e)
            {
                if ((transaction != null))
                {
                    transaction.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteAllByIds(System.Collections.Generic.List<long> ids)
    {
        // There is no guard on ids here; a null or empty list goes to DeleteAll as given, and any
        // failure rolls the delete back.
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                this.repository.DeleteAll(ids, connection);
                transaction.Commit();
                return;
            }
            catch (System.Exception e)
            {
                if ((transaction != null))
                {
                    transaction.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public System.Collections.Generic.List<PassPurchaseInfo> GetListByType(int type)
    {
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // The list is returned from inside the using block, so the connection is disposed only
            // after FindByEnable has built it; type is passed as the enable value.
            return this.repository.FindByEnable(type, connection);
        }
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public System.Collections.Generic.List<PassPurchaseInfo> GetDefaultList()
    {
        // Monitor locks are reentrant, so calling the synchronized GetListByType while holding
        // this lock does not deadlock.
        return this.GetListByType(1);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool DeleteById(long id)
    {
        // Returns false when the id does not exist and true after deleting it; errors reach the
        // caller unwrapped.
        bool result = true;
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            result = this.repository.Exists(id, connection);
            if (result)
            {
                this.repository.DeleteAll(new System.Collections.Generic.List<long> { id }, connection);
            }
        }
        return result;
    }
    
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // DropTable runs inside the transaction; a failure rolls it back and is rethrown
                // like the other writes.
                this.repository.DropTable(connection);
                transaction.Commit();
                return;
            }
            catch (System.Exception e)
            {
                if ((transaction != null))
                {
                    transaction.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }
}
