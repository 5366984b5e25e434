/*
 * Reads and writes shopping-card rule items through one shared instance whose methods are all
 * Synchronized, so calls through it run one at a time. Each method opens its own connection and
 * does its work through RuleRepository on that connection. Save, RemoveAll(ids) and Reset run
 * inside a transaction that is rolled back on error, and the error is rethrown as
 * DataAccessException. The list form of RemoveAll, which Persist also uses, writes item by item
 * without a transaction and reports any failure as false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using App.Customers;

internal sealed class StockFlowDataAccess : ServiceBase
{
    private RuleRepository ruleRepository;
    private static StockFlowDataAccess _instance = null;
    private StockFlowDataAccess()
    {
        ruleRepository = RuleRepository.GetInstance();
    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads cannot both see null and
    /// create two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StockFlowDataAccess GetInstance()
    {
        if (_instance == null)
        {
            _instance = new StockFlowDataAccess();
        }

        return _instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public ShoppingCardRuleItem GetById(long id)
    {
        ShoppingCardRuleItem model = null;
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            model = ruleRepository.FindById(id, conn);
        }

        return model;
    }

    /// <summary>
    /// Status 1 is fixed here; the nested call re-enters the same lock, which the monitor allows.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ShoppingCardRuleItem> GetListByKey(long ruleId)
    {
        return this.GetListByType(1, ruleId);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ShoppingCardRuleItem> GetListByType(int status, long ruleId)
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            return ruleRepository.FindByStatusAndRuleId(status, ruleId, conn);
        }
    }

    /// <summary>
    /// Deletes the id when it exists and reports whether it existed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteById(long id)
    {
        // Exists and Delete are separate calls on one connection with no transaction; the lock
        // only keeps other calls through this class from running between them.
        bool successed = true;
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            successed = ruleRepository.Exists(id, conn);
            if (successed)
            {
                ruleRepository.Delete(id, conn);
            }
        }

        return successed;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(ShoppingCardRuleItem model)
    {
        // A null model, or one whose Id is at or below ID_NONE, is skipped without error, so new
        // records need an Id assigned first.
        if (model == null || model.Id <= EntityBase.ID_NONE) return;

        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // Updates when the Id exists and inserts otherwise; either way the write is
                // committed or rolled back as one.
                if (ruleRepository.Exists(model.Id, conn))
                {
                    ruleRepository.Update(model, conn);
                }
                else
                {
                    ruleRepository.Insert(model, conn);
                }

                transaction.Commit();
            }
            catch (Exception ex)
            {
                // transaction is still null when Open or BeginTransaction failed, so there is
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
    public bool RemoveAll(List<ShoppingCardRuleItem> models)
    {
        bool successed = true;
        // Null or empty input counts as success.
        if (models == null || models.Count == 0) return successed;

        SQLiteConnection conn = DatabaseSetup.OpenConnection(false);
        try
        {
            conn.Open();
            // Each model is upserted on its own with no transaction. A failure is logged and sets
            // the result to false, and the loop continues, so models written before or after it
            // stay written.
            foreach (ShoppingCardRuleItem item in models)
            {
                try
                {
                    if (ruleRepository.Exists(item.Id, conn))
                    {
                        ruleRepository.Update(item, conn);
                    }
                    else
                    {
                        ruleRepository.Insert(item, conn);
                    }
                }
                catch (Exception ex1)
                {
                    successed = false;
                    Logger.Error(ex1);
                }
            }
        }
        finally
        {
            // Disposal runs even when Open throws; that error propagates, because only per-item
            // errors are caught.
            if (conn != null)
            {
                conn.Dispose();
            }
        }

        return successed;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RemoveAll(List<long> ids)
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // DeleteAll runs inside one transaction, which is committed only if it returns
                // without error.
                ruleRepository.DeleteAll(ids, conn);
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

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Reset()
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // Drops the rule tables inside a transaction; an error is rolled back and rethrown
                // as DataAccessException.
                ruleRepository.DropTables(conn);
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

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Persist(List<ShoppingCardRuleItem> models)
    {
        // Returns the list upsert's result; the nested call re-enters the same lock.
        return this.RemoveAll(models);
    }
}
