/*
 * Loads the coupon definitions that can be used at a given moment from SQLite and returns them as
 * a list. FindCoupons formats the time into a date string and picks one of two query texts built
 * from StringTable fragments. It binds that date and the required amount as parameters and maps
 * each result row to a CouponDefinition. The connection comes from OpenConnection on
 * DataAccessBase. Errors raised after the connection is obtained are logged instead of thrown.
 */
using System;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Text;
using log4net;

sealed class CouponRepository : DataAccessBase
{
    ///
    /// 已获取指定日期内可使用的优惠时间配置
    /// 
    internal List<CouponDefinition> FindCoupons(long? configId, DateTime time, decimal requiredAmount)
    {
        // The same formatted string is bound to four parameters below, so changing the format
        // entry changes every date value the query receives.
        var date = time.ToString(StringTable.Get(-922842310));
        List<CouponDefinition> coupons = new List<CouponDefinition>();
        // Reassigned for each row; it only carries the latest object between its creation and the
        // Add.
        CouponDefinition coupon = null;
        var sql = new StringBuilder();
        // A null, zero or negative configId selects this query text; for example null or 0 lands
        // here, while 7 takes the else branch.
        if (configId == null || configId.Value <= 0)
        {
            sql.Append(StringTable.Get(-922874549));
            sql.Append(StringTable.Get(-922874574));
            sql.Append(StringTable.Get(-922874123));
            sql.Append(StringTable.Get(-922874180));
            sql.Append(StringTable.Get(-922874265));
            sql.Append(StringTable.Get(-922874322));
            sql.Append(StringTable.Get(-922873967));
            sql.Append(StringTable.Get(-922874024));
            sql.Append(StringTable.Get(-922874109));
            sql.Append(StringTable.Get(-922875702));
            sql.Append(StringTable.Get(-922875763));
            sql.Append(StringTable.Get(-922875788));
            sql.Append(StringTable.Get(-922875841));
            sql.Append(StringTable.Get(-922875418));
            sql.Append(StringTable.Get(-922875479));
            sql.Append(StringTable.Get(-922875632));
            sql.Append(StringTable.Get(-922875173));
            sql.Append(StringTable.Get(-922875262));
            sql.Append(StringTable.Get(-922875323));
            sql.Append(StringTable.Get(-922875380));
            sql.Append(StringTable.Get(-922874889));
            sql.Append(StringTable.Get(-922874946));
            sql.Append(StringTable.Get(-922875039));
            sql.Append(StringTable.Get(-922875096));
            sql.Append(StringTable.Get(-922872685));
            sql.Append(StringTable.Get(-922872742));
            sql.Append(StringTable.Get(-922872803));
        }
        else
        {
            // The same five parameters are bound whichever text is chosen, so edits to either text
            // have to keep to those placeholder names.
            sql.Append(StringTable.Get(-922872380));
            sql.Append(StringTable.Get(-922872434));
            sql.Append(StringTable.Get(-922872464));
            sql.Append(StringTable.Get(-922872518));
            sql.Append(StringTable.Get(-922872068));
            sql.Append(StringTable.Get(-922872154));
            sql.Append(StringTable.Get(-922872216));
            sql.Append(StringTable.Get(-922871854));
            sql.Append(StringTable.Get(-922871916));
            sql.Append(StringTable.Get(-922871970));
            sql.Append(StringTable.Get(-922872064));
            sql.Append(StringTable.Get(-922873654));
            sql.Append(StringTable.Get(-922873716));
            sql.Append(StringTable.Get(-922873738));
            sql.Append(StringTable.Get(-922873800));
            sql.Append(StringTable.Get(-922873374));
            sql.Append(StringTable.Get(-922873436));
            sql.Append(StringTable.Get(-922873490));
            sql.Append(StringTable.Get(-922873136));
            sql.Append(StringTable.Get(-922873190));
            sql.Append(StringTable.Get(-922873252));
            sql.Append(StringTable.Get(-922873338));
            sql.Append(StringTable.Get(-922872888));
            sql.Append(StringTable.Get(-922872910));
            sql.Append(StringTable.Get(-922872972));
            sql.Append(StringTable.Get(-922873026));
            sql.Append(StringTable.Get(-922870560));
            sql.Append(StringTable.Get(-922870614));
            sql.Append(StringTable.Get(-922870676));
        }
        using (var connection = OpenConnection())
        {
            try
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql.ToString();
                    // The date is bound under four names and the amount under one. These same keys
                    // are used below to read the StartDate, EndDate, AvaliableBeginTime,
                    // AvaliableEndTime and RequiredAmount columns.
                    command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923040550), date));
                    command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923214830), date));
                    command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923214403), requiredAmount));
                    command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923214819), date));
                    command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923214792), date));
                    // Rows are added in the order the query returns them; no sorting or
                    // deduplication happens here.
                    var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // An indexer value of null, or a database NULL arriving as DBNull,
                        // becomes 0.
                        var justInTimeValue = reader[StringTable.Get(-923214505)];
                        int canUseJustInTime = justInTimeValue == null || justInTimeValue is DBNull ? 0 : int.Parse(justInTimeValue.ToString());
                        var printingRequireValue = reader[StringTable.Get(-923214461)];
                        int printingRequireAmount = printingRequireValue == null || printingRequireValue is DBNull ? 0 : int.Parse(printingRequireValue.ToString());
                        var requiredAmountValue = reader[StringTable.Get(-923214403)];
                        // RequiredAmount is parsed as decimal from its text, while the other
                        // guarded columns go through int.Parse, so a fractional value in one of
                        // those throws.
                        decimal amount = requiredAmountValue == null || requiredAmountValue is DBNull ? 0 : decimal.Parse(requiredAmountValue.ToString());
                        var printableValue = reader[StringTable.Get(-923214478)];
                        int printable = printableValue == null || printableValue is DBNull ? 0 : int.Parse(printableValue.ToString());
                        // Columns without a null guard are parsed directly. A NULL or non-numeric
                        // Id, CodeLength or AvaliableQuantity makes Parse throw, which jumps to
                        // the catch below, so the list holds only the rows read before that one.
                        coupon = new CouponDefinition
                        {
                            Id = long.Parse(reader[StringTable.Get(-923099226)].ToString()),
                            CodeLength = int.Parse(reader[StringTable.Get(-923214724)].ToString()),
                            Name = reader[StringTable.Get(-923100645)].ToString(),
                            StartDate = reader[StringTable.Get(-923040550)].ToString(),
                            EndDate = reader[StringTable.Get(-923214830)].ToString(),
                            AvaliableBeginTime = reader[StringTable.Get(-923214819)].ToString(),
                            AvaliableEndTime = reader[StringTable.Get(-923214792)].ToString(),
                            AvaliableQuantity = int.Parse(reader[StringTable.Get(-923214383)].ToString()),
                            Description = reader[StringTable.Get(-923124178)].ToString(),
                            CouponTemplate = reader[StringTable.Get(-923214592)].ToString(),
                            CanUseJustInTime = canUseJustInTime,
                            PrintingRequireAmount = printingRequireAmount,
                            RequiredAmount = amount,
                            Printable = printable
                        };
                        coupons.Add(coupon);
                    }
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; the method then returns whatever
                // coupons were collected, possibly none.
                log.Error(ex.Message, ex);
            }
            finally {
                if (connection != null) {
                    connection.Dispose();
                }
            }
        }

        return coupons;
    }

}
