/*
 * Serves as the single access point for handover records in a local SQLite database, coordinating
 * a handover repository, a payment table and an order store. Every public method is marked
 * Synchronized, so calls on the shared instance run one at a time. Each method opens its own
 * connection, passes it to the repository calls and disposes it on exit. Methods that write run
 * inside a transaction that is rolled back on any exception; the exception is logged and rethrown
 * as DataAccessException wrapping the original.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;


sealed class SettlementStore : ServiceBase
{
    /// <summary>
    /// These repository singletons are fetched once in the private constructor and reused, and each
    /// repository call receives the connection opened by the calling method.
    /// </summary>
    private OrderStore rtShift;
    private ShiftRepository rtHandover;
    private PaymentTable rtTenderPayment;

    /// <summary>
    /// Created lazily by GetInstance; because that static method is Synchronized it locks on the
    /// type, so two threads making the first call at once still get one instance.
    /// </summary>
    private static SettlementStore me;

    private SettlementStore()
        : base()
    {
        this.rtHandover = ShiftRepository.GetInstance();
        this.rtShift = OrderStore.GetInstance();
        this.rtTenderPayment = PaymentTable.GetInstance();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static SettlementStore GetInstance()
    {
        if (me == null)
        {
            me = new SettlementStore();
        }
        return me;
    }

    /// <summary>
    /// 获取交班记录
    /// </summary>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public HandoverViewModel2 GetSettlementByCode(string uId)
    {
        // Payments are read on the same connection as the handover and appended to the lists the
        // loaded handover already holds.
        HandoverViewModel2 rtnHandover = null;

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();

            // If no handover matches uId, this is null and no payments are added.
            rtnHandover = rtHandover.FindByUid(uId, conn);

            // Payments are routed by business type into three lists; a payment of any other type
            // is read but added to none of them.
            if (rtnHandover != null)
            foreach (HandoverSummary temp in rtTenderPayment.getPaymentsNotUpload(uId, conn))
            {
                if (temp.BussinessType == ModBussinessType.ONLINE_TICKET)
                {
                    rtnHandover.CashierTicketPayments.Add(temp);
                }
                else if (temp.BussinessType == ModBussinessType.ONLINE_RECHARGE)
                {
                    rtnHandover.RechargePayments.Add(temp);
                }
                else if (temp.BussinessType == ModBussinessType.ONLINE_BUYPOSS)
                {
                    rtnHandover.BuyPassProductPayments.Add(temp);
                }
            }
        }

        return rtnHandover;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public HandoverViewModel2 GetSettlementById(long hId)
    {
        HandoverViewModel2 rtnHandover = null;

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            rtnHandover = rtHandover.FindById(hId, conn);
        }

        return rtnHandover;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<HandoverViewModel2> ListSettlements(long? workStationId, bool? includeUnClosed)
    {
        // The empty list is replaced by whatever QueryShifts returns; the two nullable arguments
        // are passed through unchanged.
        List<HandoverViewModel2> lstHandover = new List<HandoverViewModel2>();

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            lstHandover = rtHandover.QueryShifts(conn, workStationId, includeUnClosed);
        }

        return lstHandover;


    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<string> ListCodes()
    {
        List<string> lstDate = new List<string>();
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            lstDate = rtHandover.GetUids(conn);
        }

        return lstDate;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool HasSettlement(string date)
    {

        // The initial true is always overwritten by ExistsByUid; if that call throws, the
        // exception propagates and no value is returned. The date argument is used as the uid.
        bool boolExits = true;

        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            boolExits = rtHandover.ExistsByUid(date, conn);
        }

        return boolExits;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void SaveSettlement(HandoverViewModel2 handover)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();

                // The stored record is looked up by the id of handover.Cashier, and in the
                // PREBATCH branch this lookup decides between insert and update.
                HandoverViewModel2 localHandover = rtHandover.FindById(handover.Cashier.Id, conn);

                // A PREBATCH save inserts the handover when none is stored; otherwise it copies
                // only UpdatedDate onto the stored record, so the record's other stored fields
                // stay as they were.
                if (handover.Action == ModAction.PREBATCH)
                {
                    if (localHandover == null)
                    {
                        // 保存交班信息到 handover表
                        rtHandover.Insert(handover, conn);
                    }
                    else
                    {
                        localHandover.UpdatedDate = handover.UpdatedDate;
                        rtHandover.Update(localHandover, conn);
                    }
                }
                else
                {
                    // Any other action overwrites the stored record with the incoming one and then
                    // deletes the orders for the same cashier id, both inside the transaction.
                    rtHandover.Update(handover, conn);
                    rtShift.DeleteOrder(handover.Cashier.Id, conn);
                }

                // Commit comes last, so the handover write and the order deletion are kept or
                // discarded together.
                trans.Commit();
            }
            catch (Exception ex)
            {
                // trans is still null if Open or BeginTransaction threw, and in that case there is
                // nothing to roll back.
                if (trans != null) trans.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }

        }


    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void ReplaceSettlement(HandoverViewModel2 handover)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();

                // The update, payment relinking, saving each of the three typed payment lists and
                // deleting the cashier's orders all share one transaction, so a failure in any
                // step undoes the earlier ones.
                rtHandover.Update(handover, conn);

                // 设置 payment的handoverId为当前生成新的Id
                rtTenderPayment.setHandoverId(handover.Uid, conn);

                // 保存handoverPayment
                foreach (HandoverSummary item in handover.CashierTicketPayments)
                {
                    rtTenderPayment.saveHandoverPayment(item, conn);
                }

                foreach (HandoverSummary item in handover.RechargePayments)
                {
                    rtTenderPayment.saveHandoverPayment(item, conn);
                }

                foreach (HandoverSummary item in handover.BuyPassProductPayments)
                {
                    rtTenderPayment.saveHandoverPayment(item, conn);
                }

                rtShift.DeleteOrder(handover.Cashier.Id, conn);

                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null) trans.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Dispose();
                }
            }

        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void ClearSettlements()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                // SQLite treats dropping a table as part of the transaction, so a failure before
                // Commit leaves the table in place.
                rtHandover.DropTable(conn);
                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null) trans.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteSettlement(String uId)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();
                rtHandover.DeleteByUid(uId, conn);
                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null) trans.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public Counter GetSummary(HeaderFooterModel payment)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            // Returning from inside the using block still disposes the connection once GetSummary
            // has produced its result.
            return rtHandover.GetSummary(payment, conn);
        }
    }

    /// <summary>
    /// 获取到交班payments
    /// </summary>
    /// <param name="uId"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<HandoverViewModel2> ListSettlementsWithPayments(HeaderFooterModel uId)
    {
        List<HandoverViewModel2> lstHandovers = new List<HandoverViewModel2>();
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            List<HandoverSummary> payment;
            lstHandovers = rtHandover.GetListByCriteria(uId, conn);
            // Payments for the whole criteria are read once and then filtered in memory per
            // handover, so 3 handovers and 50 payments cost 150 uid comparisons instead of three
            // extra queries.
            payment = rtTenderPayment.GetTenderPayment(uId, conn);
            foreach (HandoverViewModel2 temp in lstHandovers)
            {
                // handoverPayments is filtered by handover Uid, and the three typed lists below
                // are split from it by type.
                temp.handoverPayments = payment.Where(delegate(HandoverSummary model) { return model.HandoverUid == temp.Uid; }).ToList();
                // Each typed list is a new ObservableCollection that replaces whatever the
                // handover held; payments of other business types remain only in handoverPayments.
                temp.CashierTicketPayments = new System.Collections.ObjectModel.ObservableCollection<HandoverSummary>(temp.handoverPayments.Where(delegate(HandoverSummary model) { return model.BussinessType == ModBussinessType.ONLINE_TICKET; }).ToList());
                temp.RechargePayments = new System.Collections.ObjectModel.ObservableCollection<HandoverSummary>(temp.handoverPayments.Where(delegate(HandoverSummary model) { return model.BussinessType == ModBussinessType.ONLINE_RECHARGE; }).ToList());
                temp.BuyPassProductPayments = new System.Collections.ObjectModel.ObservableCollection<HandoverSummary>(temp.handoverPayments.Where(delegate(HandoverSummary model) { return model.BussinessType == ModBussinessType.ONLINE_BUYPOSS; }).ToList());
            }
        }

        return lstHandovers;
    }
}
