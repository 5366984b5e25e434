/*
 * Keeps recharge records in a SQLite database behind one shared instance that relies on two other
 * singletons: a record store for the rows and a payment type repository for payment details. Every
 * public method opens its own connection, calls Open, and passes that connection into the store,
 * so all work in one call runs on it. Reads replace each record's payment method with the full
 * entry found by its code. Writes run inside a transaction that is rolled back, logged and
 * rethrown as DataAccessException on any error. All instance methods are Synchronized, so calls on
 * the one instance run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using Microsoft.VisualBasic;
using App.Customers;

sealed class OrderRepository : ServiceBase
{
    private PaymentTypeRepository paymentTypeRepository;
    private RechargeRecordStore rechargeRecordStore;

    /// <summary>
    /// Created lazily by Instance; the constructor is private, so Instance is the only way to
    /// obtain the repository.
    /// </summary>
    private static OrderRepository m_instance;
    private OrderRepository()
    {
        this.rechargeRecordStore = RechargeRecordStore.GetInstance();
        this.paymentTypeRepository = PaymentTypeRepository.GetInstance();
    }
    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads calling Instance at once
    /// cannot both see null and build two repositories.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static OrderRepository Instance()
    {
        if (m_instance == null)
        {
            m_instance = new OrderRepository();
        }
        return m_instance;
    }

    #region 读取

    /// <summary>
    /// Returns null when no record has the Uid. As in the other reads, exceptions from the store
    /// are neither caught nor wrapped, so they reach the caller as thrown.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public RechargeViewModel GetOrder(string Uid)
    {
        RechargeViewModel order = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            order = rechargeRecordStore.FindByUid(Uid, conn);
            if (order != null)
            {
                // The loaded record carries a payment code. It is swapped for the full PaymentType
                // found on the same connection, and is left as loaded when the code is unknown.
                PaymentType payMethod = this.paymentTypeRepository.FindByCode(order.PayMethod.Code, conn);
                if (payMethod != null)
                {
                    order.PayMethod = payMethod;
                }
            }
        }

        return order;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<RechargeViewModel> Search(long BusinessDateBegID, string BusinessDateBeg, string BusinessDateEnd)
    {
        List<RechargeViewModel> orders = new List<RechargeViewModel>();
        SQLiteConnection conn = DatabaseSetup.OpenConnection(false);
        try
        {
            conn.Open();
            // The list returned by the store replaces the empty one created above, so the method
            // returns whatever the store returns for the given range.
            orders = this.rechargeRecordStore.FindRecordsByKeys(BusinessDateBegID, BusinessDateBeg, BusinessDateEnd, conn);
            if (orders.Count > 0)
            {
                // All payment types are read once and matched in memory, so a result of 200
                // records costs one extra query instead of 200.
                List<PaymentType> payMethods = paymentTypeRepository.GetAll(conn);
                PaymentType payMethod = null;
                foreach (var item in orders)
                {
                    payMethod = payMethods.FirstOrDefault(p => p.Code == item.PayMethod.Code);
                    if (payMethod != null)
                    {
                        item.PayMethod = payMethod;
                    }
                }
            }
        }
        finally
        {
            if (conn != null)
            {
                conn.Dispose();
            }
        }
        return orders;
    }
    #endregion

    #region 保存删除等
    /// <summary>
    /// Upserts one record. A null order or a blank Uid is ignored; otherwise the existence of the
    /// Uid decides between update and insert.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(RechargeViewModel order)
    {
        if (order == null || string.IsNullOrWhiteSpace(order.Uid))
        {
            return;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                // The existence check and the write share one transaction, so nothing is committed
                // if the write fails.
                trans = conn.BeginTransaction();
                if (this.rechargeRecordStore.ExistsByUid(order.Uid, conn))
                {
                    rechargeRecordStore.UpdateRecord(order, conn);
                }
                else
                {
                    rechargeRecordStore.InsertRecord(order, conn);
                }
                trans.Commit();
            }
            catch (Exception e)
            {
                // trans is still null when Open or BeginTransaction throws, so in that case there
                // is nothing to roll back.
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public Boolean Exists(string Uid)
    {
        // The initial true is replaced by the store's answer or lost to a thrown exception.
        // Failures here are not wrapped in DataAccessException.
        Boolean result = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            result = rechargeRecordStore.ExistsByUid(Uid, conn);
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveExisting(RechargeViewModel order)
    {
        // The guard checks Id, but insert versus update is still chosen by Uid below. An order
        // with a positive Id and an unknown Uid is therefore inserted.
        if (order == null || order.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                if (this.rechargeRecordStore.ExistsByUid(order.Uid, conn))
                {
                    rechargeRecordStore.UpdateRecord(order, conn);
                }
                else
                {
                    rechargeRecordStore.InsertRecord(order, conn);
                }
                trans.Commit();
            }
            catch (Exception e)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// Upserts a whole list in one transaction, so one failing record rolls back every record of
    /// the call. Two entries with the same Uid are applied in order: the first inserts and the
    /// second updates, because the uncommitted insert is visible on the same connection.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveAll(List<RechargeViewModel> orders)
    {
        if (orders == null || orders.Count == 0)
        {
            return;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                foreach (var item in orders)
                {
                    if (this.rechargeRecordStore.ExistsByUid(item.Uid, conn))
                    {
                        rechargeRecordStore.UpdateRecord(item, conn);
                    }
                    else
                    {
                        rechargeRecordStore.InsertRecord(item, conn);
                    }
                }
                trans.Commit();
            }
            catch (Exception e)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// Inserts unconditionally, without the null, Uid or existence checks that Save makes. Any
    /// error from the store is rolled back, logged and wrapped.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void Insert(RechargeViewModel order)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                rechargeRecordStore.InsertRecord(order, conn);
                trans.Commit();
            }
            catch (Exception e)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// Only updates. Orders with an Id at or below EntityBase.ID_NONE are skipped silently, and
    /// nothing is ever inserted.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateOrder(RechargeViewModel order)
    {
        if (order == null || order.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                rechargeRecordStore.UpdateRecord(order, conn);
                trans.Commit();
            }
            catch (Exception e)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// The Uid list is handed to DisableRecords in one transaction. A null or empty list is passed
    /// through without a check.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<string> Uids)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                rechargeRecordStore.DisableRecords(Uids, conn);
                trans.Commit();
            }
            catch (Exception e)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// Runs ResetTable inside a transaction, so a failure is rolled back, logged and rethrown as
    /// DataAccessException.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                rechargeRecordStore.ResetTable(conn);
                trans.Commit();
            }
            catch (Exception e)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// Delegates to SaveAll. The nested Synchronized call does not block, because the monitor lock
    /// on this is reentrant for the thread that already holds it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveAllOrders(List<RechargeViewModel> orders)
    {
        this.SaveAll(orders);
    }

    #endregion
}
