/*
 * Provides employee lookups, saves, deletes and permission checks. Each method opens its own
 * SQLite connection from DatabaseSetup and hands the SQL work to UserDao, with StoreInfoRepository
 * and OperatorStore used for roles and role permissions. The service is a lazily created singleton
 * whose public methods are all Synchronized, so calls run one at a time and nested calls re-enter
 * the same lock. Upsert, DeleteByIds, DeleteAll and SaveUser run in a transaction that is rolled
 * back, logged and rethrown as DataAccessException on failure. UpsertAll instead logs each failing
 * row and reports the outcome as a bool.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;
using Dortetia.Pos.App.Dao;
using S = StringTable;

/// 员工服务类。
/// 负责对员工进行操作，如浏览、创建、修改、删除等。
internal sealed class UserService : ServiceBase
{
    #region fields
    private UserDao employeeDao;
    private StoreInfoRepository roleDao;
    private OperatorStore rolePermissionDao;
    private static UserService instance = null;
    #endregion

    #region constructors
    /// <summary>
    /// Fetches the three data-access singletons once; every method then reuses them with a
    /// connection of its own.
    /// </summary>
    private UserService()
    {
        employeeDao = UserDao.GetInstance();
        roleDao = StoreInfoRepository.GetInstance();
        rolePermissionDao = OperatorStore.GetInstance();
    }
    #endregion

    #region methods
    /// 创建类的唯一允许实例。
    /// 采用延迟加载模式，即懒汉式。
    /// 添加同步特性实现线程安全。
    /// 类的唯一允许实例
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static UserService GetInstance()
    {
        if (instance == null)
        {
            instance = new UserService();
        }
        return instance;
    }

    /// 根据标识查询员工
    /// 标识
    /// 员工
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Operator GetById(long id)
    {
        // The connection is opened here and disposed by the using block even when the call throws;
        // the same open-use-dispose pattern repeats in every method below.
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            return employeeDao.GetUserById(id, conn);
        }
    }

    /// 根据标识查询员工
    /// 标识
    /// 员工
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Operator GetByUid(string uid)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // The uid argument goes to the job-number lookup, so callers must supply a job number.
            return employeeDao.GetUserByJobNumber(uid, conn);
        }
    }


    /// 查询有效的员工列表
    /// 员工列表
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Operator> GetAll()
    {
        // Passes enable 1 and an empty keyword to GetPage, re-entering the lock already held.
        return this.GetPage(1, string.Empty);
    }

    /// 查询员工列表
    /// 启用状态（0为禁用,1为启用）
    /// 搜索关键字
    /// 员工列表
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Operator> GetPage(int enable, string keyword)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            return employeeDao.SearchUsers(enable, keyword, conn);
        }
    }

    /// 员工数
    /// 员工数
    [MethodImpl(MethodImplOptions.Synchronized)]
    public int Count()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            return employeeDao.CountUsers(conn);
        }
    }

    /// 根据标识查询员工是否存在
    /// 标识
    /// 存在或不存在
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            return employeeDao.ExistsUserById(id, conn);
        }
    }

    /// 根据工号查询员工是否存在
    /// 工号
    /// 存在或不存在
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string jobNumber)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            return employeeDao.ExistsJobNumber(jobNumber, conn);
        }
    }

    /// 保存、修改员工信息（不包含密码）
    /// 员工
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Upsert(Operator employee)
    {
        // A null employee, or one with Id at or below ID_NONE, is ignored without error, so a
        // record must already have an id before it reaches this method.
        if (employee == null || employee.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            // Declared before the try so the catch can tell whether a transaction began; if Open
            // or BeginTransaction throws, tran is still null and nothing is rolled back.
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                // The existence check runs in the same transaction, so the choice between update
                // and insert commits or rolls back together with the write.
                if (employeeDao.ExistsUserById(employee.Id, conn))
                {
                    employeeDao.UpdateUser(employee, conn);
                }
                else
                {
                    employeeDao.InsertUser(employee, conn);
                }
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

    /// 批量保存、修改员工信息（不包含密码）
    /// 员工列表
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool UpsertAll(List<Operator> lists)
    {
        bool flag = true;
        // A null or empty list counts as success, and no connection is opened.
        if (lists == null || lists.Count == 0)
        {
            return flag;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // No transaction spans the loop, so each row is written on its own. A failing row,
            // including a null entry whose Id access throws, only clears the flag and is logged.
            // With three rows where the second fails, the first and third are written and the
            // method returns false.
            foreach (Operator employee in lists)
            {
                try
                {
                    if (employeeDao.ExistsUserById(employee.Id, conn))
                    {
                        employeeDao.UpdateUser(employee, conn);
                    }
                    else
                    {
                        employeeDao.InsertUser(employee, conn);
                    }
                }
                catch (Exception ex)
                {
                    flag = false;
                    Logger.Error(ex);
                }
            }
        }
        return flag;
    }

    /// 批量删除员工
    /// 员工标识列表
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> idList)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                // All ids are removed under one transaction, so a failure rolls back every delete
                // in the list.
                employeeDao.DeleteUsers(idList, conn);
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

    /// 物理删除员工信息
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();
                employeeDao.ClearUsers(conn);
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

    /// 批量导入员工信息（不包含密码）
    /// 员工列表
    /// 导入是否成功
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool BatchSave(List<Operator> lists)
    {
        // Same result as UpsertAll: true for an empty list, false when any row failed.
        return this.UpsertAll(lists);
    }

    /// 是否存在权限
    /// 员工
    /// 权限标识
    /// 存在或不存在
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool HasPermission(long id, string permission)
    {
        bool flag = false;
        // Seven keys start out granted, and they stay the result unless a role or system-user
        // decision below replaces them. CurrentCashierHasPermission repeats this list, so the two
        // lists must match.
        if (S.Get(-923102050) == permission || S.Get(-923101430) == permission || S.Get(-923101404) == permission || S.Get(-923103098) == permission || S.Get(-923101343) == permission || S.Get(-923102140) == permission || S.Get(-923102106) == permission)
        {
            flag = true;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            Operator employee = employeeDao.GetUserById(id, conn);
            // An unknown or disabled employee falls through with the default, so such an id still
            // gets the seven default keys and nothing else.
            if (employee != null && employee.Enable == EntityBase.ENABLE_ENABLED)
            {
                if (employee.RoleId > EntityBase.ID_NONE)
                {
                    StoreInfo role = roleDao.FindById(employee.RoleId, conn);
                    if (role != null && role.Enable == EntityBase.ENABLE_ENABLED)
                    {
                        // An enabled role replaces the default outright, so a default key is
                        // denied when the role does not list it. A missing or disabled role keeps
                        // the default.
                        flag = rolePermissionDao.Exists(role.Id, permission, conn);
                    }
                }
                else if(employee.IsSystem)
                {
                    // System users without a role get every key except the default-granted
                    // Disable restrictions; the two default-granted discount keys stay granted.
                    return !flag || S.Get(-923102140) == permission || S.Get(-923102106) == permission;
                }
            }
        }
        // For example, an enabled non-system user with RoleId at or below ID_NONE gets true for
        // the seven keys and false for any other.
        return flag;
    }

    /// 当前登录员工是否存在权限
    /// 权限标识
    /// 存在或不存在
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool CurrentCashierHasPermission(string permission)
    {
        bool flag = false;
        if (S.Get(-923102050) == permission || S.Get(-923101430) == permission || S.Get(-923101404) == permission || S.Get(-923103098) == permission || S.Get(-923101343) == permission || S.Get(-923102140) == permission || S.Get(-923102106) == permission)
        {
            flag = true;
        }
        // With no logged-in cashier, or one without an assigned id, only the default keys are
        // granted and no database is opened.
        if (AppSession.GetInstance().Cashier == null || AppSession.GetInstance().Cashier.Id <= EntityBase.ID_NONE)
        {
            return flag;
        }
        // Otherwise the full check runs for the cashier's id, re-entering the lock this method
        // holds.
        return this.HasPermission(AppSession.GetInstance().Cashier.Id, permission);
    }

    /// 保存、修改员工基本信息（不包含启用状态、密码）
    /// 员工
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveUser(Operator employee)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            // Open and BeginTransaction are outside the try, so a failure there is thrown
            // unwrapped and not logged.
            conn.Open();
            tran = conn.BeginTransaction();
            try
            {
                if (employee.Id > EntityBase.ID_NONE)
                {
                    // Only the fields copied below change; every other stored value, Enable
                    // included, is written back as read. If the lookup yields null, the next line
                    // throws, and the transaction is rolled back and the error rethrown wrapped.
                    Operator existsEmployee = employeeDao.GetUserById(employee.Id, conn);
                    existsEmployee.UpdatedDate = DateHelper.FormatToday();
                    existsEmployee.Name = employee.Name;
                    existsEmployee.Tel = employee.Tel;
                    existsEmployee.RoleId = employee.RoleId;
                    existsEmployee.HasBackendAuth = employee.HasBackendAuth;
                    existsEmployee.HasFrontendAuth = employee.HasFrontendAuth;
                    // The record with id 1 always keeps both auth flags set, whatever the caller
                    // passed.
                    if (existsEmployee.Id == 1L)
                    {
                        existsEmployee.HasBackendAuth = true;
                        existsEmployee.HasFrontendAuth = true;
                    }
                    this.employeeDao.UpdateUser(existsEmployee, conn);
                }
                else
                {
                    // The new Uid and Id are written onto the caller's own object, so the caller
                    // can read the assigned id afterwards. On rollback they remain on the object
                    // even though nothing was stored.
                    employee.Uid = IdDao.GetInstance().GetNewGuid();
                    employee.Id = IdDao.GetInstance().GenerateId(S.Get(-922842834), conn);
                    employee.Enable = EntityBase.ENABLE_ENABLED;
                    employee.CreatedDate = DateHelper.FormatToday();
                    employee.UpdatedDate = DateHelper.FormatToday();
                    employeeDao.InsertUser(employee, conn);
                }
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

    /// 禁用、启用员工
    /// 员工标识
    /// 启用状态（0为禁用,1为启用）
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // No transaction or wrapping here: the single call is the whole write, and its
            // exceptions reach the caller as thrown.
            employeeDao.SetUserEnabled(id, enable, conn);
        }
    }

    /// 删除员工
    /// 员工标识
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            employeeDao.DeleteUser(id, conn);
        }
    }
    #endregion
}
