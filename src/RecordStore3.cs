/*
 * Reads and writes rows of the SQLite table sync_type_recharge_rule_log, which has only uid, id,
 * enable and two date columns, mapping each row to an EmptyEntity. Callers pass in an open
 * SQLiteConnection on every call and keep ownership of it. This class never opens, closes or
 * transacts it, so InsertAll, UpdateAll and DeleteAll are all-or-nothing only if the caller wraps
 * them in a transaction. Statement text comes from private builder methods, and all values are
 * bound as named parameters. CreateTables must run before anything else on a fresh database, since
 * every other statement expects the table to exist.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class RecordStore3
{
    /// <summary>
    /// Created on the first GetInstance call and reused afterwards.
    /// </summary>
    private static RecordStore3 instance;

    private RecordStore3()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RecordStore3 GetInstance()
    {
        if (instance == null)
        {
            instance = new RecordStore3();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection e)
    {
        using (SQLiteCommand sqliteCommand = e.CreateCommand())
        {
            // IF NOT EXISTS lets this run on every start without error when the table is already
            // there.
            sqliteCommand.CommandText = this.BuildCreateTableSql().ToString();
            sqliteCommand.ExecuteNonQuery();
        }
    }

    private StringBuilder BuildCreateTableSql()
    {
        StringBuilder stringBuilder = new StringBuilder("CREATE TABLE IF NOT EXISTS sync_type_recharge_rule_log(");
        stringBuilder.Append("`uid` VARCHAR(40),");
        // id is the primary key, so inserting an id that is already present throws; check Exists
        // and call Update instead.
        stringBuilder.Append("`id` LONG(20) PRIMARY KEY NOT NULL,");
        // The default of 1 applies only when enable is left out, which Insert never does, since it
        // always binds a value.
        stringBuilder.Append("`enable` int(1) DEFAULT '1',");
        stringBuilder.Append("`created_date` CHAR(19),");
        stringBuilder.Append("`updated_date` CHAR(19)");
        stringBuilder.Append(")");
        return stringBuilder;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public EmptyEntity FindById(long e, SQLiteConnection n)
    {
        EmptyEntity result = null;
        StringBuilder selectSql = this.BuildSelectSql();
        // BuildSelectSql returns a new builder on each call, so appending a WHERE clause here does
        // not affect other queries.
        selectSql.Append(" WHERE `id` = @ID");
        using (SQLiteCommand sqliteCommand = n.CreateCommand())
        {
            sqliteCommand.CommandText = selectSql.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("@ID", e));
            // Only the first row is read; with no match the method returns null.
            SQLiteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
            if (sqliteDataReader.Read())
            {
                result = this.ReadEntity(sqliteDataReader);
            }
            sqliteDataReader.Close();
        }
        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<EmptyEntity> FindByEnable(int e, SQLiteConnection n)
    {
        // Returns an empty list, not null, when no row has that enable value.
        List<EmptyEntity> list = new List<EmptyEntity>();
        StringBuilder selectSql = this.BuildSelectSql();
        selectSql.Append(" WHERE `enable` = @Enable");
        using (SQLiteCommand sqliteCommand = n.CreateCommand())
        {
            sqliteCommand.CommandText = selectSql.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("@Enable", e));
            SQLiteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
            while (sqliteDataReader.Read())
            {
                list.Add(this.ReadEntity(sqliteDataReader));
            }
            sqliteDataReader.Close();
        }
        return list;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<EmptyEntity> FindAll(SQLiteConnection e)
    {
        List<EmptyEntity> list = new List<EmptyEntity>();
        StringBuilder stringBuilder = this.BuildSelectSql();
        using (SQLiteCommand sqliteCommand = e.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            SQLiteDataReader sqliteDataReader = sqliteCommand.ExecuteReader();
            while (sqliteDataReader.Read())
            {
                list.Add(this.ReadEntity(sqliteDataReader));
            }
            sqliteDataReader.Close();
        }
        return list;
    }

    private StringBuilder BuildSelectSql()
    {
        StringBuilder stringBuilder = new StringBuilder("SELECT");
        stringBuilder.Append(" `uid`,");
        stringBuilder.Append(" `id`,");
        stringBuilder.Append(" `enable`,");
        // These aliases are the names ReadEntity reads, so renaming one side breaks the other.
        stringBuilder.Append(" `created_date` AS `createdDate`,");
        stringBuilder.Append(" `updated_date` AS `updatedDate`");
        stringBuilder.Append(" FROM sync_type_recharge_rule_log");
        return stringBuilder;
    }

    /// <summary>
    /// Every value is turned into text and parsed: a NULL uid or date becomes an empty string,
    /// because DBNull.ToString returns one, and an enable value that is not an integer makes
    /// int.Parse throw FormatException.
    /// </summary>
    private EmptyEntity ReadEntity(SQLiteDataReader e)
    {
        return new EmptyEntity
        {
            Uid = e["uid"].ToString(),
            Id = long.Parse(e["id"].ToString()),
            Enable = int.Parse(e["enable"].ToString()),
            CreatedDate = e["createdDate"].ToString(),
            UpdatedDate = e["updatedDate"].ToString()
        };
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long e, SQLiteConnection n)
    {
        // COUNT(`uid`) counts only rows whose uid is not NULL, and with the primary key on id the
        // count here is 0 or 1.
        StringBuilder stringBuilder = new StringBuilder("SELECT COUNT(`uid`) AS RecordCount FROM sync_type_recharge_rule_log WHERE `id` = @ID");
        using (SQLiteCommand sqliteCommand = n.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("@ID", e));
            object obj = sqliteCommand.ExecuteScalar();
            // The scalar count is parsed from its text form; any count above zero means the id
            // exists.
            return (obj != null && int.Parse(obj.ToString()) > 0);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(EmptyEntity e, SQLiteConnection n)
    {
        StringBuilder stringBuilder = this.BuildInsertSql();
        using (SQLiteCommand sqliteCommand = n.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("@Uid", e.Uid));
            sqliteCommand.Parameters.Add(new SQLiteParameter("@ID", e.Id));
            sqliteCommand.Parameters.Add(new SQLiteParameter("@Enable", e.Enable));
            sqliteCommand.Parameters.Add(new SQLiteParameter("@CreatedDate", e.CreatedDate));
            sqliteCommand.Parameters.Add(new SQLiteParameter("@UpdatedDate", e.UpdatedDate));
            sqliteCommand.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<EmptyEntity> e, SQLiteConnection n)
    {
        // Each insert runs on its own; the first failure stops the loop, and rows already inserted
        // stay unless the caller's transaction is rolled back.
        foreach (EmptyEntity el in e)
        {
            this.Insert(el, n);
        }
    }

    private StringBuilder BuildInsertSql()
    {
        StringBuilder stringBuilder = new StringBuilder("INSERT INTO sync_type_recharge_rule_log(");
        stringBuilder.Append("`uid`,");
        stringBuilder.Append("`id`,");
        stringBuilder.Append("`enable`,");
        stringBuilder.Append("`created_date`,");
        stringBuilder.Append("`updated_date` ");
        stringBuilder.Append(") VALUES(");
        stringBuilder.Append("@Uid,");
        stringBuilder.Append("@ID,");
        stringBuilder.Append("@Enable,");
        stringBuilder.Append("@CreatedDate,");
        stringBuilder.Append("@UpdatedDate");
        stringBuilder.Append(")");
        return stringBuilder;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(EmptyEntity e, SQLiteConnection n)
    {
        // Only enable and the two dates are rewritten; uid keeps its value, and an id with no row
        // changes nothing and raises no error.
        StringBuilder stringBuilder = this.BuildUpdateSql();
        using (SQLiteCommand sqliteCommand = n.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("@Enable", e.Enable));
            sqliteCommand.Parameters.Add(new SQLiteParameter("@CreatedDate", e.CreatedDate));
            sqliteCommand.Parameters.Add(new SQLiteParameter("@UpdatedDate", e.UpdatedDate));
            sqliteCommand.Parameters.Add(new SQLiteParameter("@ID", e.Id));
            sqliteCommand.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<EmptyEntity> e, SQLiteConnection n)
    {
        foreach (EmptyEntity el in e)
        {
            this.Update(el, n);
        }
    }

    private StringBuilder BuildUpdateSql()
    {
        StringBuilder stringBuilder = new StringBuilder("UPDATE sync_type_recharge_rule_log SET ");
        stringBuilder.Append("`enable` = @Enable,");
        stringBuilder.Append("`created_date` = @CreatedDate,");
        stringBuilder.Append("`updated_date` = @UpdatedDate");
        stringBuilder.Append(" WHERE `id` = @ID");
        return stringBuilder;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long e, int i, SQLiteConnection n)
    {
        // Changes only enable for row id e, setting it to i; the other columns keep their values.
        StringBuilder stringBuilder = new StringBuilder("UPDATE sync_type_recharge_rule_log SET ");
        stringBuilder.Append("`enable` = @Enable");
        stringBuilder.Append(" WHERE `id` = @ID");
        using (SQLiteCommand sqliteCommand = n.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("@Enable", i));
            sqliteCommand.Parameters.Add(new SQLiteParameter("@ID", e));
            sqliteCommand.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long e, SQLiteConnection n)
    {
        // Removes the row outright rather than clearing enable; an id with no row is not an error.
        StringBuilder stringBuilder = new StringBuilder("DELETE FROM sync_type_recharge_rule_log WHERE `id` = @ID");
        using (SQLiteCommand sqliteCommand = n.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("@ID", e));
            sqliteCommand.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> e, SQLiteConnection n)
    {
        // Runs one DELETE per id on the caller's connection; a null list throws before any delete
        // runs.
        foreach (long num in e)
        {
            this.Delete(num, n);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Truncate(SQLiteConnection e)
    {
        // Removes every row but keeps the table, so CreateTables need not run again.
        StringBuilder stringBuilder = new StringBuilder("DELETE FROM sync_type_recharge_rule_log");
        using (SQLiteCommand sqliteCommand = e.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            sqliteCommand.ExecuteNonQuery();
        }
    }
}
