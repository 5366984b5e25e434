/*
 * Loads one settings row from SQLite into a SalesRecord2. The query text is built from StringTable
 * fragments, then run on a fresh connection from OpenConnection that this method opens and always
 * disposes. Any exception inside the try is logged and turns into a null result.
 */
using System;
using System.Data.SQLite;
using System.Text;

internal sealed class RuleLoader : DataAccessBase
{
	public RuleLoader() { }

	public SalesRecord2 LoadRule()
	{
		StringBuilder stringBuilder = new StringBuilder(StringTable.edr(-922818313));
		stringBuilder.Append(StringTable.edr(-922818406));
		stringBuilder.Append(StringTable.edr(-922818374));
		stringBuilder.Append(StringTable.edr(-922818470));
		stringBuilder.Append(StringTable.edr(-922818438));
		stringBuilder.Append(StringTable.edr(-922818534));
		stringBuilder.Append(StringTable.edr(-922818502));
		stringBuilder.Append(StringTable.edr(-922818086));
		stringBuilder.Append(StringTable.edr(-922818054));
		stringBuilder.Append(StringTable.edr(-922818150));
		stringBuilder.Append(StringTable.edr(-922817377));
		// Obtained before the try, so an exception thrown by OpenConnection itself reaches the
		// caller instead of being logged.
		SQLiteConnection sQLiteConnection = OpenConnection();
		SalesRecord2 result = null;
		try
		{
			sQLiteConnection.Open();
			using (SQLiteCommand sQLiteCommand = sQLiteConnection.CreateCommand())
			{
				sQLiteCommand.CommandText = stringBuilder.ToString();
				SQLiteDataReader sQLiteDataReader = sQLiteCommand.ExecuteReader();
				// Only the first row is used; with no row the result stays null.
				if (sQLiteDataReader.Read())
				{
					int id = int.Parse(sQLiteDataReader[StringTable.edr(-923117719)].ToString());
					int cost_point = int.Parse(sQLiteDataReader[StringTable.edr(-923117817)].ToString());
					int bonus_point = int.Parse(sQLiteDataReader[StringTable.edr(-923117789)].ToString());
					decimal? value = new decimal?(decimal.Parse(sQLiteDataReader[StringTable.edr(-923119397)].ToString()));
					int max_interval_for_pay = int.Parse(sQLiteDataReader[StringTable.edr(-923119369)].ToString());
					int? gift_point_exchange_rate = new int?(int.Parse(sQLiteDataReader[StringTable.edr(-923119379)].ToString()));
					decimal? wx_exchange_point_rate = new decimal?(decimal.Parse(sQLiteDataReader[StringTable.edr(-923119479)].ToString()));
					decimal? wx_cash_withdrawal_charge = new decimal?(decimal.Parse(sQLiteDataReader[StringTable.edr(-923119451)].ToString()));
					// Values go to differently named properties, such as the id into Quantity;
					// TotalAmount is always 0 and Rebate always null.
					result = new SalesRecord2
					{
						Quantity = id,
						Sequence = cost_point,
						UnitPrice = value,
						MinimumCap = wx_cash_withdrawal_charge,
						Status = gift_point_exchange_rate,
						TaxAmount = wx_exchange_point_rate,
						TotalAmount = 0m,
						Rank = max_interval_for_pay,
						Rebate = null,
						Priority = bonus_point
					};
				}
				sQLiteDataReader.Close();
			}
		}
		catch (Exception ex)
		{
			// Parse failures land here too, so a bad column value gives null, not an exception.
			log.Error(ex.Message, ex);
		}
		finally
		{
			sQLiteConnection?.Dispose();
		}
		return result;
	}
}
