/*
 * Provides a singleton service over SettingsStore2 for key and value settings, whose data methods
 * open their own SQLite connection from DatabaseSetup, call the store and dispose the connection.
 * Every public member is Synchronized, so calls on the instance never overlap. Writes come in two
 * styles. Save, SaveInTransaction, Update, UpdateAll and DeleteAll run inside one transaction,
 * roll back on failure and rethrow as DataAccessException. SaveAllSafely and SaveAll work one row
 * at a time without a transaction and report failure through their boolean result.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

///  <summary>
///  单号配置服务
///  </summary>
internal sealed class StockFlowRepository3 : ServiceBase
{
    /// <summary>
    /// The store that runs the SQL; it is fetched once when the singleton is built.
    /// </summary>
    private SettingsStore2 SettingsStore;

    private static StockFlowRepository3 s_instance;

    private StockFlowRepository3()
    {
        this.SettingsStore = SettingsStore2.GetInstance();
    }

    /// <summary>
    /// Synchronized on the type, so only one instance is ever created.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static StockFlowRepository3 GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = new StockFlowRepository3();
        }
        return s_instance;
    }

    ///  <summary>
    ///  判断指定单号的配置是否已启用
    ///  </summary>
    ///  <param name="no"></param>
    ///  <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool IsVerified(string no)
    {
        // True only when a setting exists for no and its value equals ENABLED_FLAG exactly; a
        // missing setting counts as not enabled, and errors from FindByNo propagate.
        NameValuePair setting = FindByNo(no);
        return setting != null && "ENABLED_FLAG".Equals(setting.Value);
    }

    ///  <summary>
    ///  获取指定单号的配置
    ///  </summary>
    ///  <param name="no"></param>
    ///  <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public NameValuePair FindByNo(string no)
    {
        NameValuePair value = null;
        // A null connection returns null instead of throwing; failures after that point are logged
        // and rethrown as DataAccessException.
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            if (conn == null)
            {
                return null;
            }
            try
            {
                conn.Open();
                value = SettingsStore.GetSettingByKey(no, conn);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
        return value;
    }

    ///  <summary>
    ///  获取所有配置
    ///  </summary>
    ///  <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<NameValuePair> FindAll()
    {
        // The empty list is replaced by what GetAllSettings returns, and errors from opening or
        // reading propagate unwrapped.
        List<NameValuePair> values = new List<NameValuePair>();
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            values = SettingsStore.GetAllSettings(conn);
        }
        return values;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Refresh(NameValuePair entity)
    {
    }

    ///  <summary>
    ///  查询配置
    ///  </summary>
    ///  <param name="keyword"></param>
    ///  <param name="fields"></param>
    ///  <param name="page"></param>
    ///  <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<NameValuePair> Search(string keyword, List<string> fields, int page)
    {
        // This body does not read keyword, fields or page; the result is the full list, the same
        // as FindAll.
        List<NameValuePair> values = new List<NameValuePair>();
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            values = SettingsStore.GetAllSettings(conn);
        }
        return values;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<NameValuePair> Search(string keyword, List<string> fields)
    {
        // Delegates with page 1.
        return this.Search(keyword, fields, 1);
    }

    ///  <summary>
    ///  判断指定单号的配置是否存在
    ///  </summary>
    ///  <param name="no"></param>
    ///  <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool DeleteByNo(string no)
    {
        // Returns whether the key existed before this call: true means DeleteSetting ran, and
        // false means nothing was deleted.
        bool exists = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            exists = SettingsStore.SettingExists(no, conn);
            if (exists)
            {
                SettingsStore.DeleteSetting(no, conn);
            }
        }
        return exists;
    }

    ///  <summary>
    ///  保存配置，存在则更新，否则新增
    ///  </summary>
    ///  <param name="entity"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Save(NameValuePair entity)
    {
        // A null entity is ignored without touching the database.
        if (entity == null)
        {
            return;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                // The existence check and the insert or update share one transaction, so a failure
                // in either rolls back both; transaction stays null if Open or BeginTransaction
                // throws, which is why it is checked before Rollback.
                transaction = conn.BeginTransaction();
                if (SettingsStore.SettingExists(entity.GetKey(), conn))
                {
                    SettingsStore.UpdateSetting(entity, conn);
                }
                else
                {
                    SettingsStore.InsertSetting(entity, conn);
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
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    ///  <summary>
    ///  在事务中保存配置
    ///  </summary>
    ///  <param name="entity"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void SaveInTransaction(NameValuePair entity)
    {
        if (entity == null)
        {
            return;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // Same steps as Save: an existence check by entity.GetKey(), then an update or
                // insert, committed together.
                if (SettingsStore.SettingExists(entity.GetKey(), conn))
                {
                    SettingsStore.UpdateSetting(entity, conn);
                }
                else
                {
                    SettingsStore.InsertSetting(entity, conn);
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
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    ///  <summary>
    ///  更新配置
    ///  </summary>
    ///  <param name="entity"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Update(NameValuePair entity)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // Unlike Save, there is no existence check and no fallback to insert.
                SettingsStore.UpdateSetting(entity, conn);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                    transaction.Dispose();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    ///  <summary>
    ///  批量更新配置
    ///  </summary>
    ///  <param name="entities"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateAll(List<NameValuePair> entities)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // All updates commit together or not at all: if the third of five throws, the
                // first two are rolled back as well, and a null list also ends up as
                // DataAccessException.
                foreach (NameValuePair entity in entities)
                {
                    SettingsStore.UpdateSetting(entity, conn);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                    transaction.Dispose();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    ///  <summary>
    ///  逐条保存配置，单条失败不影响其余
    ///  </summary>
    ///  <param name="entities"></param>
    ///  <returns>全部成功返回true</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SaveAllSafely(List<NameValuePair> entities)
    {
        bool result = true;
        // A null or empty list returns true without opening a connection.
        if (entities == null || entities.Count == 0)
        {
            return result;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            // A failure to open the connection happens outside the try for each entity and
            // propagates to the caller unwrapped.
            conn.Open();
            foreach (NameValuePair entity in entities)
            {
                // Each entity has its own try and there is no transaction. For three entities
                // where the second throws, the first and third are still saved and the method
                // returns false; a null entity fails the same way through GetKey.
                try
                {
                    if (SettingsStore.SettingExists(entity.GetKey(), conn))
                    {
                        SettingsStore.UpdateSetting(entity, conn);
                    }
                    else
                    {
                        SettingsStore.InsertSetting(entity, conn);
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

    ///  <summary>
    ///  删除所有配置
    ///  </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // The clear runs inside the transaction, so a failure rolls back and rethrows as
                // DataAccessException.
                SettingsStore.ClearSettings(conn);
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

    ///  <summary>
    ///  批量保存配置
    ///  </summary>
    ///  <param name="entities"></param>
    ///  <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SaveAll(List<NameValuePair> entities)
    {
        // Same behaviour as SaveAllSafely: one row at a time, no transaction, and a boolean
        // result.
        return SaveAllSafely(entities);
    }
}
