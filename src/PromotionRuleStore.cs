/*
 * Wraps a PriceRuleDao with connection and transaction handling for CategoryPricingRule records,
 * as a lazily created singleton. Each public method opens its own SQLite connection through
 * DatabaseSetup, hands it to the DAO, and disposes it at the end of a using block. Save,
 * DeleteByIds and ClearAll run inside a transaction; on any error it is rolled back, logged and
 * rethrown as DataAccessException. SaveAll works row by row without a transaction and reports
 * failure through its return value.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class PromotionRuleStore : ServiceBase
{
    private PriceRuleDao priceRuleDao;
    private static PromotionRuleStore instance;

    private PromotionRuleStore()
    {
        // The DAO instance is fetched once here and reused by every method.
        priceRuleDao = PriceRuleDao.GetInstance();
    }

    static PromotionRuleStore()
    {
    }

    /// <summary>
    /// Static Synchronized locks on the type, so only one instance is created. The instance methods
    /// lock on that instance, so their database work is serialized across threads.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionRuleStore GetInstance()
    {
        if (instance == null)
        {
            instance = new PromotionRuleStore();
        }

        return instance;
    }

    /// <summary>
    /// 根据ID获取对象
    /// </summary>
    /// <param name="id">主键</param>
    /// <returns>对象</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CategoryPricingRule GetById(long id)
    {
        CategoryPricingRule rule = null;
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            con.Open();
            rule = priceRuleDao.FindById(id, con);
        }
        return rule;
    }

    /// <summary>
    /// 根据ID判断是否存在
    /// </summary>
    /// <param name="id">主键</param>
    /// <returns>是否存在</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id)
    {
        // The initial true is always replaced by the DAO's answer, unless opening or querying
        // throws first.
        bool exists = true;
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            con.Open();
            exists = priceRuleDao.Exists(id, con);
        }
        return exists;
    }

    /// <summary>
    /// 保存方法，存在则修改，否则新增
    /// </summary>
    /// <param name="rule">对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(CategoryPricingRule rule)
    {
        // A null rule, or an id at or below EntityBase.ID_NONE, is skipped silently without
        // touching the database.
        if (rule == null || rule.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                con.Open();
                tran = con.BeginTransaction();
                // The existence check and the following Update or Insert share one transaction, so
                // they commit or roll back together.
                if (priceRuleDao.Exists(rule.Id, con))
                {
                    priceRuleDao.Update(rule, con);
                }
                else
                {
                    priceRuleDao.Insert(rule, con);
                }
                tran.Commit();
            }
            catch (Exception ex)
            {
                // tran is still null when Open or BeginTransaction itself failed, so in that case
                // there is nothing to roll back.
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
    /// 批量保存方法，单条失败时继续处理其余数据
    /// </summary>
    /// <param name="ruleList">对象集合</param>
    /// <returns>是否全部成功</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<CategoryPricingRule> ruleList)
    {
        bool success = true;
        // Null or empty input counts as success and opens no connection.
        if (ruleList == null || ruleList.Count == 0)
        {
            return success;
        }
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            con.Open();
            foreach (CategoryPricingRule rule in ruleList)
            {
                // Each rule has its own try, so a failing rule, including a null element whose Id
                // access throws, sets success to false and the loop moves on. Rules written before
                // and after it stay stored because no transaction is used. Unlike Save, ids at or
                // below ID_NONE are not filtered out here.
                try
                {
                    if (priceRuleDao.Exists(rule.Id, con))
                    {
                        priceRuleDao.Update(rule, con);
                    }
                    else
                    {
                        priceRuleDao.Insert(rule, con);
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    Logger.Error(ex);
                }
            }
        }
        return success;
    }

    /// <summary>
    /// 根据ID集合批量删除
    /// </summary>
    /// <param name="ids">主键集合</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids)
    {
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                con.Open();
                tran = con.BeginTransaction();
                // The whole id list goes to the DAO in a single call inside the transaction, so a
                // failure rolls back all of it.
                priceRuleDao.DisableByIds(ids, con);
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
    /// 清空全部数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                con.Open();
                tran = con.BeginTransaction();
                // Whatever DropTable does in the DAO runs inside the transaction and is rolled
                // back with it on failure.
                priceRuleDao.DropTable(con);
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
    public bool TrySaveAll(List<CategoryPricingRule> ruleList)
    {
        // Calls SaveAll on the same instance; the monitor taken by Synchronized is re-entrant, so
        // the nested locked call does not block.
        return this.SaveAll(ruleList);
    }
}
