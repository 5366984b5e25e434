/*
 * Singleton service over PromotionRedemptionDao. Each public method opens its own connection with
 * DatabaseSetup.OpenConnection(false), calls Open, hands it to the dao and disposes it afterwards.
 * Save, DeleteByIds and DeleteAll run inside a transaction. If they fail, they roll back, log the
 * error and rethrow it as DataAccessException. SaveAll uses no transaction and turns each failure
 * into a false result instead. Every public method is Synchronized, so calls on the one instance
 * run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

sealed class RuleService : ServiceBase
{
     
    /// <summary>
    /// Fetched once in the constructor and shared by every call.
    /// </summary>
    private PromotionRedemptionDao mProductDao;
     
    private static RuleService msInstance;
     
    private RuleService()
    {
        this.mProductDao = PromotionRedemptionDao.GetInstance();            
    }

    static RuleService() { }
     
    /// <summary>
    /// Synchronized on a static method locks the type, so only one instance can be created.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RuleService GetInstance()
    {
        if (msInstance == null)
        {
            msInstance = new RuleService();
        }
        return msInstance;
    }
     
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionRuleKey GetById(long productId)
    {
        PromotionRuleKey product = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            product = mProductDao.FindById(productId, conn);
        }
        return product;
    }
     
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionRuleKey> GetByStatus(int enable)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            return mProductDao.FindByEnable(enable,conn);
        }
    }
     
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionRuleKey> GetEnabled()
    {
        return this.GetByStatus(EntityBase.ENABLE_ENABLED);
    }
     
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool HasRule(long productId)
    {
        // The initial true is never returned: Exists either overwrites it or throws, and the
        // exception propagates.
        bool exist = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            exist = mProductDao.Exists(productId, conn);
        }

        return exist;
    }


    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(PromotionRuleKey product)
    {
        // Null items and ids at or below EntityBase.ID_NONE are skipped silently, with no database
        // access and no exception.
        if (product == null || product.Id <= EntityBase.ID_NONE)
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

                // The existence check and the write share one transaction, so they commit or roll
                // back together.
                if (mProductDao.Exists(product.Id, conn))
                {
                    mProductDao.Update(product, conn);
                }
                else
                {
                    mProductDao.Insert(product, conn);
                }

                trans.Commit();
            }
            catch (Exception ex)
            {
                // trans is still null when Open or BeginTransaction threw, leaving nothing to roll
                // back.
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
     
    /// <summary>
    /// Returns true for a null or empty list. Unlike Save, there is no transaction and no id check.
    /// If the second of three items throws, the error is logged, the first and third are still
    /// written, and the result is false. A failure in Open is not caught here and propagates after
    /// the finally block.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<PromotionRuleKey> productList)
    {
        bool result = true;
        if (productList == null || productList.Count == 0)
        {
            return result;
        }

        // Disposed in the finally block rather than by a using block, so it is released whether
        // Open or a write fails.
        SQLiteConnection conn = DatabaseSetup.OpenConnection(false);
        try
        {
            conn.Open();
            foreach ( PromotionRuleKey pInfo in productList)
            {
                try
                {
                    if (mProductDao.Exists(pInfo.Id,conn))
                    {
                        mProductDao.Update(pInfo, conn);
                    }
                    else
                    {
                        mProductDao.Insert(pInfo, conn);
                    }
                }
                catch (Exception ee)
                {
                    result = false;
                    Logger.Error(ee);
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
        return result;  

    }
     
    /// <summary>
    /// The whole list is deleted in one transaction, so a failure on any id undoes the ids deleted
    /// before it. A null list throws inside the dao, and that error is wrapped as
    /// DataAccessException.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> productIds)
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();

                mProductDao.DeleteAll(productIds, conn);

                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
     
    /// <summary>
    /// Calls the dao's DropTable inside a transaction. Failures are rolled back, logged and
    /// rethrown as DataAccessException.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                conn.Open();
                trans = conn.BeginTransaction();

                mProductDao.DropTable(conn);

                trans.Commit();
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }
     
    /// <summary>
    /// Same behaviour and return value as SaveAll, including true for a null or empty list.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveBatch(List<PromotionRuleKey> productList)
    {
        return this.SaveAll(productList);
    }
}
