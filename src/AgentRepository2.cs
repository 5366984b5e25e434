/*
 * Wraps AgentRepository in a single shared instance whose public methods each open their own
 * SQLite connection, make one repository call with it, and dispose it when the using block ends.
 * Every public method is marked Synchronized, so calls on the one instance run one at a time.
 * Save, DeleteRange, ClearAll and Upsert write inside a transaction; on failure they roll back,
 * log, and rethrow as DataAccessException. SaveAll, UpdateEnable and Delete write without an
 * explicit transaction. Reads return whatever the repository returns.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;
using Dortetia.Pos.App.Dao;

internal sealed class AgentRepository2 : ServiceBase
{
    /// <summary>
    /// The wrapped repository is fetched once in the private constructor and shared by every call.
    /// </summary>
    private AgentRepository repository;
    private static AgentRepository2 instance;

    private AgentRepository2()
    {
        repository = AgentRepository.GetInstance();
    }

    /// <summary>
    /// On a static method, Synchronized locks on the type, so two threads cannot both see null and
    /// build two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static AgentRepository2 GetInstance()
    {
        if (instance == null)
            instance = new AgentRepository2();
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public Guide GetById(long id)
    {
        Guide guide = null;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            // The connection is opened here before the repository uses it, and the using block
            // disposes it even if the lookup throws.
            connection.Open();
            guide = repository.FindById(id, connection);
        }
        return guide;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public Guide GetByCode(string jobNumber)
    {
        Guide guide = null;
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            guide = repository.FindByJobNumber(jobNumber, connection);
        }
        return guide;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Guide> Query(int enable, string keyword)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // Returning from inside the using block still disposes the connection after the list
            // has been produced.
            return repository.SearchAgents(enable, keyword, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Guide> FindByKeyword(string keyword)
    {
        // Passes 1 as the enable filter. The nested call into the Synchronized Query does not
        // deadlock, because the monitor is re-entrant on the same thread.
        return Query(1, keyword);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Guide> GetAll()
    {
        // Same as FindByKeyword with an empty keyword.
        return Query(1, string.Empty);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            return repository.Exists(id, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByCode(string jobNumber)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            return repository.ExistsByJobNumber(jobNumber, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(Guide guide)
    {
        // A null guide, or one whose Id is not above ID_NONE, is ignored without error. A guide
        // with no id yet has to go through Upsert, which assigns one.
        if (guide == null || guide.Id <= EntityBase.ID_NONE)
            return;

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // The existence check and the write run on the same connection inside one
                // transaction, so both commit together.
                if (repository.Exists(guide.Id, connection))
                    repository.Update(guide, connection);
                else
                    repository.Insert(guide, connection);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // The transaction is still null when Open or BeginTransaction threw, and then
                // there is nothing to roll back.
                if (transaction != null)
                    transaction.Rollback();
                Logger.Error(ex);
                // The original exception is kept as the inner exception.
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<Guide> guides)
    {
        bool success = true;
        // A null or empty list counts as success.
        if (guides == null || guides.Count == 0)
            return success;

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // Each guide is written on its own, with no transaction. A guide that throws,
            // including a null entry failing at guide.Id, is logged and sets success to false, and
            // the loop carries on. For example, if the second of three guides fails, the first and
            // third stay saved and the method returns false.
            foreach (Guide guide in guides)
            {
                try
                {
                    if (repository.Exists(guide.Id, connection))
                        repository.Update(guide, connection);
                    else
                        repository.Insert(guide, connection);
                }
                catch (Exception ex)
                {
                    success = false;
                    Logger.Error(ex);
                }
            }
        }
        return success;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteRange(List<long> ids)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // The whole id list is deleted inside one transaction, so a failure rolls back
                // every deletion in it.
                repository.DeleteAll(ids, connection);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                    transaction.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // The table drop runs inside the transaction and is rolled back if it fails.
                repository.DropTable(connection);
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                    transaction.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveBatch(List<Guide> guides)
    {
        // Identical to SaveAll.
        return SaveAll(guides);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Upsert(Guide guide)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            // Open and BeginTransaction sit outside the try here, so an exception from them
            // propagates as is, without logging or wrapping.
            connection.Open();
            transaction = connection.BeginTransaction();
            try
            {
                // For a positive id, the stored row is loaded and only the editable fields are
                // copied onto it, so its Uid, Id, Enable and CreatedDate are kept and UpdatedDate
                // becomes today. A null result from FindById throws at the next line and ends in
                // the rollback.
                if (guide.Id > EntityBase.ID_NONE)
                {
                    Guide stored = repository.FindById(guide.Id, connection);
                    stored.UpdatedDate = DateHelper.FormatToday();
                    stored.Name = guide.Name;
                    stored.Tel = guide.Tel;
                    stored.CommissionPercent = guide.CommissionPercent;
                    stored.RechargeCommissionPercent = guide.RechargeCommissionPercent;
                    stored.PassProductCommissionPercent = guide.PassProductCommissionPercent;
                    stored.ShoppingCardCommissionPercent = guide.ShoppingCardCommissionPercent;
                    stored.PhotoPath = guide.PhotoPath;
                    stored.LimitGuideProduct = guide.LimitGuideProduct;
                    stored.Remarks = guide.Remarks;
                    repository.Update(stored, connection);
                }
                else
                {
                    // A new guide gets a fresh Uid, and an id generated on the same connection
                    // while the transaction is open. It is then marked enabled and both dates are
                    // set to today before the insert.
                    guide.Uid = IdDao.GetInstance().GetNewGuid();
                    guide.Id = IdDao.GetInstance().GenerateId(StringTable.edr(-922842575), connection);
                    guide.Enable = EntityBase.ENABLE_ENABLED;
                    guide.CreatedDate = DateHelper.FormatToday();
                    guide.UpdatedDate = DateHelper.FormatToday();
                    repository.Insert(guide, connection);
                }
                transaction.Commit();
            }
            catch (Exception ex)
            {
                if (transaction != null)
                    transaction.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // Runs without a transaction.
            repository.UpdateEnable(id, enable, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long id)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // Deletes a single id without a transaction, unlike DeleteRange.
            repository.Delete(id, connection);
        }
    }
}
