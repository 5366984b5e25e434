/*
 * Stores RestaurantArea records in the SQLite table Town through a singleton repository. Callers
 * pass in the connection, so connection lifetime and any transaction belong to them, and every
 * public instance method is synchronized on the instance. Queries share one column list from
 * CreateQuerySql, to which each caller appends its own clause, and rows become objects through
 * CreateRestaurantArea. Inserts and updates bind named parameters from the entity, and the list
 * methods loop over the single-row calls on the same connection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

class TableRepository
{
    private static TableRepository singleton;

    private TableRepository()
    {
    }

    /// <summary>
    /// Locks on the type, so concurrent first calls create one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static TableRepository GetInstance()
    {
        if (singleton == null)
        {
            singleton = new TableRepository();
        }
        return singleton;
    }

    /// <summary>
    /// 建表
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        // IF NOT EXISTS makes repeated calls a no-op once the table exists; an existing table
        // keeps its old columns.
        string createTableSql = CreateTableSql().ToString();
        SQLiteCommand cmd = conn.CreateCommand();
        cmd.CommandText = createTableSql.ToString();
        cmd.ExecuteNonQuery();
        cmd.Dispose();
    }

    private StringBuilder CreateTableSql()
    {
        // Id is the primary key, so inserting a duplicate Id fails with a constraint error. Enable
        // defaults to 1 and TableNum to 0 when a row omits them.
        StringBuilder sql = new StringBuilder("CREATE TABLE IF NOT EXISTS Town ");
        sql.Append("(");
        sql.Append("Id BIGINT NOT NULL, ");
        sql.Append("Uid VARCHAR(50) NOT NULL,");
        sql.Append("Enable INT DEFAULT 1 NOT NULL, ");
        sql.Append("CreatedDate DATETIME NOT NULL, ");
        sql.Append("UpdatedDate DATETIME NOT NULL, ");
        sql.Append("Name VARCHAR(50) NOT NULL, ");
        sql.Append("TableNum INT DEFAULT 0, ");
        sql.Append("PRIMARY KEY(Id) ");
        sql.Append(")");
        return sql;
    }

    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="id"></param>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public RestaurantArea GetById(long id, SQLiteConnection conn)
    {
        RestaurantArea table = null;
        StringBuilder sql = CreateQuerySql();
        // The leading space keeps the clause apart from the query text; only the first matching
        // row is read, and null is returned when none matches.
        sql.Append(" WHERE Id=@Id ");
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Id", id));
            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                table = CreateRestaurantArea(reader);
            }
            reader.Close();
        }
        return table;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public RestaurantArea GetByName(string name, SQLiteConnection conn)
    {
        RestaurantArea table = null;
        StringBuilder sql = CreateQuerySql();
        // Only rows whose Enable is 1 match. A string-table fragment is appended after the name
        // filter, and only the first row the query yields is returned, or null.
        sql.Append(" WHERE Enable='1' ");
        sql.Append(" AND Name=@Name ");
        sql.Append(StringTable.Get(-923099373));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Name", name));
            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                table = CreateRestaurantArea(reader);
            }
            reader.Close();
        }
        return table;
    }

    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<RestaurantArea> GetAll(SQLiteConnection conn)
    {

        RestaurantArea table = null;
        List<RestaurantArea> tables = new List<RestaurantArea>();
        StringBuilder sql = CreateQuerySql();
        // A string-table fragment follows the column list; each row read becomes one entry, so no
        // rows gives an empty list, not null.
        sql.Append(StringTable.Get(-923113871));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                table = CreateRestaurantArea(reader);
                tables.Add(table);
            }
            reader.Close();
        }
        return tables;
    }

    private StringBuilder CreateQuerySql()
    {
        // Column order doesn't matter to CreateRestaurantArea, which reads by name. The trailing
        // space after the table name lets callers append clauses directly.
        StringBuilder sql = new StringBuilder("SELECT Uid, ");
        sql.Append("Id, ");
        sql.Append("Enable, ");
        sql.Append("CreatedDate, ");
        sql.Append("UpdatedDate, ");
        sql.Append("Name, ");
        sql.Append("TableNum ");
        sql.Append("FROM Town ");
        return sql;
    }

    private RestaurantArea CreateRestaurantArea(SQLiteDataReader reader)
    {
        RestaurantArea area = new RestaurantArea();
        area.Uid = reader["Uid"].ToString();
        // Id and Enable must parse as numbers, or this throws FormatException; the dates are kept
        // as the reader's ToString text.
        area.Id = long.Parse(reader["Id"].ToString());
        area.Enable = int.Parse(reader["Enable"].ToString());
        area.CreatedDate = reader["CreatedDate"].ToString();
        area.UpdatedDate = reader["UpdatedDate"].ToString();
        area.Name = reader["Name"].ToString();
        int tableNum;
        // TableNum may be NULL: DBNull's ToString is empty, TryParse fails and 0 is stored. A
        // stored 5 comes through as 5.
        bool parsed = int.TryParse(reader["TableNum"].ToString(), out tableNum);
        area.TableNum = parsed ? tableNum : 0;
        return area;
    }

    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="id"></param>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection conn)
    {
        StringBuilder sql = new StringBuilder("SELECT Count(Id) FROM Town WHERE Id=@Id");
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Id", id));
            object val = cmd.ExecuteScalar();
            // The count comes back as a number object; it is turned into text and parsed, and any
            // count above zero means the id exists.
            return val != null && int.Parse(val.ToString()) > 0;
        }
    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByName(string name, SQLiteConnection conn)
    {
        // Unlike GetByName, this ignores Enable, so a disabled row with the name still counts.
        StringBuilder sql = new StringBuilder("SELECT Count(Id) FROM Town WHERE Name=@Name");
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Name", name));
            object val = cmd.ExecuteScalar();
            return val != null && int.Parse(val.ToString()) > 0;
        }
    }
    /// <summary>
    /// 保存
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(RestaurantArea entity, SQLiteConnection conn)
    {
        // Writes all seven columns, so the schema defaults never apply here; a duplicate Id fails
        // on the primary key.
        StringBuilder sql = CreateInsertSql();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Uid", entity.Uid));
            cmd.Parameters.Add(new SQLiteParameter("@Id", entity.Id));
            cmd.Parameters.Add(new SQLiteParameter("@Enable", entity.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@CreatedDate", entity.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@UpdatedDate", entity.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@Name", entity.Name));
            cmd.Parameters.Add(new SQLiteParameter("@TableNum", entity.TableNum));
            cmd.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<RestaurantArea> entitys, SQLiteConnection conn)
    {
        // Calls Insert for each entity in list order; the first failure stops the loop, and rows
        // already inserted stay unless the caller's transaction rolls back.
        foreach (RestaurantArea entity in entitys)
        {
            Insert(entity, conn);
        }
    }

    private StringBuilder CreateInsertSql()
    {
        StringBuilder sql = new StringBuilder("INSERT INTO Town (");
        sql.Append("Uid, ");
        sql.Append("Id, ");
        sql.Append("Enable, ");
        sql.Append("CreatedDate, ");
        sql.Append("UpdatedDate, ");
        sql.Append("Name, ");
        sql.Append("TableNum) ");
        sql.Append("VALUES (");
        sql.Append("@Uid, ");
        sql.Append("@Id, ");
        sql.Append("@Enable, ");
        sql.Append("@CreatedDate, ");
        sql.Append("@UpdatedDate, ");
        sql.Append("@Name, ");
        sql.Append("@TableNum) ");
        return sql;
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(RestaurantArea entity, SQLiteConnection conn)
    {
        StringBuilder sql = CreateUpdateSql();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            // Uid is not in the SET list, so an update never changes it; an Id with no row updates
            // nothing and raises no error. Parameters bind by name, so adding @Id last is fine.
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Enable", entity.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@CreatedDate", entity.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@UpdatedDate", entity.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@Name", entity.Name));
            cmd.Parameters.Add(new SQLiteParameter("@TableNum", entity.TableNum));
            cmd.Parameters.Add(new SQLiteParameter("@Id", entity.Id));
            cmd.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<RestaurantArea> entitys, SQLiteConnection conn)
    {
        // Updates one entity at a time on the caller's connection; a failure leaves earlier
        // updates applied unless the caller rolls back.
        foreach (RestaurantArea entity in entitys)
        {
            Update(entity, conn);
        }
    }

    private StringBuilder CreateUpdateSql()
    {
        StringBuilder sql = new StringBuilder("UPDATE Town SET ");
        sql.Append("Enable=@Enable, ");
        sql.Append("CreatedDate=@CreatedDate, ");
        sql.Append("UpdatedDate=@UpdatedDate, ");
        sql.Append("Name=@Name, ");
        sql.Append("TableNum=@TableNum ");
        sql.Append("WHERE Id=@Id ");
        return sql;
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="id"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection conn)
    {
        StringBuilder sql = new StringBuilder("DELETE FROM Town ");
        sql.Append("WHERE Id=@Id");
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            // An id with no row deletes nothing, without error.
            cmd.Parameters.Add(new SQLiteParameter("@Id", id));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection conn)
    {
        // Runs one DELETE per id; duplicate ids do no harm because a second delete matches
        // nothing.
        foreach (long id in ids)
        {
            DeleteById(id, conn);
        }
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection conn)
    {
        // Deletes every row with a DELETE statement; the table and its schema remain, so
        // CreateTable is not needed afterwards.
        StringBuilder sql = new StringBuilder("DELETE FROM Town");
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.ExecuteNonQuery();
        }
    }

}
