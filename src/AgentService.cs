/*
 * Reads and saves CategoryDisplaySettings records through the shared CategoryOptionDao instance,
 * and each public call gets its own SQLite connection. Each method opens a connection from
 * DatabaseSetup, calls the DAO and disposes the connection on exit. DeleteAll and ClearAll also
 * wrap the DAO call in a transaction that is rolled back on failure. Save and SaveAll choose
 * between Update and Insert by first checking whether the Id exists. Save, DeleteAll and ClearAll
 * log failures and rethrow them as DataAccessException, while SaveAll and TrySaveAll report
 * failure by returning false.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 分类显示设置。ビューモデル。
/// </summary>
internal sealed class AgentService : ServiceBase
{
    /// <summary>
    /// DAO
    /// </summary>
    private CategoryOptionDao m_dao;

    /// <summary>
    /// コンストラクター
    /// </summary>
    private AgentService()
    {
        // The DAO is fetched once and kept for the life of this single service instance.
        m_dao = CategoryOptionDao.GetInstance();
    }

    static AgentService()
    {
        instance = null;
    }

    #region 单例(常设模式)

    /// <summary>
    /// 单例
    /// </summary>
    private static AgentService instance = null;

    /// <summary>
    /// 实例
    /// </summary>
    /// <returns>実例</returns>
    public static AgentService GetInstance()
    {
        // The type lock makes the check and the creation atomic, so concurrent first callers share
        // one instance.
        lock (typeof(AgentService))
        {
            if (instance == null)
            {
                instance = new AgentService();
            }
            return instance;
        }
    }
    #endregion


    #region 查询

    /// <summary>
    /// 单条数据信息取得
    /// </summary>
    /// <param name="id">id</param>
    /// <returns>取得结果</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CategoryDisplaySettings GetById(long id)
    {
        CategoryDisplaySettings model = null;
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            con.Open();
            model = m_dao.GetById(id, con);
        }
        return model;
    }


    /// <summary>
    /// 单条数据信息取得。按分类ID
    /// </summary>
    /// <param name="id">分类ID</param>
    /// <returns>取得结果</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CategoryDisplaySettings GetSummaryById(long id)
    {
        CategoryDisplaySettings model = null;
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            con.Open();
            // Looks the record up by its category id, not by the record's own Id as GetById does.
            model = m_dao.GetByCategoryId(id, con);
        }
        return model;
    }

    /// <summary>
    /// 列表取得。有效的数据
    /// </summary>
    /// <param name="keyWords">keyWords</param>
    /// <param name="fields">fields</param>
    /// <param name="enable">enable</param>
    /// <returns>取得结果</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CategoryDisplaySettings> Search(string keyWords, List<string> fields, int enable)
    {
        List<CategoryDisplaySettings> resultList = new List<CategoryDisplaySettings>();
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            con.Open();
            resultList = m_dao.GetEnabled(con);
        }
        return resultList;
    }

    /// <summary>
    /// 列表取得。有效的数据
    /// </summary>
    /// <param name="keyWords">keyWords</param>
    /// <param name="fields">fields</param>
    /// <returns>取得结果</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CategoryDisplaySettings> Search(string keyWords, List<string> fields)
    {
        // Supplies 1 as the enable argument.
        return this.Search(keyWords, fields, 1);
    }
    #endregion

    #region 验证

    /// <summary>
    /// 存在チェック
    /// </summary>
    /// <param name="id">查询参数</param>
    /// <returns>チェック結果</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id)
    {
        // The initial true is only a placeholder: the DAO result replaces it, and if the call
        // throws, the exception propagates instead.
        bool iFlag = true;
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            con.Open();
            iFlag = m_dao.ExistsById(id, con);
        }
        return iFlag;
    }

    /// <summary>
    /// 存在チェック。按分类ID
    /// </summary>
    /// <param name="id">分类ID</param>
    /// <returns>チェック結果</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool HasRecord(long id)
    {
        bool iFlag = true;
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            con.Open();
            iFlag = m_dao.ExistsByCategoryId(id, con);
        }
        return iFlag;
    }
    #endregion

    #region 数据保存

    /// <summary>
    /// 对象信息保存
    /// </summary>
    /// <param name="model">model</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(CategoryDisplaySettings model)
    {
        // Nothing is written and no error is raised when model is null or its Id is not above
        // EntityBase.ID_NONE.
        if (model == null || model.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            try
            {
                con.Open();
                // The existence check chooses Update or Insert; both the check and the write run
                // on the same connection, without a transaction.
                if (m_dao.ExistsById(model.Id, con))
                {
                    m_dao.Update(model, con);
                }
                else
                {
                    m_dao.Insert(model, con);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and then wrapped and rethrown to the caller.
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 对象信息保存
    /// </summary>
    /// <param name="model">model</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<CategoryDisplaySettings> model)
    {
        bool result = true;
        // A null or empty list counts as success and no connection is opened.
        if (model == null || model.Count == 0)
        {
            return result;
        }

        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            try
            {
                con.Open();
                // Rows are written one at a time with no transaction, and unlike Save, no row Id
                // is compared with ID_NONE.
                foreach (CategoryDisplaySettings row in model)
                {
                    if (m_dao.ExistsById(row.Id, con))
                    {
                        m_dao.Update(row, con);
                    }
                    else
                    {
                        m_dao.Insert(row, con);
                    }
                }
            }
            catch (Exception ex)
            {
                // The first failure ends the loop. Rows already written stay written, and the
                // caller only sees false, because the exception is logged and not rethrown.
                result = false;
                Logger.Error(ex);
            }
        }

        return result;
    }



    /// <summary>
    /// 对象信息删除
    /// </summary>
    /// <param name="idList">idList</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> idList)
    {
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                con.Open();
                // Every delete that DeleteByIds runs on this connection is committed together, or
                // rolled back together if any step throws.
                tran = con.BeginTransaction();
                m_dao.DeleteByIds(idList, con);
                tran.Commit();
            }
            catch (Exception ex)
            {
                // tran is still null when Open or BeginTransaction itself failed, and then there
                // is nothing to roll back.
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
    /// 对象信息全部清除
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
                // Running DropTable inside the transaction means a failure leaves the existing
                // rows in place after the rollback.
                m_dao.DropTable(con);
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
    /// 対象信息保存
    /// </summary>
    /// <param name="models">models</param>
    /// <returns>bool</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool TrySaveAll(List<CategoryDisplaySettings> models)
    {
        // Behaves exactly like SaveAll, including returning true for a null or empty list.
        return this.SaveAll(models);
    }
    #endregion
}
