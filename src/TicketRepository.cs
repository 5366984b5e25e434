/// <summary>
/// A single shared service that reads and writes EmptyEntity records through the RecordStore3
/// instance. It opens a fresh SQLite connection for each call and disposes it when the call ends.
/// Every public method is Synchronized, so calls run one at a time. Save, DeleteAll and ClearAll
/// run in a transaction that is rolled back on failure, with the error logged and rethrown as
/// DataAccessException; SaveAll instead writes each entity on its own, logs failures and reports
/// them through its return value.
/// </summary>
internal sealed class TicketRepository : ServiceBase
{
    /// <summary>
    /// Taken once in the constructor and shared by all calls.
    /// </summary>
    private RecordStore3 store;
    private static TicketRepository instance;
    private TicketRepository()
    {
        this.store = RecordStore3.GetInstance();
	}
    static TicketRepository()
	{
	}
    /// <summary>
    /// Locking on the type keeps two threads from creating two instances.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public static TicketRepository GetInstance()
	{
        if (TicketRepository.instance == null)
        {
            TicketRepository.instance = new TicketRepository();
        }
        return TicketRepository.instance;
    }
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public EmptyEntity GetById(long id)
	{
        EmptyEntity result = null;
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            // The connection is opened here after OpenConnection returns it, and the using block
            // disposes it even if the lookup throws.
            connection.Open();
            result = this.store.FindById(id, connection);
        }
        return result;
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public System.Collections.Generic.List<EmptyEntity> GetByEnable(int enable)
	{
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // The list is built before the return leaves the using block, so it is complete when
            // the connection is disposed.
            return this.store.FindByEnable(enable, connection);
        }
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public System.Collections.Generic.List<EmptyEntity> GetEnabled()
	{
        // Calling GetByEnable takes the same monitor again, which the lock allows on the same
        // thread.
        return this.GetByEnable(App.Customers.EntityBase.ENABLE_ENABLED);
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public bool Exists(long id)
	{
        bool exists = true;
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            exists = this.store.Exists(id, connection);
        }
        return exists;
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void Save(EmptyEntity entity)
	{
        // A null entity, or one whose Id is not above ID_NONE, returns silently: nothing is
        // written and no error is raised.
        if ((entity == null) || (entity.Id <= App.Customers.EntityBase.ID_NONE))
        {
            return;
        }
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                // The existence check and the insert or update share one transaction, so they
                // commit together.
                transaction = connection.BeginTransaction();
                if (this.store.Exists(entity.Id, connection))
                {
                    this.store.Update(entity, connection);
                }
                else
                {
                    this.store.Insert(entity, connection);
                }
                transaction.Commit();
            }
            catch (System.Exception ex)
            {
                // transaction is still null when Open or BeginTransaction threw, and then there is
                // nothing to roll back.
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                Logger.Error(ex);
                // The original exception is kept as the inner exception.
                throw new DataAccessException(ex.Message, ex);
            }
        }
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public bool SaveAll(System.Collections.Generic.List<EmptyEntity> entities)
	{
        bool success = true;
        // Null or empty input returns true without opening a connection.
        if ((entities == null) || (entities.Count == 0))
        {
            return success;
        }
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // There is no transaction here, so each write stands on its own. With three entities
            // where the second throws, the first and third are still written, the error is logged
            // and the call returns false. A null entry throws on entity.Id and is handled the same
            // way.
            foreach (EmptyEntity entity in entities)
            {
                try
                {
                    if (this.store.Exists(entity.Id, connection))
                    {
                        this.store.Update(entity, connection);
                    }
                    else
                    {
                        this.store.Insert(entity, connection);
                    }
                }
                catch (System.Exception ex)
                {
                    success = false;
                    Logger.Error(ex);
                    continue;
                }
            }
        }
        return success;
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void DeleteAll(System.Collections.Generic.List<long> ids)
	{
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                // All deletes share one transaction, so one failing id rolls back the deletes
                // already done in this call.
                transaction = connection.BeginTransaction();
                this.store.DeleteAll(ids, connection);
                transaction.Commit();
            }
            catch (System.Exception ex)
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
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void ClearAll()
	{
        using (System.Data.SQLite.SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            System.Data.SQLite.SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                this.store.Truncate(connection);
                transaction.Commit();
            }
            catch (System.Exception ex)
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
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public bool SaveList(System.Collections.Generic.List<EmptyEntity> entities)
	{
        // Behaves exactly as SaveAll, including the true result for null or empty input.
        return this.SaveAll(entities);
	}
}
