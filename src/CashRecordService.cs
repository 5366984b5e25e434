/*
 * A process-wide singleton that reads, upserts and deletes PassProductRefundRecord rows in the
 * local SQLite database through RefundRecordRepository. Each query or write opens its own
 * connection with DatabaseSetup.OpenConnection(false), calls Open, hands the connection to the
 * repository and disposes it when the using block ends, so no connection outlives a call. Every
 * method is marked Synchronized, so calls on the single instance run one at a time. Save, SaveAll,
 * DeleteByIds and ClearAll each run inside one transaction; any exception rolls it back, is
 * logged, and is rethrown as DataAccessException with the original exception kept as the inner
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class CashRecordService : ServiceBase
{
    #region 宣告變數
    /// <summary>
    /// Obtained once in the constructor; every database call of this service goes through it, using
    /// a connection opened here.
    /// </summary>
    private RefundRecordRepository _refundRecordRepository;
    /// <summary>
    /// 單一實體
    /// </summary>
    private static CashRecordService instance;
    #endregion
    #region 單一實體

    /// <summary>
    /// 單一實體
    /// </summary>
    private CashRecordService()
    {
        _refundRecordRepository = RefundRecordRepository.GetInstance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CashRecordService GetInstance()
    {
        // Synchronized on a static method locks the type, so two threads cannot both see null and
        // each build an instance.
        if (instance == null) { instance = new CashRecordService(); }
        return instance;
    }

    #endregion
    #region 基本查詢
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PassProductRefundRecord GetById(Int64 e)
    {
        PassProductRefundRecord result = null;
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            con.Open();
            // Reads use no transaction; the using block disposes the connection even if FindById
            // throws.
            result = _refundRecordRepository.FindById(e, con);
        }
        return result;
    }
    /// <summary>
    /// 查詢並按照排序
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PassProductRefundRecord> ListByEnable(int e)
    {
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            con.Open();
            // Returning from inside the using block still disposes the connection before the
            // caller receives the list.
            return _refundRecordRepository.FindByEnable(e, con);
        }
    }
    /// <summary>
    /// 查詢已排序資料
    /// </summary>

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PassProductRefundRecord> ListEnabled()
    {
        // The lock is re-entrant, so the nested Synchronized call to ListByEnable does not
        // deadlock.
        return ListByEnable(EntityBase.ENABLE_ENABLED);
    }
    #endregion
    #region 依id查詢是否有資料
    /// <summary>
    /// 依id查询存不存在本地数据库
    /// </summary>
    /// <param name="e">Id</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteById(long e)
    {
        // Deletes the record when it exists. It returns false when the id is absent.
        bool result = true;
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            con.Open();
            // The check and the delete share one connection but no transaction. The return value
            // reports whether the row existed before the delete, not how many rows the delete
            // affected.
            result = _refundRecordRepository.Exists(e, con);
            if (result)
            {
                _refundRecordRepository.DeleteById(e, con);
            }
        }
        return result;
    }

    #endregion
    #region 基本儲存
    /// <summary>
    /// 基本儲存1
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(PassProductRefundRecord e)
    {
        // A null record, or one whose Id is at or below EntityBase.ID_NONE, is skipped without an
        // error or any database work.
        if (e == null || e.Id <= EntityBase.ID_NONE) { return; }
        using (SQLiteConnection scon = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction stran = null;
            try
            {
                scon.Open();
                stran = scon.BeginTransaction();

                // Exists chooses between Update and Insert inside the transaction, so the check
                // and the write commit or roll back together.
                if (_refundRecordRepository.Exists(e.Id, scon))
                {
                    _refundRecordRepository.Update(e, scon);
                }
                else
                {
                    _refundRecordRepository.Insert(e, scon);
                }

                stran.Commit();
            }
            catch (Exception ex)
            {
                // stran is still null when Open or BeginTransaction failed, and then there is
                // nothing to roll back.
                if (stran != null) { stran.Rollback(); }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
    /// <summary>
    /// 基本儲存2
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveAll(List<PassProductRefundRecord> e)
    {
        // A null or empty list returns before a connection is opened. Unlike Save, items are not
        // filtered by Id. All upserts share one transaction, so one failing item rolls back the
        // whole batch.
        if (e == null || e.Count == 0) { return; }
        using (SQLiteConnection scon = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction stran = null;
            try
            {
                scon.Open();
                stran = scon.BeginTransaction();

                foreach (PassProductRefundRecord p in e)
                {
                    if (_refundRecordRepository.Exists(p.Id, scon))
                    {
                        _refundRecordRepository.Update(p, scon);
                    }
                    else
                    {
                        _refundRecordRepository.Insert(p, scon);
                    }
                }

                stran.Commit();
            }
            catch (Exception ex)
            {
                if (stran != null) { stran.Rollback(); }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
    /// <summary>
    /// 依id列表刪除資料
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<Int64> e)
    {
        using (SQLiteConnection scon = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction stran = null;
            try
            {
                scon.Open();
                stran = scon.BeginTransaction();

                // The whole id list goes to the repository in one call inside the transaction.
                // This method makes no null or empty check of its own.
                _refundRecordRepository.DeleteByIds(e, scon);

                stran.Commit();
            }
            catch (Exception ex)
            {
                if (stran != null) { stran.Rollback(); }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
    /// <summary>
    /// 清除所有資料
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (SQLiteConnection scon = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction stran = null;
            try
            {
                scon.Open();
                stran = scon.BeginTransaction();

                // The repository's DropTable runs inside the transaction. This service does not
                // recreate the table afterwards.
                _refundRecordRepository.DropTable(scon);

                stran.Commit();
            }
            catch (Exception ex)
            {
                if (stran != null) { stran.Rollback(); }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
    #endregion
}
