/*
 * Gives callers access to stored rule definitions without handling connections themselves: each
 * public method opens its own connection from DatabaseSetup, passes it to the shared
 * couponRepository and disposes it before returning. Single saves, deletes and the clear run
 * inside a transaction that is rolled back on failure, logged and rethrown as DataAccessException.
 * The batch save instead keeps going past failed items and reports failure through its return
 * value. All public methods are synchronized on the singleton, so only one runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using App.Customers;

sealed class ChargeRuleService  : ServiceBase
{
    /// <summary>
    /// Obtained once in the constructor and shared by every method.
    /// </summary>
    private CouponRepository2 couponRepository;

    private static ChargeRuleService _Instance = null;

    private ChargeRuleService() {
        this.couponRepository = CouponRepository2.GetInstance();            
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static ChargeRuleService GetInstance() {
        if (_Instance == null) {
            _Instance = new ChargeRuleService();
        }            
        return _Instance;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public CouponDefinition2 GetById(long id) {
        // Stays null when no definition has this id.
        CouponDefinition2 rule = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            conn.Open();
            rule = this.couponRepository.FindById(id, conn);
        }
        return rule;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<CouponDefinition2> GetByEnable(int enable) {
        // Returning inside the using disposes the connection only after the list has been built,
        // so the caller gets a fully read list.
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            conn.Open();
            return this.couponRepository.FindByEnable(enable, conn);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<CouponDefinition2> GetEnabled() {
        // Calls the synchronized GetByEnable while already holding the lock; the monitor is
        // reentrant, so this does not block.
        return this.GetByEnable(EntityBase.ENABLE_ENABLED);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool Exists(long id) {
        bool exists = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            conn.Open();
            exists = this.couponRepository.Exists(id, conn);
        }
        return exists;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Save(CouponDefinition2 rule) {
        // Null records and ids at or below ID_NONE are skipped without an error, so nothing is
        // written for them.
        if (rule == null || rule.Id <= EntityBase.ID_NONE) {
            return;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction tranAction = null;
            try {
                conn.Open();
                tranAction = conn.BeginTransaction();
                // The existence check and the write share one transaction, so choosing between
                // update and insert and the write itself commit or roll back together.
                if (this.couponRepository.Exists(rule.Id, conn)) {
                    this.couponRepository.Update(rule, conn);
                } else {
                    this.couponRepository.Insert(rule, conn);
                }
                tranAction.Commit();
            } catch (Exception e) {
                // tranAction is still null if Open or BeginTransaction threw, and then there is
                // nothing to roll back.
                if (tranAction != null) {
                    tranAction.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SaveAll(List<CouponDefinition2> rules) {
        // Null or empty input counts as success.
        bool result = true;
        if (rules == null || rules.Count == 0) {
            return result;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            try {
                conn.Open();
                foreach (CouponDefinition2 rule in rules) {
                    // Each rule is tried on its own with no transaction, and unlike Save no Id
                    // check is made. For example, with three rules where the second throws, the
                    // first and third are still written and the method returns false.
                    try {
                        if (this.couponRepository.Exists(rule.Id, conn)) {
                            this.couponRepository.Update(rule, conn);
                        } else {
                            this.couponRepository.Insert(rule, conn);
                        }
                    } catch (Exception e) {
                        result = false;
                        Logger.Error(e);
                    }
                }
            } finally {
                if (conn != null) {
                    conn.Dispose();
                }
            }
        }
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids) {
        // All deletes share one transaction, so on failure none of the ids is removed.
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction tranAction = null;
            try {
                conn.Open();
                tranAction = conn.BeginTransaction();
                this.couponRepository.DeleteAll(ids, conn);
                tranAction.Commit();
            } catch (Exception e) {
                if (tranAction != null) {
                    tranAction.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void ClearAll() {
        // Empties the table through DropTable inside a transaction; the table itself remains.
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction tranAction = null;
            try {
                conn.Open();
                tranAction = conn.BeginTransaction();
                this.couponRepository.DropTable(conn);
                tranAction.Commit();
            } catch (Exception e) {
                if (tranAction != null) {
                    tranAction.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// Behaves exactly as SaveAll, including its return value.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SaveBatch(List<CouponDefinition2> rules) {
        return this.SaveAll(rules);
    }
}
