/*
 * Reads and writes rows of the MEMBER_SCORE_PROGRAM SQLite table and maps each row to a
 * NamedEntity. Every data method takes its connection from the caller and neither opens nor closes
 * it, so the caller owns the connection's lifetime and any transaction. On a new database,
 * CreateTable should run before the other calls. Private helpers build the SQL text: the select
 * helper is reused by every lookup, and ParseReader turns each row back into an entity. Public
 * methods are Synchronized, so calls on the shared instance run one at a time.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;

sealed class RecordStore
{
    static RecordStore mInstance;
    private RecordStore() { }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RecordStore GetInstance()
    {
        if(mInstance == null)
        {
            mInstance = new RecordStore();
        }
        return mInstance;
    }

    /// <summary>
    /// IF NOT EXISTS lets this run on every startup. An existing table is left as it is, even if
    /// its columns differ from this definition.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        using (var command = connection.CreateCommand())
        {
            command.CommandText = GetCreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    StringBuilder GetCreateTableSql()
    {
        StringBuilder sql = new StringBuilder("CREATE TABLE IF NOT EXISTS [MEMBER_SCORE_PROGRAM]");
        // Dates are TEXT columns, stored and read back as plain strings with no parsing. Enable is
        // an integer flag.
        sql.Append("([_id] INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, ");
        sql.Append("[UID] TEXT, ");
        sql.Append("[Enable] INTEGER, ");
        sql.Append("[CreatedDate] TEXT, ");
        sql.Append("[UpdatedDate] TEXT, ");
        sql.Append("[Name] TEXT);");
        return sql;
    }

    /// <summary>
    /// Returns null when no row has the id. Only the first row read is parsed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public NamedEntity FindById(long id, SQLiteConnection connection)
    {
        NamedEntity rule = null;
        StringBuilder sql = Get_SelectFieldsSql();
        sql.Append(" where _id=@_id;");

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("_id", id));
            SQLiteDataReader reader = command.ExecuteReader();

            if (reader.Read())
            {
                rule = ParseReader(reader);
            }
            reader.Close();
        }
       
        return rule;
    }

    /// <summary>
    /// Names are not unique in this table. When several rows share a name, order by _id desc with
    /// limit 1 picks the one with the highest _id: rows 3 and 7 both named A yield row 7. Returns
    /// null when no row matches.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public NamedEntity FindByName(string name, SQLiteConnection connection)
    {
        NamedEntity result = null;

        StringBuilder sql = Get_SelectFieldsSql();
        sql.Append(" where Name=@Name ");
        sql.Append(" order by _id desc");
        sql.Append(" limit 1;");

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("Name", name));
            SQLiteDataReader reader = command.ExecuteReader();

            if (reader.Read())
            {
                result = ParseReader(reader);
            }
            reader.Close();
        }
        return result;
       
    }

    /// <summary>
    /// Returns every row, disabled ones included, in no set order, because the query has no ORDER
    /// BY. An empty table gives an empty list.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<NamedEntity> GetAll(SQLiteConnection connection)
    {
        List<NamedEntity> result = new List<NamedEntity>();
        StringBuilder sql = Get_SelectFieldsSql();

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                result.Add(ParseReader(reader));
            }
            reader.Close();

        }
        return result;
    }

    StringBuilder Get_SelectFieldsSql()
    {
        StringBuilder sql = new StringBuilder("select ");
        sql.Append(" [UID],");
        sql.Append(" [_id],");
        sql.Append(" [Enable],");
        sql.Append(" CreatedDate,");
        sql.Append(" UpdatedDate,");
        sql.Append(" Name from MEMBER_SCORE_PROGRAM ");
        return sql;
    }

    /// <summary>
    /// Reads each column by name and converts it through ToString, so numeric columns are reparsed
    /// from text. A NULL Enable becomes an empty string, which int.Parse rejects with a
    /// FormatException. NULL text columns come back as empty strings.
    /// </summary>
    NamedEntity ParseReader(SQLiteDataReader reader)
    {
        return new NamedEntity
        {
            Uid = reader["UID"].ToString(),
            Id = long.Parse(reader["_id"].ToString()),
            Enable = int.Parse(reader["Enable"].ToString()),              
            CreatedDate = reader["CreatedDate"].ToString(),
            UpdatedDate = reader["UpdatedDate"].ToString(),
            Name = reader["Name"].ToString()
        };
    }

    /// <summary>
    /// count(*) yields exactly one row, and any count above zero means the id is present.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder("select count(*) from MEMBER_SCORE_PROGRAM where _id=@_id;");
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("_id", id));
            object result = command.ExecuteScalar();
            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// Counts every row with the name, enabled or not. For example, two rows named A still answer
    /// true.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByName(string name, SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder("select count(*) from MEMBER_SCORE_PROGRAM where Name=@Name;");
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("Name", name));
            object result = command.ExecuteScalar();
            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// Writes the entity's own Id into _id instead of letting SQLite choose one. Inserting an Id
    /// that already exists therefore fails on the primary key constraint.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(NamedEntity rule, SQLiteConnection connection)
    {
        StringBuilder sql = GetInsertSqlStr();
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("UID", rule.Uid));
            command.Parameters.Add(new SQLiteParameter("_id", rule.Id));
            command.Parameters.Add(new SQLiteParameter("Enable", rule.Enable));
            command.Parameters.Add(new SQLiteParameter("CreatedDate", rule.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("UpdatedDate", rule.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("Name", rule.Name));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Inserts the items one by one on the given connection, with no transaction of its own. If one
    /// insert fails, the earlier ones stay unless the caller's transaction is rolled back.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<NamedEntity>  rules, SQLiteConnection connection)
    {
        foreach(NamedEntity rule in rules)
        {
            Insert(rule,connection);
        }
    }

    StringBuilder GetInsertSqlStr()
    {
        StringBuilder sql = new StringBuilder("insert into MEMBER_SCORE_PROGRAM ");
        sql.Append("(");
        sql.Append("UID,");
        sql.Append(" _id,");
        sql.Append(" Enable,");
        sql.Append(" CreatedDate,");
        sql.Append(" UpdatedDate,");
        sql.Append(" Name");
        sql.Append(")");
        sql.Append(" values");
        sql.Append("(");
        sql.Append("@UID,");
        sql.Append(" @_id,");
        sql.Append(" @Enable,");
        sql.Append(" @CreatedDate,");
        sql.Append(" @UpdatedDate,");
        sql.Append(" @Name");
        sql.Append(")");
        return sql;
    }

    /// <summary>
    /// Matches the row by _id and rewrites Enable, both dates and Name. UID is not part of the
    /// update, so a changed Uid on the entity is not stored. Updating an id that has no row changes
    /// nothing and raises no error.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(NamedEntity rule, SQLiteConnection connection)
    {
        StringBuilder sql = GetUpdateSqlStr();
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("Enable", rule.Enable));
            command.Parameters.Add(new SQLiteParameter("CreatedDate", rule.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("UpdatedDate", rule.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("Name", rule.Name));
            command.Parameters.Add(new SQLiteParameter("_id", rule.Id));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<NamedEntity> rules, SQLiteConnection connection)
    {
        foreach(NamedEntity rule in rules)
        {
            Update(rule, connection);
        }
    }

    StringBuilder GetUpdateSqlStr()
    {
        StringBuilder sql = new StringBuilder("update MEMBER_SCORE_PROGRAM set ");
        sql.Append(" Enable=@Enable,");
        sql.Append(" CreatedDate=@CreatedDate,");
        sql.Append(" UpdatedDate=@UpdatedDate,");
        sql.Append(" Name=@Name ");
        sql.Append(" where _id=@_id;");
        return sql;
    }

    /// <summary>
    /// Reads the row, sets its flag to EntityBase.ENABLE_DISABLED and writes the whole entity back
    /// through Update. An unknown id is skipped silently.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Disable(long id, SQLiteConnection connection)
    {
        NamedEntity rule = FindById(id, connection);
        if(rule != null)
        {
            rule.Enable = EntityBase.ENABLE_DISABLED;
            Update(rule, connection);
        }
    }

    /// <summary>
    /// Each id gets its own lookup and update, so a duplicate id just repeats the same write.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<long> ids, SQLiteConnection connection)
    {
        foreach(long id in ids)
        {
            Disable(id, connection);
        }
    }

    /// <summary>
    /// Sets enable to 0 on every row of the table, since there is no where clause.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void RunTableScript(SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder("update MEMBER_SCORE_PROGRAM set enable=0;");
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
    }
}
