/*
 * Builds a SQL query from string-table fragments with the given ids joined into it. It runs the
 * query on a SQLite connection and maps each row to an AmountCriteria holding a nullable amount
 * and a sequence number. Errors are logged and not rethrown, so a failure returns the rows read
 * before it, possibly an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;


internal sealed class SaleRecordQuery : DataAccessBase
{
    public SaleRecordQuery()
    {
    }

    public List<AmountCriteria> QueryByIds(long id, List<long> ids)
    {
        var ls = new List<AmountCriteria>();
        var sbsql = new System.Text.StringBuilder(StringTable.edr(-922816530));

        sbsql.Append(StringTable.edr(-922816578));
        sbsql.Append(StringTable.edr(-922816690));
        sbsql.Append(StringTable.edr(-922816738));
        // The ids are joined with a string-table separator and placed between two fragments; an
        // empty list puts nothing between them.
        sbsql.Append(StringTable.edr(-922816722) + string.Join(StringTable.edr(-922839381), ids) + StringTable.edr(-922818348));
        sbsql.Append(StringTable.edr(-922818339));

        using (SQLiteConnection cn = OpenConnection())
        {
            try
            {
                cn.Open();

                using (SQLiteCommand cmd = cn.CreateCommand())
                {
                    cmd.CommandText = sbsql.ToString();

                    var read = cmd.ExecuteReader();

                    while (read.Read())
                    {
                        var buyPrice = read[StringTable.edr(-923121011)];

                        decimal? tmpBuyPrice = null;

                        // A missing column or database NULL leaves Amount null rather than zero;
                        // any other value is parsed through its string form.
                        if (buyPrice != null && buyPrice != DBNull.Value)
                        {
                            tmpBuyPrice = decimal.Parse(buyPrice.ToString());
                        }

                        // A null or non-numeric sequence value throws here, which ends the read
                        // loop and is caught below.
                        var code = long.Parse(read[StringTable.edr(-923094381)].ToString());

                        AmountCriteria m = new AmountCriteria
                        {
                            Amount = tmpBuyPrice,
                            Sequence = code
                        };

                        ls.Add(m);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }

        return ls;
    }
}
