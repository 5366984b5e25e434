using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 要货单明细表（t_product_request_items）的数据访问。商品只存id、条码和名称，读出后由调用者按条码
/// 换成最新的商品。所有方法都在调用者传入的连接上执行，事务由调用者管理。
/// </summary>
internal sealed class ProductRequestItemDao
{
    private static ProductRequestItemDao instance;

    private ProductRequestItemDao()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ProductRequestItemDao GetInstance()
    {
        if (instance == null)
        {
            instance = new ProductRequestItemDao();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        Execute("CREATE TABLE IF NOT EXISTS t_product_request_items (uid TEXT PRIMARY KEY NOT NULL, _id INTEGER, enable INTEGER DEFAULT 1, "
            + "createdDate TEXT, updatedDate TEXT, productRequestUid TEXT, productRequestId INTEGER, productId INTEGER, barcode TEXT, "
            + "productName TEXT, quantity NUMERIC DEFAULT 0, unitName TEXT)", null, conn);
    }

    /// <summary>
    /// 要货单的全部明细
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductRequestItem> GetProductRequestItems(string productRequestUid, SQLiteConnection conn)
    {
        List<ProductRequestItem> items = new List<ProductRequestItem>();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "SELECT uid, _id, enable, createdDate, updatedDate, productRequestUid, productRequestId, productId, barcode, productName, "
                + "quantity, unitName FROM t_product_request_items WHERE productRequestUid = @productRequestUid ORDER BY rowid";
            cmd.Parameters.Add(new SQLiteParameter("@productRequestUid", productRequestUid));
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    items.Add(new ProductRequestItem
                    {
                        Uid = reader["uid"].ToString(),
                        Id = long.Parse(reader["_id"].ToString()),
                        Enable = int.Parse(reader["enable"].ToString()),
                        CreatedDate = reader["createdDate"].ToString(),
                        UpdatedDate = reader["updatedDate"].ToString(),
                        ProductRequestUid = reader["productRequestUid"].ToString(),
                        ProductRequestId = long.Parse(reader["productRequestId"].ToString()),
                        Product = new Product2(long.Parse(reader["productId"].ToString()))
                        {
                            Barcode = reader["barcode"].ToString(),
                            Name = reader["productName"].ToString()
                        },
                        Quantity = decimal.Parse(reader["quantity"].ToString()),
                        UnitName = reader["unitName"].ToString()
                    });
                }
            }
        }
        return items;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ProductRequestItemUidIsExist(string uid, SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "SELECT COUNT(uid) FROM t_product_request_items WHERE uid = @uid";
            cmd.Parameters.Add(new SQLiteParameter("@uid", uid));
            object count = cmd.ExecuteScalar();
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void AddProductRequestItem(ProductRequestItem item, SQLiteConnection conn)
    {
        Execute("INSERT INTO t_product_request_items (uid, _id, enable, createdDate, updatedDate, productRequestUid, productRequestId, productId, "
            + "barcode, productName, quantity, unitName) VALUES (@uid, @id, @enable, @createdDate, @updatedDate, @productRequestUid, "
            + "@productRequestId, @productId, @barcode, @productName, @quantity, @unitName)", item, conn);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ModifyProductRequestItem(ProductRequestItem item, SQLiteConnection conn)
    {
        Execute("UPDATE t_product_request_items SET _id = @id, enable = @enable, createdDate = @createdDate, updatedDate = @updatedDate, "
            + "productRequestUid = @productRequestUid, productRequestId = @productRequestId, productId = @productId, barcode = @barcode, "
            + "productName = @productName, quantity = @quantity, unitName = @unitName WHERE uid = @uid", item, conn);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteProductRequestItemByProductRequestUid(string productRequestUid, SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "DELETE FROM t_product_request_items WHERE productRequestUid = @productRequestUid";
            cmd.Parameters.Add(new SQLiteParameter("@productRequestUid", productRequestUid));
            cmd.ExecuteNonQuery();
        }
    }

    private void Execute(string sql, ProductRequestItem item, SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            if (item != null)
            {
                cmd.Parameters.Add(new SQLiteParameter("@uid", item.Uid));
                cmd.Parameters.Add(new SQLiteParameter("@id", item.Id));
                cmd.Parameters.Add(new SQLiteParameter("@enable", item.Enable));
                cmd.Parameters.Add(new SQLiteParameter("@createdDate", item.CreatedDate));
                cmd.Parameters.Add(new SQLiteParameter("@updatedDate", item.UpdatedDate));
                cmd.Parameters.Add(new SQLiteParameter("@productRequestUid", item.ProductRequestUid));
                cmd.Parameters.Add(new SQLiteParameter("@productRequestId", item.ProductRequestId));
                cmd.Parameters.Add(new SQLiteParameter("@productId", item.Product.Id));
                cmd.Parameters.Add(new SQLiteParameter("@barcode", item.Product.Barcode));
                cmd.Parameters.Add(new SQLiteParameter("@productName", item.Product.Name));
                cmd.Parameters.Add(new SQLiteParameter("@quantity", item.Quantity));
                cmd.Parameters.Add(new SQLiteParameter("@unitName", item.UnitName));
            }
            cmd.ExecuteNonQuery();
        }
    }
}
