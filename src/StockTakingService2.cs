/*
 * Wraps ItemAttachmentStore calls for RechargeRule records so that each public method opens its
 * own connection, makes the store call and disposes the connection. Save, DeleteByIds with ids,
 * and DeleteAll run inside a transaction; on failure it is rolled back, the error is logged and a
 * DataAccessException is thrown. The list-of-rules DeleteByIds, which SaveAll forwards to, writes
 * each rule without a transaction and reports failure only through its return value. All public
 * methods lock on the single instance.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// ルールの取得・保存・削除を行うサービス
/// </summary>
internal sealed class StockTakingService2 : ServiceBase
{
    /// <summary>
    /// Fetched once in the constructor and shared by every method of the single instance.
    /// </summary>
    private ItemAttachmentStore store;
    private static StockTakingService2 instance;

    /// <summary>
    /// シングルトンクラスのためコンストラクタをprivateで作成
    /// </summary>
    private StockTakingService2()
    {
        store = ItemAttachmentStore.GetInstance();
    }

    /// <summary>
    /// 1回目のアクセス時にシングルトンインスタンスを生成
    /// それ以降は1回目に生成したインスタンスを返す
    /// </summary>
    /// <returns>シングルトンインスタンス</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StockTakingService2 GetInstance()
    {
        if (instance == null)
        {
            instance = new StockTakingService2();
        }
        return instance;
    }

    /// <summary>
    /// IDでルールを取得する。
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns>ルール</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public RechargeRule FindById(long id)
    {
        RechargeRule rule = null;
        // The connection from DatabaseSetup.OpenConnection(false) is opened explicitly, and the
        // using block disposes it after the store has returned its result.
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            rule = store.FindById(id, connection);
        }
        return rule;
    }

    /// <summary>
    /// 棚卸IDでルール一覧を取得する。
    /// </summary>
    /// <param name="stockTakingId">棚卸ID</param>
    /// <returns>ルール一覧</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<RechargeRule> ListByStockTakingId(long stockTakingId)
    {
        // Fixes the type at 1, so this returns what ListByTypeAndId(1, stockTakingId) returns; the
        // nested Synchronized call re-enters the monitor already held.
        return this.ListByTypeAndId(1, stockTakingId);
    }

    /// <summary>
    /// 種別とIDでルール一覧を取得する。
    /// </summary>
    /// <param name="type">種別</param>
    /// <param name="id">ID</param>
    /// <returns>ルール一覧</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<RechargeRule> ListByTypeAndId(int type, long id)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // Returning inside the using block still disposes the connection after the store call
            // finishes.
            return store.FindByEnableAndRechargeRuleId(type, id, connection);
        }
    }

    /// <summary>
    /// IDのルールが存在するか確認する。
    /// </summary>
    /// <param name="id">ID</param>
    /// <returns>存在する場合true</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id)
    {
        bool exists = true;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            exists = store.ExistsById(id, connection);
        }
        return exists;
    }

    /// <summary>
    /// ルールを保存する（存在すれば更新、なければ挿入）。
    /// </summary>
    /// <param name="rule">ルール</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(RechargeRule rule)
    {
        // A null rule, or one whose Id is not above EntityBase.ID_NONE, is ignored silently and no
        // connection is opened.
        if (rule == null || rule.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                // The existence check and the write run in one transaction, so the choice between
                // Update and Insert and the write itself commit or roll back together.
                transaction = connection.BeginTransaction();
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
                // transaction stays null when Open or BeginTransaction throws, so there is nothing
                // to roll back in that case.
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                // The original exception becomes the inner exception, and its message is reused.
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 複数のルールを1件ずつ保存する（存在すれば更新、なければ挿入）。
    /// </summary>
    /// <param name="rules">ルール一覧</param>
    /// <returns>すべて成功した場合true</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteByIds(List<RechargeRule> rules)
    {
        bool result = true;
        // A null or empty list returns true without opening a connection.
        if (rules == null || rules.Count == 0)
        {
            return result;
        }

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            foreach (RechargeRule rule in rules)
            {
                // Each rule has its own try block and there is no transaction. A failing rule,
                // including a null element, sets the result to false and is logged, and the loop
                // carries on. Unlike Save, no Id check is made here.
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
                    result = false;
                    Logger.Error(ex);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// 指定IDのルールを削除する。
    /// </summary>
    /// <param name="ids">ID一覧</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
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

    /// <summary>
    /// すべてのルールを削除する。
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                store.DeleteAll(connection);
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
    /// 複数のルールを保存する。
    /// </summary>
    /// <param name="rules">ルール一覧</param>
    /// <returns>すべて成功した場合true</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<RechargeRule> rules)
    {
        // Forwards to the list overload of DeleteByIds, so it shares that method's per-rule
        // upsert, lack of a transaction and true-unless-any-failed result.
        return this.DeleteByIds(rules);
    }
}
