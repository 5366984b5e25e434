using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 商品单位换算表（t_product_unit_exchanges）的数据访问。所有方法都在调用者传入的连接上执行，
/// 事务由调用者管理。
/// </summary>
internal sealed class ProductRepository
{
    private const string COLUMNS = "uid, _id, enable, createdDate, updatedDate, productId, isBase, isRequest, baseUnitQuantity, productUnitId, unitQuantity, exchangeQuantity";

    private static ProductRepository instance;

    private ProductRepository()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ProductRepository GetInstance()
    {
        if (instance == null)
        {
            instance = new ProductRepository();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "CREATE TABLE IF NOT EXISTS t_product_unit_exchanges (uid TEXT, _id INTEGER PRIMARY KEY NOT NULL, enable INTEGER DEFAULT 1, "
                + "createdDate TEXT, updatedDate TEXT, productId INTEGER, isBase INTEGER DEFAULT 0, isRequest INTEGER DEFAULT 0, "
                + "baseUnitQuantity NUMERIC DEFAULT 0, productUnitId INTEGER, unitQuantity NUMERIC DEFAULT 0, exchangeQuantity NUMERIC DEFAULT 1)";
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 按id取换算，没有时返回null
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductUnitConversion Load(long id, SQLiteConnection conn)
    {
        List<ProductUnitConversion> list = Query("SELECT " + COLUMNS + " FROM t_product_unit_exchanges WHERE _id = @id", "@id", id, conn);
        return list.Count > 0 ? list[0] : null;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductUnitConversion FindById(long id, SQLiteConnection conn)
    {
        return Load(id, conn);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductUnitConversion GetById(long id, SQLiteConnection conn)
    {
        return Load(id, conn);
    }

    /// <summary>
    /// 商品的全部启用的换算，按id排序
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductUnitConversion> LoadByProductId(long productId, SQLiteConnection conn)
    {
        return Query("SELECT " + COLUMNS + " FROM t_product_unit_exchanges WHERE productId = @productId AND enable = 1 ORDER BY _id", "@productId", productId, conn);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "SELECT COUNT(_id) FROM t_product_unit_exchanges WHERE _id = @id";
            cmd.Parameters.Add(new SQLiteParameter("@id", id));
            object count = cmd.ExecuteScalar();
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(ProductUnitConversion conversion, SQLiteConnection conn)
    {
        Execute("INSERT INTO t_product_unit_exchanges (" + COLUMNS + ") VALUES (@uid, @id, @enable, @createdDate, @updatedDate, @productId, "
            + "@isBase, @isRequest, @baseUnitQuantity, @productUnitId, @unitQuantity, @exchangeQuantity)", conversion, conn);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(ProductUnitConversion conversion, SQLiteConnection conn)
    {
        Execute("UPDATE t_product_unit_exchanges SET uid = @uid, enable = @enable, createdDate = @createdDate, updatedDate = @updatedDate, "
            + "productId = @productId, isBase = @isBase, isRequest = @isRequest, baseUnitQuantity = @baseUnitQuantity, "
            + "productUnitId = @productUnitId, unitQuantity = @unitQuantity, exchangeQuantity = @exchangeQuantity WHERE _id = @id", conversion, conn);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(List<long> ids, SQLiteConnection conn)
    {
        foreach (long id in ids)
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "DELETE FROM t_product_unit_exchanges WHERE _id = @id";
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.ExecuteNonQuery();
            }
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "DELETE FROM t_product_unit_exchanges";
            cmd.ExecuteNonQuery();
        }
    }

    private List<ProductUnitConversion> Query(string sql, string name, long value, SQLiteConnection conn)
    {
        List<ProductUnitConversion> list = new List<ProductUnitConversion>();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            cmd.Parameters.Add(new SQLiteParameter(name, value));
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(new ProductUnitConversion(long.Parse(reader["_id"].ToString()))
                    {
                        Uid = reader["uid"].ToString(),
                        Enable = int.Parse(reader["enable"].ToString()),
                        CreatedDate = reader["createdDate"].ToString(),
                        UpdatedDate = reader["updatedDate"].ToString(),
                        ProductId = long.Parse(reader["productId"].ToString()),
                        IsBase = int.Parse(reader["isBase"].ToString()) == 1,
                        IsRequest = int.Parse(reader["isRequest"].ToString()) == 1,
                        BaseUnitQuantity = decimal.Parse(reader["baseUnitQuantity"].ToString()),
                        ProductUnitId = long.Parse(reader["productUnitId"].ToString()),
                        UnitQuantity = decimal.Parse(reader["unitQuantity"].ToString()),
                        ExchangeQuantity = decimal.Parse(reader["exchangeQuantity"].ToString())
                    });
                }
            }
        }
        return list;
    }

    private void Execute(string sql, ProductUnitConversion conversion, SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            cmd.Parameters.Add(new SQLiteParameter("@uid", conversion.Uid));
            cmd.Parameters.Add(new SQLiteParameter("@id", conversion.Id));
            cmd.Parameters.Add(new SQLiteParameter("@enable", conversion.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@createdDate", conversion.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@updatedDate", conversion.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@productId", conversion.ProductId));
            cmd.Parameters.Add(new SQLiteParameter("@isBase", conversion.IsBase ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("@isRequest", conversion.IsRequest ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("@baseUnitQuantity", conversion.BaseUnitQuantity));
            cmd.Parameters.Add(new SQLiteParameter("@productUnitId", conversion.ProductUnitId));
            cmd.Parameters.Add(new SQLiteParameter("@unitQuantity", conversion.UnitQuantity));
            cmd.Parameters.Add(new SQLiteParameter("@exchangeQuantity", conversion.ExchangeQuantity));
            cmd.ExecuteNonQuery();
        }
    }
}
