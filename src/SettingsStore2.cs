/*
 * Reads and writes a key/value settings table and creates a second record table, always on a
 * SQLite connection that the caller supplies, opens and owns. Every statement and every column or
 * parameter name is built from StringTable.edr entries; the select, insert and update texts come
 * from private builders, and per-call clauses are appended, such as the key filter shared by
 * GetSettingByKey and DeleteSetting. Two specific keys are stored Base64-encoded: InsertSetting
 * and UpdateSetting encode their non-blank values and ReadSetting decodes them, so those values
 * round-trip unchanged for callers. No method here begins a transaction, so grouping writes is
 * left to the caller.
 */
using System.Data.SQLite;

internal sealed class SettingsStore2
{
    private SettingsStore2()
    {
    }

    private static SettingsStore2 instance = null;

    /// <summary>
    /// Lazily created singleton; the Synchronized static getter locks on the type, while the
    /// Synchronized instance methods share one lock on that single instance.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static SettingsStore2 GetInstance()
    {
        if (instance == null)
        {
            instance = new SettingsStore2();
        }

        return instance;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void CreateSettingsTable(SQLiteConnection connection)
    {
        // The command is disposed after running, and the connection must already be open because
        // nothing here opens it.
        using (var command = connection.CreateCommand())
        {
            command.CommandText = BuildSettingsTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    private System.Text.StringBuilder BuildSettingsTableSql()
    {
        // Builds the settings-table definition from five fragments appended in this fixed order;
        // reordering them changes the SQL text.
        var sb = new System.Text.StringBuilder(StringTable.edr(-923241676));
        sb.Append(StringTable.edr(-923239231));
        sb.Append(StringTable.edr(-923239186));
        sb.Append(StringTable.edr(-923239241));
        sb.Append(StringTable.edr(-923239332));

        return sb;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void CreateRecordTable(SQLiteConnection connection)
    {
        using (var command = connection.CreateCommand())
        {
            command.CommandText = BuildRecordTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    private System.Text.StringBuilder BuildRecordTableSql()
    {
        // Builds the record-table definition as one statement from a long run of fragments
        // concatenated in order, so adding or removing a line shifts everything after it.
        var sb = new System.Text.StringBuilder(StringTable.edr(-923239323));
        sb.Append(StringTable.edr(-923238973));
        sb.Append(StringTable.edr(-923238978));
        sb.Append(StringTable.edr(-923239147));
        sb.Append(StringTable.edr(-923238672));
        sb.Append(StringTable.edr(-923238737));
        sb.Append(StringTable.edr(-923238902));
        sb.Append(StringTable.edr(-923238432));
        sb.Append(StringTable.edr(-923238562));
        sb.Append(StringTable.edr(-923238604));
        sb.Append(StringTable.edr(-923240302));
        sb.Append(StringTable.edr(-923240376));
        sb.Append(StringTable.edr(-923240415));
        // The int 0 is converted to its text form and placed between the two fragments by string
        // concatenation before being appended.
        sb.Append(StringTable.edr(-923240034) + 0 + StringTable.edr(-923240108));
        sb.Append(StringTable.edr(-923240120));
        sb.Append(StringTable.edr(-923240159));
        sb.Append(StringTable.edr(-923239778));
        sb.Append(StringTable.edr(-923239824));
        sb.Append(StringTable.edr(-923239895));
        sb.Append(StringTable.edr(-923239551));
        sb.Append(StringTable.edr(-923239556));
        sb.Append(StringTable.edr(-923171622));
        sb.Append(StringTable.edr(-923171663));
        sb.Append(StringTable.edr(-923171729));
        sb.Append(StringTable.edr(-923171382));
        sb.Append(StringTable.edr(-923171423));
        sb.Append(StringTable.edr(-923171556));
        sb.Append(StringTable.edr(-923171078));
        sb.Append(StringTable.edr(-923171248));
        sb.Append(StringTable.edr(-923171314));
        sb.Append(StringTable.edr(-923170838));
        sb.Append(StringTable.edr(-923171007));
        sb.Append(StringTable.edr(-923171012));
        sb.Append(StringTable.edr(-923172709));
        sb.Append(StringTable.edr(-923172826));
        sb.Append(StringTable.edr(-923172531));
        sb.Append(StringTable.edr(-923172200));
        sb.Append(StringTable.edr(-923172313));
        sb.Append(StringTable.edr(-923172018));
        sb.Append(StringTable.edr(-923172057));
        sb.Append(StringTable.edr(-923169636));
        sb.Append(StringTable.edr(-923169749));
        sb.Append(StringTable.edr(-923169418));
        sb.Append(StringTable.edr(-923169127));
        sb.Append(StringTable.edr(-923169162));
        sb.Append(StringTable.edr(-923169233));
        sb.Append(StringTable.edr(-923168902));
        sb.Append(StringTable.edr(-923170687));
        sb.Append(StringTable.edr(-923170352));
        sb.Append(StringTable.edr(-923170435));
        sb.Append(StringTable.edr(-923170088));
        sb.Append(StringTable.edr(-923170197));
        sb.Append(StringTable.edr(-923169868));
        sb.Append(StringTable.edr(-923170029));
        sb.Append(StringTable.edr(-923167538));
        sb.Append(StringTable.edr(-923167579));
        sb.Append(StringTable.edr(-923167743));
        sb.Append(StringTable.edr(-923167235));
        sb.Append(StringTable.edr(-923167400));
        sb.Append(StringTable.edr(-923167439));

        return sb;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public NameValuePair GetSettingByKey(string key, SQLiteConnection connection)
    {
        NameValuePair result = null;

        // Starts from a fresh copy of the shared select text and appends the key filter fragment,
        // the same one DeleteSetting appends.
        var sb = BuildSelectSql();
        sb.Append(StringTable.edr(-923097026));

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            // The parameter name is the same table entry that ReadSetting uses as the key column
            // name.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), key));

            SQLiteDataReader reader = command.ExecuteReader();
            // Only the first matching row is read; with no match the result stays null.
            if (reader.Read())
            {
                result = ReadSetting(reader);
            }
            reader.Close();
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public System.Collections.Generic.List<NameValuePair> GetAllSettings(SQLiteConnection connection)
    {
        // Returns an empty list, never null, when the table has no rows.
        var listr = new System.Collections.Generic.List<NameValuePair>();

        var sb = BuildSelectSql();
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();

            SQLiteDataReader reader = command.ExecuteReader();
            // Each row goes through ReadSetting, so the two encoded keys come back decoded here
            // too.
            while (reader.Read())
            {
                listr.Add(ReadSetting(reader));
            }
            reader.Close();
        }

        return listr;
    }

    private System.Text.StringBuilder BuildSelectSql()
    {
        // A new StringBuilder is returned on every call because callers append their own clauses
        // to it, and a shared one would carry those clauses into later queries.
        var sb = new System.Text.StringBuilder(StringTable.edr(-923012807));
        sb.Append(StringTable.edr(-923012398));
        sb.Append(StringTable.edr(-923166994));
        return sb;
    }

    private NameValuePair ReadSetting(SQLiteDataReader reader)
    {
        var result = new NameValuePair();
        // Key and value are read by column name and turned into text with ToString, so a database
        // NULL becomes an empty string, since that is what DBNull's ToString returns.
        result.SetKey(reader[StringTable.edr(-923100645)].ToString());

        result.Value = reader[StringTable.edr(-923012851)].ToString();
        // Decoding applies only to these two keys and only to non-blank values; a stored blank
        // value is returned as is, matching the writers, which leave blank values unencoded.
        if (result.GetKey() == StringTable.edr(-923104185)
            || result.GetKey() == StringTable.edr(-923104138))
        {
            if (!string.IsNullOrWhiteSpace(result.Value))
            {
                result.Value = CryptoExtensions.Base64Decode(result.Value);
            }
        }

        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool SettingExists(string key, SQLiteConnection connection)
    {
        // The whole count statement comes from a single entry, with the key bound as a parameter.
        var sb = new System.Text.StringBuilder(StringTable.edr(-923167100));

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), key));
            object obj = command.ExecuteScalar();

            // A null scalar means false; otherwise the value must parse as an int or int.Parse
            // throws, and any count above zero means the key exists.
            return obj != null && int.Parse(obj.ToString()) > 0;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void InsertSetting(NameValuePair setting, SQLiteConnection connection)
    {
        var sb = BuildInsertSql();

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), setting.GetKey()));

            // Mirrors ReadSetting: only the two special keys with non-blank values are
            // Base64-encoded, so what is read back equals what was written.
            var valueEncrypt = setting.Value;
            if (setting.GetKey() == StringTable.edr(-923104185)
                || setting.GetKey() == StringTable.edr(-923104138))
            {
                if (!string.IsNullOrWhiteSpace(valueEncrypt))
                {
                    valueEncrypt = CryptoExtensions.Base64Encode(valueEncrypt);
                }
            }

            // Bound under the same name that ReadSetting reads as the value column.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923012851), valueEncrypt));

            command.ExecuteNonQuery();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void InsertSettings(System.Collections.Generic.List<NameValuePair> settings, SQLiteConnection connection)
    {
        // Inserts one by one on the caller's connection; the first failure stops the loop, and
        // earlier rows stay written unless the caller wrapped it in a transaction. A null list
        // throws on enumeration.
        foreach (NameValuePair setting in settings)
        {
            this.InsertSetting(setting, connection);
        }
    }

    private System.Text.StringBuilder BuildInsertSql()
    {
        var sb = new System.Text.StringBuilder(StringTable.edr(-923167137));
        sb.Append(StringTable.edr(-923012527));
        sb.Append(StringTable.edr(-923012535));
        sb.Append(StringTable.edr(-923012483));
        sb.Append(StringTable.edr(-923012586));
        sb.Append(StringTable.edr(-923012594));
        sb.Append(StringTable.edr(-923012527));
        sb.Append(StringTable.edr(-923012570));
        sb.Append(StringTable.edr(-923012134));
        sb.Append(StringTable.edr(-923012586));
        return sb;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateSetting(NameValuePair setting, SQLiteConnection connection)
    {
        var sb = BuildUpdateSql();
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();

            // Same encoding rule as InsertSetting, so ReadSetting's decoding still holds after an
            // update.
            string valueEncrypt = setting.Value;
            if (setting.GetKey() == StringTable.edr(-923104185)
                || setting.GetKey() == StringTable.edr(-923104138))
            {
                if (!string.IsNullOrWhiteSpace(valueEncrypt))
                {
                    valueEncrypt = CryptoExtensions.Base64Encode(valueEncrypt);
                }
            }

            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923012851), valueEncrypt));
            // The key parameter picks the row to change; both parameters are added by name, not by
            // position.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), setting.GetKey()));

            command.ExecuteNonQuery();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateSettings(System.Collections.Generic.List<NameValuePair> settings, SQLiteConnection connection)
    {
        // Like InsertSettings, there is no transaction here, and the loop stops at the first
        // failing update.
        foreach (NameValuePair setting in settings)
        {
            UpdateSetting(setting, connection);
        }
    }

    private System.Text.StringBuilder BuildUpdateSql()
    {
        // Update text built from three fragments; its key clause is a fragment of its own, not the
        // one appended by select and delete.
        var sb = new System.Text.StringBuilder(StringTable.edr(-923167109));
        sb.Append(StringTable.edr(-923012115));
        sb.Append(StringTable.edr(-923012212));
        return sb;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteSetting(string key, SQLiteConnection connection)
    {
        // Same statement start as ClearSettings, narrowed by the key filter fragment that
        // GetSettingByKey also uses; without this Append it is the exact statement ClearSettings
        // runs.
        var sb = new System.Text.StringBuilder(StringTable.edr(-923167202));
        sb.Append(StringTable.edr(-923097026));
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), key));

            command.ExecuteNonQuery();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void ClearSettings(SQLiteConnection connection)
    {
        // Runs the statement start alone, with no key filter and no parameters.
        var sb = new System.Text.StringBuilder(StringTable.edr(-923167202));

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.ExecuteNonQuery();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteSettingById(long id, SQLiteConnection connection)
    {
        // Addresses a row by id rather than by key, binding the id under a parameter name of its
        // own.
        var sb = new System.Text.StringBuilder(StringTable.edr(-923167174));

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923242383), id));

            command.ExecuteNonQuery();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void ArchiveSettingById(long id, SQLiteConnection connection)
    {
        // Same shape as DeleteSettingById, but with its own statement and parameter-name entries.
        var sb = new System.Text.StringBuilder(StringTable.edr(-923166827));

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));

            command.ExecuteNonQuery();
        }
    }
}
