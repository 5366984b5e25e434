/*
 * Process-wide single instance that writes stock-flow items into the backup SQLite database one
 * item at a time through StockFlowDetailDao. Save is a plain alias for SaveEntries.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

/// <summary>
/// 完成销售表的操作
/// </summary>
internal sealed class LocalStore : ServiceBase
{
    private StockFlowDetailDao SysCatDao;
    //单例实例
    private static LocalStore instance;
    //构造函数
    private LocalStore()
    {
        SysCatDao = StockFlowDetailDao.GetInstance();
    }
    //单例模式
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static LocalStore GetInstance()
    {
        // Synchronized makes the null check and the creation atomic, so only one instance is
        // built.
        if (instance == null)
            instance = new LocalStore();
        return instance;
    }
    /// <summary>
    /// 修改单据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveEntries(List<StockFlowItem> gEn)
    {
        SQLiteConnection conn = null;
        bool flag = true;
        // An empty or null list and a missing database file both report success without writing
        // anything.
        if (gEn == null || gEn.Count == 0)
        {
            return flag;
        }
        conn = DatabaseSetup.OpenConnection(false);
        if (conn == null)
        {
            return flag;
        }
        try
        {
            conn.Open();
            foreach (StockFlowItem _g in gEn)
            {
                // Each item has its own try, so a failing item is logged and turns the result
                // false while the remaining items are still saved.
                try
                {
                    // Updates the item when its Uid is already stored, else inserts it.
                    if (SysCatDao.ExistsByUid(_g.Uid, conn))
                    {
                        SysCatDao.Update(_g, conn);
                    }
                    else
                    {
                        SysCatDao.Insert(_g, conn);
                    }
                }
                catch (Exception e)
                {
                    flag = false;
                    Logger.Error(e);
                }
            }
        }
        finally
        {
            // The connection is disposed however the loop ends.
            if (conn != null) conn.Dispose();
        }
        return flag;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Save(List<StockFlowItem> gEn)
    {
        return SaveEntries(gEn);
    }
}
