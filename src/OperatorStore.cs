/*
 * Reads and writes the table named by ServerConst.ITEM_ATTRIBUTE_TABLE, where each row ties an
 * ItemId to an attribute name and value, and maps those rows to and from PrintLabel. Callers pass
 * in a connection that is already open; nothing here opens, closes, begins or commits, so
 * transactions are left to the caller. Reads put ATTRIBUTE_VALUE into Code, ITEMID into Sequence
 * and ATTRIBUTE_NAME into Label, and inserts map them back the same way. The single instance comes
 * from GetInstance, and its public methods are Synchronized, so they run one at a time on that
 * instance.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class OperatorStore
{
    private static OperatorStore instance;

    private OperatorStore()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static OperatorStore GetInstance()
    {
        if (instance == null)
        {
            instance = new OperatorStore();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection connection)
    {
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = BuildCreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    private StringBuilder BuildCreateTableSql()
    {
        // "if not exists" leaves an existing table untouched on repeated calls. The cascade
        // removes an item's attributes when the Item row is deleted, but SQLite enforces foreign
        // keys only when they are switched on for the connection.
        StringBuilder sQL_STR = new StringBuilder($"create table if not exists {ServerConst.ITEM_ATTRIBUTE_TABLE} (");
        sQL_STR.Append("Id integer not null primary key autoincrement, ");
        sQL_STR.Append("ItemId integer not null, ");
        sQL_STR.Append("Attribute_Name text (50) not null, ");
        sQL_STR.Append("Attribute_Value text (100) not null, ");
        sQL_STR.Append("foreign key (ItemId) references Item(Id) on delete cascade");
        sQL_STR.Append(");");
        return sQL_STR;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public PrintLabel FindByIdAndName(long itemId, string key, SQLiteConnection connection)
    {
        PrintLabel result = null;
        StringBuilder sQL_STR = BuildSelectSql();
        // Both values are bound as parameters. The schema has no unique constraint on item and
        // name, so when several rows match, only the first one read is returned.
        sQL_STR.Append(" where ITEMID=@ITEMID and ATTRIBUTE_NAME=@ATTRIBUTE_NAME");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sQL_STR.ToString();
            command.Parameters.Add(new SQLiteParameter("@ITEMID", itemId));
            command.Parameters.Add(new SQLiteParameter("@ATTRIBUTE_NAME", key));
            SQLiteDataReader sQLiteDataReader = command.ExecuteReader();
            if (sQLiteDataReader.Read())
            {
                result = ReadRecord(sQLiteDataReader);
            }
            sQLiteDataReader.Close();
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PrintLabel> FindAllById(long itemId, SQLiteConnection connection)
    {
        List<PrintLabel> list = new List<PrintLabel>();
        StringBuilder sQL_STR = BuildSelectSql();
        sQL_STR.Append(" where ITEMID=@ITEMID");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sQL_STR.ToString();
            command.Parameters.Add(new SQLiteParameter("@ITEMID", itemId));
            SQLiteDataReader sQLiteDataReader = command.ExecuteReader();
            while (sQLiteDataReader.Read())
            {
                list.Add(ReadRecord(sQLiteDataReader));
            }
            sQLiteDataReader.Close();
        }
        return list;
    }

    private StringBuilder BuildSelectSql()
    {
        StringBuilder sQL_STR = new StringBuilder($"select ID,ITEMID,ATTRIBUTE_NAME,ATTRIBUTE_VALUE from {ServerConst.ITEM_ATTRIBUTE_TABLE}");
        sQL_STR.Append("");
        sQL_STR.Append("");
        sQL_STR.Append("");
        return sQL_STR;
    }

    private PrintLabel ReadRecord(SQLiteDataReader reader)
    {
        PrintLabel obj = new PrintLabel();
        // Column-to-field mapping: the attribute value goes to Code, the item id to Sequence and
        // the attribute name to Label.
        obj.SetCode(reader["ATTRIBUTE_VALUE"].ToString());
        obj.SetSequence(long.Parse(reader["ITEMID"].ToString()));
        obj.SetLabel(reader["ATTRIBUTE_NAME"].ToString());
        return obj;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long itemId, string key, SQLiteConnection connection)
    {
        // Loads the whole matching row just to test whether it is there.
        return FindByIdAndName(itemId, key, connection) != null;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRecord(string value, long itemId, string name, SQLiteConnection connection)
    {
        StringBuilder sQL_STR = BuildInsertSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sQL_STR.ToString();
            command.Parameters.Add(new SQLiteParameter("@ATTRIBUTE_VALUE", value));
            command.Parameters.Add(new SQLiteParameter("@ITEMID", itemId));
            command.Parameters.Add(new SQLiteParameter("@ATTRIBUTE_NAME", name));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRecord(PrintLabel record, SQLiteConnection connection)
    {
        // Unpacks the label in the reverse of ReadRecord's mapping: Code as the value, Sequence as
        // the item id and Label as the name.
        InsertRecord(record.GetCode(), record.GetSequence(), record.GetLabel(), connection);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRecords(List<PrintLabel> records, SQLiteConnection connection)
    {
        // Each record is a separate insert on the caller's connection; an exception stops the loop
        // and leaves the earlier inserts in place unless the caller rolls back.
        foreach (PrintLabel record in records)
        {
            InsertRecord(record, connection);
        }
    }

    private StringBuilder BuildInsertSql()
    {
        // Named parameters are used, so the order in which InsertRecord adds them does not have to
        // match the column order here.
        StringBuilder sQL_STR = new StringBuilder($"insert into {ServerConst.ITEM_ATTRIBUTE_TABLE}(");
        sQL_STR.Append("ATTRIBUTE_NAME");
        sQL_STR.Append(",ITEMID");
        sQL_STR.Append(",ATTRIBUTE_VALUE");
        sQL_STR.Append(")");
        sQL_STR.Append(" values(");
        sQL_STR.Append("@ATTRIBUTE_NAME");
        sQL_STR.Append(",@ITEMID");
        sQL_STR.Append(",@ATTRIBUTE_VALUE)");
        return sQL_STR;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteRecord(long itemId, string key, SQLiteConnection connection)
    {
        // Looking up first means no delete runs when nothing matches. The delete then uses the
        // found row's item id and name, which equal the arguments, so it removes every row with
        // that pair, not only the one found.
        PrintLabel record = FindByIdAndName(itemId, key, connection);
        if (record != null)
        {
            StringBuilder sQL_STR = new StringBuilder($"delete from {ServerConst.ITEM_ATTRIBUTE_TABLE}");
            sQL_STR.Append(" where ITEMID=@ITEMID and ATTRIBUTE_NAME=@ATTRIBUTE_NAME");
            using (SQLiteCommand sQLiteCommand = connection.CreateCommand())
            {
                sQLiteCommand.CommandText = sQL_STR.ToString();
                sQLiteCommand.Parameters.Add(new SQLiteParameter("@ITEMID", record.GetSequence()));
                sQLiteCommand.Parameters.Add(new SQLiteParameter("@ATTRIBUTE_NAME", record.GetLabel()));
                sQLiteCommand.ExecuteNonQuery();
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long itemId, SQLiteConnection connection)
    {
        // Removes every attribute row of one item, whether there are none, one or many.
        StringBuilder sQL_STR = new StringBuilder($"delete from {ServerConst.ITEM_ATTRIBUTE_TABLE}");
        sQL_STR.Append(" where ITEMID=@ITEMID");
        using (SQLiteCommand sQLiteCommand = connection.CreateCommand())
        {
            sQLiteCommand.CommandText = sQL_STR.ToString();
            sQLiteCommand.Parameters.Add(new SQLiteParameter("@ITEMID", itemId));
            sQLiteCommand.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTables(SQLiteConnection connection)
    {
        // Deletes every row but leaves the table itself in place, so CreateTables is not needed
        // again afterwards.
        StringBuilder sQL_STR = new StringBuilder($"delete from {ServerConst.ITEM_ATTRIBUTE_TABLE}");
        using (SQLiteCommand sQLiteCommand = connection.CreateCommand())
        {
            sQLiteCommand.CommandText = sQL_STR.ToString();
            sQLiteCommand.ExecuteNonQuery();
        }
    }
}
