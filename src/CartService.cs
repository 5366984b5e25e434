/*
 * Persists a single cart record in the local SQLite database through one shared instance. Every
 * public method opens its own connection with DatabaseSetup.OpenConnection(false), hands it to the
 * CartRepository taken at construction, and disposes it before returning, so calls never share a
 * connection. All instance methods are synchronized on the instance, so calls from different
 * threads run one at a time; Store reaches Save while holding the same monitor, which is
 * reentrant. ResetData and ClearData run inside a transaction and rethrow failures as
 * DataAccessException, while Save logs failures and reports them through its return value.
 */
using System;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

sealed class CartService : ServiceBase
{
    private CartRepository cartRepository = null;
    private static CartService singletonInstance = null;
    private CartService()
    {
        this.cartRepository = CartRepository.GetInstance();
    }

    /// <summary>
    /// An explicit static constructor, even an empty one, makes static field initializers run at
    /// first use of the type rather than at a time the runtime chooses.
    /// </summary>
    static CartService() { }

    /// <summary>
    /// 获取当前(线程安全)
    /// </summary>
    /// <returns></returns>
    [MethodImplAttribute(MethodImplOptions.Synchronized)]
    public static CartService GetInstance()
    {
        // On a static method the Synchronized attribute locks on the type, so two threads cannot
        // both see null here and build two instances.
        if (singletonInstance == null)
        {
            singletonInstance = new CartService();
        }
        return singletonInstance;
    }

    [MethodImplAttribute(MethodImplOptions.Synchronized)]
    public CartRecord LoadSnapshot()
    {
        CartRecord record = null;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            record = this.cartRepository.SelectFirst(conn);
        }
        return record;
    }

    [MethodImplAttribute(MethodImplOptions.Synchronized)]
    public Boolean HasSnapshot()
    {
        Boolean status = true;
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            conn.Open();
            status = this.cartRepository.TableExists(conn);
        }
        return status;
    }

    [MethodImplAttribute(MethodImplOptions.Synchronized)]
    public Boolean Save(CartRecord record)
    {
        Boolean status = true;
        // A null record counts as success: nothing is written and true is returned.
        if (record == null)
        {
            return status;
        }
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            // Open sits outside the try, so a connection failure propagates to the caller instead
            // of producing false.
            conn.Open();
            try
            {
                if (this.cartRepository.TableExists(conn))
                {
                    this.cartRepository.ReplaceRecord(record, conn);
                }
                else
                {
                    this.cartRepository.InsertRecord(record, conn);
                }
            }
            catch (Exception e)
            {
                status = false;
                Logger.Error(e);
            }
        }
        return status;
    }

    [MethodImplAttribute(MethodImplOptions.Synchronized)]
    public void ResetData()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sqltrans = null;
            try
            {
                conn.Open();
                sqltrans = conn.BeginTransaction();
                this.cartRepository.ResetFirstRecord(conn);
                sqltrans.Commit();
            }
            catch (Exception e)
            {
                if (sqltrans != null)
                {
                    sqltrans.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    [MethodImplAttribute(MethodImplOptions.Synchronized)]
    public void ClearData()
    {
        using (SQLiteConnection conn = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction sqltrans = null;
            try
            {
                conn.Open();
                sqltrans = conn.BeginTransaction();
                this.cartRepository.DropTable(conn);
                sqltrans.Commit();
            }
            catch (Exception e)
            {
                if (sqltrans != null)
                {
                    sqltrans.Rollback();
                }
                Logger.Error(e);
                throw new DataAccessException(e.Message, e);
            }
        }
    }

    [MethodImplAttribute(MethodImplOptions.Synchronized)]
    public Boolean Store(CartRecord record)
    {
        return this.Save(record);
    }
}
