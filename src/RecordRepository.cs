/*
 * Adds connection and transaction handling to PromotionRuleRepository calls for
 * PromotionDiscountSettings rows in SQLite. GetInstance hands out one lazily created instance, and
 * every public method is marked Synchronized, so calls on it run one at a time. Each method opens
 * its own connection from DatabaseSetup, passes it to the inner repository and disposes it
 * afterwards. Single-record save, delete and clear run inside a transaction, roll back on failure
 * and rethrow as DataAccessException. The list save instead logs each failed record and reports
 * failures through its return value.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 促销折扣设置数据操作类
/// </summary>
sealed class RecordRepository : ServiceBase
{

    /// <summary>
    /// 本地数据操作
    /// </summary>
    private PromotionRuleRepository promotionRuleRepository;

    #region 单例模式
    /// <summary>
    /// Private, so GetInstance is the only way to get an instance.
    /// </summary>
    private RecordRepository()
    {
        promotionRuleRepository = PromotionRuleRepository.Instance();
    }
    private static RecordRepository INSTANCE = null;

    /// <summary>
    /// On a static method, Synchronized locks the type, so two threads cannot both create an
    /// instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RecordRepository GetInstance()
    {
        if (null == INSTANCE)
        {
            INSTANCE = new RecordRepository();
        }
        return INSTANCE;
    }
    #endregion

    /// <summary>
    /// 通过id查询实体对象
    /// </summary>
    /// <param name="id">主键</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionDiscountSettings GetById(long id)
    {
        PromotionDiscountSettings dataResult = null;
        // The using block disposes the connection even when the lookup throws. Unlike Save,
        // exceptions here are not wrapped.
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            dataResult = promotionRuleRepository.GetById(id, conn);
        }
        return dataResult;
    }

    /// <summary>
    /// 通过启用状态查询实体对象
    /// </summary>
    /// <param name="status">启用状态</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionDiscountSettings> GetByStatus(int status)
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // Returning inside the using block still disposes the connection after the list has
            // been built.
            return promotionRuleRepository.GetByEnable(status, conn);
        }
    }

    /// <summary>
    /// 查询启用状态为1的数据
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionDiscountSettings> GetPending()
    {
        // Calling another Synchronized method on the same instance does not deadlock, because the
        // monitor lock is reentrant.
        return GetByStatus(EntityBase.ENABLE_ENABLED);
    }

    /// <summary>
    /// 判断记录是否存在
    /// </summary>
    /// <param name="id">主键</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id)
    {
        // The initial true is always overwritten. If Exists throws, the exception propagates, so
        // this value is never returned.
        bool exists = true;
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            exists = promotionRuleRepository.Exists(id, conn);
        }
        return exists;
    }

    /// <summary>
    /// 新增或修改
    /// </summary>
    /// <param name="settings"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(PromotionDiscountSettings settings)
    {
        // A null record, or one whose Id is at or below ID_NONE, is skipped silently. Records need
        // their Id before they are saved.
        if (null == settings || settings.Id <= EntityBase.ID_NONE) return;
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                // 开启事务
                trans = conn.BeginTransaction();
                // The existence check and the write share one transaction, so the Insert-or-Update
                // choice and the write commit together.
                if (promotionRuleRepository.Exists(settings.Id, conn))
                {
                    promotionRuleRepository.Update(settings, conn);
                }
                else
                {
                    promotionRuleRepository.Insert(settings, conn);
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                // trans is still null if Open or BeginTransaction failed, so rollback runs only
                // for a transaction that was started.
                if (null != trans) trans.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 批量操作（Insert / Update）
    /// </summary>
    /// <param name="lstModel"></param>
    /// <returns>全部成功返回true，任一记录失败返回false。</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Save(List<PromotionDiscountSettings> lstModel)
    {
        // A null or empty list returns true. No transaction is used, so the records before and
        // after a failed one are still written. For example, if the second of three throws, the
        // other two are kept and the result is false.
        bool isAllSuccessed = true;
        if (null == lstModel || lstModel.Count == 0) return isAllSuccessed;
        var conn = DatabaseSetup.OpenConnection(false);
        try
        {
            // A failure to open the connection is not caught here, so it escapes instead of
            // producing false.
            conn.Open();
            foreach (PromotionDiscountSettings settings in lstModel)
            {
                try
                {
                    if (promotionRuleRepository.Exists(settings.Id, conn))
                    {
                        promotionRuleRepository.Update(settings, conn);
                    }
                    else
                    {
                        promotionRuleRepository.Insert(settings, conn);
                    }
                }
                catch (Exception ex)
                {
                    isAllSuccessed = false;
                    Logger.Error(ex);
                }
            }
        }
        finally
        {
            // The explicit finally block disposes the connection the same way a using block would.
            if (null != conn) conn.Dispose();
        }
        return isAllSuccessed;
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="ids">类型：long 的 List 集合</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(List<long> ids)
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                // 开启事务
                trans = conn.BeginTransaction();
                // All given ids are deleted in one transaction, so they commit or roll back
                // together.
                promotionRuleRepository.DeleteAll(ids, conn);
                trans.Commit();
            }
            catch (Exception ex)
            {
                if (null != trans) trans.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 删除数据表
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                // 开启事务
                trans = conn.BeginTransaction();
                // The table drop runs inside the transaction and is rolled back with it on
                // failure.
                promotionRuleRepository.DropTable(conn);
                trans.Commit();
            }
            catch (Exception ex)
            {
                if (null != trans) trans.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 批量操作（Insert / Update）
    /// </summary>
    /// <param name="lstModel"></param>
    /// <returns>全部成功返回true，任一记录失败返回false。</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool TrySaveAll(List<PromotionDiscountSettings> lstModel)
    {
        // Delegates to Save(List) and returns its result unchanged.
        return Save(lstModel);
    }
}
