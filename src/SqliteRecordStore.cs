/*
 * Process-wide store for restaurant table records in the local SQLite database, built as a lazily
 * created singleton over TableRepository2. Every public method is marked Synchronized, so calls
 * through the single instance run one at a time. Each call opens its own connection and passes it
 * to the repository. Save, disabling by ids and clearing run in a transaction that is rolled back,
 * logged and rethrown as DataAccessException on failure, while the list upsert keeps going past
 * individual failures.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 餐桌数据的本地存储服务。
/// </summary>
internal sealed class SqliteRecordStore : ServiceBase
{
    #region  字段
    /// <summary>
    /// 餐桌数据访问。
    /// </summary>
    private TableRepository2 tableRepository;

    /// <summary>
    /// 唯一实例。
    /// </summary>
    private static SqliteRecordStore instance;
    #endregion

    private SqliteRecordStore()
    {
        this.tableRepository = TableRepository2.Instance();
    }

    /// <summary>
    /// 获取存储服务的实例。
    /// </summary>
    /// <returns>返回存储服务的实例。</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SqliteRecordStore GetInstance()
    {
        // GetInstance is synchronized on the type, so two threads cannot both see null and build
        // two instances.
        if (instance == null)
        {
            instance = new SqliteRecordStore();
        }
        return instance;
    }

    /// <summary>
    /// 按ID获取餐桌记录。
    /// </summary>
    /// <param name="id">记录ID。</param>
    /// <returns>返回餐桌记录。</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public RestaurantTable GetById(long id)
    {
        RestaurantTable table = null;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // The repository reads through this connection, which is disposed as soon as the using
            // block ends.
            table = this.tableRepository.GetById(id, connection);
        }
        return table;
    }

    /// <summary>
    /// 获取全部餐桌记录。
    /// </summary>
    /// <returns>返回餐桌记录的列表。</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<RestaurantTable> GetAll()
    {
        List<RestaurantTable> tables = new List<RestaurantTable>();
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            tables = this.tableRepository.GetAll(connection);
        }
        return tables;
    }

    /// <summary>
    /// 检查指定ID的餐桌记录是否存在。
    /// </summary>
    /// <param name="id">记录ID。</param>
    /// <returns>存在返回true。</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteById(long id)
    {
        // Reports only whether the record exists and deletes nothing; the initial true is always
        // replaced by the repository's answer.
        bool exists = true;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            exists = this.tableRepository.Exists(id, connection);
        }
        return exists;
    }

    /// <summary>
    /// 保存餐桌记录，已存在则更新，否则新增。
    /// </summary>
    /// <param name="table">餐桌记录。</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(RestaurantTable table)
    {
        // A null table, or one whose Id is not above EntityBase.ID_NONE, is skipped without error.
        if (table == null || table.Id <= EntityBase.ID_NONE)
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
                // Upsert: an existing Id is updated, and a new one is inserted.
                if (this.tableRepository.Exists(table.Id, connection))
                {
                    this.tableRepository.Update(table, connection);
                }
                else
                {
                    this.tableRepository.Insert(table, connection);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // transaction is still null when Open or BeginTransaction itself failed, so there
                // is nothing to roll back.
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                // Callers receive a DataAccessException with the original exception as its inner
                // exception, after the original has been logged.
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 逐条保存餐桌记录，单条失败时记录日志并继续。
    /// </summary>
    /// <param name="tables">餐桌记录列表。</param>
    /// <returns>全部成功返回true。</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteMany(List<RestaurantTable> tables)
    {
        bool succeed = true;
        // Null or empty input counts as success.
        if (tables == null || tables.Count == 0)
        {
            return succeed;
        }

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // Each table is upserted on the shared connection with no transaction and no Id check,
            // so earlier writes stay saved when a later one fails. Any single failure makes the
            // result false.
            foreach (RestaurantTable table in tables)
            {
                try
                {
                    if (this.tableRepository.Exists(table.Id, connection))
                    {
                        this.tableRepository.Update(table, connection);
                    }
                    else
                    {
                        this.tableRepository.Insert(table, connection);
                    }
                }
                catch (Exception ex)
                {
                    succeed = false;
                    Logger.Error(ex);
                }
            }
        }
        return succeed;
    }

    /// <summary>
    /// 停用指定ID的餐桌记录。
    /// </summary>
    /// <param name="ids">记录ID列表。</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteMany(List<long> ids)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // All ids go to one DisableAll call inside a single transaction, which is rolled
                // back on any exception.
                this.tableRepository.DisableAll(ids, connection);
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
    /// 清空餐桌记录。
    /// </summary>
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
                // ClearTable runs inside a transaction with the same rollback, log and rethrow
                // handling as Save.
                this.tableRepository.ClearTable(connection);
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
    /// 批量保存餐桌记录。
    /// </summary>
    /// <param name="tables">餐桌记录列表。</param>
    /// <returns>全部成功返回true。</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveBatch(List<RestaurantTable> tables)
    {
        // Behaves exactly like DeleteMany(List<RestaurantTable>): records are saved one by one,
        // and the result is false if any record failed.
        return this.DeleteMany(tables);
    }
}
