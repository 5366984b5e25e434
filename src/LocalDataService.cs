/*
 * Gives access to local records through one shared instance, managing the connection for each
 * call. Each public method opens its own connection, hands it to SqliteDataAccess, and lets the
 * using block dispose it when done. The methods are synchronized on the instance, so calls through
 * GetInstance run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

/// <summary>
/// 本地数据服务
/// </summary>
internal sealed class LocalDataService : ServiceBase
{
    private SqliteDataAccess _dataAccess;
    private static LocalDataService _instance;

    private LocalDataService()
    {
        // The data access singleton is fetched once and kept for the life of this service.
        _dataAccess = SqliteDataAccess.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static LocalDataService GetInstance()
    {
        if (_instance == null)
        {
            _instance = new LocalDataService();
        }
        return _instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public DataRecord GetByName(string name)
    {
        DataRecord record = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            // Open is called on the returned connection before it is passed on; the using block
            // disposes it even if the lookup throws.
            conn.Open();
            record = _dataAccess.GetByCode(name, conn);
        }
        return record;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<string> GetAllNames()
    {
        List<string> names = new List<string>();
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            names = _dataAccess.GetTableNames(conn);
        }
        return names;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(DataRecord record)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            _dataAccess.InsertCoupon(record, conn);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ResetAll()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            // Table creation runs in a transaction. Any failure is rolled back, logged, and
            // rethrown as a DataAccessException with the original exception inside.
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                _dataAccess.CreateTable(conn);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // The transaction is null when Open or BeginTransaction failed, and then there is
                // nothing to roll back.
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
    public void DeleteByKey(string key)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            _dataAccess.DeleteByCode(key, conn);
        }
    }
}
