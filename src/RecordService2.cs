/*
 * Serializes access to redemption rules held through PromotionRedemptionStore, handing the store a
 * connection from DatabaseSetup that each database call opens for itself and disposes afterwards.
 * One lazily created instance is shared, and every public method is Synchronized, so concurrent
 * calls queue on that instance's lock. Single saves, bulk deletes and clears run inside a
 * transaction that is rolled back, logged and rethrown as DataAccessException on failure, whereas
 * DeleteRecord and SaveRecords run without one.
 */
using System.Data.SQLite;

internal sealed class RecordService2 : ServiceBase
{
    /// <summary>
    /// Store singleton fetched once at construction and reused by every call.
    /// </summary>
    private PromotionRedemptionStore store;

    private static RecordService2 instance = null;

    private RecordService2()
    {
        store = PromotionRedemptionStore.GetInstance();
    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads racing here still create
    /// only one instance.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static RecordService2 GetInstance()
    {
        if (instance == null)
        {
            instance = new RecordService2();
        }

        return instance;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public RedemptionRule GetRecord(long id)
    {
        RedemptionRule result = null;

        // The using block disposes the connection right after the store call, so each lookup works
        // on its own short-lived connection.
        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();

            result = store.FindById(id, connection);
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public System.Collections.Generic.List<RedemptionRule> GetRecordsByCategory(int enable)
    {
        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();

            return store.FindByEnable(enable, connection);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public System.Collections.Generic.List<RedemptionRule> GetAllRecords()
    {
        // Delegates with enable fixed to 1; the nested Synchronized call re-enters the lock this
        // thread already holds, which monitors allow.
        return this.GetRecordsByCategory(1);
    }

    /// <summary>
    /// Deletes the id when it exists and reports whether it existed.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool DeleteRecord(long id)
    {
        bool result = true;

        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();

            // Exists and DeleteById run as two separate statements with no transaction; the
            // method's lock only serializes callers of this service.
            result = store.Exists(id, connection);
            if (result)
            {
                store.DeleteById(id, connection);
            }
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void SaveRecord(RedemptionRule rule)
    {
        // Null rules and ids at or below ID_NONE are dropped silently without touching the
        // database; a rule whose Id equals ID_NONE returns here.
        if (rule == null || rule.Id <= App.Customers.EntityBase.ID_NONE)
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

                // The existence check picks Update or Insert, so saving the same rule twice
                // updates it rather than adding a second row.
                if (store.Exists(rule.Id, connection))
                {
                    store.Update(rule, connection);
                }
                else
                {
                    store.Insert(rule, connection);
                }

                transaction.Commit();
            }
            catch (System.Exception ex)
            {
                // transaction is still null if Open or BeginTransaction threw, and then there is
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

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SaveRecords(System.Collections.Generic.List<RedemptionRule> rules)
    {
        bool result = true;

        // Null or empty input counts as success and opens no connection.
        if (rules == null || rules.Count == 0)
        {
            return result;
        }

        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();

            // Each rule is saved on its own, with no transaction and no Id check: a failure is
            // logged, turns the result false and the loop goes on. With three rules where only the
            // second throws, the first and third stay written and false is returned; a null entry
            // fails at item.Id and is handled the same way.
            foreach (RedemptionRule item in rules)
            {
                try
                {
                    if (store.Exists(item.Id, connection))
                    {
                        store.Update(item, connection);
                    }
                    else
                    {
                        store.Insert(item, connection);
                    }
                }
                catch (System.Exception ex)
                {
                    result = false;
                    Logger.Error(ex);
                }
            }
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteRecords(System.Collections.Generic.List<long> ids)
    {
        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();

                transaction = connection.BeginTransaction();

                // All ids are deleted under one transaction, so a failure part-way rolls back the
                // whole batch.
                store.DeleteByIds(ids, connection);

                transaction.Commit();
            }
            catch (System.Exception ex)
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
    public void ClearRecords()
    {
        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();

                transaction = connection.BeginTransaction();

                // Removes every rule in one transaction, so on failure either all rows go or none.
                store.DeleteAll(connection);

                transaction.Commit();
            }
            catch (System.Exception ex)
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
    public bool SaveRecordList(System.Collections.Generic.List<RedemptionRule> rules)
    {
        // Alias of SaveRecords with the same partial-success result.
        return this.SaveRecords(rules);
    }
}
