/*
 * Keeps store records in a SQLite table through a connection the caller supplies. Each query
 * starts from CreateSqlCondition's shared SELECT with a WHERE 1=1 tail, which the finders extend
 * with AND clauses, and CreateObject turns each row into a StoreInfo. The caller owns the
 * connection and any transaction; these methods only create, run and dispose commands on it. Every
 * public method is marked Synchronized, and GetInstance hands out one shared instance, so calls
 * from different threads run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

/// <summary>
/// 门店信息数据操作。
/// </summary>
internal sealed class StoreInfoRepository
{
    private static StoreInfoRepository _instance;

    private StoreInfoRepository()
    {
    }

    /// <summary>
    /// 得到单体实例
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StoreInfoRepository GetInstance()
    {
        // Synchronized on a static method locks on the type, so two threads cannot both see null
        // and create two instances.
        if (_instance == null)
        {
            _instance = new StoreInfoRepository();
        }
        return _instance;
    }

    #region ---------------------------------------------------------数据库操作

    /// <summary>
    /// 创建数据库表
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        using (var command = connection.CreateCommand())
        {
            // Plain CREATE TABLE without IF NOT EXISTS, so calling this when the table already
            // exists makes ExecuteNonQuery throw.
            command.CommandText = CreateTableSQL().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 创建数据库表的SQL
    /// </summary>
    /// <returns>返回字符串类型</returns>
    private StringBuilder CreateTableSQL()
    {
        // Uid is the primary key while Id is a plain INTEGER, so several rows may share an Id; the
        // Id-based finders, updates and deletes below act on whichever rows match.
        var sb = new StringBuilder(@"CREATE TABLE [SeltaVelInAppValidationRule] (");
        sb.Append(@"[Name] TEXT,");
        sb.Append(@"[Uid] TEXT PRIMARY KEY NOT NULL,");
        sb.Append(@"[Id] INTEGER,");
        // New rows get Enable 1 only when an insert leaves the column out; Insert always supplies
        // it.
        sb.Append(@"[Enable] INT DEFAULT 1,");
        sb.Append(@"[CreatedDate] TEXT,");
        sb.Append(@"[UpdatedDate] TEXT,");
        sb.Append(@"[LowestDiscount] INT);");

        return sb;
    }

    /// <summary>
    /// 根据系统主键值查询门店信息
    /// </summary>
    /// <param name="id">系统主键</param>
    /// <param name="connection">连接对象</param>
    /// <returns>返回门店信息。如果无法找到,返回空</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StoreInfo FindById(long id, SQLiteConnection connection)
    {
        StoreInfo model = null;
        var sb = CreateSqlCondition();
        // There is no ORDER BY and Id is not unique, so when several rows share the Id, the first
        // row SQLite returns is used. Enable is not filtered either.
        sb.Append(@" AND [Id] = @Id ");

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@Id", id));

            var reader = command.ExecuteReader();
            if (reader.Read())
            {
                model = CreateObject(reader);
            }
            reader.Close();
        }

        return model;
    }

    /// <summary>
    /// 根据名称查询门店信息
    /// </summary>
    /// <param name="name">门店名称</param>
    /// <param name="connection">连接对象</param>
    /// <returns>返回门店信息。如果无法找到,返回空</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StoreInfo FindByName(string name, SQLiteConnection connection)
    {
        StoreInfo model = null;
        var sb = CreateSqlCondition();
        sb.Append(@" AND [Name] = @Name ");
        // Newest UpdatedDate first, with ties broken by Uid. UpdatedDate is TEXT, so the
        // comparison is textual and picks the latest only when dates are stored in a sortable
        // form.
        sb.Append(@" ORDER BY UpdatedDate DESC , Uid DESC ");

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@Name", name));

            var reader = command.ExecuteReader();
            if (reader.Read())
            {
                model = CreateObject(reader);
            }
            reader.Close();
        }

        return model;
    }

    /// <summary>
    /// 根据条件查询门店信息列表
    /// </summary>
    /// <param name="enable">是否有效</param>
    /// <param name="name">门店名称，为空时不作条件</param>
    /// <param name="connection">连接对象</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StoreInfo> Search(int enable, string name, SQLiteConnection connection)
    {
        var list = new List<StoreInfo>();
        var sb = CreateSqlCondition();
        sb.Append(" AND [Enable] = @Enable ");
        // The name condition and its parameter are added under the same test, so the SQL text and
        // the parameters stay in step; an empty or null name matches every name.
        if (!string.IsNullOrEmpty(name))
        {
            sb.Append(" AND [Name] LIKE @Name ");
        }
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@Enable", enable));
            if (!string.IsNullOrEmpty(name))
            {
                // The name is wrapped in % for a substring match. A % or _ inside name also acts
                // as a LIKE wildcard, and SQLite's LIKE ignores ASCII case by default.
                command.Parameters.Add(new SQLiteParameter("@Name", "%" + name + "%"));
            }

            var reader = command.ExecuteReader();
            while (reader.Read())
            {
                list.Add(CreateObject(reader));
            }
            reader.Close();
        }
        return list;
    }

    /// <summary>
    /// 查询全部门店信息列表
    /// </summary>
    /// <param name="connection">连接对象</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StoreInfo> FindAll(SQLiteConnection connection)
    {
        var list = new List<StoreInfo>();
        // Returns every row regardless of Enable, with no ORDER BY.
        var sb = CreateSqlCondition();
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();

            var reader = command.ExecuteReader();
            while (reader.Read())
            {
                list.Add(CreateObject(reader));
            }
            reader.Close();
        }
        return list;
    }

    /// <summary>
    /// 创建Sql条件
    /// </summary>
    /// <returns></returns>
    private StringBuilder CreateSqlCondition()
    {
        var sb = new StringBuilder(" SELECT ");
        sb.Append(" [Name] ");
        sb.Append(" ,[Uid] ");
        sb.Append(" ,[Id] ");
        sb.Append(" ,[Enable] ");
        sb.Append(" ,[CreatedDate] ");
        sb.Append(" ,[UpdatedDate] ");
        sb.Append(" ,[LowestDiscount] ");
        sb.Append(" FROM [SeltaVelInAppValidationRule] ");
        // WHERE 1=1 lets every caller append its filters as " AND ..." without checking whether a
        // filter came first.
        sb.Append(" WHERE 1=1 ");

        return sb;
    }

    /// <summary>
    /// 根据数据读取器创建门店信息对象
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    private StoreInfo CreateObject(SQLiteDataReader reader)
    {
        // A fresh StoreInfo starts with the no-id value, then every mapped column is overwritten
        // from the row.
        var model = new StoreInfo();
        model.Uid = reader["Uid"].ToString();
        // Id and Enable must hold numbers, because a NULL reads back as an empty string and makes
        // Convert throw FormatException. NULL text columns become empty strings, not null.
        model.Id = Convert.ToInt64(reader["Id"].ToString());
        model.Enable = Convert.ToInt32(reader["Enable"].ToString());
        model.CreatedDate = reader["CreatedDate"].ToString();
        model.UpdatedDate = reader["UpdatedDate"].ToString();
        model.Name = reader["Name"].ToString();
        var temp = reader["LowestDiscount"];
        // A NULL column arrives as DBNull, which is not null but converts to an empty string, so
        // TryParse fails and LowestDiscount stays null; a stored 85 gives 85.
        var result = -1;
        if (temp != null && int.TryParse(temp.ToString(), out result))
            model.LowestDiscount = Convert.ToInt32(result.ToString());
        return model;
    }

    /// <summary>
    /// 检测门店信息是否存在
    /// </summary>
    /// <param name="id">系统主键</param>
    /// <param name="connection">连接对象</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection connection)
    {
        var sb = new StringBuilder("SELECT COUNT (*) FROM SeltaVelInAppValidationRule WHERE Id = @Id ");

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@Id", id));

            var result = command.ExecuteScalar();
            // COUNT(*) comes back as a long; its text is parsed as an int, and any count above
            // zero means the Id exists.
            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// 检测门店信息是否存在
    /// </summary>
    /// <param name="name">门店名称</param>
    /// <param name="connection">连接对象</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByName(string name, SQLiteConnection connection)
    {
        // Same count as ExistsById but on Name, with an exact match, unlike Search's substring
        // LIKE.
        var sb = new StringBuilder("SELECT COUNT (*) FROM SeltaVelInAppValidationRule WHERE Name = @Name ");
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@Name", name));

            var result = command.ExecuteScalar();
            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// 添加门店信息
    /// </summary>
    /// <param name="model">门店信息对象</param>
    /// <param name="connection">连接对象</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(StoreInfo model, SQLiteConnection connection)
    {
        var sb = CreateInsertSql();

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            // Uid is the primary key and the SQL has no conflict clause, so inserting a Uid that
            // already exists makes ExecuteNonQuery throw.
            command.Parameters.Add(new SQLiteParameter("@Uid", model.Uid));
            command.Parameters.Add(new SQLiteParameter("@Id", model.Id));
            command.Parameters.Add(new SQLiteParameter("@Enable", model.Enable));
            command.Parameters.Add(new SQLiteParameter("@CreatedDate", model.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("@UpdatedDate", model.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("@Name", model.Name));
            command.Parameters.Add(new SQLiteParameter("@LowestDiscount", model.LowestDiscount));

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 添加门店信息列表
    /// </summary>
    /// <param name="list">门店信息对象列表</param>
    /// <param name="connection">连接对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(List<StoreInfo> list, SQLiteConnection connection)
    {
        // Each row is inserted with its own command on the same connection. A failure stops the
        // loop and leaves the earlier rows written unless the caller's transaction is rolled back.
        foreach (var obj in list) Insert(obj, connection);
    }

    /// <summary>
    /// 创建添加SQL
    /// </summary>
    private StringBuilder CreateInsertSql()
    {
        var sb = new StringBuilder(" INSERT INTO SeltaVelInAppValidationRule ");
        sb.Append(" ( ");
        sb.Append(" Uid ");
        sb.Append(" ,Id ");
        sb.Append(" ,Enable ");
        sb.Append(" ,CreatedDate ");
        sb.Append(" ,UpdatedDate ");
        sb.Append(" ,Name ");
        sb.Append(" ,LowestDiscount ");
        sb.Append("  )  VALUES (");
        sb.Append("  @Uid ");
        sb.Append("  ,@Id ");
        sb.Append("  ,@Enable ");
        sb.Append("  ,@CreatedDate ");
        sb.Append("  ,@UpdatedDate ");
        sb.Append("  ,@Name ");
        sb.Append("  ,@LowestDiscount ");
        sb.Append("  ) ");

        return sb;
    }

    /// <summary>
    /// 更新门店信息
    /// </summary>
    /// <param name="model">门店信息对象</param>
    /// <param name="connection">连接对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(StoreInfo model, SQLiteConnection connection)
    {
        var sb = CreateUpdateSql();

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@Enable", model.Enable));
            command.Parameters.Add(new SQLiteParameter("@CreatedDate", model.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("@UpdatedDate", model.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("@Name", model.Name));
            command.Parameters.Add(new SQLiteParameter("@LowestDiscount", model.LowestDiscount));
            // Rows are matched by Id alone and Uid is never changed, so every row with this Id
            // receives the same values.
            command.Parameters.Add(new SQLiteParameter("@Id", model.Id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 更新门店信息列表
    /// </summary>
    /// <param name="list">门店信息对象</param>
    /// <param name="connection">连接对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<StoreInfo> list, SQLiteConnection connection)
    {
        foreach (StoreInfo model in list)
            Update(model, connection);
    }

    /// <summary>
    /// 创建更新SQL
    /// </summary>
    private StringBuilder CreateUpdateSql()
    {
        var sb = new StringBuilder(" UPDATE SeltaVelInAppValidationRule ");
        sb.Append(" SET ");
        sb.Append(" Enable = @Enable ");
        sb.Append(" ,CreatedDate = @CreatedDate ");
        sb.Append(" ,UpdatedDate = @UpdatedDate ");
        sb.Append(" ,Name = @Name ");
        sb.Append(" ,LowestDiscount = @LowestDiscount ");
        sb.Append(" WHERE Id = @Id ");

        return sb;
    }

    /// <summary>
    /// 更新门店信息的有效状态
    /// </summary>
    /// <param name="id">主键值</param>
    /// <param name="enable">是否有效</param>
    /// <param name="connection">连接对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection connection)
    {
        // Changes only Enable; an Id with no rows is not an error, it just updates nothing.
        var sb = new StringBuilder(" UPDATE SeltaVelInAppValidationRule SET Enable = @Enable WHERE Id = @Id ");

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@Enable", enable));
            command.Parameters.Add(new SQLiteParameter("@Id", id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 删除门店信息
    /// </summary>
    /// <param name="id">主键值</param>
    /// <param name="connection">连接对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection connection)
    {
        // Removes every row with this Id, since Id is not the key.
        var sb = new StringBuilder(" DELETE FROM SeltaVelInAppValidationRule WHERE Id = @Id ");

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@Id", id));

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 删除门店信息列表
    /// </summary>
    /// <param name="list">主键值列表</param>
    /// <param name="connection">连接对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> list, SQLiteConnection connection)
    {
        // Runs one DELETE per Id; an empty list changes nothing.
        foreach (var id in list) DeleteById(id, connection);
    }

    /// <summary>
    /// 删除全部门店信息
    /// </summary>
    /// <param name="connection">连接对象</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll(SQLiteConnection connection)
    {
        // Rows are removed but the table stays, so CreateTable is not needed again afterwards.
        var sb = new StringBuilder(" DELETE FROM SeltaVelInAppValidationRule ");

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.ExecuteNonQuery();
        }
    }

    #endregion
}
