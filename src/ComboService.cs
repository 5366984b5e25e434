/*
 * Gives the rest of the application access to combo records through one lazily created instance,
 * which forwards each request to the ComboDataAccess singleton. Every public method opens its own
 * SQLite connection from DatabaseSetup.OpenConnection(false), runs one or more data-access calls
 * on it and disposes it before returning, so callers never handle connections. Single saves and
 * deletions run inside a transaction; on failure the transaction is rolled back, the error is
 * logged and a DataAccessException is thrown. SaveAll instead upserts item by item and reports
 * failures through its return value. Every public method is Synchronized, so calls on the instance
 * run one at a time.
 */
using System;
using System.Collections.Generic;

using System.Data.SQLite;

using Newtonsoft.Json;

using Newtonsoft.Json.Linq;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

using App.Customers;



internal sealed class ComboService : ServiceBase
{

    #region Singleton定義

    private static volatile ComboService _instance = null;

    /// <summary>
    /// Fetched once in the constructor and reused by every call.
    /// </summary>
    private ComboDataAccess _aliasDataAccess = null;

    private ComboService()
    {
        _aliasDataAccess = ComboDataAccess.GetInstance();

    }
    static ComboService()
    {

    }

    /// <summary>
    /// Locks the type, so concurrent first calls still create only one instance.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static ComboService GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ComboService();
        }

        return _instance;
    }

    #endregion





    #region 根據Id查詢單筆數據

    /// <summary>
    /// Returns whatever FindById yields for this id. The using block disposes the connection even
    /// if the lookup throws.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public NamedEntity2 GetById(long id)
    {

        NamedEntity2 alias = null;

        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            // The connection is opened here, as in the other methods below.
            conn.Open();

            alias = this._aliasDataAccess.FindById(id, conn);

        }

        return alias;

    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public NamedEntity2 GetByUid(string uid)
    {

        NamedEntity2 alias = null;

        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();

            alias = this._aliasDataAccess.FindByUid(uid, conn);
        }

        return alias;

    }



    #endregion



    #region 查詢數據列表

    /// <summary>
    /// The result comes from FindAllEnabled, run on a fresh connection that is disposed before
    /// returning.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<NamedEntity2> QueryList(string goodsSkuUid, List<string> comboUids, int showInCategory)
    {
        List<NamedEntity2> items = new List<NamedEntity2>();

        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();

            items = this._aliasDataAccess.FindAllEnabled(conn);
        }

        return items;

    }

    /// <summary>
    /// Uses 1 as the default showInCategory. The call into the three-argument overload re-enters
    /// the Synchronized lock that this thread already holds, so it does not block.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<NamedEntity2> QueryList(string goodsSkuUid, List<string> comboUids)
    {
        return this.QueryList(goodsSkuUid, comboUids, 1);

    }


    #endregion



    #region CURD數據操作

    /// <summary>
    /// Opens a connection only for this check. In Save, the same check runs inside the write
    /// transaction instead.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool ExistsById(long id)
    {
        bool isExist = true;

        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();

            isExist = this._aliasDataAccess.ExistsById(id, conn);

        }
        return isExist;

    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string uid)
    {
        bool isExist = true;

        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();

            isExist = this._aliasDataAccess.ExistsByUid(uid, conn);
        }
        return isExist;
    }


    /// <summary>
    /// Upserts one entity, which needs an Id above EntityBase.ID_NONE. A null entity or a smaller
    /// Id returns without touching the database or raising an error. The existence check and the
    /// chosen Update or Insert share one transaction and commit together.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Save(NamedEntity2 alias)
    {
        if (alias == null || alias.Id <= EntityBase.ID_NONE) return;

        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction tran = null;
            try
            {

                conn.Open();
                tran = conn.BeginTransaction();

                if (this._aliasDataAccess.ExistsById(alias.Id, conn))
                {
                    this._aliasDataAccess.Update(alias, conn);
                }
                else
                {
                    this._aliasDataAccess.Insert(alias, conn);
                }
                tran.Commit();
            }
            catch (Exception e)
            {
                // tran is still null when Open or BeginTransaction itself failed, so there is
                // nothing to roll back.
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(e);
                // The original exception is kept as the inner exception, and callers see only
                // DataAccessException.
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// Returns true for a null or empty list without opening a connection. Items are upserted one
    /// at a time without a transaction, and unlike Save there is no Id check. A failing item is
    /// logged, sets the result to false and is skipped: with three items where the second fails,
    /// the first and third are written and false is returned. An exception from conn.Open is not
    /// caught and reaches the caller.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SaveAll(List<NamedEntity2> items)
    {
        bool result = true;

        if (items == null || items.Count == 0) return result;

        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {

            try
            {
                conn.Open();
                foreach (NamedEntity2 detail in items)
                {
                    try
                    {
                        if (this._aliasDataAccess.ExistsById(detail.Id, conn))
                        {
                            this._aliasDataAccess.Update(detail, conn);
                        }
                        else
                        {
                            this._aliasDataAccess.Insert(detail, conn);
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
                if (conn != null) conn.Dispose();
            }
        }
        return result;
    }


    /// <summary>
    /// All deletions share one transaction, so a failure partway rolls back the ones already done
    /// and nothing is removed.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveByIds(List<long> items)
    {
        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction tran = null;
            try
            {
                conn.Open();

                tran = conn.BeginTransaction();

                this._aliasDataAccess.DeleteByIds(items, conn);

                tran.Commit();
            }
            catch (Exception e)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }



    /// <summary>
    /// Empties the table through DeleteAll inside a transaction, with the same rollback, logging
    /// and rethrow as Save.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveAll()
    {

        using (System.Data.SQLite.SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction tran = null;
            try
            {
                conn.Open();
                tran = conn.BeginTransaction();

                this._aliasDataAccess.DeleteAll(conn);

                tran.Commit();
            }
            catch (Exception e)
            {
                if (tran != null)
                {
                    tran.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }

    }



    /// <summary>
    /// Returns the same result as SaveAll. The nested Synchronized call re-enters the lock that
    /// this thread already holds.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool TrySaveAll(List<NamedEntity2> aliases)
    {
        return this.SaveAll(aliases);
    }


    #endregion

}
