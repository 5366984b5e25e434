/*
 * Looks up pass products in SQLite by a list of ids and returns each row's id and version as an
 * ExportBundle. The ids are written into the statement text itself. Any failure is logged and
 * swallowed, so the caller gets the rows read before it.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;

internal sealed class PassProductQuery : DataAccessBase
{
    public PassProductQuery()
    {
    }

    public List<ExportBundle> FindPassProductsByIds(List<long> ids)
    {
        List<ExportBundle> result = new List<ExportBundle>();
        StringBuilder sql = new StringBuilder(StringTable.Get(-922865913));
        sql.Append(StringTable.Get(-922867504));
        sql.Append(StringTable.Get(-922867459));
        sql.Append(StringTable.Get(-922867570));
        // The ids enter as their decimal text between two StringTable pieces rather than as bound
        // parameters.
        sql.Append(StringTable.Get(-922816722) + string.Join(StringTable.Get(-922839381), ids) + StringTable.Get(-922818348));
        sql.Append(StringTable.Get(-922867621));
        using (SQLiteConnection connection = OpenConnection())
        {
            try
            {
                connection.Open();
                using (SQLiteCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql.ToString();
                    SQLiteDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        // A NULL column becomes empty text, which long.Parse or int.Parse rejects.
                        // The catch below then ends the loop and keeps the rows collected so far.
                        long id = long.Parse(reader[StringTable.Get(-923099226)].ToString());
                        int version = int.Parse(reader[StringTable.Get(-923207715)].ToString());
                        ExportBundle bundle = new ExportBundle
                        {
                            bundleId = id,
                            version = version
                        };
                        result.Add(bundle);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
        }
        return result;
    }
}
