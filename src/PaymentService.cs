/*
 * Service layer over payment records. Each public call opens its own SQLite connection through
 * DatabaseSetup, passes it to TicketPaymentDao for the records and to PaymentTypeRepository to
 * fill in each record's payment method, and disposes it at the end. One instance is shared through
 * GetInstance, and every public method is Synchronized, so calls on it run one at a time. Single
 * saves, deletes and ClearAll run in a transaction and rethrow failures as DataAccessException,
 * while the list save continues past failures and reports them through its return value.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using App.Customers;

/// <summary>
/// 支付记录服务
/// </summary>
sealed class PaymentService : ServiceBase
{
    private TicketPaymentDao depository;
    private PaymentTypeRepository payMethodDepository;
    static PaymentService _instance = null;

    /// <summary>
    /// 构造函数
    /// 用于初始化数据仓库
    /// </summary>
    PaymentService()
    {
        // Both stores are singletons, fetched once here and kept for the life of the service.
        this.depository = TicketPaymentDao.GetInstance();
        this.payMethodDepository = PaymentTypeRepository.GetInstance();
    }

    /// <summary>
    /// 取得服务实例
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static PaymentService GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PaymentService();
        }
        return _instance;
    }

    /// <summary>
    /// 取得某一支付记录
    /// </summary>
    /// <param name="uid">uid</param>
    /// <returns>支付记录</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public TicketPayment GetByUid(string uid)
    {
        TicketPayment customer = null;
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            customer = this.depository.FindByUid(uid, conn);
            if (customer != null)
            {
                // The loaded record's PayMethod must carry a Code. It is replaced with the full
                // payment type found by that code, or with whatever FindByCode returns when none
                // matches.
                customer.PayMethod = this.payMethodDepository.FindByCode(customer.PayMethod.Code, conn);
            }
        }

        return customer;
    }

    /// <summary>
    /// 查询支付记录
    /// </summary>
    /// <returns>支付记录列表</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<TicketPayment> Search(string searchText)
    {
        List<TicketPayment> customers = new List<TicketPayment>();
        using (var connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            customers = this.depository.ListByUid(searchText, connection);
            if (customers.Count > 0)
            {
                // Payment types are loaded once for the whole list rather than once per record.
                // Each record's PayMethod is replaced with the type that has the same Id, or with
                // null when no type matches.
                var discountInfo = this.payMethodDepository.GetAll(connection);
                customers.ForEach(customer =>
                {
                    customer.PayMethod = discountInfo.FirstOrDefault(info => info.Id == customer.PayMethod.Id);
                });
            }
        }

        return customers;
    }

    /// <summary>
    /// 该支付记录是否已存在
    /// </summary>
    /// <param name="customerUid">支付记录uid</param>
    /// <returns>true：存在、false：不存在</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string customerUid)
    {
        // The initial true is always overwritten by the DAO result; an exception from the DAO
        // leaves this method.
        bool exist = true;
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            exist = this.depository.ExistsByUid(customerUid, conn);
        }

        return exist;
    }

    /// <summary>
    /// 保存支付记录
    /// </summary>
    /// <param name="customer">支付记录</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Save(TicketPayment customer)
    {
        // Null records and records with an Id at or below ID_NONE are skipped without an error or
        // a log entry.
        if (customer == null || customer.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;

            try
            {
                conn.Open();
                // The DAO calls use this same connection, and SQLite transactions belong to the
                // connection, so the existence check and the write commit or roll back together.
                transaction = conn.BeginTransaction();
                // Existence is decided by Uid, not Id: a known Uid is updated, and any other
                // record is inserted as a new row.
                if (this.depository.ExistsByUid(customer.Uid, conn))
                {
                    this.depository.Update(customer, conn);
                }
                else
                {
                    this.depository.Insert(customer, conn);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Logger.Error(ex);
                // After logging, the original exception is kept as the inner exception.
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 保存多条支付记录
    /// </summary>
    /// <param name="customer">支付记录列表</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool Save(List<TicketPayment> customer)
    {
        bool ret = true;
        // A null or empty list counts as success.
        if (customer == null || customer.Count == 0)
        {
            return ret;
        }

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            foreach (TicketPayment customerCopy in customer)
            {
                // Each record is tried on its own without a transaction, so a failing record is
                // logged and skipped while the rest are still written. The result is false if at
                // least one record failed. For example, with three records where the second fails,
                // the first and third are written and false is returned.
                try
                {
                    if (this.depository.ExistsByUid(customerCopy.Uid, connection))
                    {
                        this.depository.Update(customerCopy, connection);
                    }
                    else
                    {
                        this.depository.Insert(customerCopy, connection);
                    }
                }
                catch (Exception ex)
                {
                    ret = false;
                    Logger.Error(ex);
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// 按uid删除支付记录
    /// </summary>
    /// <param name="customer">uid列表</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteByUids(List<string> customer)
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // The uid list goes to DisableAll inside one transaction, so either every uid is
                // processed or, on error, none is.
                this.depository.DisableAll(customer, conn);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 初始化支付记录表
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (var conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                conn.Open();
                transaction = conn.BeginTransaction();
                // DropSchema runs inside a transaction; on failure the work is rolled back, logged
                // and rethrown as DataAccessException.
                this.depository.DropSchema(conn);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// 保存全部支付记录
    /// </summary>
    /// <param name="customer">支付记录列表</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SaveAllItems(List<TicketPayment> customer)
    {
        // Behaves exactly like the list Save, including its per-record error handling and its
        // return value.
        return this.Save(customer);
    }


}
