/*
 * Loads rows from a SQLite database for one day and turns those that pass a time-window check into
 * SearchFilter objects. A SQL text is assembled from table-supplied fragments, an optional
 * product-id clause and the joined idList, then run with the day and id bound as parameters. Each
 * row's min and max time strings go to CronMatcher.IsAllowed together with the requested date, and
 * only accepted rows are mapped. Any exception is logged and the rows gathered up to that point
 * are returned.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;

internal sealed class SqliteRecordReader : DataAccessBase
{
    public List<SearchFilter> LoadMatchingRecords(Nullable<long> id, DateTime date, List<long> idList, List<long> productIds)
    {
        // The day is formatted as yyyy-MM-dd and bound to both the sj and sj2 parameters, so the
        // two placeholders always receive the same value.
        string text = date.ToString("yyyy-MM-dd");
        List<SearchFilter> ls = new List<SearchFilter>();
        StringBuilder sb2 = new StringBuilder();
        // With no product ids this clause stays empty and the query is not narrowed by product.
        if (productIds.Count() > 0)
        {
            sb2.Append(" and d.fproduct_id in (");
            for (int i = 0; i < productIds.Count(); i++)
            {
                sb2.Append(productIds[i]);
                sb2.Append(",");
            }
            // Every id is followed by a comma, so the last one is dropped: ids 3 and 7 give " and
            // d.fproduct_id in (3,7)".
            sb2.Remove(sb2.Length - 1, 1);
            sb2.Append(")");
        }

        // The product clause and the idList values are spliced into the SQL text directly rather
        // than bound as parameters; idList values are joined with a table-supplied separator and
        // wrapped in table-supplied text.
        StringBuilder sb = new StringBuilder(StringTable.edr(-922867599))
        .Append(StringTable.edr(-922867675))
        .Append(StringTable.edr(-922867303))
        .Append(StringTable.edr(-922867379))
        .Append(StringTable.edr(-922867423))
        .Append(StringTable.edr(-922867051))
        .Append(StringTable.edr(-922867127))
        .Append(StringTable.edr(-922867139))
        .Append(StringTable.edr(-922866799))
        .Append(StringTable.edr(-922866875))
        .Append(StringTable.edr(-922866887))
        .Append(StringTable.edr(-922864403))
        .Append(StringTable.edr(-922864575))
        .Append(StringTable.edr(-922864587))
        .Append(StringTable.edr(-922871351))
        .Append(StringTable.edr(-922864151))
        .Append(StringTable.edr(-922864291))
        .Append(StringTable.edr(-922864335))
        .Append(StringTable.edr(-922863899))
        .Append(StringTable.edr(-922864039))
        .Append(StringTable.edr(-922864115))
        .Append(StringTable.edr(-922863647))
        .Append(StringTable.edr(-922863787))
        .Append(StringTable.edr(-922863863))
        .Append(StringTable.edr(-922865411))
        .Append(StringTable.edr(-922866293))
        .Append(sb2.ToString())
        .Append(StringTable.edr(-922866305))
        .Append(StringTable.edr(-922865583))
        .Append(StringTable.edr(-922865659))
        .Append(StringTable.edr(-922865159))
        .Append(StringTable.edr(-922865235))
        .Append(StringTable.edr(-922865407))
        .Append(StringTable.edr(-922864907))
        .Append(StringTable.edr(-922864983))
        .Append(StringTable.edr(-922865123))
        .Append(StringTable.edr(-922816722) + string.Join<long>(StringTable.edr(-922839381), idList) + StringTable.edr(-922818348))
        .Append(StringTable.edr(-922864655));
        using (SQLiteConnection con = OpenConnection())
        {
            try
            {
                con.Open();
                using (SQLiteCommand cmd = con.CreateCommand())
                {
                    cmd.CommandText = sb.ToString();
                    cmd.Parameters.Add(new SQLiteParameter("sj", text));
                    cmd.Parameters.Add(new SQLiteParameter("sj2", text));
                    // A missing id is bound as 0.
                    cmd.Parameters.Add(new SQLiteParameter("id", id.HasValue ? id.Value : 0L));
                    SQLiteDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        string str = dr["_fmin_sj"].ToString();
                        string str2 = dr["_fmax_sj"].ToString();
                        // Rows outside the allowed window for this date are skipped here, after
                        // the database has returned them.
                        if (CronMatcher.IsAllowed(date, str, str2))
                        {
                            long num = long.Parse(dr["id"].ToString());
                            long num2 = long.Parse(dr["fj_id"].ToString());
                            decimal gj = decimal.Parse(dr["fsj"].ToString());
                            object obj = dr["fdcsj"];
                            // A DBNull fdcsj leaves maxAmount null instead of failing to parse.
                            decimal? dg = null;
                            if (obj != null && !(obj is DBNull))
                            {
                                dg = decimal.Parse(obj.ToString());
                            }
                            object obj2 = dr["fgdzt"];
                            int? num3 = null;
                            if (obj2 != null && !(obj2 is DBNull))
                            {
                                num3 = int.Parse(obj2.ToString());
                            }
                            object obj3 = dr["fuserid"];
                            long? num4 = null;
                            if (obj3 != null && !(obj3 is DBNull))
                            {
                                num4 = long.Parse(obj3.ToString());
                            }
                            object obj4 = dr["fscklqsh"];
                            // A DBNull fscklqsh becomes a ticketId of 0, not null.
                            long num5 = 0L;
                            if (obj4 != null && !(obj4 is DBNull))
                            {
                                num5 = long.Parse(obj4.ToString());
                            }
                            // status is always 0, and enabledOnly is true only when fgdzt is
                            // present and equals 1.
                            SearchFilter o = new SearchFilter
                            {
                                fromId = num,
                                toId = num2,
                                minAmount = gj,
                                maxAmount = dg,
                                status = 0,
                                ruleId = num4,
                                enabledOnly = (num3 != null && num3 == 1),
                                ticketId = num5
                            };
                            ls.Add(o);
                        }
                    }
                }
            }
            catch (Exception ex2)
            {
                // Opening the connection, running the query or parsing a value can all throw; the
                // error is logged, nothing is rethrown, and the list may be partial or empty.
                log.Error(ex2.Message, ex2);
            }
        }
        return ls;
    }
}
