/*
 * Coordinates sale tickets in the SQLite store as a process-wide singleton, passing row work to
 * the store and repository singletons gathered in the constructor. Every public method is
 * synchronized, opens its own connection, and hands that open connection to each store call, so
 * they share one connection and, for writes, one transaction. Reads load tickets, then resolve the
 * cashier, guider and payment-method records they reference by id. Checkout spreads the ticket
 * total across items and writes items, stock changes, payments, the ticket, an optional coupon
 * record and the serial setting in one transaction. Revert and Duplicate update an existing ticket
 * and its rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using MahApps.Metro.Controls.Dialogs;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Linq;
using App.Customers;

/// <summary>
/// 销售小票
/// </summary>
internal sealed class TicketService : ServiceBase
{
    /// <summary>
    /// 单据
    /// </summary>
    private OrderStore m_bll;
    /// <summary>
    /// 销售小票项
    /// </summary>
    private TicketItemStore m_TicketItemBLL;
    /// <summary>
    /// 会员
    /// </summary>
    private CustomerRepository m_StockDetailBLL;
    /// <summary>
    /// 库存
    /// </summary>
    private ProductRepository2 m_StockBLL;
    /// <summary>
    /// 支付
    /// </summary>
    private TicketPaymentDao m_PaymentBLL;
    /// <summary>
    /// 付款方式
    /// </summary>
    private PaymentTypeRepository m_PayMethodBLL;
    private TicketGateway m_ShopBLL;
    /// <summary>
    /// 序列号
    /// </summary>
    private SettingsStore2 m_SerialBLL;
    /// <summary>
    /// 导购员
    /// </summary>
    private AgentRepository m_GuiderBLL;
    /// <summary>
    /// 操作员
    /// </summary>
    private UserDao m_UserBLL;

    /// <summary>
    /// 优惠券流水
    /// </summary>
    private SqliteDataAccess m_CouponDetailBLL;

    /// <summary>
    /// Created lazily by Instance and null until its first call.
    /// </summary>
    private static TicketService m_instance;

    /// <summary>
    /// Private, so instances come only through Instance; each collaborator's shared instance is
    /// fetched once here and kept for the life of the singleton.
    /// </summary>
    private TicketService()
    {
        m_bll = OrderStore.GetInstance();
        m_TicketItemBLL = TicketItemStore.GetInstance();
        m_StockDetailBLL = CustomerRepository.GetInstance();
        m_StockBLL = ProductRepository2.GetInstance();
        m_PaymentBLL = TicketPaymentDao.GetInstance();
        m_PayMethodBLL = PaymentTypeRepository.GetInstance();
        m_ShopBLL = TicketGateway.Instance();
        m_SerialBLL = SettingsStore2.GetInstance();
        m_GuiderBLL = AgentRepository.GetInstance();
        m_UserBLL = UserDao.GetInstance();
        m_CouponDetailBLL = SqliteDataAccess.GetInstance();
    }


    /// <summary>
    /// On a static method Synchronized locks on the type, so two threads cannot both see null and
    /// each create an instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static TicketService Instance()
    {
        if (m_instance == null)
        {
            m_instance = new TicketService();
        }

        return m_instance;
    }


    /// <summary>
    /// Returns null when no ticket has the uid. Otherwise it replaces the id-only stubs with full
    /// records and attaches items and payments, all over one open connection.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public SaleTicket GetByUid(string uid)
    {
        SaleTicket m = null;

        using (SQLiteConnection cn = DatabaseSetup.OpenConnection(false))
        {
            cn.Open();

            m = m_bll.GetOrder(uid, cn);

            if (m != null)
            {
                // The cashier is always resolved, while the reverse cashier and guider below are
                // looked up only when their ids exceed ID_NONE.
                m.Cashier = m_UserBLL.GetUserById(m.Cashier.Id , cn);

                if (m.ReverseCashier.Id > EntityBase.ID_NONE)
                {
                    m.ReverseCashier = m_UserBLL.GetUserById(m.ReverseCashier.Id, cn);
                }

                if (m.Guider.Id > EntityBase.ID_NONE)
                {
                    m.Guider = m_GuiderBLL.FindById(m.Guider.Id, cn);
                }

                m.TicketItems = new ObservableCollection<TicketItem>(this.m_TicketItemBLL.FindAllByTicketUid(uid, cn));

                m.TicketPayments = new ObservableCollection<TicketPayment>(m_PaymentBLL.ListByUid(uid, cn));

                // Payment methods are loaded only when there are payments, then matched in memory
                // instead of being queried once per payment.
                if (m.TicketPayments.Count > 0)
                {
                    //加载付款方式
                    List<PaymentType> payMethods = m_PayMethodBLL.GetAll(cn);

                    // ToList builds a List only so ForEach can be used; its elements are the
                    // ticket's own payment objects, so the assignments land on them.
                    m.TicketPayments.ToList().ForEach(p =>
                    {
                        // The payment row stores the method's code; a code that is not in the
                        // list ends up with a null PayMethod.
                        p.PayMethod = payMethods.FirstOrDefault(pm => pm.Code == p.PayMethod.Code);
                    });
                }
            }
        }

        return m;

    }

    /// <summary>
    /// 根据cn加载并补充
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private void LoadInfoWithCashierAndGuider(List<SaleTicket> tickets, SQLiteConnection cn)
    {
        // Loads all users and guiders once and matches them in memory, instead of running a query
        // per ticket. An empty list skips both queries. A ticket whose id has no match gets a null
        // Cashier or Guider.
        if (tickets.Count > 0)
        {
            List<Operator> users = m_UserBLL.GetAllUsers(cn);
            List<Guide> guiders = m_GuiderBLL.GetAll(cn);

            tickets?.ForEach(s =>
            {
                // Ids at or below ID_NONE are not looked up, so those tickets keep their stub
                // objects.
                if (s.Cashier.Id > EntityBase.ID_NONE)
                {
                    s.Cashier = users.FirstOrDefault(u => u.Id == s.Cashier.Id);
                }

                if (s.Guider.Id > EntityBase.ID_NONE)
                {
                    s.Guider = guiders.FirstOrDefault(g => g.Id == s.Guider.Id);
                }

            });
        }
    }

    /// <summary>
    /// 获取全部小票列表
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<SaleTicket> GetAll()
    {
        List<SaleTicket> ls = new List<SaleTicket>();

        using (SQLiteConnection cn = DatabaseSetup.OpenConnection(false))
        {
            cn.Open();

            ls = m_bll.GetAllOrders(cn);

            // Enrichment runs inside the using block, while the connection is still open.
            LoadInfoWithCashierAndGuider(ls, cn);
        }

        return ls;
    }

    /// <summary>
    /// 按条件获取小票列表
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<SaleTicket> GetByFilter(string dateBegin, string dateEnd, string sn)
    {
        List<SaleTicket> ls = new List<SaleTicket>();

        using (SQLiteConnection cn = DatabaseSetup.OpenConnection(false))
        {
            cn.Open();

            // Filtering by date range and sn happens in the store; the strings are passed through
            // unchanged.
            ls = m_bll.SearchOrders(dateBegin, dateEnd, sn, cn);

            LoadInfoWithCashierAndGuider(ls, cn);
        }

        return ls;
    }

    /// <summary>
    /// Returns tickets matched by sn and lock state, with cashier and guider resolved as in GetAll.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<SaleTicket> GetByTicketId(long sn, bool state)
    {
        List<SaleTicket> ls = new List<SaleTicket>();

        using (SQLiteConnection cn = DatabaseSetup.OpenConnection(false))
        {
            cn.Open();

            ls = m_bll.FindOrdersByIdAndLockState(sn, state, cn);
            LoadInfoWithCashierAndGuider(ls, cn);
        }

        return ls;
    }


    /// <summary>
    /// 获取小票Uid列表
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<string> GetUids()
    {
        List<string> ls = new List<string>();

        using (SQLiteConnection cn = DatabaseSetup.OpenConnection(false))
        {
            cn.Open();

            // Only uids come back; no cashier or guider enrichment is done.
            ls = m_bll.GetAllOrderUids(cn);
        }

        return ls;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public Boolean Exists(string uid)
    {
        // The initial true is overwritten whenever OrderExists returns; if it throws, the
        // exception propagates uncaught.
        Boolean b = true;

        using (SQLiteConnection cn = DatabaseSetup.OpenConnection(false))
        {
            // The connection is opened here before it is handed to OrderExists.
            cn.Open();

            b = m_bll.OrderExists(uid, cn);
        }

        return b;
    }

    /// <summary>
    /// 保存小票
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(SaleTicket m)
    {
        // A null ticket, or one whose Id is not above ID_NONE, is ignored without saving and
        // without error.
        if (m == null || m.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (SQLiteConnection cn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;
            try
            {
                cn.Open();
                tran = cn.BeginTransaction();

                // Upsert keyed on Uid; the existence check and the write run in the same
                // transaction, so both see the same state.
                if (m_bll.OrderExists(m.Uid, cn))
                {
                    m_bll.UpdateOrder(m, cn);
                }
                else
                {
                    m_bll.InsertOrder(m, cn);
                }

                tran.Commit();
            }
            catch (Exception ex)
            {
                // tran is still null when Open or BeginTransaction failed, leaving nothing to roll
                // back.
                if (tran != null)
                {
                    tran.Rollback();
                }

                Logger.Error(ex);
                // After logging, the exception is wrapped, so callers always receive
                // DataAccessException with the original as inner exception.
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 保存同步历史单据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Boolean DeleteUids(List<SaleTicket> ls)
    {
        SQLiteConnection cn;
        Boolean b = true;

        // Null or empty input returns true without opening a connection.
        if (ls == null || ls.Count == 0)
        {
            return b;
        }

        using (cn = DatabaseSetup.OpenConnection(false))
        {
            try
            {
                cn.Open();

                foreach (SaleTicket m in ls)
                {
                    // Each ticket is upserted on its own with no transaction. A failure is logged,
                    // turns the result false and the loop moves on, so tickets written before and
                    // after it stay written.
                    try
                    {
                        if (m_bll.OrderExists(m.Uid, cn))
                        {
                            m_bll.UpdateOrder(m, cn);
                        }
                        else
                        {
                            m_bll.InsertOrder(m, cn);
                        }
                    }
                    catch (Exception ex)
                    {
                        b = false;
                        Logger.Error(ex);
                    }
                }
            }
            finally
            {
                if(cn != null)
                {
                    cn.Dispose();
                }
            }
        }

        return b;
    }

    /// <summary>
    /// This overload takes uids: the store disables the matching orders in one transaction, and a
    /// failure rolls back and rethrows as DataAccessException.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteUids(List<String> ls)
    {
        using (SQLiteConnection cn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;

            try
            {
                cn.Open();

                tran = cn.BeginTransaction();

                m_bll.DisableOrders(ls, cn);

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

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        using (SQLiteConnection cn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;

            try
            {
                cn.Open();

                tran = cn.BeginTransaction();

                // ClearOrders runs in a transaction, so a failure is rolled back and rethrown
                // instead of leaving a partial clear committed.
                m_bll.ClearOrders(cn);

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

    #region 更新同步单据

    /// <summary>
    /// 同步未同步小票
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveBatch(List<SaleTicket> tickets)
    {
        // Delegates to the ticket-list DeleteUids overload, which upserts each ticket and returns
        // false if any one of them failed.
        return this.DeleteUids(tickets);
    }

    /// <summary>
    /// 完成支付
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Checkout(SaleTicket m)
    {
        SQLiteConnection cn;

        // The connection is created outside the try and disposed in the outer finally, so it is
        // released whether the transaction commits or throws.
        cn = DatabaseSetup.OpenConnection(false);

        try
        {
            SQLiteTransaction tran = null;

            try
            {
                cn.Open();

                tran = cn.BeginTransaction();

                //保存小票项
                if (m.TicketItems.Sum(tii => tii.SubAmount) != m.TotalAmount)
                {
                    // When item subtotals don't sum to the ticket total, the total is spread over
                    // items in proportion to original price times quantity. Each item but the last
                    // gets a normalized share, and the last gets the remainder, so the sum matches
                    // exactly. Example: total 9 over items worth 6 and 4 gives 9*0.6 = 5.4, then
                    // remainder 9-5.4 = 3.6.
                    decimal tmpSumOriginalAmount = m.TotalAmount;

                    foreach (TicketItem item in m.TicketItems)
                    {
                        // The denominator is summed again for every item; if all items' original
                        // price times quantity add up to zero, the division throws and the whole
                        // checkout rolls back.
                        decimal itemRate = item.OriginalPrice * item.Quantity / m.TicketItems.Sum(tii => tii.OriginalPrice * tii.Quantity);

                        if (m.TicketItems.Last() == item)
                        {
                            item.SubAmount = tmpSumOriginalAmount;
                        }
                        else
                        {
                            item.SubAmount = DecimalExtensions.Normalize(m.TotalAmount * itemRate);


                            tmpSumOriginalAmount -= item.SubAmount;
                        }

                        // Unit price is derived back from the new subtotal, e.g. 5.4 over quantity
                        // 2 gives 2.7; a zero quantity throws and rolls back.
                        item.Price = DecimalExtensions.Normalize(item.SubAmount / item.Quantity);
                    }
                }

                foreach (TicketItem item in m.TicketItems)
                {
                    // Every item, adjusted or not, gets its original subtotal, a profit against
                    // the product buy price, and a discount as a percentage of original, e.g. 5.4
                    // of an original 6 gives 90.
                    item.SubOriginalAmount = DecimalExtensions.Normalize(item.OriginalPrice * item.Quantity);
                    item.SubProfit = DecimalExtensions.Normalize(item.SubAmount - item.Product.BuyPrice * item.Quantity);

                    // A zero original subtotal skips the division and passes that zero to
                    // Normalize as the discount.
                    if (item.SubOriginalAmount == decimal.Zero)
                    {
                        item.Discount = DecimalExtensions.Normalize(item.SubOriginalAmount);
                    }
                    else
                    {
                        item.Discount = DecimalExtensions.Normalize(item.SubAmount / item.SubOriginalAmount * 100);
                    }


                    // Items are inserted with the values just computed, so the derivations above
                    // must run before this call.
                    m_TicketItemBLL.Insert(item, cn);

                    decimal quantity;

                    //如果是退单，则库存加上退单量，如果是销售单，则库存减去退单量
                    if (m.SaleMode % 2 == 0)
                    {
                        // An even SaleMode passes a negative quantity to UpdateStockLevel and an
                        // odd one a positive quantity; e.g. quantity 3 gives -3 for mode 2 and 3
                        // for mode 1.
                        quantity = decimal.Zero - item.Quantity;
                    }
                    else
                    {
                        quantity = item.Quantity;
                    }

                    // Stock is adjusted on the same connection inside the transaction, so a later
                    // failure undoes it along with everything else.
                    m_StockBLL.UpdateStockLevel(item.Product.Id, quantity, cn);
                }

                //保存小票支付项
                foreach (TicketPayment item in m.TicketPayments)
                {
                    //扣除找零金额
                    if (item.PayMethod.Code == 1 && m.ChangeMoney > decimal.Zero)
                    {
                        // Change is subtracted only from payments with method code 1, and only
                        // when it is positive; e.g. 100 tendered with 12 change is stored as 88.
                        // Each code-1 payment in the list is reduced.
                        item.Amount = item.Amount - m.ChangeMoney;
                    }

                    //保存支付项
                    m_PaymentBLL.Insert(item, cn);
                }

                // Ticket totals come from the per-item values set above: the original total sums
                // the item original subtotals, and profit is TotalAmount minus total buy cost.
                m.TotalOriginalAmount = DecimalExtensions.Normalize(m.TicketItems.Sum(ti => ti.SubOriginalAmount));
                m.TotalProfit = DecimalExtensions.Normalize(m.TotalAmount - m.TicketItems.Sum(ti => ti.Product.BuyPrice * ti.Quantity));

                // When the original total is zero, the percentage is skipped and TotalAmount
                // itself is normalized into TotalDiscount.
                if (m.TotalOriginalAmount == decimal.Zero)
                {
                    m.TotalDiscount = DecimalExtensions.Normalize(m.TotalAmount);
                }
                else
                {
                    m.TotalDiscount = DecimalExtensions.Normalize(m.TotalAmount / m.TotalOriginalAmount * 100);
                }

                //新增
                m_bll.InsertOrder(m, cn);


                // A coupon record is written only when the ticket has a coupon with a non-empty
                // code. It holds a new guid, the ticket uid, customer id, coupon id, coupon code,
                // the ticket's creation date and status 0.
                if (m.Coupon != null && !string.IsNullOrEmpty(m.Coupon.Code))
                {
                    //添加领用流水
                    DataRecord m_CouponDetail = new DataRecord();
                    m_CouponDetail.SetLabel(GuidHelper.GenerateGuid());
                    m_CouponDetail.SetStartDate(m.Uid);
                    m_CouponDetail.SetQuantity(m.Customer.Id);
                    m_CouponDetail.SetAmount(m.Coupon.PromotionCouponId);
                    m_CouponDetail.SetDescription(m.Coupon.Code);
                    m_CouponDetail.SetRemarks(m.CreatedDate);
                    m_CouponDetail.SetStatus(0);

                    m_CouponDetailBLL.InsertCoupon(m_CouponDetail, cn);
                }

                //接交易号
                NameValuePair m_Serial = new NameValuePair(StringTable.edr(-922842132), m.Sn);

                // The ticket's Sn is saved under a string-table key in the same transaction, so
                // the stored serial advances only if the checkout commits.
                m_SerialBLL.UpdateSetting(m_Serial, cn);

                // Commit comes after every write. An exception at any earlier step rolls back the
                // items, stock, payments, ticket, coupon record and serial together.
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
        finally
        {
            if (cn != null)
            {
                cn.Dispose();
            }
        }
    }

    /// <summary>
    /// 退单
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Revert(SaleTicket m)
    {
        using (SQLiteConnection cn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;

            try
            {
                cn.Open();

                tran = cn.BeginTransaction();
                // The flag is cleared before the ticket row is updated, so the update stores it.
                m.ReveredIsSent = false;

                m_bll.UpdateOrder(m, cn);

                foreach (TicketItem item in m.TicketItems)
                {
                    decimal quantity;

                    //如果是退单，则库存加上退单量，如果是销售单，则库存减去退单量
                    if (m.SaleMode % 2 == 0)
                    {
                        // Stock moves opposite to Checkout for the same SaleMode: even modes add
                        // the quantity back and odd modes subtract it; e.g. quantity 3 with mode 2
                        // gives +3.
                        quantity = decimal.Zero + item.Quantity;
                    }
                    else
                    {
                        quantity = decimal.Zero - item.Quantity;
                    }

                    m_StockBLL.UpdateStockLevel(item.Product.Id, quantity, cn);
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

    /// <summary>
    /// 暂存，更新未完成
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Duplicate(SaleTicket m)
    {
        using (SQLiteConnection cn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction tran = null;

            try
            {
                cn.Open();

                tran = cn.BeginTransaction();

                // The ticket row is updated first. Then every item and payment gets a fresh Uid
                // and is pointed at this ticket's Uid and Id before its own update, all in one
                // transaction.
                m_bll.UpdateOrder(m, cn);

                foreach (TicketItem item in m.TicketItems)
                {
                    // The new Uid is assigned before Update is called, so the store receives the
                    // fresh Uid, not the one the item had when loaded.
                    item.Uid = GuidHelper.GenerateGuid();
                    item.TicketUid = m.Uid;
                    item.TicketId = m.Id;
                    m_TicketItemBLL.Update(item, cn);
                }

                foreach (TicketPayment item in m.TicketPayments)
                {
                    item.Uid = GuidHelper.GenerateGuid();
                    item.TicketUid = m.Uid;
                    item.TicketId = m.Id;
                    m_PaymentBLL.Update(item, cn);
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


    #endregion
}
