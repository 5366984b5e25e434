/*
 * Reads and writes promotion campaigns. Each method opens its own SQLite connection and hands it
 * to a shared PromotionRepository, so callers never handle connections. Save, DeleteAll and Clear
 * run their one delegated call in a transaction; on failure they roll back, log and rethrow the
 * error as DataAccessException. SaveAll uses no transaction and reports failure only through its
 * return value. Every method is marked MethodImplOptions.Synchronized, so calls through the one
 * shared instance run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class PaymentRepository : ServiceBase
{
    #region ATTRIBUTE VARIABLES
    /// <summary>
    /// Obtained once in the constructor and reused by every method; all SQL work is delegated to
    /// it.
    /// </summary>
    private PromotionRepository _promotionRepository;

    //singleton
    private static PaymentRepository _methodProvider = null;
    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// constructor
    /// </summary>
    private PaymentRepository()
    {
        _promotionRepository = PromotionRepository.GetInstance();
    }
    #endregion

    #region PUBLIC METHODS
    /// <summary>
    /// get singleton
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PaymentRepository GetInstance()
    {
        // The synchronized attribute on a static method locks the type, so two threads calling at
        // once still create only one instance.
        if (_methodProvider == null)
        {
            _methodProvider = new PaymentRepository();
        }
        return _methodProvider;
    }

    /// <summary>
    /// get model by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionCampaign FindById(long id)
    {
        PromotionCampaign campaign = null;
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            cnn.Open();
            campaign = _promotionRepository.FindById(id, cnn);
        }
        return campaign;
    }

    /// <summary>
    /// get list by enable
    /// </summary>
    /// <param name="enable"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionCampaign> GetByEnable(int enable)
    {
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            cnn.Open();
            // Returning from inside the using block still disposes the connection before the
            // caller receives the list.
            return _promotionRepository.FindByEnable(enable, cnn);
        }
    }

    /// <summary>
    /// get list of enabled
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionCampaign> GetAll()
    {
        // Only enabled campaigns: passes EntityBase.ENABLE_ENABLED as the enable filter to
        // GetByEnable.
        return this.GetByEnable(EntityBase.ENABLE_ENABLED);
    }

    /// <summary>
    /// check is exists by id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id)
    {
        // The initial true is always replaced by the lookup result; if the lookup throws, the
        // exception reaches the caller instead.
        bool exists = true;
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            cnn.Open();
            exists = _promotionRepository.ExistsById(id, cnn);
        }
        return exists;
    }

    /// <summary>
    /// create or update a model
    /// </summary>
    /// <param name="campaign"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(PromotionCampaign campaign)
    {
        // A null campaign, or one whose id is at or below EntityBase.ID_NONE, is ignored without
        // error, so a campaign must carry its id before saving; SaveAll has no such check.
        if (campaign == null || campaign.Id <= EntityBase.ID_NONE)
            return;
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction tran = null;
            try
            {
                cnn.Open();
                tran = cnn.BeginTransaction() as SQLiteTransaction;
                // The existence check and the write run in one transaction, which makes this an
                // insert-or-update keyed on campaign.Id.
                if (_promotionRepository.ExistsById(campaign.Id, cnn))
                    _promotionRepository.Update(campaign, cnn);
                else
                    _promotionRepository.Insert(campaign, cnn);
                tran.Commit();
            }
            catch (Exception ex)
            {
                // tran is still null when Open or BeginTransaction fails, so rollback is attempted
                // only for a transaction that was begun.
                if (tran != null) tran.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// create or update list of models, returns false if one of them failed
    /// </summary>
    /// <param name="candata"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(System.Collections.Generic.List<PromotionCampaign> candata)
    {
        bool result = true;
        // A null or empty list counts as success and touches no connection.
        if (candata == null || candata.Count == 0)
            return result;
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            cnn.Open();
            // Each campaign is saved on its own with no transaction, so a failure leaves earlier
            // writes in place and the loop goes on with the rest.
            foreach (PromotionCampaign p in candata)
            {
                try
                {
                    if (_promotionRepository.ExistsById(p.Id, cnn))
                        _promotionRepository.Update(p, cnn);
                    else
                        _promotionRepository.Insert(p, cnn);
                }
                catch (Exception ex)
                {
                    // One failure makes the whole call return false, but the error is only logged,
                    // not rethrown.
                    result = false;
                    Logger.Error(ex);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// delete models by list of id
    /// </summary>
    /// <param name="ids"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> ids)
    {
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction tran = null;
            try
            {
                cnn.Open();
                tran = cnn.BeginTransaction() as SQLiteTransaction;
                _promotionRepository.DeleteAllByIds(ids, cnn);
                tran.Commit();

            }
            catch (Exception ex)
            {
                if (tran != null) tran.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// remove all data
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Clear()
    {
        using (SQLiteConnection cnn = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction tran = null;
            try
            {
                cnn.Open();
                tran = cnn.BeginTransaction() as SQLiteTransaction;
                // Whatever DropTable does runs inside the transaction and is rolled back if it
                // throws.
                _promotionRepository.DropTable(cnn);
                tran.Commit();
            }
            catch (Exception ex)
            {
                if (tran != null) tran.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// create or update list of models
    /// </summary>
    /// <param name="candata"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveBatch(List<PromotionCampaign> candata)
    {
        // Same behaviour as SaveAll, including its per-item error handling and true result for an
        // empty list.
        return this.SaveAll(candata);
    }

    #endregion
}
