/*
 * Wraps PrintConfigRepository in thread-safe calls that each open their own SQLite connection from
 * DatabaseSetup, run one repository operation and dispose the connection. Lookups pass results
 * straight through. Single saves, ID-list removal and ClearAll run inside a transaction that is
 * rolled back on error and rethrown as DataAccessException. The list save runs item by item
 * without a transaction and reports failure through its return value. The public methods are
 * Synchronized on the one shared instance, so calls on it run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 门店信息业务类
/// </summary>
internal sealed class StoreInfoService : ServiceBase
{
    private PrintConfigRepository _sqliteRecord;

    private static StoreInfoService _instance;

    private StoreInfoService()
    {
        this._sqliteRecord = PrintConfigRepository.GetInstance();
    }

    static StoreInfoService()
    {
    }

    /// <summary>
    /// 得到单体实例
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StoreInfoService GetInstance()
    {
        // Locked on the type, so only one instance is ever created.
        if (_instance == null)
        {
            _instance = new StoreInfoService();
        }
        return _instance;
    }

    #region -------------------------------------------------数据库线程安全操作类

    /// <summary>
    /// 根据系统主键查询打印设置。
    /// 线程安全。
    /// </summary>
    /// <param name="id">系统主键</param>
    /// <returns>返回打印设置对象。否则返回空</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PrintSetting FindById(long id)
    {
        PrintSetting model = null;

        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            model = this._sqliteRecord.FindById(id, connection);
        }

        return model;
    }

    /// <summary>
    /// 根据名称查询打印设置。
    /// 线程安全。
    /// </summary>
    /// <param name="name">名称</param>
    /// <returns>返回打印设置对象。否则返回空</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PrintSetting FindByName(string name)
    {
        PrintSetting model = null;

        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            model = this._sqliteRecord.FindByName(name, connection);
        }

        return model;
    }

    /// <summary>
    /// 检测系统主键值的打印设置是否存在。
    /// 线程安全
    /// </summary>
    /// <param name="id">系统主键</param>
    /// <returns>布尔值</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id)
    {
        // The initial true is never returned: the repository result replaces it, or an exception
        // leaves the method.
        var result = true;

        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            result = this._sqliteRecord.ExistsById(id, connection);
        }

        return result;
    }

    /// <summary>
    /// 检测名称的打印设置是否存在。
    /// 线程安全
    /// </summary>
    /// <param name="name">名称</param>
    /// <returns>布尔值</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByName(string name)
    {
        var result = true;

        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            result = this._sqliteRecord.ExistsByName(name, connection);
        }

        return result;
    }

    /// <summary>
    /// 保存打印设置，已存在则更新，否则添加。
    /// 线程安全。
    /// 如果有错误,则回滚撤销。
    /// </summary>
    /// <param name="item">打印设置对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(PrintSetting item)
    {
        // Null items and items without a real id (at or below ID_NONE) are ignored silently,
        // neither saved nor reported.
        if (item == null || item.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;

            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();

                // Existence is checked by Id on the same connection, so the choice between update
                // and insert is made inside the transaction.
                if (this._sqliteRecord.ExistsById(item.Id, connection))
                {
                    this._sqliteRecord.Update(item, connection);
                }
                else
                {
                    this._sqliteRecord.Insert(item, connection);
                }

                transaction.Commit();
            }
            catch (Exception ex)
            {
                // transaction stays null when Open or BeginTransaction throws, so only a started
                // transaction is rolled back.
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Logger.Error(ex);

                // After the rollback the error is logged and rethrown wrapped, so callers see a
                // DataAccessException carrying the original as its inner exception.
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 批量保存打印设置列表。
    /// 线程安全。
    /// 单条失败不会中断其余保存。
    /// </summary>
    /// <param name="list">打印设置对象列表</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Save(List<PrintSetting> list)
    {
        // Unlike the single-item Save, this overload checks no id and uses no transaction, so each
        // item's write stands on its own.
        var flag = true;

        if (list == null || list.Count == 0)
        {
            // A null or empty list counts as success.
            return flag;
        }

        var connection = DatabaseSetup.OpenConnection(false);
        try
        {
            connection.Open();
            foreach (var model in list)
            {
                try
                {
                    // A failing item is logged and sets the result to false, but the loop goes on.
                    // With three items where the second throws, the first and third are still
                    // written and false is returned.
                    if (this._sqliteRecord.ExistsById(model.Id, connection))
                    {
                        this._sqliteRecord.Update(model, connection);
                    }
                    else
                    {
                        this._sqliteRecord.Insert(model, connection);
                    }
                }
                catch (Exception ex)
                {
                    flag = false;
                    Logger.Error(ex);
                }
            }
        }
        finally
        {
            // The connection is created outside a using block, so this finally disposes it even
            // when Open throws.
            if (connection != null)
            {
                connection.Dispose();
            }
        }

        return flag;
    }

    /// <summary>
    /// 批量停用打印设置。
    /// 线程安全。
    /// 如果有错误,则回滚撤销。
    /// </summary>
    /// <param name="list">ID号码集合</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> list)
    {
        SQLiteTransaction transaction = null;

        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();

                // The whole id list goes to the repository in one call inside one transaction.
                this._sqliteRecord.DisableAll(list, connection);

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
    /// 清空所有打印设置。
    /// 线程安全。
    /// 如果有错误,则回滚撤销。
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;

            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();

                // This is a single call inside the transaction; any exception rolls the
                // transaction back and surfaces as DataAccessException.
                this._sqliteRecord.DropTable(connection);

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
    /// 批量更新或添加打印设置。
    /// 线程安全。
    /// </summary>
    /// <param name="list">打印设置对象列表</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveBatch(List<PrintSetting> list)
    {
        // Same behaviour as Save(list), including its per-item error handling and true for an
        // empty list.
        return this.Save(list);
    }

    #endregion-------------------------------------------------END

}
