/*
 * Manages promotion rule items, called shopping card rules in its own comments, through
 * PromotionItemDao, opening a fresh SQLite connection for each call and disposing it on exit.
 * Save, DeleteByIds and ClearAll run inside a transaction that is rolled back, logged and rethrown
 * as DataAccessException on failure. SaveOrUpdateAll instead writes item by item, logging failures
 * and carrying on. All public methods lock the one shared instance, so calls do not overlap.
 */
using App.Customers;
using log4net;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

sealed class ShoppingCardService : ServiceBase
{
    /// <summary>
    /// The DAO singleton taken once in the constructor; each call passes it the connection it
    /// opened.
    /// </summary>
    private PromotionItemDao promotionItemDao;
    private static ShoppingCardService thiz;

    private ShoppingCardService() { promotionItemDao = PromotionItemDao.GetInstance(); }

    /// <summary>
    /// 单例
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ShoppingCardService GetInstance()
    {
        if (thiz == null)
        {
            thiz = new ShoppingCardService();
        }
        return thiz;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionRuleItem GetById(long ticketId)
    {
        PromotionRuleItem result = null;
        // Each read opens its own connection, which the using block disposes after the lookup; no
        // transaction is used.
        using (SQLiteConnection sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            sQLiteConnection.Open();
            result = promotionItemDao.FindById(ticketId, sQLiteConnection);
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionRuleItem> GetAllByStatus(int flag)
    {
        List<PromotionRuleItem> result = null;
        using (SQLiteConnection sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            sQLiteConnection.Open();
            // flag is passed straight through as the enable value to match; GetEnabled passes
            // EntityBase.ENABLE_ENABLED.
            result = promotionItemDao.FindByEnable(flag, sQLiteConnection);
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionRuleItem> GetEnabled()
    {
        // Calls GetAllByStatus while holding this instance's lock, which that method re-enters.
        return GetAllByStatus(EntityBase.ENABLE_ENABLED);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteById(long ticketId)
    {
        // Returns false when no item has this id and true after deleting it; the check and the
        // delete run without a transaction.
        bool result = true;
        using (SQLiteConnection sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            sQLiteConnection.Open();
            result = promotionItemDao.Exists(ticketId, sQLiteConnection);
            if (result)
            {
                promotionItemDao.DeleteByIds(new List<long> { ticketId }, sQLiteConnection);
            }
        }

        return result;
    }

    /// <summary>
    /// 新增或者更新购物卡规则
    /// </summary>
    /// <param name="rule"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(PromotionRuleItem rule)
    {
        // A null rule, or one whose Id is at or below EntityBase.ID_NONE, is ignored silently,
        // since Id decides between update and insert.
        if (rule == null || rule.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sQLiteTransaction = null;
            try
            {
                sQLiteConnection.Open();
                sQLiteTransaction = sQLiteConnection.BeginTransaction();

                // Exists picks update or insert, and the transaction makes the check and the write
                // one unit.
                if (promotionItemDao.Exists(rule.Id, sQLiteConnection))
                {
                    promotionItemDao.Update(rule, sQLiteConnection);
                }
                else
                {
                    promotionItemDao.Insert(rule, sQLiteConnection);
                }

                sQLiteTransaction.Commit();
                return;
            }
            catch (Exception ex)
            {
                // The transaction is null when Open or BeginTransaction threw, so there is nothing
                // to roll back.
                if (sQLiteTransaction != null)
                {
                    sQLiteTransaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 批量新增或者更新购物卡规则
    /// </summary>
    /// <param name="rule"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveOrUpdateAll(List<PromotionRuleItem> rule)
    {
        bool result = true;
        // Null or empty input counts as success.
        if (rule == null || rule.Count == 0)
        {
            return result;
        }

        using (SQLiteConnection sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            sQLiteConnection.Open();
            foreach (PromotionRuleItem item in rule)
            {
                // Each item has its own try, so one failure is logged, turns the result false, and
                // the remaining items are still saved; with no transaction, items saved before a
                // failure stay saved. Items are not filtered by Id as Save does.
                try
                {
                    if (promotionItemDao.Exists(item.Id, sQLiteConnection))
                    {
                        promotionItemDao.Update(item, sQLiteConnection);
                    }
                    else
                    {
                        promotionItemDao.Insert(item, sQLiteConnection);
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.Error(ex);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 批量删除
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids)
    {
        using (SQLiteConnection sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sQLiteTransaction = null;
            try
            {
                sQLiteConnection.Open();
                sQLiteTransaction = sQLiteConnection.BeginTransaction();
                promotionItemDao.DeleteByIds(ids, sQLiteConnection);
                sQLiteTransaction.Commit();
                return;
            }
            catch (Exception ex)
            {
                if (sQLiteTransaction != null)
                {
                    sQLiteTransaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (SQLiteConnection sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sQLiteTransaction = null;
            try
            {
                sQLiteConnection.Open();
                sQLiteTransaction = sQLiteConnection.BeginTransaction();
                // Truncate runs inside a transaction, so a failure leaves the rows in place.
                promotionItemDao.Truncate(sQLiteConnection);
                sQLiteTransaction.Commit();
                return;
            }
            catch (Exception ex)
            {
                if (sQLiteTransaction != null)
                {
                    sQLiteTransaction.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 同步
    /// </summary>
    /// <param name="tickerController"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<PromotionRuleItem> tickerController)
    {
        // Only delegates, with the same per-item, partial-success rules as SaveOrUpdateAll.
        return SaveOrUpdateAll(tickerController);
    }
}
