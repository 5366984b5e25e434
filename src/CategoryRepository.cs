/*
 * Maps Category entities to and from a SQLite table through one shared repository object. Every
 * SQL statement is built from StringTable.edr fragments: createTableSql, queryAllSql, insertSql
 * and updateSql build the base text, and the public methods append filters, bind named parameters
 * on a connection the caller passes in, and run the command. The repository never opens, closes or
 * commits a connection, so the caller owns the connection's lifetime and any transaction.
 * loadCategory turns rows into Category objects for all three read methods. Every public method is
 * Synchronized, so calls on the one instance run one at a time.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;
using System.Data.SQLite;

/// <summary>
/// The constructor is private, so GetInstance is the only way to get an object.
/// </summary>
sealed class CategoryRepository
{
    //必须是私有函数构造函数  
    private CategoryRepository()
    {
    }

    /**静态变量引用 */
    private static CategoryRepository instance = null;

    /**
     * 获取实例
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CategoryRepository GetInstance()
    {
        // A Synchronized static method locks on the type, so two threads that race here still
        // create only one instance.
        if (instance == null)
        {
            instance = new CategoryRepository();
        }

        return instance;
    }

    /**
     * 执行创建表
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection oConnect)
    {
        // The using block disposes only the command and leaves the connection open for the caller.
        // The statement runs outside any transaction unless the caller has begun one on oConnect.
        using (SQLiteCommand oCommand = oConnect.CreateCommand())
        {
            oCommand.CommandText = createTableSql().ToString();
            oCommand.ExecuteNonQuery();
        }
    }

    /**
     * 创建表结构语句
     */
    private StringBuilder createTableSql()
    {
        // The table definition is the StringTable fragments joined in this order. loadCategory
        // reads columns by name, and Insert and Update bind parameters by name, so those names
        // must agree with the schema built here.
        StringBuilder oStrSql = new StringBuilder(StringTable.edr(-923092744));
        oStrSql.Append(StringTable.edr(-923092812));
        oStrSql.Append(StringTable.edr(-923092880));
        oStrSql.Append(StringTable.edr(-923092980));
        oStrSql.Append(StringTable.edr(-923092536));
        oStrSql.Append(StringTable.edr(-923092604));
        oStrSql.Append(StringTable.edr(-923092672));
        oStrSql.Append(StringTable.edr(-923092708));
        oStrSql.Append(StringTable.edr(-923092264));
        oStrSql.Append(StringTable.edr(-923092332));
        oStrSql.Append(StringTable.edr(-923092400));
        oStrSql.Append(StringTable.edr(-923092372));
        oStrSql.Append(StringTable.edr(-923092440));
        oStrSql.Append(StringTable.edr(-923091996));
        oStrSql.Append(StringTable.edr(-923092064));
        return oStrSql;
    }

    /**
     * 执行单个数据查询
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Category FindById(long aId,
        SQLiteConnection oConnect)
    {
        // This stays null when no row matches, so an unknown id gives the caller null rather than
        // an exception.
        Category oCategory = null;
        // queryAllSql returns a new builder on each call, so appending a filter here does not
        // affect other queries.
        StringBuilder oStrSql = queryAllSql();
        oStrSql.Append(StringTable.edr(-923097081));
        using (SQLiteCommand oCommand = oConnect.CreateCommand())
        {
            oCommand.CommandText = oStrSql.ToString();
            oCommand.Parameters.Add(new SQLiteParameter("id", aId));
            SQLiteDataReader reader = oCommand.ExecuteReader();
            // Only the first row is read; any further matching rows are ignored.
            if (reader.Read())
            {
                oCategory = loadCategory(reader);
            }
            reader.Close();
        }

        return oCategory;
    }

    /// <summary>
    /// Looks up one Category by uid. It appends three fragments to the shared select, reads at most
    /// one row, and returns null when nothing matches.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Category FindByUid(string aUid,
        SQLiteConnection oConnect)
    {
        Category oCategory = null;
        StringBuilder oStrSql = queryAllSql();
        oStrSql.Append(StringTable.edr(-923097026));
        oStrSql.Append(StringTable.edr(-923096619));
        oStrSql.Append(StringTable.edr(-923099373));
        using (SQLiteCommand oCommand = oConnect.CreateCommand())
        {
            oCommand.CommandText = oStrSql.ToString();
            // aUid is bound under a parameter name taken from StringTable, and that name must
            // match the placeholder in the fragments appended above.
            oCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), aUid));
            SQLiteDataReader reader = oCommand.ExecuteReader();
            if (reader.Read())
            {
                oCategory = loadCategory(reader);
            }
            reader.Close();
        }

        return oCategory;
    }

    /**
     * 执行查询所有数据
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Category> SearchCategories(int aEnable, string aKeyword, SQLiteConnection oConnect)
    {
        // The list starts empty, so a search with no matches returns an empty list and never null.
        List<Category> oCategoryList = new List<Category>();
        StringBuilder oStrSql = queryAllSql();
        // The enable filter fragment is always appended; the keyword fragment is added only when
        // the keyword is not null or empty.
        oStrSql.Append(StringTable.edr(-923096590));
        if (!string.IsNullOrEmpty(aKeyword))
        {
            oStrSql.Append(StringTable.edr(-923092100));
        }
        using (SQLiteCommand oCommand = oConnect.CreateCommand())
        {
            oCommand.CommandText = oStrSql.ToString();
            oCommand.Parameters.Add(new SQLiteParameter("enable", aEnable));
            // This uses the same test as the fragment above, so the keyword parameter is bound
            // only when its text is present. Change both tests together.
            if (!string.IsNullOrEmpty(aKeyword))
            {
                // The keyword is wrapped on both sides with the same StringTable fragment before
                // it is bound. For "tea", the bound value is that fragment, then tea, then the
                // fragment again.
                oCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101003),
                    StringTable.edr(-923105297) + aKeyword + StringTable.edr(-923105297)));
            }
            SQLiteDataReader reader = oCommand.ExecuteReader();
            while (reader.Read())
            {
                oCategoryList.Add(loadCategory(reader));
            }
            reader.Close();
        }

        return oCategoryList;
    }

    /**
     * 查询所有启用的数据
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Category> GetEnabledCategories(SQLiteConnection oConnect)
    {
        // Passes enable 1 and an empty keyword, so SearchCategories skips its keyword branch. This
        // method already holds the instance lock, and Monitor locks are re-entrant, so the nested
        // Synchronized call does not deadlock.
        return SearchCategories(1, string.Empty, oConnect);
    }

    /**
     * 查询数据库所有数据的语句
     */
    private StringBuilder queryAllSql()
    {
        // This is the shared select text used by FindById, FindByUid and SearchCategories, which
        // append their own filters to it. Every column that loadCategory reads by name must come
        // from here.
        StringBuilder oStrSql = new StringBuilder(StringTable.edr(-923096692));
        oStrSql.Append(StringTable.edr(-923096660));
        oStrSql.Append(StringTable.edr(-923096756));
        oStrSql.Append(StringTable.edr(-923096724));
        oStrSql.Append(StringTable.edr(-923096820));
        oStrSql.Append(StringTable.edr(-923096788));
        oStrSql.Append(StringTable.edr(-923092196));
        oStrSql.Append(StringTable.edr(-923092164));
        oStrSql.Append(StringTable.edr(-923089723));
        oStrSql.Append(StringTable.edr(-923089691));
        return oStrSql;
    }

    /**
     * 加载或者生成对象 参数解释(oReader 判断对象)
     */
    private Category loadCategory(
        SQLiteDataReader oReader)
    {
        // Maps only the current row, so the caller must already have called Read and received
        // true.
        Category oCategory = new Category();
        oCategory.Uid = oReader["uid"].ToString();
        // Id and Enable use Parse, so a NULL or non-numeric value in either column throws
        // FormatException and aborts the whole read.
        oCategory.Id = long.Parse(oReader["id"].ToString());
        oCategory.Enable = int.Parse(oReader["enable"].ToString());
        oCategory.CreatedDate = oReader["created_date"].ToString();
        oCategory.UpdatedDate = oReader["updated_date"].ToString();
        oCategory.Name = oReader[StringTable.edr(-923100645)].ToString();
        bool parsed;
        long parentId;
        parsed = long.TryParse(oReader[StringTable.edr(-923089787)].ToString(), out parentId);
        // A NULL column gives an empty string from ToString, so TryParse fails and ParentId
        // becomes EntityBase.ID_NONE. A stored 42 gives 42.
        oCategory.ParentId = parsed ? parentId : EntityBase.ID_NONE;
        long imageId;
        parsed = long.TryParse(oReader[StringTable.edr(-923089739)].ToString(), out imageId);
        oCategory.CategoryImageId = parsed ? imageId : EntityBase.ID_NONE;
        int order;
        parsed = int.TryParse(oReader[StringTable.edr(-923089747)].ToString(), out order);
        // An order value that cannot be parsed falls back to 0, not to ID_NONE.
        oCategory.CategoryOrder = parsed ? order : 0;

        return oCategory;
    }

    /**
     * 判断数据是否存在基于ID
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long aId, SQLiteConnection oConnect)
    {
        // The whole statement is a single fragment with nothing appended; aId reaches it only
        // through the id parameter.
        StringBuilder oStrSql = new StringBuilder(StringTable.edr(-923089850));

        using (SQLiteCommand oCommand = oConnect.CreateCommand())
        {
            oCommand.CommandText = oStrSql.ToString();
            oCommand.Parameters.Add(new SQLiteParameter("id", aId));
            object oValue = oCommand.ExecuteScalar();
            // The scalar's text is parsed as an int: 3 gives true, while 0 or a null result gives
            // false. Non-numeric text would make int.Parse throw.
            if (oValue != null && int.Parse(oValue.ToString()) > 0)
                return true;
            else
                return false;
        }
    }

    /**
     * 判断数据是否存在 基于Uid
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string aUid, SQLiteConnection oConnect)
    {
        StringBuilder oStrSql = new StringBuilder(StringTable.edr(-923089894));

        using (SQLiteCommand oCommand = oConnect.CreateCommand())
        {
            oCommand.CommandText = oStrSql.ToString();
            // Same check as ExistsById, keyed on a parameter name taken from StringTable.
            oCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), aUid));
            object oValue = oCommand.ExecuteScalar();
            if (oValue != null && int.Parse(oValue.ToString()) > 0)
                return true;
            else
                return false;
        }
    }

    /**
     * 执行新增
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(Category oInfo,
        SQLiteConnection oConnect)
    {
        // insertSql supplies the whole statement, so nothing is appended and all nine values below
        // are bound.
        StringBuilder oStrSql = insertSql();
        using (SQLiteCommand oCommand = oConnect.CreateCommand())
        {
            oCommand.CommandText = oStrSql.ToString();
            // The StringTable keys used for Name, ParentId, CategoryImageId and CategoryOrder are
            // the same keys loadCategory reads columns by, which keeps writes and reads in step.
            oCommand.Parameters.Add(new SQLiteParameter("uid", oInfo.Uid));
            oCommand.Parameters.Add(new SQLiteParameter("id", oInfo.Id));
            oCommand.Parameters.Add(new SQLiteParameter("enable", oInfo.Enable));
            oCommand.Parameters.Add(new SQLiteParameter("created_date", oInfo.CreatedDate));
            oCommand.Parameters.Add(new SQLiteParameter("updated_date", oInfo.UpdatedDate));
            oCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), oInfo.Name));
            oCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923089787), oInfo.ParentId));
            oCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923089739), oInfo.CategoryImageId));
            oCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923089747), oInfo.CategoryOrder));
            oCommand.ExecuteNonQuery();
        }
    }

    /**
     * 执行批量新增
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<Category> oInfos,
        SQLiteConnection oConnect)
    {
        // Rows are inserted one at a time in list order, with no transaction of their own. If one
        // Insert throws, the loop stops and earlier rows stay written unless the caller rolls back
        // a transaction on oConnect. A null list throws; an empty list does nothing.
        foreach (Category oInfo in oInfos)
        {
            Insert(oInfo, oConnect);
        }
    }

    /**
     * 插入SQL语句
     */
    private StringBuilder insertSql()
    {
        // The placeholders in this text must match the nine parameter names bound in Insert.
        StringBuilder oStrSql = new StringBuilder(StringTable.edr(-923089469));
        oStrSql.Append(StringTable.edr(-923096113));
        oStrSql.Append(StringTable.edr(-923096173));
        oStrSql.Append(StringTable.edr(-923096144));
        oStrSql.Append(StringTable.edr(-923096239));
        oStrSql.Append(StringTable.edr(-923096202));
        oStrSql.Append(StringTable.edr(-923096297));
        oStrSql.Append(StringTable.edr(-923096268));
        oStrSql.Append(StringTable.edr(-923089433));
        oStrSql.Append(StringTable.edr(-923089532));
        oStrSql.Append(StringTable.edr(-923089499));
        oStrSql.Append(StringTable.edr(-923093766));
        oStrSql.Append(StringTable.edr(-923093858));
        oStrSql.Append(StringTable.edr(-923096113));
        oStrSql.Append(StringTable.edr(-923093854));
        oStrSql.Append(StringTable.edr(-923093949));
        oStrSql.Append(StringTable.edr(-923093920));
        oStrSql.Append(StringTable.edr(-923094015));
        oStrSql.Append(StringTable.edr(-923093978));
        oStrSql.Append(StringTable.edr(-923093561));
        oStrSql.Append(StringTable.edr(-923089590));
        oStrSql.Append(StringTable.edr(-923089557));
        oStrSql.Append(StringTable.edr(-923089656));
        oStrSql.Append(StringTable.edr(-923093766));

        return oStrSql;
    }

    /**
     * 执行修改
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(Category oInfo,
        SQLiteConnection oConnect)
    {
        StringBuilder oStrSql = updateSql();
        using (SQLiteCommand oCommand = oConnect.CreateCommand())
        {
            oCommand.CommandText = oStrSql.ToString();
            // Seven values are bound: the fields that can change, plus id. Uid and CreatedDate are
            // not passed here.
            oCommand.Parameters.Add(new SQLiteParameter("enable", oInfo.Enable));
            oCommand.Parameters.Add(new SQLiteParameter("updated_date", oInfo.UpdatedDate));
            oCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), oInfo.Name));
            oCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923089787), oInfo.ParentId));
            oCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923089739), oInfo.CategoryImageId));
            oCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923089747), oInfo.CategoryOrder));
            oCommand.Parameters.Add(new SQLiteParameter("id", oInfo.Id));
            oCommand.ExecuteNonQuery();
        }
    }

    /**
     * 执行批量修改
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<Category> oInfos,
        SQLiteConnection oConnect)
    {
        // Follows the same pattern as InsertAll: no transaction of its own, and the loop stops at
        // the first failure.
        foreach (Category oInfo in oInfos)
        {
            Update(oInfo, oConnect);
        }
    }

    /**
     * 修改SQL语句
     */
    private StringBuilder updateSql()
    {
        // The placeholders must match the seven parameter names bound in Update.
        StringBuilder oStrSql = new StringBuilder(StringTable.edr(-923089623));
        oStrSql.Append(StringTable.edr(-923091371));
        oStrSql.Append(StringTable.edr(-923091403));
        oStrSql.Append(StringTable.edr(-923089159));
        oStrSql.Append(StringTable.edr(-923089271));
        oStrSql.Append(StringTable.edr(-923089319));
        oStrSql.Append(StringTable.edr(-923089389));
        oStrSql.Append(StringTable.edr(-923091195));

        return oStrSql;
    }

    /**
     * 修改启用状态基于ID
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SetEnabled(long aId, int aEnable,
        SQLiteConnection oConnect)
    {
        // Binds only enable and id; no other field of the row is passed.
        StringBuilder oStrSql = new StringBuilder(StringTable.edr(-923089373));
        using (SQLiteCommand oCommand = oConnect.CreateCommand())
        {
            oCommand.CommandText = oStrSql.ToString();
            oCommand.Parameters.Add(new SQLiteParameter("enable", aEnable));
            oCommand.Parameters.Add(new SQLiteParameter("id", aId));
            oCommand.ExecuteNonQuery();
        }
    }

    /**
     * 批量修改启用状态基于ID
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SetEnabledForIds(List<long> aIds, int aEnable,
   SQLiteConnection oConnect)
    {
        // Each id gets its own SetEnabled statement, and a duplicate id simply repeats the same
        // write.
        foreach (long aId in aIds)
        {
            SetEnabled(aId, aEnable, oConnect);
        }
    }

    /**
     * 删除数据基于ID
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long aId, SQLiteConnection oConnect)
    {
        StringBuilder oStrSql = new StringBuilder(StringTable.edr(-923088898));
        using (SQLiteCommand oCommand = oConnect.CreateCommand())
        {
            oCommand.CommandText = oStrSql.ToString();
            oCommand.Parameters.Add(new SQLiteParameter("id", aId));
            oCommand.ExecuteNonQuery();
        }
    }

    /**
     * 批量删除数据基于ID
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> aIds, SQLiteConnection oConnect)
    {
        // Deletes in list order with one statement per id and stops at the first failure. Rows
        // already deleted stay deleted unless the caller's transaction is rolled back.
        foreach (long aId in aIds)
        {
            DeleteById(aId, oConnect);
        }
    }

    /**
     * 删除所有数据
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection oConnect)
    {
        // No parameters are bound, so the statement text alone decides which rows are removed.
        StringBuilder oStrSql = new StringBuilder(StringTable.edr(-923088976));
        using (SQLiteCommand aCommand = oConnect.CreateCommand())
        {
            aCommand.CommandText = oStrSql.ToString();
            aCommand.ExecuteNonQuery();
        }
    }
}
