/*
 * Reads and writes CurrencyExchangeRate records in SQLite through RateRecordRepository, behind a
 * lazily created singleton. Each public method is synchronized and opens its own connection, which
 * it hands to the repository and disposes afterwards. Single saves, deletes and clears run in a
 * transaction: on failure it rolls back, logs and rethrows as DataAccessException. List saves use
 * no transaction and log each failure, then carry on, returning false if any item failed.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class RecordStore4 : ServiceBase
{
	private RateRecordRepository repository;

	private static RecordStore4 instance;

	private RecordStore4()
	{
		this.repository = RateRecordRepository.GetInstance();
	}

	static RecordStore4()
	{
	}

	/// <summary>
	/// The static method locks on the type, so two threads cannot both create an instance.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public static RecordStore4 GetInstance()
	{
		if (RecordStore4.instance == null)
		{
			RecordStore4.instance = new RecordStore4();
		}
		return RecordStore4.instance;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public CurrencyExchangeRate GetById(long id)
	{
		CurrencyExchangeRate result;
		// The connection is opened explicitly after creation, and the using block closes it even
		// when the repository throws.
		using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
		{
			connection.Open();
			result = this.repository.FindById(id, connection);
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public List<CurrencyExchangeRate> GetByCategory(int state)
	{
		List<CurrencyExchangeRate> result;
		using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
		{
			connection.Open();
			result = this.repository.FindByEnable(state, connection);
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public List<CurrencyExchangeRate> GetPrimaryList()
	{
		// Calling another synchronized method from here is fine because the monitor is re-entrant
		// for the same thread.
		return this.GetByCategory(1);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public bool ExistsById(long id)
	{
		// The initial true is always replaced by the repository's answer unless opening fails, in
		// which case the exception propagates.
		bool result = true;
		using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
		{
			connection.Open();
			result = this.repository.ExistsById(id, connection);
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void Save(CurrencyExchangeRate rate)
	{
		// A null rate, or one whose Id is not above ID_NONE, is ignored without error.
		bool isMissing = rate == null;
		if (!isMissing)
		{
			bool hasId = rate.Id > EntityBase.ID_NONE;
			if (hasId)
			{
				using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
				{
					SQLiteTransaction transaction = null;
					try
					{
						connection.Open();
						transaction = connection.BeginTransaction();
						// The existence check runs inside the transaction, choosing between update
						// and insert.
						bool exists = this.repository.ExistsById(rate.Id, connection);
						if (exists)
						{
							this.repository.UpdateRecord(rate, connection);
						}
						else
						{
							this.repository.InsertRecord(rate, connection);
						}
						transaction.Commit();
					}
					catch (Exception ex)
					{
						// The transaction is still null when Open or BeginTransaction threw, so
						// there is nothing to roll back.
						bool hasTransaction = transaction != null;
						if (hasTransaction)
						{
							transaction.Rollback();
						}
						Logger.Error(ex);
						throw new DataAccessException(ex.Message, ex);
					}
				}
			}
		}
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public bool SaveList(List<CurrencyExchangeRate> rates)
	{
		bool result = true;
		// Null or empty input counts as success.
		bool isEmpty = rates == null || rates.Count == 0;
		if (isEmpty)
		{
			return result;
		}
		using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
		{
			connection.Open();
			foreach (CurrencyExchangeRate current in rates)
			{
				// A failed item does not stop the loop, and no transaction wraps it, so earlier
				// writes are not undone here.
				try
				{
					bool exists = this.repository.ExistsById(current.Id, connection);
					if (exists)
					{
						this.repository.UpdateRecord(current, connection);
					}
					else
					{
						this.repository.InsertRecord(current, connection);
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
	public void DeleteByIds(List<long> ids)
	{
		using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
		{
			SQLiteTransaction transaction = null;
			try
			{
				connection.Open();
				transaction = connection.BeginTransaction();
				// The ids list is passed to the repository unchecked.
				this.repository.DeleteByIds(ids, connection);
				transaction.Commit();
			}
			catch (Exception ex)
			{
				bool hasTransaction = transaction != null;
				if (hasTransaction)
				{
					transaction.Rollback();
				}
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
				this.repository.ClearAll(connection);
				transaction.Commit();
			}
			catch (Exception ex)
			{
				bool hasTransaction = transaction != null;
				if (hasTransaction)
				{
					transaction.Rollback();
				}
				Logger.Error(ex);
				throw new DataAccessException(ex.Message, ex);
			}
		}
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public bool SaveBatch(List<CurrencyExchangeRate> rates)
	{
		// Behaves exactly like SaveList.
		return this.SaveList(rates);
	}
}
