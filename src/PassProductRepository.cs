/*
 * Stores PassProduct rows in SQLite through one shared repository object: callers get it from
 * GetInstance and pass an open connection into every call, since the class holds no connection
 * itself. Each SQL text is built fresh in a StringBuilder by a private helper, filled with named
 * parameters and run on a command disposed before the method returns. Reads join each row to
 * Product and PassCard and turn it into a ProductPassModel through MapperGetPrimary, while the
 * batch methods just loop over the single-row ones. Public methods are marked Synchronized, so
 * calls on the shared instance run one at a time.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;

// 通行證實體清單管理
internal sealed class PassProductRepository
{
    /// <summary>
    /// Created on first use by GetInstance and stays null until then.
    /// </summary>
    private static PassProductRepository instance;

    private PassProductRepository()
    {
    }

    /// <summary>
    /// 執行緒單一物件
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PassProductRepository GetInstance()
    {
        // Synchronized on a static method locks on the type, so two threads racing here cannot
        // both see null and build two instances.
        if (instance == null)
        {
            instance = new PassProductRepository();
        }
        return instance;
    }

    /// <summary>
    /// 建立產品資料表 
    /// </summary>
    /// <param name="con"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection con)
    {
        // Running this again leaves an existing table and its rows untouched because of IF NOT
        // EXISTS.
        using (SQLiteCommand command = con.CreateCommand())
        {
            command.CommandText = GetCreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 建立產品資料表 語句
    /// </summary>
    /// <returns></returns>
    private StringBuilder GetCreateTableSql()
    {
        // Id is INTEGER PRIMARY KEY, so in SQLite it is the rowid and a second row with the same
        // Id fails. The date defaults apply only when an insert omits those columns, and Insert
        // always lists them.
        StringBuilder sb = new StringBuilder("CREATE  TABLE  IF NOT EXISTS\"main\".\"PassProduct\" ");
        sb.Append("(\"Uid\" VARCHAR, \"Id\" INTEGER PRIMARY KEY  NOT NULL , ");
        sb.Append("\"Enable\" BOOLEAN, \"CreatedDate\" DATETIME DEFAULT CURRENT_TIMESTAMP, ");
        sb.Append("\"UpdatedDate\" DATETIME  DEFAULT CURRENT_TIMESTAMP, ");
        sb.Append("\"PassProductId\" INTEGER, \"ProductId\" INTEGER, ");
        sb.Append("\"AlreadyUse\" TEXT)");
        return sb;
    }

    /// <summary>
    /// 取得使用主鍵過濾後的單一物件
    /// </summary>
    /// <param name="id"></param>
    /// <param name="con"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductPassModel FindById(long id, SQLiteConnection con)
    {
        // Stays null when no row matches, which is what callers get back for an unknown id.
        ProductPassModel result = null;
        StringBuilder sb = GetSelectSql();
        sb.Append("WHERE ii.Id = @id ");
        using (SQLiteCommand command = con.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@id", id));
            SQLiteDataReader reader = command.ExecuteReader();
            // Id is the primary key, so at most one row can match and only that row is read.
            if (reader.Read())
            {
                result = MapperGetPrimary(reader);
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>
    /// 取得過濾後的物件列表
    /// </summary>
    /// <param name="conditional"></param>
    /// <param name="con"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductPassModel> FindByEnable(int conditional, SQLiteConnection con)
    {
        // With no matching rows the empty list is returned, not null.
        List<ProductPassModel> listInfo = new List<ProductPassModel>();
        StringBuilder sb = GetSelectSql();
        // Enable is compared as an integer, so callers pass values such as 1 or 0.
        sb.Append("WHERE ii.Enable = @conditional ");
        using (SQLiteCommand command = con.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@conditional", conditional));
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                listInfo.Add(MapperGetPrimary(reader));
            }
            reader.Close();
        }
        return listInfo;
    }

    /// <summary>
    /// 單一物件 SQL 
    /// </summary>
    /// <returns></returns>
    private StringBuilder GetSelectSql()
    {
        // select * returns the columns of all three tables, and the mapper picks the ones it needs
        // by name. The left joins keep a PassProduct row even when no Product or PassCard matches,
        // with the joined columns NULL.
        StringBuilder sb = new StringBuilder("select * ");
        sb.Append("from PassProduct AS ii  ");
        sb.Append("left join Product AS pd ON pd.Id = ii.ProductId ");
        sb.Append("left join PassCard AS pa ON pa.Id = ii.PassProductId ");
        return sb;
    }

    /// <summary>
    /// mapper單一物件
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    private ProductPassModel MapperGetPrimary(SQLiteDataReader reader)
    {
        // Every value goes through ToString and then Parse: Enable stored as 1 reads back as "1"
        // and parses to 1. A NULL in Id, Enable, PassProductId or ProductId becomes an empty
        // string, and Parse throws FormatException. AlreadyUse is not read into the model.
        return new ProductPassModel()
        {
            Uid = reader["Uid"].ToString(),
            Id = long.Parse(reader["Id"].ToString()),
            Enable = int.Parse(reader["Enable"].ToString()),
            CreatedDate = reader["CreatedDate"].ToString(),
            UpdatedDate = reader["UpdatedDate"].ToString(),
            PassProductId = long.Parse(reader["PassProductId"].ToString()),
            ProductId = long.Parse(reader["ProductId"].ToString())
        };
    }

    /// <summary>
    /// 檢查主鍵是否存在
    /// </summary>
    /// <param name="id"></param>
    /// <param name="con"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection con)
    {
        // count(*) always yields exactly one row, so the scalar is the number of matches, 0 or 1
        // because Id is the key.
        StringBuilder sb = new StringBuilder("select count(*) from PassProduct where Id = @id");
        using (SQLiteCommand command = con.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@id", id));
            object result = command.ExecuteScalar();
            // The count is turned into text and parsed as int: "1" gives 1, so the method returns
            // true.
            return (result != null && int.Parse(result.ToString()) > 0);
        }
    }

    /// <summary>
    /// 新增單一物件
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="con"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(ProductPassModel obj, SQLiteConnection con)
    {
        // The insert lists seven columns and leaves out AlreadyUse, so new rows hold NULL there.
        // Id comes from the caller rather than being generated, and a duplicate Id breaks the
        // primary key and throws.
        StringBuilder sb = GetInsertSql();
        using (SQLiteCommand command = con.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@Uid", obj.Uid));
            command.Parameters.Add(new SQLiteParameter("@Id", obj.Id));
            command.Parameters.Add(new SQLiteParameter("@Enable", obj.Enable));
            command.Parameters.Add(new SQLiteParameter("@CreatedDate", obj.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("@UpdatedDate", obj.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("@PassProductId", obj.PassProductId));
            command.Parameters.Add(new SQLiteParameter("@ProductId", obj.ProductId));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 新增複數物件
    /// </summary>
    /// <param name="objList"></param>
    /// <param name="con"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<ProductPassModel> objList, SQLiteConnection con)
    {
        // Each object runs as its own command. If one throws, the loop stops and earlier rows stay
        // written unless a transaction opened by the caller rolls them back. The Synchronized lock
        // is re-entrant, so calling Insert while holding it does not block.
        foreach (ProductPassModel obj in objList)
        {
            Insert(obj, con);
        }
    }

    /// <summary>
    /// 新增語句
    /// </summary>
    /// <returns></returns>
    private StringBuilder GetInsertSql()
    {
        StringBuilder sb = new StringBuilder("INSERT INTO \"main\".\"PassProduct\" ");
        sb.Append("(\"Uid\", \"Id\", \"Enable\", \"CreatedDate\", \"UpdatedDate\", ");
        sb.Append("\"PassProductId\", \"ProductId\") ");
        sb.Append("VALUES ");
        sb.Append("( ");
        sb.Append("@Uid, @Id, @Enable, @CreatedDate, ");
        sb.Append("@UpdatedDate, @PassProductId, @ProductId ");
        sb.Append(") ");
        return sb;
    }

    /// <summary>
    /// 修改單一物件
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="con"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(ProductPassModel obj, SQLiteConnection con)
    {
        // Uid and AlreadyUse are not in the SET list, so they keep their stored values. An Id with
        // no row updates nothing and raises no error.
        StringBuilder sb = GetUpdateSql();
        using (SQLiteCommand command = con.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@Enable", obj.Enable));
            command.Parameters.Add(new SQLiteParameter("@CreatedDate", obj.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("@UpdatedDate", obj.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("@PassProductId", obj.PassProductId));
            command.Parameters.Add(new SQLiteParameter("@ProductId", obj.ProductId));
            command.Parameters.Add(new SQLiteParameter("@Id", obj.Id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 修改複數物件
    /// </summary>
    /// <param name="objList"></param>
    /// <param name="con"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<ProductPassModel> objList, SQLiteConnection con)
    {
        // Rows are updated one at a time as in InsertAll, and a failure stops the remaining
        // updates.
        foreach (ProductPassModel obj in objList)
        {
            Update(obj, con);
        }
    }

    /// <summary>
    /// 修改語句
    /// </summary>
    /// <returns></returns>
    private StringBuilder GetUpdateSql()
    {
        StringBuilder sb = new StringBuilder("UPDATE \"main\".\"PassProduct\" ");
        sb.Append("SET \"Enable\" = @Enable, ");
        sb.Append("\"CreatedDate\" = @CreatedDate, \"UpdatedDate\" = @UpdatedDate, ");
        sb.Append("\"PassProductId\" = @PassProductId, \"ProductId\" = @ProductId ");
        sb.Append("WHERE Id = @Id ");
        return sb;
    }

    /// <summary>
    /// 修改可視設定
    /// </summary>
    /// <param name="id"></param>
    /// <param name="visable"></param>
    /// <param name="con"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int visable, SQLiteConnection con)
    {
        // Changes only Enable and leaves UpdatedDate as it was. The value of visable is written
        // unchanged.
        StringBuilder sb = new StringBuilder("UPDATE \"main\".\"PassProduct\" SET \"Enable\" = @Enable WHERE Id = @Id ");
        using (SQLiteCommand command = con.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@Enable", visable));
            command.Parameters.Add(new SQLiteParameter("@Id", id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 依single id 刪除資料
    /// </summary>
    /// <param name="id"></param>
    /// <param name="con"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long id, SQLiteConnection con)
    {
        // Deleting an id that is not present affects no rows and does not throw.
        StringBuilder sb = new StringBuilder("DELETE FROM \"main\".\"PassProduct\" WHERE Id = @Id ");
        using (SQLiteCommand command = con.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter("@Id", id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 依multi id 刪除資料
    /// </summary>
    /// <param name="ids"></param>
    /// <param name="con"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> ids, SQLiteConnection con)
    {
        // Each id is deleted by its own command, so ids deleted before a failure stay deleted.
        foreach (long id in ids)
        {
            Delete(id, con);
        }
    }

    /// <summary>
    /// 刪除資料表
    /// </summary>
    /// <param name="con"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearTable(SQLiteConnection con)
    {
        // Drops the whole table rather than emptying it, so CreateTable must run again before any
        // other method here. Without IF EXISTS, a second call on a missing table throws.
        StringBuilder sb = new StringBuilder("DROP TABLE \"main\".\"PassProduct\";");
        using (SQLiteCommand command = con.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.ExecuteNonQuery();
        }
    }
}
