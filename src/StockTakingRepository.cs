/*
 * Shares one instance that reads, checks, saves and deletes PackageOption rows by passing each
 * call to the PackageStore taken at construction. MethodImplOptions.Synchronized serializes calls
 * on the instance, and GetInstance on the type. Each call opens and disposes its own SQLite
 * connection. Save, DeleteByIds and DeleteAll run in a transaction and rethrow failures as
 * DataAccessException, while SaveAll logs failures and returns false.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class StockTakingRepository : ServiceBase
{
	private PackageStore packageStore;

	private static StockTakingRepository instance;

	private StockTakingRepository()
	{
		this.packageStore = PackageStore.GetInstance();
	}

	/// <summary>
	/// Locking on the type makes the null check and creation atomic, so two threads cannot build
	/// two instances.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public static StockTakingRepository GetInstance()
	{
		if (StockTakingRepository.instance == null)
		{
			StockTakingRepository.instance = new StockTakingRepository();
		}
		return StockTakingRepository.instance;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public PackageOption GetById(long id)
	{
		PackageOption n = null;
		using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
		{
			sqliteConnection.Open();
			n = this.packageStore.FindById(id, sqliteConnection);
		}
		return n;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public List<PackageOption> GetAll()
	{
		List<PackageOption> result;
		using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
		{
			sqliteConnection.Open();
			// Returns only rows whose enable flag equals EntityBase.ENABLE_ENABLED.
			result = this.packageStore.FindAllByEnable(EntityBase.ENABLE_ENABLED, sqliteConnection);
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public bool Exists(long id)
	{
		bool flag = true;
		using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
		{
			sqliteConnection.Open();
			flag = this.packageStore.Exists(id, sqliteConnection);
		}
		return flag;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void Save(PackageOption option)
	{
		// A null option, or one with Id at or below ID_NONE, is skipped with nothing written and
		// no exception.
		if (option == null || option.Id <= EntityBase.ID_NONE)
		{
			return;
		}
		using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
		{
			SQLiteTransaction sqliteTransaction = null;
			try
			{
				sqliteConnection.Open();
				sqliteTransaction = sqliteConnection.BeginTransaction();
				// The existence check and the write share one transaction, so they commit or roll
				// back together.
				if (this.packageStore.Exists(option.Id, sqliteConnection))
				{
					this.packageStore.Update(option, sqliteConnection);
				}
				else
				{
					this.packageStore.Insert(option, sqliteConnection);
				}
				sqliteTransaction.Commit();
			}
			catch (Exception ex)
			{
				// Still null if Open or BeginTransaction threw, so rollback happens only once a
				// transaction was begun.
				if (sqliteTransaction != null)
				{
					sqliteTransaction.Rollback();
				}
				Logger.Error(ex);
				throw new DataAccessException(ex.Message, ex);
			}
		}
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public bool SaveAll(List<PackageOption> options)
	{
		bool result = true;
		// Null or empty input counts as success.
		if (options == null || options.Count == 0)
		{
			return result;
		}
		using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
		{
			sqliteConnection.Open();
			// No transaction is used: a failing option is logged and sets the result false, and
			// the loop goes on. With three options where the second throws, the first and third
			// stay saved and false is returned.
			foreach (PackageOption current in options)
			{
				try
				{
					if (this.packageStore.Exists(current.Id, sqliteConnection))
					{
						this.packageStore.Update(current, sqliteConnection);
					}
					else
					{
						this.packageStore.Insert(current, sqliteConnection);
					}
				}
				catch (Exception e2)
				{
					result = false;
					Logger.Error(e2);
				}
			}
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void DeleteByIds(List<long> ids)
	{
		using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
		{
			SQLiteTransaction sqliteTransaction = null;
			try
			{
				sqliteConnection.Open();
				sqliteTransaction = sqliteConnection.BeginTransaction();
				this.packageStore.DeleteMany(ids, sqliteConnection);
				sqliteTransaction.Commit();
			}
			catch (Exception ex)
			{
				if (sqliteTransaction != null)
				{
					sqliteTransaction.Rollback();
				}
				Logger.Error(ex);
				throw new DataAccessException(ex.Message, ex);
			}
		}
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void DeleteAll()
	{
		using (SQLiteConnection sqliteConnection = DatabaseSetup.OpenConnection(false))
		{
			SQLiteTransaction sqliteTransaction = null;
			try
			{
				sqliteConnection.Open();
				sqliteTransaction = sqliteConnection.BeginTransaction();
				this.packageStore.DropTable(sqliteConnection);
				sqliteTransaction.Commit();
			}
			catch (Exception ex)
			{
				if (sqliteTransaction != null)
				{
					sqliteTransaction.Rollback();
				}
				Logger.Error(ex);
				throw new DataAccessException(ex.Message, ex);
			}
		}
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public bool SaveList(List<PackageOption> options)
	{
		// The nested call re-enters the lock this thread already holds, which Monitor allows.
		return this.SaveAll(options);
	}
}
