using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 商品属性别名表（t_product_attribute_aliases）的数据访问：名称、别名、是否在前台显示。
/// 所有方法都在调用者传入的连接上执行，事务由调用者管理。
/// </summary>
internal sealed class ComboDataAccess
{
    private const string SELECT = "SELECT uid, _id, enable, createdDate, updatedDate, name, alias, showInFrontend FROM t_product_attribute_aliases";

    private static ComboDataAccess instance;

    private ComboDataAccess()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ComboDataAccess GetInstance()
    {
        if (instance == null)
        {
            instance = new ComboDataAccess();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        Execute("CREATE TABLE IF NOT EXISTS t_product_attribute_aliases (uid TEXT, _id INTEGER PRIMARY KEY NOT NULL, enable INTEGER DEFAULT 1, "
            + "createdDate TEXT, updatedDate TEXT, name TEXT, alias TEXT, showInFrontend INTEGER DEFAULT 0)", null, conn);
    }

    /// <summary>
    /// 按id查询，没有时返回null
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public NamedEntity2 FindById(long id, SQLiteConnection conn)
    {
        List<NamedEntity2> list = Query(SELECT + " WHERE _id = @id", conn, new SQLiteParameter("@id", id));
        return list.Count > 0 ? list[0] : null;
    }

    /// <summary>
    /// 按uid查询，没有时返回null
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public NamedEntity2 FindByUid(string uid, SQLiteConnection conn)
    {
        List<NamedEntity2> list = Query(SELECT + " WHERE uid = @uid", conn, new SQLiteParameter("@uid", uid));
        return list.Count > 0 ? list[0] : null;
    }

    /// <summary>
    /// 全部启用的记录
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<NamedEntity2> FindAllEnabled(SQLiteConnection conn)
    {
        return Query(SELECT + " WHERE enable = 1 ORDER BY _id", conn);
    }

    /// <summary>
    /// id是否存在
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection conn)
    {
        return Count("SELECT COUNT(_id) FROM t_product_attribute_aliases WHERE _id = @key", id, conn);
    }

    /// <summary>
    /// uid是否存在
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string uid, SQLiteConnection conn)
    {
        return Count("SELECT COUNT(_id) FROM t_product_attribute_aliases WHERE uid = @key", uid, conn);
    }

    /// <summary>
    /// 插入
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(NamedEntity2 entity, SQLiteConnection conn)
    {
        Execute("INSERT INTO t_product_attribute_aliases (uid, _id, enable, createdDate, updatedDate, name, alias, showInFrontend) "
            + "VALUES (@uid, @id, @enable, @createdDate, @updatedDate, @name, @alias, @showInFrontend)", entity, conn);
    }

    /// <summary>
    /// 按id更新
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(NamedEntity2 entity, SQLiteConnection conn)
    {
        Execute("UPDATE t_product_attribute_aliases SET uid = @uid, enable = @enable, createdDate = @createdDate, updatedDate = @updatedDate, "
            + "name = @name, alias = @alias, showInFrontend = @showInFrontend WHERE _id = @id", entity, conn);
    }

    /// <summary>
    /// 删除列表中的id
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection conn)
    {
        foreach (long id in ids)
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "DELETE FROM t_product_attribute_aliases WHERE _id = @id";
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// 清空
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection conn)
    {
        Execute("DELETE FROM t_product_attribute_aliases", null, conn);
    }

    private bool Count(string sql, object key, SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            cmd.Parameters.Add(new SQLiteParameter("@key", key));
            object count = cmd.ExecuteScalar();
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }

    private List<NamedEntity2> Query(string sql, SQLiteConnection conn, params SQLiteParameter[] parameters)
    {
        List<NamedEntity2> list = new List<NamedEntity2>();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            cmd.Parameters.AddRange(parameters);
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(new NamedEntity2(long.Parse(reader["_id"].ToString()))
                    {
                        Uid = reader["uid"].ToString(),
                        Enable = int.Parse(reader["enable"].ToString()),
                        CreatedDate = reader["createdDate"].ToString(),
                        UpdatedDate = reader["updatedDate"].ToString(),
                        Name = reader["name"].ToString(),
                        Alias = reader["alias"].ToString(),
                        ShowInFrontend = int.Parse(reader["showInFrontend"].ToString())
                    });
                }
            }
        }
        return list;
    }

    private void Execute(string sql, NamedEntity2 entity, SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            if (entity != null)
            {
                cmd.Parameters.Add(new SQLiteParameter("@uid", entity.Uid));
                cmd.Parameters.Add(new SQLiteParameter("@id", entity.Id));
                cmd.Parameters.Add(new SQLiteParameter("@enable", entity.Enable));
                cmd.Parameters.Add(new SQLiteParameter("@createdDate", entity.CreatedDate));
                cmd.Parameters.Add(new SQLiteParameter("@updatedDate", entity.UpdatedDate));
                cmd.Parameters.Add(new SQLiteParameter("@name", entity.Name));
                cmd.Parameters.Add(new SQLiteParameter("@alias", entity.Alias));
                cmd.Parameters.Add(new SQLiteParameter("@showInFrontend", entity.ShowInFrontend));
            }
            cmd.ExecuteNonQuery();
        }
    }
}
