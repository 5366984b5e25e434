/*
 * Exposes promotion rule reads and writes by opening a new connection from DatabaseSetup for every
 * call and passing it to the shared ComboRepository. Reads run without a transaction. Save,
 * DeleteByIds and Clear each wrap their work in one transaction; on any exception they roll it
 * back, log the error and rethrow it as DataAccessException. SaveAll instead logs failures per
 * entry and reports them through its boolean result. Because the singleton's methods are
 * Synchronized, all calls on the instance run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class PromotionService : ServiceBase
{
    #region Singleton

    private ComboRepository repository;

    private static PromotionService _instance;

    private PromotionService() 
    {
        this.repository = ComboRepository.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionService Instance()
    {
        if (_instance == null)
        {
            _instance = new PromotionService();
        }
        return _instance;
    }

    #endregion

    #region 查询
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionRuleEntry GetById(long id)
    {
        PromotionRuleEntry r = null;
        // OpenConnection is followed by an explicit Open, and the using block disposes the
        // connection once the repository call returns.
        using (var db = DatabaseSetup.OpenConnection(false))
        {
            db.Open();
            r = this.repository.GetById(id, db);
        }
        return r;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionRuleEntry> GetByEnable(int enable)
    {
        using (var db = DatabaseSetup.OpenConnection(false))
        {
            db.Open();
            // The result is returned from inside the using block, so the repository builds the
            // list before the connection is disposed.
            return this.repository.GetByEnable(enable, db);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionRuleEntry> GetEnabled()
    {
        return this.GetByEnable(EntityBase.ENABLE_ENABLED);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id)
    {
        // This initial true is always replaced by the repository's answer, or an exception leaves
        // the method before it is returned.
        bool r = true;
        using (var db = DatabaseSetup.OpenConnection(false))
        {
            db.Open();
            r = this.repository.ExistsById(id, db);
        }
        return r;
    }
    #endregion

    #region 写入
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(PromotionRuleEntry entry)
    {
        // A null entry, or one whose Id is not above ID_NONE, is ignored without an error: nothing
        // is written and the caller is not told.
        if (entry == null || entry.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (var db = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction t = null;
            try
            {
                db.Open();
                t = db.BeginTransaction();
                // The existence check runs inside the same transaction as the write; a known Id
                // leads to Update, and any other Id to Insert.
                if (this.repository.ExistsById(entry.Id, db))
                {
                    this.repository.Update(entry, db);
                }
                else
                {
                    this.repository.Insert(entry, db);
                }
                t.Commit();
            }
            catch (Exception ex)
            {
                // t is still null if Open or BeginTransaction threw, and then there is nothing to
                // roll back.
                if (t != null)
                {
                    t.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 保存配置数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<PromotionRuleEntry> entries)
    {
        bool r = true;
        if (entries == null || entries.Count == 0)
        {
            // A null or empty list counts as success.
            return r;
        }
        using (var db = DatabaseSetup.OpenConnection(false))
        {
            db.Open();
            // Each entry is written on its own, with no transaction. A failure sets the result to
            // false and is logged, and the loop goes on, so entries before and after it stay
            // written. Unlike Save, this loop does not filter out null entries or entries whose Id
            // is at or below ID_NONE.
            foreach (PromotionRuleEntry entry in entries)
            {
                try
                {
                    if (this.repository.ExistsById(entry.Id, db))
                    {
                        this.repository.Update(entry, db);
                    }
                    else
                    {
                        this.repository.Insert(entry, db);
                    }
                }
                catch (Exception ex)
                {
                    r = false;
                    Logger.Error(ex);
                }
            }
        }
        return r;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveBatch(List<PromotionRuleEntry> entries)
    {
        return this.SaveAll(entries);
    }
    #endregion

    #region 删除配置
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids)
    {
        using (var db = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction t = null;
            try
            {
                db.Open();
                t = db.BeginTransaction();
                this.repository.DeleteByIds(ids, db);
                t.Commit();
            }
            catch (Exception ex)
            {
                if (t != null)
                {
                    t.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Clear()
    {
        using (var db = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction t = null;
            try
            {
                db.Open();
                t = db.BeginTransaction();
                this.repository.ClearTable(db);
                t.Commit();
            }
            catch (Exception ex)
            {
                if (t != null)
                {
                    t.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
    #endregion

}
