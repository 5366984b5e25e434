/*
 * Wraps TagStore calls for ProductUnit records. Each public method opens its own SQLite connection
 * through DatabaseSetup.OpenConnection(false), calls the matching TagStore method, and disposes
 * the connection before returning. Save, DeleteAllByIds and Clear run inside a transaction; on
 * failure it is rolled back, and the error is logged and rethrown as DataAccessException. SaveAll
 * instead works without a transaction, logs each failing entity, keeps going, and reports failure
 * through its bool result. GetInstance supplies one shared instance whose public methods are
 * synchronized, so calls run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using App.Customers;

internal sealed class TableRecordService : ServiceBase {
    /// <summary>
    /// The TagStore instance is fetched once in the constructor and used by every method.
    /// </summary>
    private TagStore tagStore;
    private static TableRecordService tlClient;

    private TableRecordService() {
        tagStore = TagStore.GetInstance();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static TableRecordService GetInstance() {
        if (tlClient == null) {
            tlClient = new TableRecordService();
        }
        return tlClient;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public ProductUnit FindById(long id) {
        ProductUnit entity = null;
        // The explicit Open follows OpenConnection(false), and the using block disposes the
        // connection before the result is returned. Whatever TagStore.FindById gives back is
        // returned, including null.
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            conn.Open();
            entity = tagStore.FindById(id, conn);
        }
        return entity;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public ProductUnit FindByCode(string code) {
        ProductUnit entity = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            conn.Open();
            // The code is passed to TagStore.FindByName as the name to look up.
            entity = tagStore.FindByName(code, conn);
        }
        return entity;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool ExistsById(long id) {
        // The initial true is always replaced by TagStore's answer. If opening the connection or
        // the check throws, the exception propagates instead of true being returned.
        bool bResult = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            conn.Open();
            bResult = tagStore.Exists(id, conn);
        }
        return bResult;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool ExistsByCode(string code) {
        bool bResult = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            conn.Open();
            bResult = tagStore.ExistsByName(code, conn);
        }
        return bResult;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Save(ProductUnit entitys) {
        // A null entity, or one whose Id is at or below EntityBase.ID_NONE, is skipped silently:
        // no exception and nothing written.
        if (entitys == null || entitys.Id <= EntityBase.ID_NONE) {
            return;
        }
        // 保存
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction trans = null;
            try {
                conn.Open();
                trans = conn.BeginTransaction();
                // The existence check and the following Update or Insert share one transaction, so
                // a failure in either rolls back the write.
                if (tagStore.Exists(entitys.Id, conn)) {
                    tagStore.Update(entitys, conn);
                } else {
                    tagStore.Insert(entitys, conn);
                }
                trans.Commit();
            } catch (Exception ex) {
                // trans is still null when Open or BeginTransaction throws, so there is nothing to
                // roll back. Either way the error is logged and rethrown as DataAccessException,
                // with the original as its inner exception.
                if (trans != null) {
                    trans.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SaveAll(List<ProductUnit> entitys) {
        SQLiteConnection conn = null;
        bool bResult = true;
        // A null or empty list returns true without opening a connection.
        if (entitys == null || entitys.Count == 0) {
            return bResult;
        }
        //保存
        try {
            conn = DatabaseSetup.OpenConnection(false);
            conn.Open();
            foreach (ProductUnit entity in entitys) {
                // Each entity is saved on its own, with no transaction. A failure is logged and
                // marks the whole result false, the loop moves on, and the entities saved before
                // and after it stay written. Null entries are skipped, and unlike Save no Id check
                // is made.
                try {
                    if (entity == null) {
                        continue;
                    }
                    if (tagStore.Exists(entity.Id, conn)) {
                        tagStore.Update(entity, conn);
                    } else {
                        tagStore.Insert(entity, conn);
                    }

                } catch (Exception ex) {
                    bResult = false;
                    Logger.Error(ex);
                }
            }
        } finally {
            // The finally disposes the connection whether the loop completes or Open throws.
            // Errors from OpenConnection or Open are not caught here and propagate to the caller.
            if (conn != null) {
                conn.Dispose();
            }
        }
        return bResult;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteAllByIds(List<long> idList) {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction trans = null;
            try {
                conn.Open();
                trans = conn.BeginTransaction();
                // The transaction is committed only after DeleteByIds returns, and any exception
                // rolls back what it did on this connection.
                tagStore.DeleteByIds(idList, conn);
                trans.Commit();
            } catch (Exception ex) {
                if (trans != null) {
                    trans.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Clear() {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false)) {
            SQLiteTransaction trans = null;
            try {
                conn.Open();
                trans = conn.BeginTransaction();
                // Uses the same commit-or-rollback pattern as DeleteAllByIds, applied to
                // TagStore.DeleteAll.
                tagStore.DeleteAll(conn);
                trans.Commit();
            } catch (Exception ex) {
                if (trans != null) {
                    trans.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool TrySaveAll(List<ProductUnit> entitys) {
        // Delegates straight to SaveAll, so it returns the same bool and still lets connection
        // errors propagate.
        return SaveAll(entitys);
    }
}
