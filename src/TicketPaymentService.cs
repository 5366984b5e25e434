/*
 * Local service over a ShoppingCardUserDao that stores ShoppingCardUsage records. It is a lazily
 * created singleton, and its public methods are Synchronized, so calls run one at a time. Each
 * method opens its own connection through DatabaseSetup.OpenConnection(false), opens it, and
 * disposes it on return. Single save, delete and clear run inside a transaction that rolls back on
 * any error, logs it and rethrows it as a DataAccessException. Batch save instead keeps going past
 * failures and reports them through its return value.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using App.Customers;

/// <summary>
/// 储值卡使用记录本地服务
/// </summary>
internal sealed class TicketPaymentService : ServiceBase
{
    private ShoppingCardUserDao dao;
    private static TicketPaymentService instance;

    private TicketPaymentService()
    {
        dao = ShoppingCardUserDao.GetInstance();
    }
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static TicketPaymentService GetInstance()
    {
        if (instance == null)
        {
            instance = new TicketPaymentService();
        }
        return instance;
    }

    /// <summary>
    /// 根据id得到数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public ShoppingCardUsage GetById(long id)
    {
        ShoppingCardUsage ret = null;
        using (SQLiteConnection connect = DatabaseSetup.OpenConnection(false))
        {
            connect.Open();
            ret = dao.FindById(id, connect);
        }
        return ret;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<ShoppingCardUsage> ListByTypeAndTicket(int type, long ticketId)
    {
        using (SQLiteConnection connect = DatabaseSetup.OpenConnection(false))
        {
            connect.Open();
            // Returning inside using still disposes the connection, after the list has been built.
            return dao.FindByEnableAndCustomer(type, ticketId, connect);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<ShoppingCardUsage> ListByTicket(long ticketId)
    {
        // Fixes the type argument to 1; any other type must go through ListByTypeAndTicket.
        return ListByTypeAndTicket(1, ticketId);
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    /// <param name="vo"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Save(ShoppingCardUsage vo)
    {
        // Records with no id, at or below ID_NONE, are ignored silently, because both the
        // existence check and the write key on Id.
        if (vo == null || vo.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection connect = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction cmd = null;
            try
            {
                connect.Open();

                cmd = connect.BeginTransaction();
                // Exists followed by Update or Insert is an upsert by Id, and the transaction
                // keeps the check and the write together on this connection.
                if (dao.Exists(vo.Id, connect))
                {
                    dao.Update(vo, connect);
                }
                else
                {
                    dao.Insert(vo, connect);
                }
                cmd.Commit();
            }
            catch (Exception e)
            {
                // cmd is null when Open or BeginTransaction failed, so there is nothing to roll
                // back.
                if (cmd != null)
                {
                    cmd.Rollback();
                }
                Logger.Error(e);
                // The original exception is kept as the inner exception after it is logged.
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// 批量保存数据
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SaveAll(List<ShoppingCardUsage> list)
    {
        bool fg = true;

        // Null or empty input counts as success and opens no connection.
        if (list == null || list.Count == 0)
        {
            return fg;
        }
        using (SQLiteConnection connect = DatabaseSetup.OpenConnection(false))
        {
            connect.Open();
            foreach (ShoppingCardUsage vo in list)
            {
                // With no transaction, each record commits on its own; a failing record is logged,
                // flips the result to false, and the loop continues. For example, three records
                // with the second failing leave the first and third saved and return false.
                try
                {
                    if (dao.Exists(vo.Id, connect))
                    {
                        dao.Update(vo, connect);
                    }
                    else
                    {
                        dao.Insert(vo, connect);
                    }
                }
                catch (Exception ex)
                {
                    fg = false;
                    Logger.Error(ex);
                }

            }
        }
        return fg;
    }

    /// <summary>
    /// 批量删除
    /// </summary>
    /// <param name="ids"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids)
    {
        using (SQLiteConnection connect = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction cmd = null;
            try
            {
                connect.Open();
                cmd = connect.BeginTransaction();
                // All ids are deleted in one transaction, so a failure leaves every row in place.
                dao.DeleteAll(ids, connect);
                cmd.Commit();
            }
            catch (Exception e)
            {
                if(cmd != null)
                {
                    cmd.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// 清空数据
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (SQLiteConnection connect = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction cmd = null;
            try
            {
                connect.Open();
                cmd = connect.BeginTransaction();
                // Clearing also runs in a transaction, so a failure rolls back and no rows are
                // removed.
                dao.ClearTable(connect);
                cmd.Commit();
            }
            catch (Exception e)
            {
                if (cmd != null)
                {
                    cmd.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SaveAllChecked(List<ShoppingCardUsage> list)
    {
        // Gives the same result as SaveAll, including per-record commits and true for empty input.
        return SaveAll(list);
    }
}
