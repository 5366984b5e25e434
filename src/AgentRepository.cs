/*
 * Reads and writes rows of the SQLite UserInfo table and maps each row to a Guide object.
 * GetInstance hands out one shared instance. Every public method takes an already open
 * SQLiteConnection from the caller, so the caller owns the connection's lifetime and any
 * transaction. Private helpers return the SQL text as a StringBuilder. FindById, FindByJobNumber
 * and SearchAgents add a WHERE clause to that text and bind named parameters, and every row read
 * is turned into a Guide by getEntityInfoByReader. All public instance methods are marked
 * Synchronized, so calls on the shared instance run one at a time.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// 用户信息表。Dao对象
/// </summary>
internal sealed class AgentRepository
{
    #region 单例
    /// <summary>
    /// 单例
    /// </summary>
    private static AgentRepository instance = null;

    /// <summary>
    /// コンストラクター
    /// </summary>
    private AgentRepository()
    {
    }

    /// <summary>
    /// 实例取得
    /// </summary>
    /// <returns>实例</returns>
    public static AgentRepository GetInstance()
    {
        // Locking on the type object makes the null check and the creation one atomic step, so
        // callers that arrive together on first use all get the same instance instead of each
        // building one.
        lock (typeof(AgentRepository))
        {
            if (instance == null)
            {
                instance = new AgentRepository();
            }
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// 用户信息表。建表
    /// </summary>
    /// <param name="con">connection</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection con)
    {
        // Only the command is disposed when the block ends; the connection is not in a using block
        // and stays open for the caller.
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            // The whole DDL text comes from getCreateTableSql and is rendered to a string only
            // here; an error in executing it surfaces as an exception to the caller.
            cmd.CommandText = this.getCreateTableSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 用户信息表。建表SQL
    /// </summary>
    /// <returns>StringBuilder</returns>
    private StringBuilder getCreateTableSql()
    {
        // The statement is built from StringTable entries looked up by key and appended in this
        // fixed order. The final text depends on every entry being present and on this sequence,
        // so any change means inserting or moving a fragment at the exact position.
        StringBuilder sql = new StringBuilder(StringTable.GetString(-923110787));
        sql.Append(StringTable.GetString(-923110866));
        sql.Append(StringTable.GetString(-923110501));
        sql.Append(StringTable.GetString(-923110472));
        sql.Append(StringTable.GetString(-923110555));
        sql.Append(StringTable.GetString(-923110646));
        sql.Append(StringTable.GetString(-923108105));
        sql.Append(StringTable.GetString(-923108204));
        sql.Append(StringTable.GetString(-923108287));
        sql.Append(StringTable.GetString(-923108302));
        sql.Append(StringTable.GetString(-923107841));
        sql.Append(StringTable.GetString(-923107928));
        sql.Append(StringTable.GetString(-923108075));
        sql.Append(StringTable.GetString(-923107642));
        sql.Append(StringTable.GetString(-923107661));
        sql.Append(StringTable.GetString(-923107716));
        sql.Append(StringTable.GetString(-923107799));
        sql.Append(StringTable.GetString(-923107430));
        sql.Append(StringTable.GetString(-923107513));
        sql.Append(StringTable.GetString(-923107536));
        sql.Append(StringTable.GetString(-923109123));
        sql.Append(StringTable.GetString(-923109202));
        return sql;
    }

    /// <summary>
    /// 用户信息表。SelectSQL
    /// </summary>
    /// <returns>StringBuilder</returns>
    private StringBuilder getSelectAllSql()
    {
        // Lists every column that getEntityInfoByReader reads, under the alias a and with no
        // filter. The AS names must match the names the reader is indexed by, or the mapping
        // throws. Callers append their WHERE clause after this text, which is why each appended
        // fragment starts with a space and uses the alias a.
        StringBuilder sql = new StringBuilder(1024);
        sql.Append(" SELECT                                    ");
        sql.Append("   a.Uid              AS Uid               ");
        sql.Append(" , a.Id               As Id             ");
        sql.Append(" , a.Enable             AS Enable             ");
        sql.Append(" , a.CreatedDate      AS CreatedDate      ");
        sql.Append(" , a.UpdatedDate      AS UpdatedDate      ");
        sql.Append(" , a.JobNumber        AS JobNumber        ");
        sql.Append(" , a.Name             AS Name             ");
        sql.Append(" , a.Tel              AS Tel              ");
        sql.Append(" , a.CommissionPercent   As CommissionPercent  ");
        sql.Append(" , a.RechargeCommissionPercent As RechargeCommissionPercent ");
        sql.Append(" , a.PassProductCommissionPercent As PassProductCommissionPercent ");
        sql.Append(" , a.ShoppingCardCommissionPercent    As ShoppingCardCommissionPercent   ");
        sql.Append(" , a.PhotoPath        As PhotoPath         ");
        sql.Append(" , a.LimitGuideProduct As LimitGuideProduct   ");
        sql.Append(" , a.StartDate As StartDate ");
        sql.Append(" , a.ValidThru As ValidThru ");
        sql.Append(" , a.Remarks          As Remarks           ");
        // There is no ORDER BY, so GetAll and SearchAgents return rows in whatever order SQLite
        // yields them.
        sql.Append(" FROM UserInfo  a       ");
        return sql;
    }

    /// <summary>
    /// 单条数据信息取得
    /// </summary>
    /// <param name="id">id</param>
    /// <param name="con">connection</param>
    /// <returns>查询结果</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Guide FindById(long id, SQLiteConnection con)
    {
        // Stays null when no row matches, which is how callers learn that the id is absent.
        Guide obInfo = null;
        StringBuilder sql = this.getSelectAllSql();
        // Only the first row the reader yields is mapped; any further rows with the same Id are
        // ignored.
        sql.Append(" WHERE a.Id = @Id ");

        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            // The id is bound as a parameter, not spliced into the SQL text, so the same statement
            // text serves every id.
            cmd.Parameters.Add(new SQLiteParameter("@Id", id));
            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                obInfo = this.getEntityInfoByReader(reader);
            }
            // Closing the reader before the command is disposed releases the statement, and the
            // connection can then run its next command.
            reader.Close();
        }
        return obInfo;
    }

    /// <summary>
    /// 列表取得
    /// </summary>
    /// <param name="id">有效标志</param>
    /// <param name="keyWords">关键字</param>
    /// <param name="con">connection</param>
    /// <returns>查询结果</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Guide> SearchAgents(int id, string keyWords, SQLiteConnection con)
    {
        // Returned empty, never null, when no row matches.
        List<Guide> resultList = new List<Guide>();

        StringBuilder sql = this.getSelectAllSql();
        // The id argument is bound to @Enable, so it filters on the enable flag, not on the row
        // Id; for example, passing 1 keeps only rows whose Enable is 1.
        sql.Append(" WHERE a.Enable = @Enable ");
        // A null or empty keyword drops the text filter entirely, and every row with the given
        // flag is listed.
        if (!string.IsNullOrEmpty(keyWords))
        {
            // The parentheses keep the Enable condition applied to both alternatives; without
            // them, a Name match would bypass the flag check.
            sql.Append($" AND (a.Name like @Name OR a.JobNumber like @JobNumber) ");
        }
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Enable", id));
            // The parameters are added under the same test as the clause above, so the SQL never
            // refers to a parameter that was left unbound.
            if (!string.IsNullOrEmpty(keyWords))
            {
                // The % wrapping makes LIKE match the keyword anywhere in the value: keyWords "12"
                // becomes "%12%" and matches the JobNumber "A123". SQLite's default LIKE also
                // ignores case for ASCII letters.
                cmd.Parameters.Add(new SQLiteParameter("@Name", $"%{keyWords}%"));
                cmd.Parameters.Add(new SQLiteParameter("@JobNumber", $"%{keyWords}%"));
            }
            SQLiteDataReader reader = cmd.ExecuteReader();
            // Each row becomes one Guide, appended in reader order.
            while (reader.Read())
            {
                resultList.Add(this.getEntityInfoByReader(reader));
            }
            reader.Close();
        }
        return resultList;
    }

    /// <summary>
    /// 单条数据信息取得
    /// </summary>
    /// <param name="jobNumber">jobNumber</param>
    /// <param name="con">connection</param>
    /// <returns>查询结果</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Guide FindByJobNumber(string jobNumber, SQLiteConnection con)
    {
        Guide obInfo = null;
        StringBuilder sql = this.getSelectAllSql();
        // Exact equality, unlike the LIKE search in SearchAgents, so a partial job number finds
        // nothing.
        sql.Append(" WHERE a.JobNumber = @JobNumber ");

        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@JobNumber", jobNumber));
            SQLiteDataReader reader = cmd.ExecuteReader();
            // Only the first matching row is mapped, so duplicated job numbers return just one
            // Guide.
            if (reader.Read())
            {
                obInfo = this.getEntityInfoByReader(reader);
            }
            reader.Close();
        }
        return obInfo;
    }

    /// <summary>
    /// 列表取得
    /// </summary>
    /// <param name="con">connection</param>
    /// <returns>查询结果</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Guide> GetAll(SQLiteConnection con)
    {
        List<Guide> resultList = new List<Guide>();
        // The bare select has no WHERE, so disabled rows are returned along with enabled ones.
        StringBuilder sql = this.getSelectAllSql();

        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                resultList.Add(this.getEntityInfoByReader(reader));
            }
            reader.Close();
        }
        return resultList;
    }

    /// <summary>
    /// 插入SQL取得
    /// </summary>
    /// <returns>StringBuilder</returns>
    private StringBuilder getInsertSql()
    {
        // The column list and the VALUES list are matched by position: the nth column receives the
        // nth placeholder. When adding a column, edit both lists and the parameter binding in
        // Insert together.
        StringBuilder sql = new StringBuilder(1024);
        sql.Append(" INSERT INTO UserInfo ");
        sql.Append(" (            ");
        sql.Append("   Uid          ");
        sql.Append(" , Id         ");
        sql.Append(" , Enable           ");
        sql.Append(" , CreatedDate    ");
        sql.Append(" , UpdatedDate    ");
        sql.Append(" , JobNumber      ");
        sql.Append(" , Name           ");
        sql.Append(" , Tel            ");
        sql.Append(" , CommissionPercent   ");
        sql.Append(" , RechargeCommissionPercent   ");
        sql.Append(" , PassProductCommissionPercent   ");
        sql.Append(" , ShoppingCardCommissionPercent   ");
        sql.Append(" , PhotoPath      ");
        sql.Append(" , LimitGuideProduct   ");    
        sql.Append(" , StartDate ");      
        sql.Append(" , ValidThru ");
        sql.Append(" , Remarks        ");
        // The placeholder names here must match the names bound in Insert.
        sql.Append(" ) VALUES ( ");
        sql.Append(" @Uid ");
        sql.Append(" , @Id ");
        sql.Append(" , @Enable ");
        sql.Append(" , @CreatedDate ");
        sql.Append(" , @UpdatedDate ");
        sql.Append(" , @JobNumber ");
        sql.Append(" , @Name ");
        sql.Append(" , @Tel ");
        sql.Append(" , @CommissionPercent ");
        sql.Append(" , @RechargeCommissionPercent ");
        sql.Append(" , @PassProductCommissionPercent ");
        sql.Append(" , @ShoppingCardCommissionPercent ");
        sql.Append(" , @PhotoPath ");
        sql.Append(" , @LimitGuideProduct ");   
        sql.Append(" , @StartDate ");      
        sql.Append(" , @ValidThru ");   
        sql.Append(" , @Remarks ");
        sql.Append(" ) ");

        return sql;
    }

    /// <summary>
    /// 从结果集里取得数据
    /// </summary>
    /// <param name="reader">SQLiteDataReader</param>
    /// <returns>Guide</returns>
    private Guide getEntityInfoByReader(SQLiteDataReader reader)
    {
        // Each value is read by its column alias and converted through ToString. A NULL column
        // gives DBNull, whose ToString is an empty string, so a NULL Id or Enable makes long.Parse
        // or int.Parse throw FormatException. The text columns simply become empty strings.
        Guide info = new Guide()
        {
            Uid = reader["Uid"].ToString(),
            Id = long.Parse(reader["Id"].ToString()),
            Enable = int.Parse(reader["Enable"].ToString()),
            CreatedDate = reader["CreatedDate"].ToString(),
            UpdatedDate = reader["UpdatedDate"].ToString(),
            JobNumber = reader["JobNumber"].ToString(),
            Name = reader["Name"].ToString(),
            Tel = reader["Tel"].ToString()
        };
        // The percent columns use TryParse instead of Parse: for example, a stored 12.5 reads as
        // 12.5, while NULL or non-numeric text yields 0. A 0 here therefore cannot be told apart
        // from a missing value.
        decimal commissionPercent;
        bool isTryParse = decimal.TryParse(reader["CommissionPercent"].ToString(), out commissionPercent);
        info.CommissionPercent = isTryParse ? commissionPercent : 0;

        decimal rechargeCommissionPercent;
        isTryParse = decimal.TryParse(reader["RechargeCommissionPercent"].ToString(), out rechargeCommissionPercent);
        info.RechargeCommissionPercent = isTryParse ? rechargeCommissionPercent : 0;

        decimal passProductCommissionPercent;
        isTryParse = decimal.TryParse(reader["PassProductCommissionPercent"].ToString(), out passProductCommissionPercent);
        info.PassProductCommissionPercent = isTryParse ? passProductCommissionPercent : 0;

        decimal shoppingCardCommissionPercent;
        isTryParse = decimal.TryParse(reader["ShoppingCardCommissionPercent"].ToString(), out shoppingCardCommissionPercent);
        info.ShoppingCardCommissionPercent = isTryParse ? shoppingCardCommissionPercent : 0;

        // NULL becomes an empty string, not null, because DBNull converts to an empty string.
        info.PhotoPath = reader["PhotoPath"].ToString();
        int limitGuideProduct;
        // Same fallback as the percents: an unparseable or NULL limit reads as 0.
        isTryParse = int.TryParse(reader["LimitGuideProduct"].ToString(), out limitGuideProduct);
        info.LimitGuideProduct = isTryParse ? limitGuideProduct : 0;

        // Dates stay as the stored text; nothing parses them or checks their format.
        info.StartDate = reader["StartDate"].ToString();
        info.ValidThru = reader["ValidThru"].ToString();
        info.Remarks = reader["Remarks"].ToString();
        return info;
    }

    /// <summary>
    /// 存在チェック
    /// </summary>
    /// <param name="id">查询参数</param>
    /// <param name="con">connection</param>
    /// <returns>チェック結果</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection con)
    {
        // COUNT(*) always yields exactly one row, so the scalar is the number of rows with this
        // Id.
        StringBuilder sql = new StringBuilder("SELECT COUNT(*)     ");
        sql.Append(" FROM UserInfo  a   ");
        sql.Append(" WHERE a.Id = @Id   ");

        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Id", id));
            object count = cmd.ExecuteScalar();
            // The scalar is converted through ToString and int.Parse: a count of 2 gives true, and
            // 0 gives false.
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }

    /// <summary>
    /// 存在チェック
    /// </summary>
    /// <param name="jobNumber">jobNumber</param>
    /// <param name="con">connection</param>
    /// <returns>チェック結果</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByJobNumber(string jobNumber, SQLiteConnection con)
    {
        StringBuilder sql = new StringBuilder("SELECT COUNT(*)     ");
        sql.Append(" FROM UserInfo  a   ");
        // Counts exact job-number matches; a job number stored twice gives a count of 2 and still
        // returns true.
        sql.Append(" WHERE a.JobNumber = @JobNumber   ");
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@JobNumber", jobNumber));
            object count = cmd.ExecuteScalar();
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }

    /// <summary>
    /// 单条实体信息追加
    /// </summary>
    /// <param name="entity">entity</param>
    /// <param name="con">connection</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(Guide entity, SQLiteConnection con)
    {
        // Uid and Id are taken from the entity as given; nothing here generates them, so they must
        // be set before the call.
        StringBuilder sql = this.getInsertSql();
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Uid", entity.Uid));
            cmd.Parameters.Add(new SQLiteParameter("@Id", entity.Id));
            cmd.Parameters.Add(new SQLiteParameter("@Enable", entity.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@CreatedDate", entity.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@UpdatedDate", entity.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@JobNumber", entity.JobNumber));
            cmd.Parameters.Add(new SQLiteParameter("@Name", entity.Name));
            cmd.Parameters.Add(new SQLiteParameter("@Tel", entity.Tel));
            cmd.Parameters.Add(new SQLiteParameter("@CommissionPercent", entity.CommissionPercent));
            cmd.Parameters.Add(new SQLiteParameter("@RechargeCommissionPercent", entity.RechargeCommissionPercent));
            cmd.Parameters.Add(new SQLiteParameter("@PassProductCommissionPercent", entity.PassProductCommissionPercent));
            cmd.Parameters.Add(new SQLiteParameter("@ShoppingCardCommissionPercent", entity.ShoppingCardCommissionPercent));
            cmd.Parameters.Add(new SQLiteParameter("@PhotoPath", entity.PhotoPath));
            cmd.Parameters.Add(new SQLiteParameter("@LimitGuideProduct", entity.LimitGuideProduct));
            cmd.Parameters.Add(new SQLiteParameter("@StartDate", entity.StartDate));
            cmd.Parameters.Add(new SQLiteParameter("@ValidThru", entity.ValidThru));
            cmd.Parameters.Add(new SQLiteParameter("@Remarks", entity.Remarks));
            // Any failure from ExecuteNonQuery propagates unchanged to the caller.
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 多条实体信息追加
    /// </summary>
    /// <param name="entityList">entityList</param>
    /// <param name="con">connection</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<Guide> entityList, SQLiteConnection con)
    {
        // Entities are inserted one by one on the caller's connection and no transaction is opened
        // here, so if one fails, the earlier rows stay inserted unless the caller wraps the call
        // in a transaction. Calling the Synchronized Insert from this Synchronized method works
        // because the lock is re-entrant on the same thread.
        foreach (Guide entity in entityList)
        {
            this.Insert(entity, con);
        }
    }

    #region Update

    /// <summary>
    /// 单条实体信息更新SQL
    /// </summary>
    /// <returns>StringBuilder</returns>
    private StringBuilder getUpdateSql()
    {
        StringBuilder sql = new StringBuilder(1024);
        // Every column except Uid and Id is overwritten from the entity. Id only selects the row,
        // and Uid is never changed by an update.
        sql.Append(" UPDATE UserInfo SET ");
        sql.Append("        Enable         = @Enable ");
        sql.Append("    ,   CreatedDate    = @CreatedDate ");
        sql.Append("    ,   UpdatedDate    = @UpdatedDate ");
        sql.Append("    ,   JobNumber      = @JobNumber ");
        sql.Append("    ,   Name           = @Name ");
        sql.Append("    ,   Tel            = @Tel ");
        sql.Append("    ,   CommissionPercent   = @CommissionPercent ");
        sql.Append("    ,   RechargeCommissionPercent   = @RechargeCommissionPercent ");
        sql.Append("    ,   PassProductCommissionPercent   = @PassProductCommissionPercent ");
        sql.Append("    ,   ShoppingCardCommissionPercent   = @ShoppingCardCommissionPercent ");
        sql.Append("    ,   PhotoPath      = @PhotoPath ");
        sql.Append("    ,   LimitGuideProduct   = @LimitGuideProduct ");
        sql.Append("    ,   StartDate      = @StartDate ");
        sql.Append("    ,   ValidThru      = @ValidThru ");
        sql.Append("    ,   Remarks        = @Remarks ");
        // An Id that matches no row updates zero rows and raises no error.
        sql.Append("    WHERE Id = @Id ");
        return sql;
    }

    /// <summary>
    /// 单条实体信息更新
    /// </summary>
    /// <param name="entity">entity</param>
    /// <param name="con">connection</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(Guide entity, SQLiteConnection con)
    {
        // Parameters are bound by name, so their order here need not follow the SET list.
        StringBuilder sql = this.getUpdateSql();
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Id", entity.Id));
            cmd.Parameters.Add(new SQLiteParameter("@Enable", entity.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@CreatedDate", entity.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@UpdatedDate", entity.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@JobNumber", entity.JobNumber));
            cmd.Parameters.Add(new SQLiteParameter("@Name", entity.Name));
            cmd.Parameters.Add(new SQLiteParameter("@Tel", entity.Tel));
            cmd.Parameters.Add(new SQLiteParameter("@CommissionPercent", entity.CommissionPercent));
            cmd.Parameters.Add(new SQLiteParameter("@RechargeCommissionPercent", entity.RechargeCommissionPercent));
            cmd.Parameters.Add(new SQLiteParameter("@PassProductCommissionPercent", entity.PassProductCommissionPercent));
            cmd.Parameters.Add(new SQLiteParameter("@ShoppingCardCommissionPercent", entity.ShoppingCardCommissionPercent));
            cmd.Parameters.Add(new SQLiteParameter("@PhotoPath", entity.PhotoPath));
            cmd.Parameters.Add(new SQLiteParameter("@LimitGuideProduct", entity.LimitGuideProduct));
            cmd.Parameters.Add(new SQLiteParameter("@StartDate", entity.StartDate));
            cmd.Parameters.Add(new SQLiteParameter("@ValidThru", entity.ValidThru));
            cmd.Parameters.Add(new SQLiteParameter("@Remarks", entity.Remarks));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 多条实体信息更新
    /// </summary>
    /// <param name="entityList">entityList</param>
    /// <param name="con">connection</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<Guide> entityList, SQLiteConnection con)
    {
        // Each entity is updated separately on the same connection without a transaction; an
        // entity whose Id is absent changes nothing.
        foreach (Guide info in entityList)
        {
            Update(info, con);
        }
    }

    /// <summary>
    /// 用户信息表。Update
    /// </summary>
    /// <returns>StringBuilder</returns>
    private StringBuilder getEnableUpdateSql()
    {
        StringBuilder sql = new StringBuilder(1024);
        sql.Append(" UPDATE UserInfo SET ");
        // Only Enable is written; every other column, including UpdatedDate, keeps its stored
        // value.
        sql.Append("        Enable = @Enable ");
        sql.Append("    WHERE Id = @Id ");
        return sql;
    }

    /// <summary>
    /// 用户信息表。Update
    /// </summary>
    /// <param name="con">connection</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection con)
    {
        StringBuilder sql = this.getEnableUpdateSql();
        /// クエリー作成
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Enable", enable));
            cmd.Parameters.Add(new SQLiteParameter("@Id", id));
            cmd.ExecuteNonQuery();
        }
    }
    #endregion

    #region Delete

    /// <summary>
    /// 用户信息表。Delete
    /// </summary>
    /// <returns>StringBuilder</returns>
    private StringBuilder getDeleteSql()
    {
        StringBuilder sql = new StringBuilder(1024);
        sql.Append(" DELETE FROM UserInfo  ");
        // Deleting an Id that does not exist affects zero rows and is not an error.
        sql.Append("    WHERE Id = @Id ");
        return sql;
    }

    /// <summary>
    /// 用户信息表。Delete
    /// </summary>
    /// <param name="con">connection</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long id, SQLiteConnection con)
    {
        StringBuilder sql = this.getDeleteSql();
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Id", id));
            cmd.ExecuteNonQuery();
        }
    }


    /// <summary>
    /// 用户信息表。Delete
    /// </summary>
    /// <param name="con">connection</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> idList, SQLiteConnection con)
    {
        // Each id is deleted with its own statement; a repeated id just runs a second delete that
        // affects no rows.
        foreach (long id in idList)
        {
            Delete(id, con);
        }
    }

    /// <summary>
    /// 用户信息表。Delete
    /// </summary>
    /// <param name="con">connection</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection con)
    {
        // The DELETE has no WHERE clause, so every row is removed while the table and its schema
        // remain. Later inserts therefore need no CreateTable.
        StringBuilder sql = new StringBuilder(" DELETE FROM UserInfo ");
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.ExecuteNonQuery();
        }
    }
    #endregion
}
