/*
 * Totals one cashier's amounts per operation type from the TransactionSummary table and returns
 * each group as a DiscountRule. It opens and disposes its own connection. Any exception is logged
 * and the list built so far is returned, so callers get an empty or partial list instead of an
 * error.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;

internal sealed class TransactionSummaryQuery : DataAccessBase
{
    /// <summary>
    /// 收银员操作汇总表（本程序中没有建此表的代码）
    /// </summary>
    private const string TABLE = "TransactionSummary";

    public List<DiscountRule> FindSummaries(long cashierId)
    {
        List<DiscountRule> list = new List<DiscountRule>();
        StringBuilder sQL_STR = new StringBuilder($"select CASHIERID,OPTYPE,MEMO20,sum(AMOUNT) as AMOUNT from {TABLE}");
        // MEMO20 is not aggregated, so SQLite returns one arbitrary row's value from each group;
        // AMOUNT is totalled per group.
        sQL_STR.Append(" where CASHIERID=@cashierId");
        sQL_STR.Append(" group by CASHIERID,OPTYPE");
        using (SQLiteConnection sQLiteConnection = OpenConnection())
        {
            try
            {
                sQLiteConnection.Open();
                using (SQLiteCommand sQLiteCommand = sQLiteConnection.CreateCommand())
                {
                    sQLiteCommand.CommandText = sQL_STR.ToString();
                    // AddWithValue binds the cashier id as a parameter, so the value is never
                    // written into the SQL text.
                    sQLiteCommand.Parameters.AddWithValue("@cashierId", cashierId);
                    SQLiteDataReader sQLiteDataReader = sQLiteCommand.ExecuteReader();
                    while (sQLiteDataReader.Read())
                    {
                        // The fields carry other data: RuleId holds the cashier id, DiscountType
                        // the operation type, FixedAmount the MEMO20 value and Percentage the
                        // summed amount; a DBNull in either amount column becomes null.
                        DiscountRule item = new DiscountRule
                        {
                            RuleId = long.Parse(sQLiteDataReader["CASHIERID"].ToString()),
                            DiscountType = int.Parse(sQLiteDataReader["OPTYPE"].ToString()),
                            FixedAmount = (sQLiteDataReader["MEMO20"] != null && !(sQLiteDataReader["MEMO20"] is DBNull)) ? decimal.Parse(sQLiteDataReader["MEMO20"].ToString()) : ((decimal?)null),
                            Percentage = (sQLiteDataReader["AMOUNT"] != null && !(sQLiteDataReader["AMOUNT"] is DBNull)) ? decimal.Parse(sQLiteDataReader["AMOUNT"].ToString()) : ((decimal?)null)
                        };
                        list.Add(item);
                    }
                    sQLiteDataReader.Close();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }
        return list;
    }
}
