using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 会员分类表（t_customer_categories）的数据访问：名称、折扣、是否积分。所有方法都在调用者传入的
/// 连接上执行，事务由调用者管理。
/// </summary>
internal sealed class DiscountPlanDao
{
    private const string SELECT = "SELECT uid, _id, enable, createdDate, updatedDate, name, discount, isPoint, defaultImagePath FROM t_customer_categories";

    private static DiscountPlanDao instance;

    private DiscountPlanDao()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static DiscountPlanDao GetInstance()
    {
        if (instance == null)
        {
            instance = new DiscountPlanDao();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        Execute("CREATE TABLE IF NOT EXISTS t_customer_categories (uid TEXT, _id INTEGER PRIMARY KEY NOT NULL, enable INTEGER DEFAULT 1, "
            + "createdDate TEXT, updatedDate TEXT, name TEXT, discount NUMERIC DEFAULT 100, isPoint INTEGER DEFAULT 0, defaultImagePath TEXT)", null, conn);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerCategory2 GetById(long id, SQLiteConnection conn)
    {
        List<CustomerCategory2> list = Query(SELECT + " WHERE _id = @id", conn, new SQLiteParameter("@id", id));
        return list.Count > 0 ? list[0] : null;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerCategory2 GetByUid(string uid, SQLiteConnection conn)
    {
        List<CustomerCategory2> list = Query(SELECT + " WHERE uid = @uid", conn, new SQLiteParameter("@uid", uid));
        return list.Count > 0 ? list[0] : null;
    }

    /// <summary>
    /// 按启用状态和名称关键字查询；关键字为空时不按名称过滤
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CustomerCategory2> GetList(int enable, string keyword, SQLiteConnection conn)
    {
        return Query(SELECT + " WHERE enable = @enable AND (@keyword IS NULL OR @keyword = '' OR name LIKE '%' || @keyword || '%') ORDER BY _id", conn,
            new SQLiteParameter("@enable", enable), new SQLiteParameter("@keyword", keyword));
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "SELECT COUNT(_id) FROM t_customer_categories WHERE _id = @id";
            cmd.Parameters.Add(new SQLiteParameter("@id", id));
            object count = cmd.ExecuteScalar();
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }

    /// <summary>
    /// 删除uid的分类，返回是否删除了记录
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteByUid(string uid, SQLiteConnection conn)
    {
        return Execute("DELETE FROM t_customer_categories WHERE uid = @uid", null, conn, new SQLiteParameter("@uid", uid)) > 0;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(CustomerCategory2 category, SQLiteConnection conn)
    {
        Execute("INSERT INTO t_customer_categories (uid, _id, enable, createdDate, updatedDate, name, discount, isPoint, defaultImagePath) "
            + "VALUES (@uid, @id, @enable, @createdDate, @updatedDate, @name, @discount, @isPoint, @defaultImagePath)", category, conn);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(CustomerCategory2 category, SQLiteConnection conn)
    {
        Execute("UPDATE t_customer_categories SET uid = @uid, enable = @enable, createdDate = @createdDate, updatedDate = @updatedDate, name = @name, "
            + "discount = @discount, isPoint = @isPoint, defaultImagePath = @defaultImagePath WHERE _id = @id", category, conn);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection conn)
    {
        Execute("UPDATE t_customer_categories SET enable = @enable WHERE _id = @id", null, conn, new SQLiteParameter("@id", id), new SQLiteParameter("@enable", enable));
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection conn)
    {
        Execute("DELETE FROM t_customer_categories WHERE _id = @id", null, conn, new SQLiteParameter("@id", id));
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection conn)
    {
        foreach (long id in ids)
        {
            DeleteById(id, conn);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection conn)
    {
        Execute("DELETE FROM t_customer_categories", null, conn);
    }

    private List<CustomerCategory2> Query(string sql, SQLiteConnection conn, params SQLiteParameter[] parameters)
    {
        List<CustomerCategory2> list = new List<CustomerCategory2>();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            cmd.Parameters.AddRange(parameters);
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(new CustomerCategory2
                    {
                        Uid = reader["uid"].ToString(),
                        Id = long.Parse(reader["_id"].ToString()),
                        Enable = int.Parse(reader["enable"].ToString()),
                        CreatedDate = reader["createdDate"].ToString(),
                        UpdatedDate = reader["updatedDate"].ToString(),
                        Name = reader["name"].ToString(),
                        Discount = decimal.Parse(reader["discount"].ToString()),
                        IsPoint = int.Parse(reader["isPoint"].ToString()) == 1,
                        DefaultImagePath = reader["defaultImagePath"].ToString()
                    });
                }
            }
        }
        return list;
    }

    /// <summary>
    /// 执行语句；传入分类时绑定它的全部字段
    /// </summary>
    private int Execute(string sql, CustomerCategory2 category, SQLiteConnection conn, params SQLiteParameter[] parameters)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            cmd.Parameters.AddRange(parameters);
            if (category != null)
            {
                cmd.Parameters.Add(new SQLiteParameter("@uid", category.Uid));
                cmd.Parameters.Add(new SQLiteParameter("@id", category.Id));
                cmd.Parameters.Add(new SQLiteParameter("@enable", category.Enable));
                cmd.Parameters.Add(new SQLiteParameter("@createdDate", category.CreatedDate));
                cmd.Parameters.Add(new SQLiteParameter("@updatedDate", category.UpdatedDate));
                cmd.Parameters.Add(new SQLiteParameter("@name", category.Name));
                cmd.Parameters.Add(new SQLiteParameter("@discount", category.Discount));
                cmd.Parameters.Add(new SQLiteParameter("@isPoint", category.IsPoint ? 1 : 0));
                cmd.Parameters.Add(new SQLiteParameter("@defaultImagePath", category.DefaultImagePath));
            }
            return cmd.ExecuteNonQuery();
        }
    }
}
