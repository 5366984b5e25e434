/*
 * Wraps SettingsRepository calls so that each public operation opens its own SQLite connection
 * from DatabaseSetup, does its work and disposes the connection on the way out. Every public
 * method is Synchronized, so calls on the single instance handed out by GetInstance run one at a
 * time. Save, DeleteByIds and ClearAll run inside a transaction; on any exception they roll back,
 * log it and rethrow it as DataAccessException. SaveAll uses no transaction: it keeps going past
 * entries that fail and reports only whether all of them succeeded.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class ItemRepository : ServiceBase
{
    private SettingsRepository mSettingsRepository;

    /// <summary>
    /// The single shared instance, created on first use by GetInstance; the private constructor
    /// stops other code from making more.
    /// </summary>
    private static ItemRepository instance;

    private ItemRepository()
    {
        mSettingsRepository = SettingsRepository.GetInstance();
    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads cannot both see null and
    /// each create an instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ItemRepository GetInstance()
    {
        if (instance == null)
        {
            instance = new ItemRepository();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CodeEntry FindById(long id)
    {
        CodeEntry result = null;
        using (SQLiteConnection currentDBConnection = DatabaseSetup.OpenConnection(false))
        {
            currentDBConnection.Open();
            result = mSettingsRepository.FindById(id, currentDBConnection);
        }
        return result;
    }

    /// <summary>
    /// Overload resolution picks this method for an int argument, which is looked up through
    /// FindByName, while a long argument goes to the id lookup above.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CodeEntry FindById(int jobNumber)
    {
        CodeEntry result = null;
        using (SQLiteConnection currentDBConnection = DatabaseSetup.OpenConnection(false))
        {
            currentDBConnection.Open();
            result = mSettingsRepository.FindByName(jobNumber, currentDBConnection);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id)
    {
        // The starting true is always overwritten before the return; an exception from Open or
        // from the lookup is not caught here and reaches the caller.
        bool result = true;
        using (SQLiteConnection currentDBConnection = DatabaseSetup.OpenConnection(false))
        {
            currentDBConnection.Open();
            result = mSettingsRepository.Exists(id, currentDBConnection);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByNumber(int jobNumber)
    {
        bool result = true;
        using (SQLiteConnection currentDBConnection = DatabaseSetup.OpenConnection(false))
        {
            currentDBConnection.Open();
            result = mSettingsRepository.ExistsByName(jobNumber, currentDBConnection);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(CodeEntry codeEntry)
    {
        // Entries that are null or have an Id at or below ID_NONE are skipped without error,
        // because the upsert below is keyed on Id.
        if (codeEntry == null || codeEntry.Id <= EntityBase.ID_NONE)
        {
            return;
        }
        using (SQLiteConnection sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            // Declared outside the try so the catch can reach it; it is still null if Open or
            // BeginTransaction throws, hence the null-conditional Rollback.
            SQLiteTransaction sQLiteTransaction = null;
            try
            {
                sQLiteConnection.Open();
                sQLiteTransaction = sQLiteConnection.BeginTransaction();
                // Upsert keyed on Id: an existing row is updated, otherwise a new one is inserted.
                if (mSettingsRepository.Exists(codeEntry.Id, sQLiteConnection))
                {
                    mSettingsRepository.Update(codeEntry, sQLiteConnection);
                }
                else
                {
                    mSettingsRepository.Insert(codeEntry, sQLiteConnection);
                }
                sQLiteTransaction.Commit();
            }
            catch (Exception ex)
            {
                sQLiteTransaction?.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool SaveAll(List<CodeEntry> codeEntries)
    {
        // Null or empty input counts as success and opens no connection.
        if (codeEntries == null || codeEntries.Count == 0)
        {
            return true;
        }
        bool result = true;
        using (SQLiteConnection sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            sQLiteConnection.Open();
            // Each entry is written on its own, with no transaction. A failure is logged and sets
            // the result to false, and the loop carries on; a null entry fails at codeEntry.Id and
            // is counted the same way. Example: for three entries where the second throws, the
            // method returns false and the first and third stay written.
            foreach (CodeEntry codeEntry in codeEntries)
            {
                try
                {
                    if (mSettingsRepository.Exists(codeEntry.Id, sQLiteConnection))
                    {
                        mSettingsRepository.Update(codeEntry, sQLiteConnection);
                    }
                    else
                    {
                        mSettingsRepository.Insert(codeEntry, sQLiteConnection);
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    Logger.Error(ex);
                }
            }
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> idList)
    {
        using (SQLiteConnection sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sQLiteTransaction = null;
            try
            {
                sQLiteConnection.Open();
                sQLiteTransaction = sQLiteConnection.BeginTransaction();
                // The whole id list goes to DisableAll in one call inside the transaction, so it
                // is committed or rolled back as a unit.
                mSettingsRepository.DisableAll(idList, sQLiteConnection);
                sQLiteTransaction.Commit();
            }
            catch (Exception ex)
            {
                sQLiteTransaction?.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (SQLiteConnection sQLiteConnection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sQLiteTransaction = null;
            try
            {
                sQLiteConnection.Open();
                sQLiteTransaction = sQLiteConnection.BeginTransaction();
                // Uses the same transaction, rollback, log and rethrow pattern as Save.
                mSettingsRepository.ClearTable(sQLiteConnection);
                sQLiteTransaction.Commit();
            }
            catch (Exception ex)
            {
                sQLiteTransaction?.Rollback();
                Logger.Error(ex);
                throw new DataAccessException(ex.Message, ex);
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool TrySaveAll(List<CodeEntry> codeEntries)
    {
        // Returns SaveAll's result unchanged; the monitor lock is re-entrant, so calling the
        // synchronized SaveAll from here does not block.
        return SaveAll(codeEntries);
    }
}
