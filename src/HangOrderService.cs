using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;

/// <summary>
/// 挂单的保存、读取、计数和删除：挂单在 SettlementStore2，挂单明细在 HangOrderLineStore
/// </summary>
internal sealed class HangOrderService : ServiceBase
{
    private static HangOrderService instance;
    private SettlementStore2 orderStore;
    private HangOrderLineStore lineStore;
    private TableRepository2 tableStore;

    private HangOrderService()
    {
        orderStore = SettlementStore2.GetInstance();
        lineStore = HangOrderLineStore.GetInstance();
        tableStore = TableRepository2.Instance();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static HangOrderService GetInstance()
    {
        if (instance == null)
        {
            instance = new HangOrderService();
        }
        return instance;
    }

    /// <summary>
    /// 全部挂单，各带其明细及其餐桌的 uid（挂单只保存餐桌 id）
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<HangOrder> GetAll()
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            List<HangOrder> orders = orderStore.LoadAll(connection);
            foreach (HangOrder order in orders)
            {
                order.HangOrderItems = new ObservableCollection<App.Customers.HangOrderItem>(lineStore.GetByHangOrderUid(order.Uid, connection));
                order.TableIdStrings = string.Join(",", order.TableIds.Select(id => tableStore.GetById(id, connection)).Where(t => t != null).Select(t => t.Uid));
            }
            return orders;
        }
    }

    public List<HangOrder> RetrieveHangOrders()
    {
        return GetAll();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public int GetCount()
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            return orderStore.CountSettlements(connection);
        }
    }

    /// <summary>
    /// 新增或更新挂单，其明细整体替换；追加或合台带来的明细也存在本挂单下
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(HangOrder order)
    {
        foreach (App.Customers.HangOrderItem item in order.HangOrderItems)
        {
            item.HangOrderUid = order.Uid;
        }
        Execute(connection =>
        {
            if (orderStore.Exists(order.Uid, connection))
            {
                orderStore.Update(order, connection);
            }
            else
            {
                orderStore.Insert(order, connection);
            }
            lineStore.DeleteByHangOrderUid(order.Uid, connection);
            lineStore.InsertAll(new List<App.Customers.HangOrderItem>(order.HangOrderItems), connection);
        });
    }

    public void SaveChanges(HangOrder order)
    {
        Save(order);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<string> uids)
    {
        Execute(connection =>
        {
            foreach (string uid in uids)
            {
                orderStore.DeleteByUid(uid, connection);
                lineStore.DeleteByHangOrderUid(uid, connection);
            }
        });
    }

    public void Delete(string uid)
    {
        DeleteAll(new List<string> { uid });
    }

    public void DeleteByUid(string uid)
    {
        Delete(uid);
    }

    /// <summary>
    /// Runs the work in one transaction; a failure rolls it back and is rethrown as
    /// DataAccessException.
    /// </summary>
    private void Execute(Action<SQLiteConnection> work)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                work(connection);
                transaction.Commit();
            }
            catch (Exception e)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }
}
