/*
 * Wraps PromotionProductSelectionRuleRepository for promotion targets: each public method opens
 * its own SQLite connection through DatabaseSetup, passes it to the repository and disposes it
 * when done. Every public method is Synchronized, so calls on the singleton run one at a time.
 * Single saves, bulk deletion and the table drop run in a transaction and, on failure, roll back,
 * log and throw DataAccessException, while the list save tries each item separately and reports
 * failure only through its return value.
 */
using App.Customers;
using log4net;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

/// <summary>
/// 促销对象数据存取类
/// </summary>
internal sealed class ItemRepository2 : ServiceBase
{
    /// <summary>
    /// 促销对象数据操作器
    /// </summary>
    private PromotionProductSelectionRuleRepository repository;
    /// <summary>
    /// 静态数据操作对象
    /// </summary>
    private static ItemRepository2 _instance;
    /// <summary>
    /// 私有构造函数
    /// </summary>
    private ItemRepository2()
    {
        repository = PromotionProductSelectionRuleRepository.GetInstance();
    }
    /// <summary>
    /// 获取实体对象
    /// </summary>
    /// <returns>实例对象</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ItemRepository2 GetInstance()
    {
        // Synchronized on the static method, so concurrent first calls still build only one
        // instance.
        if (_instance == null)
        {
            _instance = new ItemRepository2();
        }

        return _instance;
    }
    /// <summary>
    /// 根据ID获取促销对象
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns>促销对象</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionTarget GetById(long id)
    {
        PromotionTarget item = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            item = this.repository.GetById(id, conn);
        }
        return item;
    }

    /// <summary>
    /// 获取促销对象列表
    /// </summary>
    /// <param name="enable">状态</param>
    /// <returns>促销对象列表</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionTarget> GetByEnable(int enable)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // Returning from inside the using block still disposes the connection after the list
            // has been read.
            return this.repository.GetByEnable(enable, conn);
        }
    }
    /// <summary>
    /// 获取所有有效促销对象
    /// </summary>
    /// <returns>促销对象列表</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionTarget> GetAllEnabled()
    {
        // The nested call re-enters the same instance lock, which is allowed because Monitor locks
        // are reentrant on the same thread.
        return this.GetByEnable(EntityBase.ENABLE_ENABLED);
    }
    /// <summary>
    /// 判断指定促销对象是否存在
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns>是否存在</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool HasItem(long id)
    {
        // The initial value is always replaced by ExistsById; if opening the connection throws,
        // the exception propagates instead.
        bool result = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            result = this.repository.ExistsById(id, conn);
        }
        return result;
    }
    
    /// <summary>
    /// 保存促销对象
    /// </summary>
    /// <param name="item">促销对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(PromotionTarget item)
    {
        // Null items and items whose Id is at or below ID_NONE are skipped without error, so only
        // entities with an assigned id are written.
        if (item == null || item.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            // Declared outside try so the catch block can roll back; it stays null if Open or
            // BeginTransaction throws, and then no rollback is tried.
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                // 当不存在则保存，当存在则更新
                if (this.repository.ExistsById(item.Id, conn))
                {
                    // Choosing Update or Insert by a prior check lets Save be repeated for the
                    // same id: two calls with Id 5 insert once and then update.
                    this.repository.Update(item, conn);
                }
                else
                {
                    this.repository.Insert(item, conn);
                }
                // 事务提交
                tran.Commit();
            }
            catch (Exception ex)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(ex);
                // The original exception is kept as InnerException, so callers catch only
                // DataAccessException.
                throw new DataAccessException(ex.Message, ex);
            }
            
        }
    }
    /// <summary>
    /// 保存促销对象列表
    /// </summary>
    /// <param name="items">促销对象列表</param>
    /// <returns>处理成功状态</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Save(List<PromotionTarget> items)
    {
        // A null or empty list counts as success and opens no connection.
        if (items == null || items.Count == 0)
        {
            return true;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            bool hasSuccessed = true;
            conn.Open();
            // No transaction wraps the loop, so each item is written on its own: a failing item
            // leaves earlier writes in place and later items are still tried.
            foreach (PromotionTarget item in items)
            {
                try
                {
                    // 当不存在则保存，当存在则更新
                    if (this.repository.ExistsById(item.Id, conn))
                    {
                        this.repository.Update(item, conn);
                    }
                    else
                    {
                        this.repository.Insert(item, conn);
                    }
                }
                catch (Exception ex)
                {
                    // One failure makes the result false: three items where the second throws give
                    // two written items and a false return. A null entry fails at item.Id and is
                    // counted the same way.
                    hasSuccessed = false;
                    Logger.Error(ex);
                }
            }
            return hasSuccessed;
        }
    }

    /// <summary>
    /// 删除促销对象
    /// </summary>
    /// <param name="ids">促销对象id列表</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                // All listed ids are deleted inside one transaction, so an error on any of them
                // rolls back the others.
                this.repository.DeleteByIds(ids, conn);
                // 事务提交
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

    /// <summary>
    /// 清除促销对象数据表
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                // DropTable runs inside the transaction, so an error before Commit rolls the drop
                // back.
                this.repository.DropTable(conn);
                // 事务提交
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

    /// <summary>
    /// 保存促销对象列表
    /// </summary>
    /// <param name="items"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool TrySaveAll(List<PromotionTarget> items)
    {
        // Behaves exactly like Save(List): one failing item yields false without stopping the
        // rest.
        return this.Save(items);
    }
}
