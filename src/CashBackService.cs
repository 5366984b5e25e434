/*
 * Exposes promotion rules through a single service instance backed by PromotionRuleDetailStore.
 * Each public method is marked Synchronized, so calls on the one instance run one at a time. Each
 * call opens its own connection from DatabaseSetup, explicitly calls Open, and disposes the
 * connection when done. Single saves, deletes and clearing run in a transaction that is rolled
 * back, logged and rethrown as DataAccessException on failure. Bulk saving works without a
 * transaction and reports failure through its return value.
 */
using System;
using System.Collections.Generic;

internal sealed class CashBackService : ServiceBase
{
    private PromotionRuleDetailStore store;

    private static CashBackService instance;

    private CashBackService()
    {

        store = PromotionRuleDetailStore.GetInstance();

    }
    /// <summary>
    /// An explicit static constructor, even empty, makes type initialization happen on first use of
    /// the type rather than at a time the runtime chooses.
    /// </summary>
    static CashBackService() { }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static CashBackService GetInstance()
    {
        if (instance == null)
        {

            instance = new CashBackService();

        }
        return instance;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public App.Customers.PromotionRule GetById(long id)
    {
        App.Customers.PromotionRule rule = null;
        // OpenConnection is followed by an explicit Open; the using block disposes the connection
        // on every exit path.
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            rule = store.GetById(id, connection);
        }
        return rule;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<App.Customers.PromotionRule> SearchEnabled(string description)
    {

        // Passes 1 as the enable value, so only rules stored as enabled are searched.
        return this.Search(1, description);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<App.Customers.PromotionRule> Search(int enable, string description)
    {
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            return store.SearchByEnableAndDescription(enable, description, connection);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<App.Customers.PromotionRule> GetAllEnabled()
    {
        // Same search with an empty description; how an empty filter is treated is left to the
        // store.
        return this.Search(1, string.Empty);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool Exists(long id)
    {
        // The initial true is never returned on its own: it is either replaced by the store's
        // answer or an exception propagates.
        bool exists = true;
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            exists = store.ExistsById(id, connection);
        }
        return exists;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Save(App.Customers.PromotionRule rule)
    {
        // A null rule or one whose Id is at or below ID_NONE is ignored silently, with no
        // exception and no log entry.
        if (rule == null || rule.Id <= App.Customers.EntityBase.ID_NONE)
        {
            return;
        }
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // Existence check and write share one transaction, so either the update or the
                // insert is committed, never half of it.
                if (store.ExistsById(rule.Id, connection))
                {

                    store.Update(rule, connection);
                }
                else
                {

                    store.Insert(rule, connection);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                // The original exception is kept as the inner exception of the
                // DataAccessException.
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SaveAll(List<App.Customers.PromotionRule> rules)
    {
        // A null or empty list counts as success and never opens a connection.
        bool success = true;
        if (rules == null || rules.Count == 0)
        {
            return success;
        }
        // Not wrapped in using; the finally block below disposes the connection instead, even when
        // Open throws.
        System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false);
        try
        {
            connection.Open();
            foreach (App.Customers.PromotionRule rule in rules)
            {
                // Each rule is written on its own with no transaction: a failing rule is logged
                // and sets the result to false, while rules already written stay written. Unlike
                // Save, ids at or below ID_NONE are not filtered out.
                try
                {
                    if (store.ExistsById(rule.Id, connection))
                    {

                        store.Update(rule, connection);
                    }
                    else
                    {

                        store.Insert(rule, connection);
                    }
                }
                catch (Exception ex)
                {
                    success = false;

                    Logger.Error(ex);
                }
            }
        }
        finally
        {
            if (connection != null)
            {
                connection.Dispose();
            }
        }
        return success;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids)
    {
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // All ids are deleted inside one transaction, so a failure on any id rolls back
                // the deletes done before it.
                store.DeleteByIds(ids, connection);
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

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // The store's DropTable runs inside a transaction and is rolled back if it throws.
                store.DropTable(connection);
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

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool TrySaveAll(List<App.Customers.PromotionRule> rules)
    {
        // Behaves exactly like SaveAll, including returning true for a null or empty list; the
        // nested Synchronized call re-enters the lock already held.
        return SaveAll(rules);
    }
}
