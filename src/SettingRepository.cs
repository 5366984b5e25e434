/*
 * Stores CodeEntry rows in SQLite through a stateless singleton. Every method works on a
 * connection the caller opens and owns, and never commits or closes it, so atomicity is the
 * caller's concern. Statement text is assembled from StringTable.edr fragments. The same table
 * keys name both the columns MapReaderToResult reads and the parameters the commands bind. Lookups
 * combine BuildSelectSQL, a filter fragment and MapReaderToResult. IsEnabled and the Disable
 * methods are built on those lookups plus Update. Every public instance method is Synchronized on
 * the single instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using App.Customers;

internal sealed class SettingRepository
{
    private static SettingRepository _instance;

    private SettingRepository()
    {

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SettingRepository GetInstance()
    {
        // Lazy creation under a type-level lock, so only one instance is ever built.
        if (_instance == null)
        {
            _instance = new SettingRepository();
        }
        return _instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection dbConnection)
    {
        using (SQLiteCommand command = dbConnection.CreateCommand())
        {
            command.CommandText = BuildSQL().ToString();
            // Runs the BuildSQL text once as a non-query on the caller's connection.
            command.ExecuteNonQuery();
        }
    }

    private StringBuilder BuildSQL()
    {
        // Append adds no separators, so all spacing and punctuation must live inside the
        // fragments, in this exact order.
        StringBuilder sb = new StringBuilder(StringTable.edr(-923199953));
        sb.Append(StringTable.edr(-923244452));
        sb.Append(StringTable.edr(-923244525));
        sb.Append(StringTable.edr(-923244506));
        sb.Append(StringTable.edr(-923244043));
        sb.Append(StringTable.edr(-923199518));
        sb.Append(StringTable.edr(-923199567));
        sb.Append(StringTable.edr(-923244270));
        sb.Append(StringTable.edr(-923244255));
        sb.Append(StringTable.edr(-923199676));
        sb.Append(StringTable.edr(-923199717));
        sb.Append(StringTable.edr(-923243938));
        return sb;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CodeEntry GetById(long id, SQLiteConnection dbConnection)
    {
        CodeEntry result = null;
        // A new builder comes back on each call, so the filter appended here cannot leak into
        // another query.
        StringBuilder sb = this.BuildSelectSQL();
        sb.Append(StringTable.edr(-923097081));
        using (SQLiteCommand command = dbConnection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            // The parameter uses the same key that MapReaderToResult reads the Id column from;
            // only the first row is mapped, and no row gives null.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));

            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                result = this.MapReaderToResult(reader);
            }
            reader.Close();
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CodeEntry GetByName(int name, SQLiteConnection dbConnection)
    {
        CodeEntry result = null;
        StringBuilder sb = this.BuildSelectSQL();
        // Three filter fragments follow the base select; name is an int bound under the key
        // MapReaderToResult uses for the Name column.
        sb.Append(StringTable.edr(-923097026));
        sb.Append(StringTable.edr(-923096619));
        sb.Append(StringTable.edr(-923099373));
        using (SQLiteCommand command = dbConnection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), name));

            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                result = this.MapReaderToResult(reader);
            }
            reader.Close();
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CodeEntry> GetAll(SQLiteConnection dbConnection)
    {
        // With no filter, every row is mapped; an empty table gives an empty list, never null.
        List<CodeEntry> result = new List<CodeEntry>();
        StringBuilder sb = this.BuildSelectSQL();

        using (SQLiteCommand command = dbConnection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                result.Add(this.MapReaderToResult(reader));
            }
            reader.Close();
        }

        return result;
    }

    private StringBuilder BuildSelectSQL()
    {
        StringBuilder sbSQL = new StringBuilder(StringTable.edr(-923096692));
        sbSQL.Append(StringTable.edr(-923096660));
        sbSQL.Append(StringTable.edr(-923096756));
        sbSQL.Append(StringTable.edr(-923096724));
        sbSQL.Append(StringTable.edr(-923096820));
        sbSQL.Append(StringTable.edr(-923096788));
        sbSQL.Append(StringTable.edr(-923199698));
        sbSQL.Append(StringTable.edr(-923201330));

        return sbSQL;
    }

    /// <summary>
    /// Id is parsed as Int64, and Enable and Name as Int32, from each value's text. A NULL or
    /// non-numeric stored value makes Parse throw FormatException instead of yielding a default.
    /// </summary>
    private CodeEntry MapReaderToResult(SQLiteDataReader reader)
    {
        return new CodeEntry()
        {
            Uid = reader[StringTable.edr(-923100597)].ToString(),
            Id = Int64.Parse(reader[StringTable.edr(-923099226)].ToString()),
            Enable = Int32.Parse(reader[StringTable.edr(-923101048)].ToString()),
            CreatedDate = reader[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.edr(-923100572)].ToString(),
            Name = Int32.Parse(reader[StringTable.edr(-923100645)].ToString()),
            Value = reader[StringTable.edr(-923012851)].ToString()
        };
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection dbConnection)
    {
        // Uses its own single fragment rather than BuildSelectSQL. The scalar is parsed as an int,
        // so 1 gives true, 0 gives false, and no result at all gives false.
        StringBuilder sbSQL = new StringBuilder(StringTable.edr(-923201298));
        using (SQLiteCommand command = dbConnection.CreateCommand())
        {
            command.CommandText = sbSQL.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));

            Object result = command.ExecuteScalar();
            if (result != null)
            {
                return Int32.Parse(result.ToString()) > 0;
            }
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByName(int name, SQLiteConnection dbConnection)
    {
        // Same pattern as ExistsById, keyed by the int name under the Name column's key.
        StringBuilder sbSQL = new StringBuilder(StringTable.edr(-923201370));
        using (SQLiteCommand command = dbConnection.CreateCommand())
        {
            command.CommandText = sbSQL.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), name));

            Object result = command.ExecuteScalar();
            if (result != null)
            {
                return Int32.Parse(result.ToString()) > 0;
            }
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool IsEnabled(int name, SQLiteConnection dbConnection)
    {
        CodeEntry entry = this.GetByName(name, dbConnection);
        // True only when a row exists and its Value equals the table string exactly (ordinal,
        // case-sensitive); a missing row gives false.
        return entry != null && entry.Value == StringTable.edr(-923104442);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(CodeEntry entry, SQLiteConnection dbConnection)
    {
        // All seven fields, Uid and Id included, come from the entry; nothing here generates an
        // id, so the caller must set Id.
        StringBuilder sbSQL = BuildInsertSQL();
        using (SQLiteCommand command = dbConnection.CreateCommand())
        {
            command.CommandText = sbSQL.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), entry.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), entry.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), entry.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), entry.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), entry.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), entry.Name));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923012851), entry.Value));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<CodeEntry> entries, SQLiteConnection dbConnection)
    {
        // Each entry is inserted on the shared connection with no transaction of its own, so a
        // throw partway keeps earlier inserts unless the caller's transaction rolls them back; a
        // null list throws at the foreach.
        foreach (var entry in entries)
        {
            this.Insert(entry, dbConnection);
        }
    }

    private StringBuilder BuildInsertSQL()
    {
        // Some fragments appear more than once in this sequence, so every append is positional;
        // removing or reordering one changes the statement.
        StringBuilder sbSQL = new StringBuilder(StringTable.edr(-923201517));
        sbSQL.Append(StringTable.edr(-923096113));
        sbSQL.Append(StringTable.edr(-923096173));
        sbSQL.Append(StringTable.edr(-923096144));
        sbSQL.Append(StringTable.edr(-923096239));
        sbSQL.Append(StringTable.edr(-923096202));
        sbSQL.Append(StringTable.edr(-923096297));
        sbSQL.Append(StringTable.edr(-923096268));
        sbSQL.Append(StringTable.edr(-923201481));
        sbSQL.Append(StringTable.edr(-923093766));
        sbSQL.Append(StringTable.edr(-923093858));
        sbSQL.Append(StringTable.edr(-923096113));
        sbSQL.Append(StringTable.edr(-923093854));
        sbSQL.Append(StringTable.edr(-923093949));
        sbSQL.Append(StringTable.edr(-923093920));
        sbSQL.Append(StringTable.edr(-923094015));
        sbSQL.Append(StringTable.edr(-923093978));
        sbSQL.Append(StringTable.edr(-923093561));
        sbSQL.Append(StringTable.edr(-923201068));
        sbSQL.Append(StringTable.edr(-923093766));

        return sbSQL;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(CodeEntry entry, SQLiteConnection dbConnection)
    {
        StringBuilder sbSQL = BuildUpdateSQL();
        using (SQLiteCommand command = dbConnection.CreateCommand())
        {
            command.CommandText = sbSQL.ToString();
            // Parameters bind by name, so this order need not follow the SQL; Id comes from the
            // entry and Uid is not bound.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), entry.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), entry.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), entry.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), entry.Name));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923012851), entry.Value));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), entry.Id));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<CodeEntry> entries, SQLiteConnection dbConnection)
    {
        // Updates run one by one on the caller's connection, with the same partial-failure
        // behaviour as InsertAll.
        foreach (var entry in entries)
        {
            this.Update(entry, dbConnection);
        }
    }

    private StringBuilder BuildUpdateSQL()
    {
        StringBuilder sbSQL = new StringBuilder(StringTable.edr(-923201035));
        sbSQL.Append(StringTable.edr(-923091371));
        sbSQL.Append(StringTable.edr(-923091355));
        sbSQL.Append(StringTable.edr(-923091403));
        sbSQL.Append(StringTable.edr(-923089159));
        sbSQL.Append(StringTable.edr(-923201147));
        sbSQL.Append(StringTable.edr(-923091195));

        return sbSQL;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableById(long id, SQLiteConnection dbConnection)
    {
        // Read-modify-write: the row is fetched, only Enable is changed to ENABLE_DISABLED, and
        // every other field, dates included, is written back as read. An unknown id does nothing.
        CodeEntry entry = this.GetById(id, dbConnection);
        if (entry != null)
        {
            entry.Enable = EntityBase.ENABLE_DISABLED;
            this.Update(entry, dbConnection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAllByIds(List<long> ids, SQLiteConnection dbConnection)
    {
        // Each id costs one select and one update; ids that don't exist are skipped without error.
        foreach (var id in ids)
        {
            this.DisableById(id, dbConnection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection dbConnection)
    {
        // A single unparameterised statement run on the caller's connection, inside the caller's
        // transaction if one is open.
        StringBuilder sbSQL = new StringBuilder(StringTable.edr(-923201195));
        using (SQLiteCommand command = dbConnection.CreateCommand())
        {
            command.CommandText = sbSQL.ToString();
            command.ExecuteNonQuery();
        }
    }
}
