/*
 * Serves OptionItem records through one shared instance, which delegates each call to the
 * KeyValueDao it obtains at construction. Each data method opens its own SQLite connection, passes
 * it to the DAO and disposes it when the call ends, so no connection is kept between calls. The
 * methods are marked Synchronized, which serializes them on the single instance, while GetInstance
 * locks on the type. Writes run inside a transaction that is rolled back on any error, and the
 * error is rethrown as DataAccessException.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

sealed class RecordService : ServiceBase
{
    KeyValueDao mDBHelper;
    static RecordService mInstance;

    private RecordService() {
        mDBHelper = KeyValueDao.GetInstance();
    }

    static RecordService()
    {
    }

    /// <summary>
    /// Creates the instance on the first call. The type-level lock keeps two threads from each
    /// building one.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RecordService GetInstance()
    {
        if(mInstance == null)
        {
            mInstance = new RecordService();
        }
       
        return mInstance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public OptionItem FindByName(string name)
    {
        OptionItem rule = null;

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            rule = mDBHelper.FindByName(name, connection);
        }
        return rule;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<OptionItem> GetAll()
    {
        List<OptionItem> rules = new List<OptionItem>();
        using(SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            rules = mDBHelper.GetAll(connection);
        }
        return rules;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<OptionItem> FindAllByName(string name)
    {
        List<OptionItem> rules = new List<OptionItem>();
        using(SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            rules = mDBHelper.FindAllByName(name, connection);
        }
        return rules;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool NameExists(string name)
    {
        bool result = true;
        using(SQLiteConnection connection= DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            result = mDBHelper.Exists(name, connection);
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(OptionItem rule)
    {
        // A null item is ignored without error or logging.
        if (rule == null)
        {
            return;
        }
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                connection.Open();
                trans = connection.BeginTransaction();
                // Chooses between update and insert by name, so a second Save with the same Name
                // updates the existing entry instead of adding another. The existence check and
                // the write share the same connection and transaction.
                if (mDBHelper.Exists(rule.Name, connection))
                {
                    mDBHelper.UpdateItem(rule, connection);
                }
                else
                {
                    mDBHelper.SaveItem(rule, connection);
                }
                trans.Commit();
            }
            catch (Exception e)
            {
                // trans is still null when Open or BeginTransaction threw, so there is nothing to
                // roll back. The original exception is logged and kept as the inner exception.
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    /// <summary>
    /// Runs the DAO's ClearAll inside one transaction. If it fails, the rollback undoes any partial
    /// change before the wrapped exception is thrown.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll()
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction trans = null;
            try
            {
                connection.Open();
                trans = connection.BeginTransaction();
                mDBHelper.ClearAll(connection);
                trans.Commit();
            }
            catch (Exception e)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }
}
