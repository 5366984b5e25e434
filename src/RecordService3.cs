/*
 * Reads and writes shopping-card ticket rows in the local SQLite database through one shared
 * instance that hands every query to ShoppingCardRuleDao. Each public method opens its own
 * connection, makes its DAO calls on it and disposes it before returning. Every method is
 * Synchronized, so calls on the shared instance run one at a time. The single save and the deletes
 * run inside a transaction and rethrow failures as DataAccessException, while the batch save
 * reports failure through its return value.
 */
using System;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using App.Customers;

/// <summary>
/// 购物卡券数据管理器,操作本地数据库的行
/// </summary>
internal sealed class RecordService3 : ServiceBase
{
    private ShoppingCardRuleDao provider;
    private static RecordService3 m_instance;

    /// <summary>
    /// Private, so GetInstance is the only way to get an instance; the DAO is fetched once and
    /// reused by every method.
    /// </summary>
    private RecordService3()
    {
        provider = ShoppingCardRuleDao.GetInstance();
    }

    /// <summary>
    /// Synchronized on a static method locks the type, so two first calls at once cannot both see
    /// null and create two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    static public RecordService3 GetInstance()
    {
        if (m_instance == null) m_instance = new RecordService3();
        return m_instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public ShoppingCardTicket GetRecord(long Id)
    {
        ShoppingCardTicket ret = null;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            ret = provider.GetById(Id, connection);
        }
        return ret;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ShoppingCardTicket> GetRecords(long ruleId)
    {
        // Fixes the enable value at 1 for the rule.
        return GetRecordsByKind(1, ruleId);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ShoppingCardTicket> GetRecordsByKind(int enable, long ruleId)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // Returning inside the using still disposes the connection after the DAO has built the
            // list.
            return provider.GetByEnableAndRule(enable, ruleId, connection);
        }
    }

    /// <summary>
    /// 保存实体到本地数据库,如果Id存在数据行,则进行更新操作
    /// </summary>
    /// <param name="ticket">购物卡券实体</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveRecord(ShoppingCardTicket ticket)
    {
        // A null ticket, or one whose Id is not above EntityBase.ID_NONE, is skipped without
        // error.
        if (ticket == null || ticket.Id <= EntityBase.ID_NONE) return;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                connection.Open();
                trans = connection.BeginTransaction();
                // Update when a row with this Id exists, otherwise insert, so the save is an
                // upsert keyed on Id.
                if (provider.Exists(ticket.Id, connection))
                {
                    provider.Update(ticket, connection);
                }
                else
                {
                    provider.Insert(ticket, connection);
                }
                trans.Commit();
            }
            catch (System.Exception ex)
            {
                // trans is still null if Open or BeginTransaction threw, so rollback runs only
                // once a transaction exists; the error is logged, then wrapped.
                if (trans != null) trans.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 批量保存实体到本地数据库,单条保存失败时记录日志并返回false
    /// </summary>
    /// <param name="tickets">购物卡券实体集合</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveRecords(List<ShoppingCardTicket> tickets)
    {
        bool ret = true;
        // A null or empty list counts as success.
        if (tickets == null || tickets.Count == 0) return ret;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // No Id check and no transaction here: each ticket is upserted on its own, a failing
            // one is logged and skipped, and rows already written stay. If the second of three
            // tickets throws, the first and third are saved and the method returns false.
            foreach (var ticket in tickets)
            {
                try
                {
                    if (provider.Exists(ticket.Id, connection))
                    {
                        provider.Update(ticket, connection);
                    }
                    else
                    {
                        provider.Insert(ticket, connection);
                    }
                }
                catch (Exception ex)
                {
                    ret = false;
                    Logger.Error(ex);
                }
            }
        }

        return ret;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteRecords(List<long> ids)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                connection.Open();
                trans = connection.BeginTransaction();
                // Any exception from the DAO skips Commit and reaches the rollback below.
                provider.DeleteByIds(ids, connection);
                trans.Commit();
            }
            catch (System.Exception ex)
            {
                if (trans != null) trans.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 清除所有购物卡券资料
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAllRecords()
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                connection.Open();
                trans = connection.BeginTransaction();
                provider.ClearTable(connection);
                trans.Commit();
            }
            catch (System.Exception ex)
            {
                if (trans != null) trans.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveRecordList(List<ShoppingCardTicket> tickets)
    {
        // Same result as SaveRecords; the nested Synchronized call re-enters the lock this thread
        // already holds, so it does not block.
        return SaveRecords(tickets);
    }
}
