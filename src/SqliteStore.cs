/*
 * Provides one shared service for reading and writing store records and their authorization rows
 * in the local SQLite database. Each public method opens its own connection through
 * DatabaseSetup.OpenConnection(false) and passes it to the repositories fetched in the
 * constructor, so the calls in one method share that connection, and its writes run inside
 * transactions on it. All public methods are marked Synchronized, so calls on the single instance
 * run one at a time. Failures inside a write transaction are rolled back and logged. Most writers
 * then rethrow them as DataAccessException, while SaveAll reports failure through its bool result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using log4net;
using App.Customers;
using Dortetia.Pos.App.Dao;
using System.Data.SQLite;

/// <summary>
/// 门店信息数据访问对象
/// </summary>
sealed class SqliteStore : ServiceBase
{
    // Data Access Object
    private StoreInfoRepository storeInfoRepository;
    private OperatorStore operatorStore;
    private UserDao userDao;

    // Instance of this class
    private static SqliteStore instance;

    /// <summary>
    /// 门店信息数据访问对象
    /// </summary>
    private SqliteStore()
    {
        // The three repositories are fetched once here and reused by every later call.
        storeInfoRepository = StoreInfoRepository.GetInstance();
        operatorStore = OperatorStore.GetInstance();
        userDao = UserDao.GetInstance();
    }

    /// <summary>
    /// 取得类实例
    /// </summary>
    ///
    /// <returns>
    /// 类实例
    /// </returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SqliteStore Instance()
    {
        // For a static method, Synchronized takes a type-wide lock, so concurrent first callers
        // still share one instance.
        if (instance == null)
        {
            instance = new SqliteStore();
        }
        return instance;
    }

    /// <summary>
    /// 根据ID查找门店数据
    /// </summary>
    ///
    /// <param name="p_lngId">
    /// ID
    /// </param>
    ///
    /// <returns>
    /// 门店数据
    /// </returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StoreInfo GetById(long p_lngId)
    {
        StoreInfo status = null;
        // Connection and query exceptions are not caught here and reach the caller unchanged. An
        // unknown id yields whatever FindById returns.
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            status = storeInfoRepository.FindById(p_lngId, conn);
        }

        return status;
    }

    /// <summary>
    /// 根据ID查找门店和授权数据
    /// </summary>
    ///
    /// <param name="p_lngId">
    /// ID
    /// </param>
    ///
    /// <returns>
    /// 门店数据
    /// </returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StoreInfo GetByIdWithAuths(long p_lngId)
    {
        StoreInfo status = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            status = storeInfoRepository.FindById(p_lngId, conn);
            // Items is filled from the operator records that carry the same store id, read on the
            // same connection. This relies on FindById having returned a store.
            status.Items = operatorStore.FindAllById(p_lngId, conn);
        }

        return status;
    }

    /// <summary>
    /// 根据ID查找门店数据
    /// </summary>
    ///
    /// <param name="p_strId">
    /// ID
    /// </param>
    ///
    /// <returns>
    /// 门店数据
    /// </returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StoreInfo GetByUid(String p_strId)
    {
        StoreInfo status = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // The string argument is looked up through FindByName, not by numeric id.
            status = storeInfoRepository.FindByName(p_strId, conn);
        }

        return status;
    }

    /// <summary>
    /// 查找所有门店数据
    /// </summary>
    ///
    /// <returns>
    /// 门店数据集合
    /// </returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StoreInfo> GetAll()
    {
        // Delegates to GetPage with criterion 1 and an empty search value; which rows that selects
        // is decided by the repository's Search.
        return GetPage(1, String.Empty);
    }

    /// <summary>
    /// 根据条件查找门店数据
    /// </summary>
    ///
    /// <param name="p_intCriteria">
    /// 查询条件
    /// </param>
    /// <param name="p_strValue">
    /// 搜索内容
    /// </param>
    ///
    /// <returns>
    /// 门店数据集合
    /// </returns>
    ///
    /// <exception cref="System.Exception">
    /// 如果错误则抛出异常
    /// </exception>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StoreInfo> GetPage(int p_intCriteria, String p_strValue)
    {
        List<StoreInfo> result = new List<StoreInfo>();

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // The criterion and value pass to Search unchanged. Errors from opening the connection
            // or searching are not caught here.
            result = storeInfoRepository.Search(p_intCriteria, p_strValue, conn);
        }

        return result;
    }

    /// <summary>
    /// 判断指定ID的门店是否存在
    /// </summary>
    ///
    /// <param name="p_lngId">
    /// 指定的门店ID
    /// </param>
    ///
    /// <returns>
    /// 是否存在
    /// </returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long p_lngId)
    {
        // The initial true is always replaced by the repository result when the query succeeds;
        // any exception propagates instead.
        bool result = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            result = storeInfoRepository.ExistsById(p_lngId, conn);
        }

        return result;
    }

    /// <summary>
    /// 判断指定Guid的门店是否存在
    /// </summary>
    ///
    /// <param name="p_strGuid">
    /// 指定的门店Guid
    /// </param>
    ///
    /// <returns>
    /// 是否存在
    /// </returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(String p_strGuid)
    {
        bool result = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            result = storeInfoRepository.ExistsByName(p_strGuid, conn);
        }

        return result;
    }

    /// <summary>
    /// 保存门店数据
    /// </summary>
    ///
    /// <param name="p_objStatus">
    /// 门店数据
    /// </param>
    ///
    /// <exception cref="System.Exception">
    /// 如果错误则抛出异常
    /// </exception>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(StoreInfo p_objStatus)
    {
        // A null store, or one whose Id is not above EntityBase.ID_NONE, is ignored silently, so
        // Save never assigns ids. Upsert is the path that generates them.
        if (p_objStatus == null
            || p_objStatus.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                // Open database
                conn.Open();
                // Begin transaction
                trans = conn.BeginTransaction();
                // The existence check runs inside the transaction, so the choice between Update
                // and Insert is committed together with the write itself.
                if (storeInfoRepository.ExistsById(p_objStatus.Id, conn))
                {
                    // Update status data
                    storeInfoRepository.Update(p_objStatus, conn);
                }
                else
                {
                    // Insert status data
                    storeInfoRepository.Insert(p_objStatus, conn);
                }

                // Commit transaction
                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    // Rollback transaction
                    trans.Rollback();
                }
                // After the rollback, the exception is logged and rethrown, wrapped in
                // DataAccessException with the same message.
                Logger.Error(ex);
                // Throw exception
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 保存门店和授权数据
    /// </summary>
    ///
    /// <param name="p_lstStatus">
    /// 门店数据
    /// </param>
    ///
    /// <returns>
    /// 是否全部保存成功
    /// </returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<StoreInfo> p_lstStatus)
    {
        // A null or empty list counts as success and opens no connection.
        bool success = true;
        if (p_lstStatus == null
            || p_lstStatus.Count == 0)
        {
            return success;
        }
        
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            // Open database
            conn.Open();
            // Each store is written in its own transaction, so a failed store does not undo the
            // ones already written.
            foreach (StoreInfo storeItem in p_lstStatus)
            {
                SQLiteTransaction trans = null;
                try
                {
                    trans = conn.BeginTransaction();
                    if (storeInfoRepository.ExistsById(storeItem.Id, conn))
                    {
                        // Update status data
                        storeInfoRepository.Update(storeItem, conn);

                        // For an existing store, the authorization rows are replaced wholesale:
                        // every row with the store id is deleted, then each item in Items is
                        // inserted. A new store only gets the inserts.
                        operatorStore.DeleteById(storeItem.Id, conn);
                        // A null Items throws only after Update has run, and the rollback then
                        // restores that store's earlier data.
                        foreach (PrintLabel clientAuthItem in storeItem.Items)
                        {
                            operatorStore.InsertRecord(clientAuthItem, conn);
                        }
                    }
                    else
                    {
                        // Insert status data
                        storeInfoRepository.Insert(storeItem, conn);

                        foreach (PrintLabel clientAuthItem in storeItem.Items)
                        {
                            operatorStore.InsertRecord(clientAuthItem, conn);
                        }
                    }
                    trans.Commit();
                }
                catch (Exception err)
                {
                    if (trans != null)
                    {
                        trans.Rollback();
                    }
                    // A failure makes the whole call return false, but the loop goes on. If the
                    // second of three stores fails, the first and third are still committed.
                    success = false;
                    Logger.Error(err);
                }
            }
        }

        return success;
    }

    /// <summary>
    /// 删除门店数据
    /// </summary>
    ///
    /// <param name="p_lstId">
    /// 门店ID集合
    /// </param>
    ///
    /// <exception cref="System.Exception">
    /// 如果错误则抛出异常
    /// </exception>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> p_lstId)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                // Open database
                conn.Open();
                // Begin transaction
                trans = conn.BeginTransaction();
                // Delete status and authorize data
                storeInfoRepository.DeleteByIds(p_lstId, conn);
                // Commit transaction
                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    // Rollback transaction
                    trans.Rollback();
                }
                Logger.Error(ex);
                // Throw exception
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 清空门店数据
    /// </summary>
    ///
    /// <exception cref="System.Exception">
    /// 如果错误则抛出异常
    /// </exception>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                // Open database
                conn.Open();
                // Begin transaction
                trans = conn.BeginTransaction();
                // Delete all status data
                storeInfoRepository.ClearAll(conn);
                // Commit transaction
                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    // Rollback transaction
                    trans.Rollback();
                }
                Logger.Error(ex);
                // Throw exception
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 批量保存门店和授权数据
    /// </summary>
    ///
    /// <param name="p_lstStatus">
    /// 门店数据
    /// </param>
    ///
    /// <returns>
    /// 是否全部保存成功
    /// </returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAllWithAuths(List<StoreInfo> p_lstStatus)
    {
        // Behaves exactly like SaveAll. The nested Synchronized call re-enters the lock this
        // thread already holds on the instance.
        return SaveAll(p_lstStatus);
    }

    /// <summary>
    /// 保存门店
    /// 如果门店已经存在则修改否则新建
    /// </summary>
    ///
    /// <param name="p_objStatus">
    /// 门店数据
    /// </param>
    ///
    /// <exception cref="System.Exception">
    /// 如果错误则抛出异常
    /// </exception>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Upsert(StoreInfo p_objStatus)
    {
        // The connection is opened and the transaction started before the try block, so failures
        // there propagate unwrapped and are not logged here.
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            conn.Open();
            trans = conn.BeginTransaction();
            try
            {
                // An Id above EntityBase.ID_NONE selects the update path. Any other Id is treated
                // as a new store and replaced with a generated one.
                if (p_objStatus.Id > EntityBase.ID_NONE)
                {
                    // Only Name, LowestDiscount and UpdatedDate are copied onto the stored record.
                    // Its other stored fields, such as Uid, Enable and CreatedDate, are written
                    // back unchanged.
                    StoreInfo storeStatus = storeInfoRepository.FindById(p_objStatus.Id, conn);

                    // Build update data
                    storeStatus.UpdatedDate = DateHelper.FormatToday();
                    storeStatus.Name = p_objStatus.Name;
                    storeStatus.LowestDiscount = p_objStatus.LowestDiscount;

                    // Update status
                    storeInfoRepository.Update(storeStatus, conn);

                    // Update authorize
                    operatorStore.DeleteById(p_objStatus.Id, conn);

                    // Insert authorize data
                    foreach (String authId in p_objStatus.ClientAuths)
                    {
                        // After the delete, each id in ClientAuths and then each id in WebAuths is
                        // inserted against the store id under its own new guid. An id that appears
                        // in both lists is inserted twice.
                        String guid = IdDao.GetInstance().GetNewGuid();
                        operatorStore.InsertRecord(guid, p_objStatus.Id, authId, conn);
                    }
                    foreach (String authId in p_objStatus.WebAuths)
                    {
                        String guid = IdDao.GetInstance().GetNewGuid();
                        operatorStore.InsertRecord(guid, p_objStatus.Id, authId, conn);
                    }
                }
                else
                {
                    // Build status data
                    p_objStatus.Uid = IdDao.GetInstance().GetNewGuid();
                    // Set Id
                    p_objStatus.Id = IdDao.GetInstance().GenerateId(StringTable.edr(-922842821), conn);
                    // A new store starts enabled, with created and updated dates both set to
                    // today. The Uid and Id set just above are written onto the caller's object,
                    // and the Id is generated on this connection inside the transaction, before
                    // Insert uses it.
                    p_objStatus.Enable = EntityBase.ENABLE_ENABLED;
                    p_objStatus.CreatedDate = DateHelper.FormatToday();
                    p_objStatus.UpdatedDate = DateHelper.FormatToday();

                    // Insert status
                    storeInfoRepository.Insert(p_objStatus, conn);

                    // Insert authorize data
                    foreach (String authId in p_objStatus.ClientAuths)
                    {
                        String guid = IdDao.GetInstance().GetNewGuid();
                        operatorStore.InsertRecord(guid, p_objStatus.Id, authId, conn);
                    }
                    foreach (String authId in p_objStatus.WebAuths)
                    {
                        String guid = IdDao.GetInstance().GetNewGuid();
                        operatorStore.InsertRecord(guid, p_objStatus.Id, authId, conn);
                    }
                }

                // One commit covers the store row and all its authorization rows on either path.
                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// Sets a store's enable flag. Any value other than 1 also calls DeleteUsersByRole with the
    /// store id in the same transaction: 0 updates the flag and removes those users, while 1 only
    /// updates the flag.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long lngId, int en)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            conn.Open();
            trans = conn.BeginTransaction();

            try
            {
                storeInfoRepository.UpdateEnable(lngId, en, conn);
                if (en != 1)
                { 
                    userDao.DeleteUsersByRole(lngId, conn);
                }

                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// Removes the store row, its operator records and the users deleted by DeleteUsersByRole for
    /// the same id in one transaction. If any of the three fails, all are rolled back and the error
    /// is rethrown as DataAccessException.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long lngId)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            conn.Open();
            trans = conn.BeginTransaction();

            try
            {
                storeInfoRepository.DeleteById(lngId, conn);
                operatorStore.DeleteById(lngId, conn);
                userDao.DeleteUsersByRole(lngId, conn);

                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
}
