/*
 * Serves restaurant areas and their tables from SQLite through a lazily created singleton. Each
 * public call opens its own connection from DatabaseSetup, runs repository calls on it and
 * disposes it, so no connection or transaction outlives a call. Reads attach tables to areas, and
 * writes either run in a transaction that is rolled back, logged and rethrown as
 * DataAccessException, or, for lists, log each failure and report a bool. Every instance method is
 * Synchronized, so calls on the shared instance run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using App.Customers;

/// <summary>
/// Mutable holder for one int, which is 0 until SetValue is called.
/// </summary>
internal sealed class IntHolder
{
    private int _value;

    public IntHolder()
    {
    }

    public int GetValue()
    {
        return _value;
    }

    public void SetValue(int value)
    {
        _value = value;
    }
}

internal abstract class LocalizedTextBase
{
    public abstract string GetDisplayName();
    public abstract string GetDescription();
}

internal sealed class RestaurantService : ServiceBase
{
    //Field
    private TableRepository _areaRepository;
    /// <summary>
    /// _areaRepository handles the area rows; _tableRepository only supplies table rows, which are
    /// grouped by RestaurantAreaId.
    /// </summary>
    private TableRepository2 _tableRepository;

    //Singleton
    private static RestaurantService _instance = null;

    //Special Constructor
    private RestaurantService()
    {
        _areaRepository = TableRepository.GetInstance();
        _tableRepository = TableRepository2.Instance();
    }

    //Function
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RestaurantService GetInstance()
    {
        // Synchronized on a static method locks the type, so two threads cannot both build an
        // instance.
        if (_instance == null)
        {
            _instance = new RestaurantService();
        }
        return _instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public RestaurantArea GetById(long id)
    {
        RestaurantArea result = null;
        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            // OpenConnection(false) is followed by an explicit Open before any repository call
            // uses the connection.
            dbConnection.Open();
            // The area is returned as the repository builds it; unlike GetByName, no tables are
            // loaded here.
            result = _areaRepository.GetById(id, dbConnection);
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public RestaurantArea GetByName(string name)
    {
        RestaurantArea result = null;
        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            dbConnection.Open();
            result = _areaRepository.GetByName(name, dbConnection);

            // Tables are loaded only for a found area, on the same connection; an unknown name
            // returns null.
            if (result != null)
            {
                List<RestaurantTable> restaurantTables = _tableRepository.GetByAreaId(result.Id, dbConnection);
                result.RestaurantTables = new ObservableCollection<RestaurantTable>(restaurantTables);
            }
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<RestaurantArea> GetAll()
    {
        List<RestaurantArea> results = new List<RestaurantArea>();
        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            dbConnection.Open();
            results = _areaRepository.GetAll(dbConnection);
            // Two queries in total, however many areas exist. For example, areas 1 and 2 with
            // table area ids 1,1,2 give area 1 two tables and area 2 one table; an area with no
            // tables gets an empty collection.
            List<RestaurantTable> tables = _tableRepository.GetAll(dbConnection);
            results.ForEach(area =>
            {
                area.RestaurantTables = new ObservableCollection<RestaurantTable>(
                            tables.Where(table => table.RestaurantAreaId == area.Id).ToList());
            });
        }

        return results;
    }

    /// <summary>
    /// Deletes the area when the id exists and reports whether it existed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteById(long id)
    {
        // The initial true is always overwritten by the existence check.
        bool result = true;
        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            dbConnection.Open();
            result = _areaRepository.ExistsById(id, dbConnection);
            if (result)
            {
                _areaRepository.DeleteById(id, dbConnection);
            }
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteByName(string name)
    {
        bool result = true;
        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            dbConnection.Open();
            result = _areaRepository.ExistsByName(name, dbConnection);
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(RestaurantArea area)
    {
        // Null areas and areas whose Id is not above ID_NONE are skipped silently, so an area must
        // already carry an id before it is saved.
        if (area == null || area.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                dbConnection.Open();
                transaction = dbConnection.BeginTransaction();

                // The existence check and the insert or update share one transaction and commit or
                // roll back together.
                if (_areaRepository.ExistsById(area.Id, dbConnection))
                {
                    _areaRepository.Update(area, dbConnection);
                }
                else
                {
                    _areaRepository.Insert(area, dbConnection);
                }

                transaction.Commit();
            }
            catch (Exception exception)
            {
                // The transaction is still null if Open or BeginTransaction threw, and then there
                // is nothing to roll back.
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Logger.Error(exception);
                // The original exception becomes the inner exception, so its stack survives the
                // wrap.
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Save(List<RestaurantArea> areas)
    {
        bool result = true;
        // A null or empty list counts as success and opens no connection.
        if (areas == null || areas.Count == 0)
        {
            return result;
        }

        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            try
            {
                // A failure to open is not caught here and propagates to the caller.
                dbConnection.Open();
                
                foreach (RestaurantArea area in areas)
                {
                    // Without a transaction, each area stands alone. If the second of three
                    // throws, the first and third remain written, the error is logged and the
                    // method returns false.
                    try
                    {
                        if (_areaRepository.ExistsById(area.Id, dbConnection))
                        {
                            _areaRepository.Update(area, dbConnection);
                        }
                        else
                        {
                            _areaRepository.Insert(area, dbConnection);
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
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> Ids)
    {
        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                dbConnection.Open();
                transaction = dbConnection.BeginTransaction();
                // All ids are deleted under one transaction, so any failure leaves every row in
                // place.
                _areaRepository.DeleteByIds(Ids, dbConnection);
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
        using (SQLiteConnection dbConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                dbConnection.Open();
                transaction = dbConnection.BeginTransaction();

                // Deletes every area row and keeps the table itself.
                _areaRepository.DropTable(dbConnection);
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
    public bool SaveAll(List<RestaurantArea> areas)
    {
        // The nested Save is also Synchronized. The lock is already held and monitors are
        // reentrant, so this call does not block itself.
        return Save(areas);
    }
}
