/*
 * Persists and reads outbound stock-flow records by passing every query and write to the shared
 * SettingsStore, over a fresh SQLite connection that each call opens and disposes. GetInstance
 * hands out one lazily built instance, and every public method is marked Synchronized, so calls on
 * that instance run one at a time. Save, DeleteByIds with ids and DeleteAll wrap their single
 * store call in a transaction, roll back on any exception, log it and rethrow it as
 * DataAccessException. The list overload of DeleteByIds, which SaveAllSucceeded forwards to,
 * instead upserts record by record with no transaction and reports failure only through its bool
 * result.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 出库单模板
/// </summary>
sealed class SqliteStockFlowRepository : ServiceBase
{        
    /// <summary>
    /// Store that runs the SQL; it is fetched once when the singleton is built and shared by every
    /// method below.
    /// </summary>
    private SettingsStore settingsStore;
    private static SqliteStockFlowRepository instance;
    /// <summary>
    /// Private, so GetInstance is the only way to obtain an instance.
    /// </summary>
    private SqliteStockFlowRepository()
    {
        settingsStore = SettingsStore.GetInstance();
    }

	/// <summary>
	/// SqliteStockFlowRepository类的实例
	/// </summary>
	/// <returns></returns>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public static SqliteStockFlowRepository GetInstance()
	{
		// Synchronized on a static method locks on the type, so two threads cannot both see null
		// here and build two instances.
		if (instance == null)
		{
			instance = new SqliteStockFlowRepository();
		}
		return instance;
	}

	/// <summary>
	/// 根据主键Id获取单据
	/// </summary>
	/// <param name="id">出库单ID</param>
	/// <returns>返回查询出的出库单</returns>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public ValidityPeriod GetById(long id)
    {
        ValidityPeriod result = null;
        // Each call takes its own connection, opens it here and disposes it when the using block
        // ends.
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            result = settingsStore.FindById(id, conn);
        }
        return result;            
    }

	/// <summary>
	/// 查询所有出库单
	/// </summary>
	/// <param name="keyword">搜索的关键词</param>
	/// <returns>返回查询出的出库单</returns>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public List<ValidityPeriod> Search(string keyword)
	{
		// Fixed to status 1, so this returns the same rows as GetAll apart from the keyword
		// filter.
		return this.SearchByType(1, keyword);
	}

	/// <summary>
	/// 查询所有出库单
	/// </summary>
	/// <param name="keyword">搜索的关键词</param>
	/// <param name="status">出库单的状态</param>
	/// <returns>返回查询出的出库单</returns>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public List<ValidityPeriod> SearchByType(int status, string keyword)
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            return settingsStore.SearchPackages(status, keyword, conn);
        }
    }

	/// <summary>
	/// 查询进行中的出库单
	/// </summary>
	/// <returns>返回查询出的出库单</returns>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public List<ValidityPeriod> GetAll()
	{
		// Same status 1 query as Search, with string.Empty as the keyword.
		return this.SearchByType(1, string.Empty);
	}

	/// <summary>
	/// 判断出库单是否存在
	/// </summary>
	/// <param name="id">出库单ID</param>
	/// <returns>返回是否存在</returns>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public bool Exists(long id)
    {
        bool result = true;
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            result = settingsStore.Exists(id, conn);
        }
        return result;
    }

	/// <summary>
	/// 保存出库单
	/// </summary>
	/// <param name="sf">出库单</param>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void Save(ValidityPeriod sf)
    {
        // A null record, or one whose Id is ID_NONE or lower, is ignored without error, so a
        // record must already carry an Id before it can be saved.
        if (null == sf || sf.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction =null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();

                // Upsert: an existing Id is updated and a new one inserted, and Commit is reached
                // only if both the check and the write return without throwing.
                if (settingsStore.Exists(sf.Id, conn))
                {
                    settingsStore.Update(sf, conn);
                }
                else
                {
                    settingsStore.Insert(sf, conn);
                }

                transaction.Commit();
            }
            catch (Exception e)
            {
                // transaction is still null when Open or BeginTransaction threw, and then there is
                // nothing to roll back.
                if (null != transaction)
                {
                    transaction.Rollback();
                }
                Logger.Error(e);
				// The caught exception becomes the inner exception of the rethrown
				// DataAccessException, so callers see the cause.
				throw new DataAccessException(e.Message, e);
            }
        }
    }

	/// <summary>
	/// 保存出库单
	/// </summary>
	/// <param name="sfs">出库单列表</param>
	/// <returns></returns>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public bool DeleteByIds(List<ValidityPeriod> sfs)
    {
        bool result = true;
        // Null or empty input does no database work and reports success.
        if (null == sfs || sfs.Count == 0)
        {
            return result;
        }
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            try
            {
                conn.Open();
                foreach (var sf in sfs)
                {
                    // Each record has its own try, so one failing record is logged and turns the
                    // result false while the rest are still written; with no transaction, earlier
                    // writes stay in place.
                    try
                    {
                        if (settingsStore.Exists(sf.Id, conn))
                        {
                            settingsStore.Update(sf, conn);
                        }
                        else
                        {
                            settingsStore.Insert(sf, conn);
                        }
                    }
                    catch (Exception e)
                    {
                        result = false;
                        Logger.Error(e);
                    }
                }
            }
            finally
            {
                if (null != conn)
                {
                    conn.Dispose();
                }
            }
        }
        return result;
    }

	/// <summary>
	/// 删除出库单
	/// </summary>
	/// <param name="ids">单据Id列表</param>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void DeleteByIds(List<long> ids)
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                
                // All ids go to the store in a single call inside one transaction.
                settingsStore.DeleteAll(ids, conn);

                transaction.Commit();
            }
            catch (Exception e)
            {
                if (null != transaction)
                {
                    transaction.Rollback();
                }
                Logger.Error(e);
				throw new DataAccessException(e.Message, e);
			}
		}
	}

	/// <summary>
	/// 清空出库单列表
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void DeleteAll()
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();

                // DropTables runs inside the transaction; if it throws, the rollback runs before
                // the exception is rethrown.
                settingsStore.DropTables(conn);

                transaction.Commit();
            }
            catch (Exception e)
            {
                if (null != transaction)
                {
                    transaction.Rollback();
                }
                Logger.Error(e);
				throw new DataAccessException(e.Message, e);
			}
		}
	}

    /// <summary>
    /// 保存出库单列表
    /// </summary>
    /// <param name="sfs">出库单列表</param>
    /// <returns>返回执行状态</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAllSucceeded(List<ValidityPeriod> sfs)
    {
        // Forwards to the list overload of DeleteByIds, which upserts each record and returns
        // false if any one of them failed.
        return this.DeleteByIds(sfs);
    }
}
