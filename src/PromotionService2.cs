/*
 * Singleton service that reads and writes PaymentType records through PaymentTypeRepository. Each
 * public method opens its own SQLite connection via DatabaseSetup.OpenConnection(false), calls
 * Open, runs the repository call, and disposes the connection when done. Every instance method is
 * synchronized on the singleton, so calls run one at a time. Single-item Save, DeleteByIds and
 * ClearAll each run inside a transaction that is rolled back on error, and the error is logged and
 * rethrown as DataAccessException. List Save has no transaction and reports per-item failures
 * through a false return value instead.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>支付方式BLL。实现上层请求本地数据的查询与保存</summary>
internal sealed class PromotionService2 : ServiceBase
{
    #region fields
    /// <summary>
    /// The repository is fetched once in the constructor and shared by every call on this instance.
    /// </summary>
    private PaymentTypeRepository repository;
    private static PromotionService2 instance;
    #endregion

    private PromotionService2()
    {
        repository = PaymentTypeRepository.GetInstance();
    }

    /// <summary>获取当前类的静态实例</summary>
    /// <returns>静态实例</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionService2 GetInstance()
    {
        // GetInstance is synchronized on the type, so concurrent first calls create only one
        // instance.
        if (instance == null)
        {
            instance = new PromotionService2();
        }

        return instance;
    }

    #region 基础操作:
    /// <summary>根据id，从本地数据库加载一个，失败时返回null</summary>
    /// <param name="id">id</param>
    /// <returns>支付方式</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PaymentType GetById(long id)
    {
        PaymentType paymentType = null;

        // Open is called explicitly on the returned connection before the lookup. The using block
        // disposes the connection afterwards, so every call pays for a new connection.
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            paymentType = repository.FindById(id, connection);
        }

        return paymentType;
    }

    /// <summary>根据编码，从本地数据库加载一个，失败时返回null</summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PaymentType GetByIndex(int code)
    {
        PaymentType paymentType = null;

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            paymentType = repository.FindByCode(code, connection);
        }

        return paymentType;
    }

    /// <summary>加载全部</summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PaymentType> GetAll()
    {
        // The empty list is replaced by whatever the repository returns.
        var paymentTypes = new List<PaymentType>();

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            paymentTypes = repository.GetAll(connection);
        }

        return paymentTypes;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id)
    {
        // The initial true is always overwritten by the repository result. If opening or querying
        // throws, the exception propagates, so true is never returned without a query having run.
        bool isExist = true;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            isExist = repository.ExistsById(id, connection);
        }

        return isExist;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByIndex(int code)
    {
        bool isExist = true;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            isExist = repository.ExistsByCode(code, connection);
        }

        return isExist;
    }

    /// <summary>在本地数据库插入或者更新一个实体对象</summary>
    /// <param name="paymentType">要插入或者更新的实体对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(PaymentType paymentType)
    {
        // A null item, or an Id at or below EntityBase.ID_NONE, returns silently with nothing
        // written and no error.
        if (paymentType == null || paymentType.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sqliteTransaction = null;

            try
            {
                connection.Open();
                sqliteTransaction = connection.BeginTransaction();
                // The existence check and the write share one connection and one transaction, so
                // the choice between update and insert and the write itself commit or roll back
                // together.
                if (repository.ExistsById(paymentType.Id, connection) == true)
                {
                    repository.Update(paymentType, connection);
                }
                else
                {
                    repository.Insert(paymentType, connection);
                }
                sqliteTransaction.Commit();
            }
            catch (Exception exception)
            {
                // The transaction is still null if Open or BeginTransaction threw, and in that
                // case there is nothing to roll back.
                if (sqliteTransaction != null)
                {
                    sqliteTransaction.Rollback();
                }

                Logger.Error(exception);
                // The original exception is kept as the inner exception, so the SQLite error
                // detail survives the wrapping.
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    /// <summary>批量保存服务器来的支付方式数据</summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Save(List<PaymentType> paymentTypes)
    {
        bool isSuccess = true;
        // A null or empty list counts as success and opens no connection.
        if (paymentTypes == null || paymentTypes.Count == 0)
        {
            return isSuccess;
        }
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            // Open is outside the per-item try, so a connection failure propagates instead of
            // returning false.
            connection.Open();
            foreach (var element in paymentTypes)
            {
                // Each item has its own try block, so one failure does not stop the rest. For
                // example, with items [a, b, c] where b fails, a and c are still written and the
                // method returns false. A null item throws on element.Id and is caught the same
                // way.
                try
                {
                    //如果本地数据库已经存在则更新该数据
                    if (repository.ExistsById(element.Id, connection) == true)
                    {
                        repository.Update(element, connection);
                    }
                    else
                    {
                        repository.Insert(element, connection);
                    }
                }
                catch (Exception exception)
                {
                    isSuccess = false;
                    Logger.Error(exception);
                }
            }
        }
        return isSuccess;
    }

    /// <summary>根据List&lt;id&gt;批量删除本地数据库中的支付方式</summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sqliteTransaction = null;

            try
            {
                connection.Open();
                sqliteTransaction = connection.BeginTransaction();
                // The whole id list goes to repository.DisableAll in one transaction, and an
                // exception rolls back whatever that call did on this connection.
                repository.DisableAll(ids, connection);
                sqliteTransaction.Commit();
            }
            catch (Exception exception)
            {
                if (sqliteTransaction != null)
                {
                    sqliteTransaction.Rollback();
                }

                Logger.Error(exception);
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    /// <summary>清空支付方式表</summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sqliteTransaction = null;

            try
            {
                connection.Open();
                sqliteTransaction = connection.BeginTransaction();
                // ResetTable runs inside a transaction, so a failure leaves the table as it was
                // before the call.
                repository.ResetTable(connection);
                sqliteTransaction.Commit();
            }
            catch (Exception exception)
            {
                if (sqliteTransaction != null)
                {
                    sqliteTransaction.Rollback();
                }

                Logger.Error(exception);
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    /// <summary>一次性更新服务器发来的所有支付方式</summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveBatch(List<PaymentType> paymentTypes)
    {
        // SaveBatch forwards to the list Save, so it has the same rules: no transaction, per-item
        // logging, and true for a null or empty list.
        return Save(paymentTypes);
    }
    #endregion
}
