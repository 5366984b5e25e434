/*
 * Stores and reads CodeEntry records in one SQLite table through a single shared instance, with
 * each public method serialized by MethodImplOptions.Synchronized. Every operation takes a
 * SQLiteConnection from the caller, builds its SQL text from StringTable.edr fragments, binds
 * values as named parameters and runs one command; the connection is never opened or closed here.
 * FindById, FindByName and GetAll share one SELECT builder and one row mapper, so they return
 * identically shaped entries. The batch methods loop over the single-row methods, and Disable is
 * built from FindById followed by Update, so changes to those methods carry through.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;

/// <summary>
/// The private constructor means GetInstance is the only way to get an instance; all data lives in
/// the database, and the only field is the static holder.
/// </summary>
internal sealed class SettingsRepository
{
    /// <summary>
    /// Stays null until the first GetInstance call creates the instance.
    /// </summary>
    private static SettingsRepository _simpleSystemSettingsAdapter;
    private SettingsRepository() { }
    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads calling this for the first
    /// time cannot both see null and create two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SettingsRepository GetInstance()
    {
        if (_simpleSystemSettingsAdapter == null)
            _simpleSystemSettingsAdapter = new SettingsRepository();
        return _simpleSystemSettingsAdapter;
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        // Runs the statement from BuildCreateTableSql as one non-query; any exception from
        // ExecuteNonQuery reaches the caller unchanged.
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = BuildCreateTableSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// Concatenates twelve fixed fragments in order into a single statement, so adding, dropping or
    /// moving a fragment changes the SQL text itself.
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        var sqlCommand = new StringBuilder(StringTable.edr(-923201158));
        sqlCommand.Append(StringTable.edr(-923201266));
        sqlCommand.Append(StringTable.edr(-923200830));
        sqlCommand.Append(StringTable.edr(-923200874));
        sqlCommand.Append(StringTable.edr(-923200854));
        sqlCommand.Append(StringTable.edr(-923200898));
        sqlCommand.Append(StringTable.edr(-923200974));
        sqlCommand.Append(StringTable.edr(-923200570));
        sqlCommand.Append(StringTable.edr(-923200614));
        sqlCommand.Append(StringTable.edr(-923200594));
        sqlCommand.Append(StringTable.edr(-923200670));
        sqlCommand.Append(StringTable.edr(-923032287));
        return sqlCommand;
    }

    /// 通过Id查找
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CodeEntry FindById(long id, SQLiteConnection conn)
    {
        // Stays null when no row matches, which is how Disable detects an unknown id.
        CodeEntry model = null;
        var sqlCommand = BuildSelectSql();
        // The fragment appended after the shared SELECT pairs with the id parameter bound below,
        // whose name comes from the same lookup ReadEntry uses for the id column.
        sqlCommand.Append(StringTable.edr(-923097081));
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlCommand.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            var reader = cmd.ExecuteReader();
            // Only the first row is mapped; if several rows matched, the rest are ignored.
            if (reader.Read())
            {
                model = ReadEntry(reader);
            }
            reader.Close();
        }
        return model;
    }



    /// 通过Name查找
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CodeEntry FindByName(int name, SQLiteConnection conn)
    {
        CodeEntry model = null;
        var sqlCommand = BuildSelectSql();
        // Three fragments are appended after the shared SELECT and go with the name parameter
        // bound below, which is bound as the int passed in.
        sqlCommand.Append(StringTable.edr(-923097026));
        sqlCommand.Append(StringTable.edr(-923096619));
        sqlCommand.Append(StringTable.edr(-923099373));

        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlCommand.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), name));
            var reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                model = ReadEntry(reader);
            }
            reader.Close();
        }
        return model;
    }



    /// 查询所有
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CodeEntry> GetAll(SQLiteConnection conn)
    {
        // Returns an empty list, not null, when the query yields no rows.
        var list = new List<CodeEntry>();
        // Nothing is appended to the shared SELECT here, so every row it yields is mapped.
        var sqlCommand = BuildSelectSql();
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlCommand.ToString();
            var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                list.Add(ReadEntry(reader));
            }
            reader.Close();
        }
        return list;
    }

    /// <summary>
    /// Returns a new StringBuilder on each call, so the text FindById and FindByName append never
    /// leaks into another query.
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        var sqlCommand = new StringBuilder(StringTable.edr(-923090072));
        sqlCommand.Append(StringTable.edr(-923090164));
        sqlCommand.Append(StringTable.edr(-923087664));
        sqlCommand.Append(StringTable.edr(-923087628));
        sqlCommand.Append(StringTable.edr(-923087720));
        sqlCommand.Append(StringTable.edr(-923080773));
        sqlCommand.Append(StringTable.edr(-923200714));
        sqlCommand.Append(StringTable.edr(-923198246));
        return sqlCommand;
    }

    /// <summary>
    /// Maps the current row by column name, using the same lookup keys that Insert and Update use
    /// as parameter names. Each value goes through ToString, then Id is parsed as Int64 and Enable
    /// and Name as Int32; a stored value such as "1.0" is not a plain integer, so parsing it throws
    /// FormatException and the whole read fails.
    /// </summary>
    private CodeEntry ReadEntry(SQLiteDataReader reader)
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
    /// 判断通过Id是否存在
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection conn)
    {
        // The query text comes from one lookup rather than from BuildSelectSql; its id parameter
        // has the same name as in FindById.
        var sqlCommand = new StringBuilder(StringTable.edr(-923198210));
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlCommand.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            var result = cmd.ExecuteScalar();
            // ExecuteScalar returns null when there is no result row, which gives false; otherwise
            // the first column is parsed as an int, so 0 gives false and 2 gives true.
            return result != null && Int32.Parse(result.ToString()) > 0;
        }
    }

    /// 判断通过Name是否存在
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByName(int name, SQLiteConnection conn)
    {
        // Same pattern as Exists, but with its own query text and the name parameter bound as an
        // int.
        var sqlCommand = new StringBuilder(StringTable.edr(-923198277));
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlCommand.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), name));
            var result = cmd.ExecuteScalar();
            return result != null && Int32.Parse(result.ToString()) > 0;
        }
    }

    /// 新增单个
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(CodeEntry model, SQLiteConnection conn)
    {
        var sqlCommand = BuildInsertSql();
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlCommand.ToString();
            // All seven CodeEntry fields are bound, Uid and Id included; the Id is used as the
            // model gives it, and nothing here reads a generated key back.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), model.Uid));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), model.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), model.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), model.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), model.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), model.Name));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923012851), model.Value));
            cmd.ExecuteNonQuery();
        }
    }

    /// 批量新增
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<CodeEntry> list, SQLiteConnection conn)
    {
        // Each item is inserted by its own command, with no transaction opened here, so an
        // exception on one item leaves the earlier items inserted and skips the rest. The nested
        // Insert calls re-enter the lock this thread already holds, which Synchronized allows.
        foreach (var item in list)
        {
            Insert(item, conn);
        }
    }

    /// <summary>
    /// Built fresh on each call from twenty fragments in fixed order; some keys repeat, for example
    /// the second and eleventh fragments use the same lookup, as do the tenth and the last.
    /// </summary>
    private StringBuilder BuildInsertSql()
    {
        var sqlCommand = new StringBuilder(StringTable.edr(-923198359));
        sqlCommand.Append(StringTable.edr(-923095896));
        sqlCommand.Append(StringTable.edr(-923095952));
        sqlCommand.Append(StringTable.edr(-923043861));
        sqlCommand.Append(StringTable.edr(-923043956));
        sqlCommand.Append(StringTable.edr(-923044015));
        sqlCommand.Append(StringTable.edr(-923043974));
        sqlCommand.Append(StringTable.edr(-923045650));
        sqlCommand.Append(StringTable.edr(-923198415));
        sqlCommand.Append(StringTable.edr(-923095613));
        sqlCommand.Append(StringTable.edr(-923095573));
        sqlCommand.Append(StringTable.edr(-923095896));
        sqlCommand.Append(StringTable.edr(-923095629));
        sqlCommand.Append(StringTable.edr(-923044878));
        sqlCommand.Append(StringTable.edr(-923235850));
        sqlCommand.Append(StringTable.edr(-923235941));
        sqlCommand.Append(StringTable.edr(-923235908));
        sqlCommand.Append(StringTable.edr(-923241763));
        sqlCommand.Append(StringTable.edr(-923197990));
        sqlCommand.Append(StringTable.edr(-923095613));
        return sqlCommand;
    }

    /// 修改单个
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(CodeEntry model, SQLiteConnection conn)
    {
        var sqlCommand = BuildUpdateSql();
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlCommand.ToString();
            // Binds five fields plus Id; Uid is not bound here.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), model.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), model.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), model.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), model.Name));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923012851), model.Value));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), model.Id));
            cmd.ExecuteNonQuery();
        }
    }

    /// 批量修改
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<CodeEntry> list, SQLiteConnection conn)
    {
        // Same per-item behavior as InsertAll: separate commands, earlier updates remain if a
        // later one throws.
        foreach (var item in list)
        {
            Update(item, conn);
        }
    }

    /// <summary>
    /// Seven fragments in fixed order form the update statement whose parameters Update binds.
    /// </summary>
    private StringBuilder BuildUpdateSql()
    {
        var sqlCommand = new StringBuilder(StringTable.edr(-923197953));
        sqlCommand.Append(StringTable.edr(-923091371));
        sqlCommand.Append(StringTable.edr(-923091355));
        sqlCommand.Append(StringTable.edr(-923091403));
        sqlCommand.Append(StringTable.edr(-923089159));
        sqlCommand.Append(StringTable.edr(-923201147));
        sqlCommand.Append(StringTable.edr(-923091195));
        return sqlCommand;
    }
    /// 删除单个
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Disable(long id, SQLiteConnection conn)
    {
        // Rather than removing the row, the entry is reloaded, its Enable set to
        // EntityBase.ENABLE_DISABLED and the whole entry written back through Update; an id with
        // no row is ignored. The read and write nest inside this instance's lock, so no other call
        // on this instance can run between them.
        CodeEntry ob = this.FindById(id, conn);
        if (ob != null)
        {
            ob.Enable = EntityBase.ENABLE_DISABLED; Update(ob, conn);
        }
    }


    /// 批量删除
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<long> list, SQLiteConnection conn)
    {
        // Disables the ids in list order; unknown ids are skipped by Disable, and a duplicate id
        // just repeats the same update.
        foreach (var item in list)
        {
            Disable(item, conn);
        }
    }

    /// 清空表格
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearTable(SQLiteConnection conn)
    {
        // Runs one fixed statement with no parameters.
        var sqlCommand = new StringBuilder(StringTable.edr(-923198065));
        using (var cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlCommand.ToString();
            cmd.ExecuteNonQuery();
        }
    }
}
