/*
 * Reads and writes product tag rows in SQLite through one shared instance obtained from
 * GetInstance. Every public method works on a connection the caller supplies and leaves it open,
 * so opening, closing and any transaction belong to the caller. Batch methods such as InsertAll
 * loop over the single-row methods on that connection. SQL text is assembled from StringTable
 * fragments: the private builders return a fresh StringBuilder on each call, query methods append
 * condition fragments to it, and values are passed as named parameters rather than placed in the
 * text. Rows come back as ProductUnit through ReadRow.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// 商品标签数据库操作DAO
/// </summary>
internal sealed class TagStore
{
    /// <summary>
    /// Created on the first GetInstance call; the private constructor leaves no other way to build
    /// one.
    /// </summary>
    private static TagStore instance;

    private TagStore()
    {

    }

    /// <summary>
    /// 商品标签DAO实例
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static TagStore GetInstance()
    {
        // The static Synchronized attribute locks on the type, so concurrent first calls still
        // produce a single instance.
        if (instance == null)
        {
            instance = new TagStore();
        }
        return instance;
    }
    /// <summary>
    /// 商品标签数据库初始化
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        // Runs the creation statement once on the caller's connection; any SQLite error propagates
        // unwrapped.
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = BuildCreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 初始化建表sql命令
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        // Concatenates the fragments in this exact order into one statement; reordering the Append
        // calls changes the SQL.
        StringBuilder sBuilder = new StringBuilder(StringTable.Get(-923231260));
        sBuilder.Append(StringTable.Get(-923070916));
        sBuilder.Append(StringTable.Get(-923070479));
        sBuilder.Append(StringTable.Get(-923070582));
        sBuilder.Append(StringTable.Get(-923070625));
        sBuilder.Append(StringTable.Get(-923231303));
        sBuilder.Append(StringTable.Get(-923072258));
        sBuilder.Append(StringTable.Get(-923072333));
        sBuilder.Append(StringTable.Get(-923231374));
        sBuilder.Append(StringTable.Get(-923072487));
        return sBuilder;
    }
    /// <summary>
    /// 通过商品标签ID查询商品标签
    /// </summary>
    /// <param name="productTagId">商品标签ID</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductUnit FindById(long productTagId, SQLiteConnection conn)
    {
        ProductUnit sdkProductTag = null;

        // BuildSelectSql returns a new builder, so appending the ID condition here does not leak
        // into other queries.
        StringBuilder sBuilder = BuildSelectSql();
        sBuilder.Append(StringTable.Get(-923097081));
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = sBuilder.ToString();

            // The same table entry names both this parameter and the column ReadRow reads the ID
            // from, so changing one affects the other.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), productTagId));

            SQLiteDataReader reader = command.ExecuteReader();

            // Only the first row is read; if none comes back, the method returns null.
            if (reader.Read())
            {
                sdkProductTag = ReadRow(reader);
            }
            // The reader is not in a using block, so this explicit Close is what releases it on
            // the normal path.
            reader.Close();
        }
        return sdkProductTag;
    }
    /// <summary>
    /// 通过商品标签名称查询商品标签
    /// </summary>
    /// <param name="productTag">商品标签名称</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductUnit FindByName(string productTag, SQLiteConnection conn)
    {
        ProductUnit sdkProductTag = null;

        StringBuilder sBuilder = BuildSelectSql();
        // Three condition fragments follow the base select; the tag name is bound under the same
        // entry ReadRow uses for the Name column.
        sBuilder.Append(StringTable.Get(-923097026));
        sBuilder.Append(StringTable.Get(-923096619));
        sBuilder.Append(StringTable.Get(-923099373));
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = sBuilder.ToString();

            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100645), productTag));

            SQLiteDataReader reader = command.ExecuteReader();

            if (reader.Read())
            {
                sdkProductTag = ReadRow(reader);
            }
            reader.Close();
        }
        return sdkProductTag;
    }

    /// <summary>
    /// 查询商品标签
    /// </summary>
    /// <param name="enableVal">启用状态<para>0禁用</para><para>1启用</para></param>
    /// <param name="name">名称关键字,为空时不按名称过滤</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductUnit> FindByEnableAndName(int enableVal, string name, SQLiteConnection conn)
    {
        List<ProductUnit> sdkProductTagList = new List<ProductUnit>();

        StringBuilder sBuilder = BuildSelectSql();
        sBuilder.Append(StringTable.Get(-923096590));
        // This check and the one guarding the parameter below use the same test, so the name
        // condition and its value are added together or not at all. Null and empty names both skip
        // name filtering.
        if (!string.IsNullOrEmpty(name))
        {
            sBuilder.Append(StringTable.Get(-923092100));
        }

        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = sBuilder.ToString();

            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), enableVal));
            if (!string.IsNullOrEmpty(name))
            {
                // The name is wrapped on both sides by the same table entry before binding, so the
                // user text itself is never spliced into the SQL.
                command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101003), StringTable.Get(-923105297) + name + StringTable.Get(-923105297)));
            }

            SQLiteDataReader reader = command.ExecuteReader();

            // Collects every row; an empty result gives an empty list, never null.
            while (reader.Read())
            {
                sdkProductTagList.Add(ReadRow(reader));
            }

            reader.Close();
        }

        return sdkProductTagList;
    }
    /// <summary>
    /// 查询全部商品标签
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductUnit> GetAll(SQLiteConnection conn)
    {
        List<ProductUnit> productTagList = new List<ProductUnit>();

        // No condition is appended, so the result is exactly what the base select returns.
        StringBuilder sBuilder = BuildSelectSql();

        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = sBuilder.ToString();

            SQLiteDataReader reader = command.ExecuteReader();

            while (reader.Read())
            {
                productTagList.Add(ReadRow(reader));
            }

            reader.Close();
        }
        return productTagList;
    }

    /// <summary>
    /// 初始化查询商品标签的sql语句
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        // Shared by FindById, FindByName, FindByEnableAndName and GetAll, so changing these
        // fragments changes all four queries.
        StringBuilder sBuilder = new StringBuilder(StringTable.Get(-923231481));
        sBuilder.Append(StringTable.Get(-923231456));
        sBuilder.Append(StringTable.Get(-923228963));
        sBuilder.Append(StringTable.Get(-923228930));
        sBuilder.Append(StringTable.Get(-923229029));
        sBuilder.Append(StringTable.Get(-923229004));
        sBuilder.Append(StringTable.Get(-923229103));
        return sBuilder;
    }
    /// <summary>
    /// 读取当前行为一个商品标签
    /// </summary>
    private ProductUnit ReadRow(SQLiteDataReader reader)
    {
        // Id and Enable are parsed from their text form, so a NULL column, which ToString turns
        // into an empty string, throws FormatException. NULL text columns become empty strings.
        ProductUnit sdkProductTag = new ProductUnit()
        {
            Uid = reader[StringTable.Get(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.Get(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.Get(-923101048)].ToString()),
            CreatedDate = reader[StringTable.Get(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.Get(-923100572)].ToString(),
            Name = reader[StringTable.Get(-923100645)].ToString()
        };
        return sdkProductTag;
    }
    /// <summary>
    /// 判断商品标签是否存在
    /// </summary>
    /// <param name="productTagId">商品标签ID</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long productTagId, SQLiteConnection conn)
    {
        // ExecuteScalar reads only the first column of the first row.
        StringBuilder sBuilder = new StringBuilder(StringTable.Get(-923229070));
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = sBuilder.ToString();


            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), productTagId));

            object val = command.ExecuteScalar();

            // No row gives null and returns false. Otherwise the value's text is parsed, so a
            // scalar of 3 returns true and 0 returns false, while non-integer text throws.
            if (val != null && int.Parse(val.ToString()) > 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// 判断商品标签是否存在
    /// </summary>
    /// <param name="productTag">商品标签名称</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByName(string productTag, SQLiteConnection conn)
    {
        StringBuilder sBuilder = new StringBuilder(StringTable.Get(-923229174));
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = sBuilder.ToString();


            // Matches on the exact value given; unlike FindByEnableAndName, no wrapping is added
            // around the name.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100645), productTag));

            object val = command.ExecuteScalar();

            if (val != null && int.Parse(val.ToString()) > 0)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// 插入一个商品标签
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(ProductUnit sdkProductTag, SQLiteConnection conn)
    {
        StringBuilder sBuilder = BuildInsertSql();
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = sBuilder.ToString();


            // All six ProductUnit fields are bound here, including Uid, which Update does not
            // bind.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), sdkProductTag.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), sdkProductTag.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), sdkProductTag.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), sdkProductTag.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), sdkProductTag.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100645), sdkProductTag.Name));

            command.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 批量插入商品标签
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<ProductUnit> sdkProductTagList, SQLiteConnection conn)
    {
        // No transaction of its own: a failure partway leaves earlier rows inserted unless the
        // caller opened one on the connection. A null list throws before anything is written.
        foreach (ProductUnit sdkProductTag in sdkProductTagList)
        {
            // Insert is also Synchronized; the lock is reentrant, so this nested call proceeds.
            this.Insert(sdkProductTag, conn);
        }
    }

    /// <summary>
    /// 插入sql语句创建
    /// </summary>
    private StringBuilder BuildInsertSql()
    {
        // The parameter names this statement uses must be the six that Insert binds.
        StringBuilder sBuilder = new StringBuilder(StringTable.Get(-923228681));
        sBuilder.Append(StringTable.Get(-923096113));
        sBuilder.Append(StringTable.Get(-923096173));
        sBuilder.Append(StringTable.Get(-923096144));
        sBuilder.Append(StringTable.Get(-923096239));
        sBuilder.Append(StringTable.Get(-923096202));
        sBuilder.Append(StringTable.Get(-923096297));
        sBuilder.Append(StringTable.Get(-923116912));
        sBuilder.Append(StringTable.Get(-923093766));
        sBuilder.Append(StringTable.Get(-923093858));
        sBuilder.Append(StringTable.Get(-923096113));
        sBuilder.Append(StringTable.Get(-923093854));
        sBuilder.Append(StringTable.Get(-923093949));
        sBuilder.Append(StringTable.Get(-923093920));
        sBuilder.Append(StringTable.Get(-923094015));
        sBuilder.Append(StringTable.Get(-923093978));
        sBuilder.Append(StringTable.Get(-923116879));
        sBuilder.Append(StringTable.Get(-923093766));
        return sBuilder;
    }
    /// <summary>
    /// 更新商品标签
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(ProductUnit sdkProductTag, SQLiteConnection conn)
    {
        StringBuilder sBuilder = BuildUpdateSql();
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = sBuilder.ToString();

            // Uid is not among the bound values; Id is bound alongside the four other fields.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), sdkProductTag.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), sdkProductTag.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), sdkProductTag.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100645), sdkProductTag.Name));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), sdkProductTag.Id));

            command.ExecuteNonQuery();


        }
    }
    /// <summary>
    /// 批量更新商品标签
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<ProductUnit> sdkProductTagList, SQLiteConnection conn)
    {
        // As in InsertAll, there is no transaction here, each Update runs on its own, and a null
        // list throws.
        foreach (ProductUnit sdkProductTag in sdkProductTagList)
        {
            this.Update(sdkProductTag, conn);
        }
    }
    private StringBuilder BuildUpdateSql()
    {
        // Builds the text Update runs; it must use the five parameters Update binds.
        StringBuilder sBuilder = new StringBuilder(StringTable.Get(-923228773));
        sBuilder.Append(StringTable.Get(-923228738));
        sBuilder.Append(StringTable.Get(-923088727));
        sBuilder.Append(StringTable.Get(-923230576));
        sBuilder.Append(StringTable.Get(-923093411));
        return sBuilder;
    }

    /// <summary>
    /// 更新商品标签的启用状态
    /// </summary>
    /// <param name="productTagId">商品标签ID</param>
    /// <param name="enableVal">启用状态</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long productTagId, int enableVal, SQLiteConnection conn)
    {
        // Only the enable value and the ID are bound, unlike Update, which also binds the dates
        // and name.
        StringBuilder sBuilder = new StringBuilder(StringTable.Get(-923228862));
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = sBuilder.ToString();

            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), enableVal));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), productTagId));

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 使一个商品标签失效
    /// </summary>
    /// <param name="productTagId">商品标签ID</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long productTagId, SQLiteConnection conn)
    {
        // A missing ID is not reported, because the affected-row count from ExecuteNonQuery is
        // discarded.
        StringBuilder sBuilder = new StringBuilder(StringTable.Get(-923228899));
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = sBuilder.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), productTagId));
            command.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 使商品标签失效
    /// </summary>
    /// <param name="productTaglist">商品标签ID列表</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> productTaglist, SQLiteConnection conn)
    {
        // Runs DeleteById once per ID in list order on the caller's connection. Duplicate IDs run
        // twice, and a null list throws.
        foreach (long productTagId in productTaglist)
        {
            DeleteById(productTagId, conn);
        }
    }

    /// <summary>
    /// 清理所有数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection conn)
    {
        // No parameters are bound, so the caller cannot narrow what this statement affects.
        StringBuilder sBuilder = new StringBuilder(StringTable.Get(-923228453));
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = sBuilder.ToString();
            command.ExecuteNonQuery();
        }
    }
}
