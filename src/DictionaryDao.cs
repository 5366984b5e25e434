/*
 * Data access for one SQLite table, named BaseDao.TABLE_PREFIX followed by "category", whose rows
 * it maps to DictionaryEntry objects. A single shared instance comes from GetInstance, and every
 * public method is Synchronized, so calls on that instance run one at a time. The caller owns the
 * SQLiteConnection: each method takes an already opened connection and creates a command on it,
 * but never opens, closes or commits it, so transactions are the caller's business. The private
 * Get...Sql helpers build the statements, values are filled in through named parameters, and
 * GetModel turns each reader row back into an entry.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;

/// <summary>
/// 本地数据库 分类表 操做类
/// </summary>
internal sealed class DictionaryDao
{
    /// <summary>
    /// Single shared instance, which stays null until the first GetInstance call.
    /// </summary>
    private static DictionaryDao instance;

    private DictionaryDao()
    {

    }

    /// <summary>
    /// 线程安全的获取类的实例
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static DictionaryDao GetInstance()
    {
        // The static method is Synchronized, which locks on the type, so two threads cannot both
        // find null here and build separate instances.
        if (instance == null)
        {
            instance = new DictionaryDao();
        }

        return instance;
    }

    /// <summary>
    ///  初始化数据库表
    /// </summary>
    /// <param name="conn">用于执行SQLcommand的SQlite连接对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        // The statement is CREATE TABLE IF NOT EXISTS, so calling this on a database that already
        // has the table leaves the table and its rows untouched.
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = GetInitTablesSQL().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 初始化数据库表的SQL创建语句
    /// </summary>
    private StringBuilder GetInitTablesSQL()
    {
        // TABLE_PREFIX is the prefix of the table name; the same name is used by the SELECT,
        // INSERT, UPDATE and DELETE statements.
        StringBuilder StrSql = new StringBuilder("CREATE TABLE IF NOT EXISTS ");
        StrSql.Append(BaseDao.TABLE_PREFIX);
        StrSql.Append("category(");
        StrSql.Append("uid VARCHAR(50),");
        // Because it is declared INTEGER primary key, id is SQLite's rowid alias, so InsertEntry
        // with an id that already exists fails on the uniqueness constraint instead of adding a
        // second row.
        StrSql.Append("id INTEGER primary key,");
        StrSql.Append("enable INTEGER,");
        StrSql.Append("created TEXT,");
        StrSql.Append("updated TEXT,");
        // The columns from name onward default to NULL; GetModel maps a NULL orderNumber or type
        // to 0 and NULL text to an empty string.
        StrSql.Append("name VARCHAR(50) DEFAULT NULL,");
        StrSql.Append("pinyin VARCHAR(50) DEFAULT NULL,");
        StrSql.Append("orderNumber INTEGER DEFAULT NULL,");
        StrSql.Append("type INTEGER DEFAULT NULL");
        StrSql.Append(");");
        return StrSql;
    }

    /// <summary>
    /// 根据ID获取数据
    /// </summary>
    /// <param name="id">ID</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DictionaryEntry FindById(long id, SQLiteConnection conn)
    {
        DictionaryEntry model = null;
        StringBuilder strSql = GetSelectSql();
        // Only the first row is read. With id as the primary key there is at most one, and null is
        // returned when there is none.
        strSql.Append(" WHERE id = @id ");

        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = strSql.ToString();
            command.Parameters.Add(new SQLiteParameter("@id", id));
            SQLiteDataReader dr = command.ExecuteReader();
            if (dr.Read())
            {
                model = GetModel(dr);
            }
            dr.Close();
        }


        return model;

    }

    /// <summary>
    /// 根据类型和名称获取数据
    /// </summary>
    /// <param name="typeMask">类型</param>
    /// <param name="name">名称</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DictionaryEntry FindByCodeAndName(int typeMask, string name, SQLiteConnection conn)
    {
        DictionaryEntry model = null;
        StringBuilder strSql = GetSelectSql();
        // SQLite binds & tighter than =, so this keeps rows whose type has every bit of the mask
        // set. For example, type 6 (binary 110) matches mask 2 because 6 & 2 = 2, but not mask 3
        // because 6 & 3 = 2. A mask of 0 matches any non-NULL type, and a NULL type never matches.
        strSql.Append(" WHERE type & @type = @type ");
        strSql.Append(" AND name = @name ");

        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = strSql.ToString();
            command.Parameters.Add(new SQLiteParameter("@name", name));
            command.Parameters.Add(new SQLiteParameter("@type", typeMask));
            // Only the first matching row becomes an entry. The query has no ORDER BY, so when
            // several rows share the name and the mask bits, which one comes back is not fixed.
            SQLiteDataReader dr = command.ExecuteReader();
            if (dr.Read())
            {
                model = GetModel(dr);
            }
            dr.Close();
        }


        return model;


    }

    /// <summary>
    /// 查询全部分类数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<DictionaryEntry> FindAll(SQLiteConnection conn)
    {
        // Returns every row, disabled ones included, because the shared SELECT has no WHERE
        // clause. An empty table yields an empty list, never null.
        List<DictionaryEntry> list = new List<DictionaryEntry>();
        StringBuilder StrSql = GetSelectSql();

        using (SQLiteCommand command = conn.CreateCommand())
        {

            command.CommandText = StrSql.ToString();
            SQLiteDataReader dr = command.ExecuteReader();

            while (dr.Read())
            {
                list.Add(GetModel(dr));
            }
            dr.Close();
        }
        return list;
    }
    /// <summary>
    ///  获取查询分类数据语句
    /// </summary>
    private StringBuilder GetSelectSql()
    {
        // FindById, FindByCodeAndName and FindAll all use this text and append their WHERE clauses
        // after the table name. The column names here must stay the ones GetModel reads.
        StringBuilder StrSql = new StringBuilder("SELECT ");
        StrSql.Append("uid,");
        StrSql.Append("id,");
        StrSql.Append("enable,");
        StrSql.Append("created,");
        StrSql.Append("updated,");
        StrSql.Append("name,");
        StrSql.Append("pinyin,");
        StrSql.Append("orderNumber,");
        StrSql.Append("type");
        StrSql.Append(" FROM ");
        StrSql.Append(BaseDao.TABLE_PREFIX);
        StrSql.Append("category");
        return StrSql;
    }

    /// <summary>
    /// 从数据记录集中获取当前对象
    /// </summary>
    private DictionaryEntry GetModel(SQLiteDataReader dr)
    {
        DictionaryEntry model = new DictionaryEntry();
        model.Uid = dr["uid"].ToString();
        // id and enable go through Parse, so a NULL in either column (read as an empty string)
        // throws FormatException. orderNumber and type below use TryParse instead and fall back to
        // 0.
        model.Id = long.Parse(dr["id"].ToString());
        model.Enable = int.Parse(dr["enable"].ToString());
        model.CreatedDate = dr["created"].ToString();
        model.UpdatedDate = dr["updated"].ToString();
        model.Name = dr["name"].ToString();
        model.Pinyin = dr["pinyin"].ToString();
        model.OrderNumber = int.TryParse(dr["orderNumber"].ToString(), out int rowid) ? rowid : 0;
        model.Type = int.TryParse(dr["type"].ToString(), out int rowid2) ? rowid2 : 0;
        return model;
    }

    /// <summary>
    /// 判断是否存在该记录
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection conn)
    {
        // COUNT(1) always returns one row, so ExecuteScalar yields the count, and the method
        // returns true only when that count is above 0.
        StringBuilder strSql = new StringBuilder("SELECT COUNT(1) FROM ");
        strSql.Append(BaseDao.TABLE_PREFIX);
        strSql.Append("category");
        strSql.Append(" WHERE id = @id");
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = strSql.ToString();
            command.Parameters.Add(new SQLiteParameter("@id", id));
            object obj = command.ExecuteScalar();
            return obj != null && int.Parse(obj.ToString()) > 0;
        }

    }


    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByCodeAndName(int typeMask, string name, SQLiteConnection conn)
    {
        StringBuilder strSql = new StringBuilder("SELECT COUNT(1) FROM ");
        strSql.Append(BaseDao.TABLE_PREFIX);
        strSql.Append("category");
        // Unlike FindByCodeAndName, this condition is true when type and the mask share any bit.
        // Type 6 with mask 3 gives 2, which is nonzero, so the row counts here, while
        // FindByCodeAndName would not return it. A mask of 0 makes the AND 0 and matches nothing.
        strSql.Append(" WHERE type&@type and name = @name");

        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = strSql.ToString();
            command.Parameters.Add(new SQLiteParameter("@name", name));
            command.Parameters.Add(new SQLiteParameter("@type", typeMask));
            object obj = command.ExecuteScalar();
            return obj != null && int.Parse(obj.ToString()) > 0;
        }

    }
    /// <summary>
    /// 增加一条数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertEntry(DictionaryEntry model, SQLiteConnection conn)
    {
        // The id is written as the caller gives it, not generated, so the entry must already carry
        // the id it should have in the table.
        StringBuilder strSql = GetInsertSql();
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = strSql.ToString();
            command.Parameters.Add(new SQLiteParameter("@uid", model.Uid));
            command.Parameters.Add(new SQLiteParameter("@id", model.Id));
            command.Parameters.Add(new SQLiteParameter("@enable", model.Enable));
            command.Parameters.Add(new SQLiteParameter("@created", model.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("@updated", model.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("@name", model.Name));
            command.Parameters.Add(new SQLiteParameter("@pinyin", model.Pinyin));
            command.Parameters.Add(new SQLiteParameter("@orderNumber", model.OrderNumber));
            command.Parameters.Add(new SQLiteParameter("@type", model.Type));
            command.ExecuteNonQuery();
        }


    }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertEntries(List<DictionaryEntry> List, SQLiteConnection conn)
    {
        // Entries are inserted one by one with no transaction of their own. If one throws, the
        // loop stops, and the entries before it stay inserted unless the caller rolls back a
        // transaction it opened on conn.
        foreach (DictionaryEntry category in List)
        {
            // Calling the Synchronized InsertEntry from here re-enters the lock this thread
            // already holds, which the monitor allows.
            InsertEntry(category, conn);
        }
    }


    /// <summary>
    /// 增加一个构造插入数据字符串
    /// </summary>
    private StringBuilder GetInsertSql()
    {
        StringBuilder strSql = new StringBuilder();
        strSql.Append("INSERT INTO ");
        strSql.Append(BaseDao.TABLE_PREFIX);
        strSql.Append("category");
        strSql.Append("(");
        strSql.Append("uid,");
        strSql.Append("id,");
        strSql.Append("enable,");
        strSql.Append("created,");
        strSql.Append("updated,");
        strSql.Append("name,");
        strSql.Append("pinyin,");
        strSql.Append("orderNumber,");
        strSql.Append("type)");
        strSql.Append(" values ");
        strSql.Append("(");
        strSql.Append("@uid,");
        strSql.Append("@id,");
        strSql.Append("@enable,");
        strSql.Append("@created,");
        strSql.Append("@updated,");
        strSql.Append("@name,");
        strSql.Append("@pinyin,");
        strSql.Append("@orderNumber,");
        strSql.Append("@type)");
        return strSql;
    }


    /// <summary>
    /// 更新一条数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEntry(DictionaryEntry model, SQLiteConnection conn)
    {
        StringBuilder strSql = GetUpdateSql();

        using (SQLiteCommand command = conn.CreateCommand())
        {

            command.CommandText = strSql.ToString();
            // Parameters are bound by name, so their order does not need to follow the SQL text.
            command.Parameters.Add(new SQLiteParameter("@enable", model.Enable));
            command.Parameters.Add(new SQLiteParameter("@created", model.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("@updated", model.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("@name", model.Name));
            command.Parameters.Add(new SQLiteParameter("@pinyin", model.Pinyin));
            command.Parameters.Add(new SQLiteParameter("@orderNumber", model.OrderNumber));
            command.Parameters.Add(new SQLiteParameter("@type", model.Type));
            command.Parameters.Add(new SQLiteParameter("@id", model.Id));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEntries(List<DictionaryEntry> List, SQLiteConnection conn)
    {
        // Each entry is updated on its own; an exception stops the loop after the earlier updates
        // have already run.
        foreach (DictionaryEntry category in List)
        {
            UpdateEntry(category, conn);
        }
    }


    /// <summary>
    /// 获取构造更新语句
    /// </summary>
    private StringBuilder GetUpdateSql()
    {
        // The SET list leaves uid untouched, and rows are matched by id. If no row has that id,
        // nothing changes and no error is raised.
        StringBuilder strSql = new StringBuilder();
        strSql.Append("UPDATE ");
        strSql.Append(BaseDao.TABLE_PREFIX);
        strSql.Append("category SET ");
        strSql.Append("enable=@enable,");
        strSql.Append("created=@created,");
        strSql.Append("updated=@updated,");
        strSql.Append("name=@name,");
        strSql.Append("pinyin=@pinyin,");
        strSql.Append("orderNumber=@orderNumber,");
        strSql.Append("type=@type");
        strSql.Append(" WHERE ");
        strSql.Append("id = @id");
        return strSql;
    }


    /// <summary>
    /// 将一条数据设置为不可操作
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableById(long Id, SQLiteConnection conn)
    {
        // Disabling re-reads the row and writes all its columns back through UpdateEntry with only
        // Enable changed, so the row stays in the table. An id with no row is skipped without
        // error.
        DictionaryEntry m = FindById(Id, conn);
        if (m != null)
        {
            m.Enable = EntityBase.ENABLE_DISABLED;
            this.UpdateEntry(m, conn);
        }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableByIds(List<long> List, SQLiteConnection conn)
    {
        // Ids are handled one at a time, each with a select followed by an update. A missing id is
        // skipped, and an exception stops the loop.
        foreach (long pos in List)
        {
            this.DisableById(pos, conn);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection conn)
    {
        // A DELETE with no WHERE clause removes every row but keeps the table and its columns, so
        // CreateTable is not needed before inserting again.
        StringBuilder strSql = new StringBuilder("DELETE FROM ");
        strSql.Append(BaseDao.TABLE_PREFIX);
        strSql.Append("category");

        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = strSql.ToString();
            command.ExecuteNonQuery();
        }

    }
}
