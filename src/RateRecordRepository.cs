/*
 * Stores currency exchange rate records in one SQLite table through a single lazily created
 * repository, which builds every statement from the column name constants of CurrencyExchangeRate.
 * Each public method takes an open connection from the caller, so the connection's lifetime and
 * any transaction stay with the caller. The lookups share one SELECT prefix ending in an
 * always-true WHERE clause, append their own AND condition to it, and share Parse to turn a row
 * into a model. The batch methods loop over the single-record methods, and every public method is
 * Synchronized, so calls on the shared instance run one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

/// <summary>
/// 本地汇率记录数据访问
/// </summary>
sealed class RateRecordRepository
{
    /// <summary>
    /// 单例对象
    /// </summary>
    private static RateRecordRepository _database;

    /// <summary>
    /// 构造函数
    /// </summary>
    private RateRecordRepository()
    {
    }

    /// <summary>
    /// 获取单例对象
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RateRecordRepository GetInstance()
    {
        // The first call creates the instance, and the type lock taken by Synchronized keeps
        // concurrent first calls from building two.
        if (_database == null)
        {
            _database = new RateRecordRepository();
        }

        return _database;
    }

    #region  数据库表的创建
    /// <summary>
    /// 创建汇率表
    /// </summary>
    /// <param name="connection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection connection)
    {
        // The command is disposed when the using block ends, but the connection stays open for the
        // caller.
        using (SQLiteCommand command = connection.CreateCommand())
        {
            // IF NOT EXISTS lets this run on every start without error; an existing table keeps
            // its columns even if they differ from this definition.
            command.CommandText = this.SQL_CreateRate().ToString();
            command.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 获取创建汇率表及其字段SQL
    /// </summary>
    /// <returns></returns>
    private StringBuilder SQL_CreateRate()
    {
        // In this schema Id is an INTEGER PRIMARY KEY, which SQLite uses as the rowid alias, so it
        // must be unique; dates and the rate are stored as TEXT.
        StringBuilder sb = new StringBuilder("CREATE TABLE IF NOT EXISTS ");
        sb.Append(CurrencyExchangeRate.TABLE_NAME);
        sb.Append("(");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_UID);
        sb.Append(" TEXT,");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        sb.Append(" INTEGER PRIMARY KEY NOT NULL,");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ENABLE);
        sb.Append(" INTEGER,");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CREATED_DATE);
        sb.Append(" TEXT,");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_Updated_Date);
        sb.Append(" TEXT,");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CODE);
        sb.Append(" TEXT,");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_NAME);
        sb.Append(" TEXT,");
        // The rate column is TEXT, and Parse reads it back through invariant-culture decimal
        // parsing.
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_RATE);
        sb.Append(" TEXT)");
        return sb;
    }
    #endregion

    #region 数据查询操作相关
    /// <summary>
    /// 根据编号查找汇率记录
    /// </summary>
    /// <param name="id"></param>
    /// <param name="connection"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CurrencyExchangeRate FindById(long id, SQLiteConnection connection)
    {
        // Stays null when no row matches, so callers get null back for an unknown id.
        CurrencyExchangeRate store = null;
        StringBuilder sb = this.SQL_SelectRate();
        // The prefix already ends in WHERE 1==1, so every added filter must start with AND.
        sb.Append(" AND ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            // The parameter is named by the bare column name; System.Data.SQLite matches it to the
            // @-prefixed placeholder built above.
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_ID, id));
            SQLiteDataReader reader = command.ExecuteReader();
            // Only the first row is read; since Id is the primary key, at most one row can match.
            if (reader.Read())
            {
                store = this.Parse(reader);
            }
            reader.Close();
        }
        return store;
    }
    /// <summary>
    /// 根据code查询汇率记录
    /// </summary>
    /// <param name="code"></param>
    /// <param name="connection"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CurrencyExchangeRate FindByCode(string code, SQLiteConnection connection)
    {
        // Stays null when no row has this code.
        CurrencyExchangeRate store = null;
        StringBuilder sb = this.SQL_SelectRate();
        sb.Append(" AND ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CODE);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CODE);
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_CODE, code));
            SQLiteDataReader reader = command.ExecuteReader();
            // Code is not a key in the schema, so several rows may share it; only the first row
            // the query returns is parsed, and no ORDER BY fixes which one that is.
            if (reader.Read())
            {
                store = this.Parse(reader);
            }
            reader.Close();
        }
        return store;
    }
    /// <summary>
    /// 根据状态查询汇率记录列表
    /// </summary>
    /// <param name="enable"></param>
    /// <param name="connection"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CurrencyExchangeRate> FindByEnable(int enable, SQLiteConnection connection)
    {
        // Starts empty, so no match yields an empty list rather than null.
        List<CurrencyExchangeRate> stores = new List<CurrencyExchangeRate>();
        StringBuilder sb = this.SQL_SelectRate();
        sb.Append(" AND ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ENABLE);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ENABLE);
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            // The enable value is bound as an integer, matching the INTEGER column declared for
            // it.
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_ENABLE, enable));
            SQLiteDataReader reader = command.ExecuteReader();
            // Every matching row is parsed and added in the order SQLite returns them.
            while (reader.Read())
            {
                stores.Add(this.Parse(reader));
            }
            reader.Close();
        }
        return stores;
    }
    /// <summary>
    /// 查询汇率表公共字段SQL
    /// </summary>
    /// <returns></returns>
    private StringBuilder SQL_SelectRate()
    {
        // Parse reads columns by name, so the order listed here does not affect it; it follows the
        // CREATE statement.
        StringBuilder sb = new StringBuilder("SELECT ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_UID);
        sb.Append(", ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        sb.Append(", ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ENABLE);
        sb.Append(", ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CREATED_DATE);
        sb.Append(", ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_Updated_Date);
        sb.Append(", ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CODE);
        sb.Append(", ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_NAME);
        sb.Append(", ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_RATE);
        sb.Append(" FROM ");
        sb.Append(CurrencyExchangeRate.TABLE_NAME);
        // This always-true condition lets each caller append AND conditions without checking
        // whether a WHERE clause already exists; SQLite accepts == as equality.
        sb.Append(" WHERE 1==1");
        return sb;
    }
    /// <summary>
    /// 转换数据库结果集为对象
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    private CurrencyExchangeRate Parse(SQLiteDataReader reader)
    {
        // Id and Enable go through string parsing, so a stored value that is not a whole number
        // makes Parse throw FormatException; the other columns are copied as their string form.
        CurrencyExchangeRate store = new CurrencyExchangeRate()
        {
            Uid = reader[CurrencyExchangeRate.TABLE_FIELD_UID].ToString(),
            Id = long.Parse(reader[CurrencyExchangeRate.TABLE_FIELD_ID].ToString()),
            Enable = int.Parse(reader[CurrencyExchangeRate.TABLE_FIELD_ENABLE].ToString()),
            CreatedDate = reader[CurrencyExchangeRate.TABLE_FIELD_CREATED_DATE].ToString(),
            UpdatedDate = reader[CurrencyExchangeRate.TABLE_FIELD_Updated_Date].ToString(),
            Code = reader[CurrencyExchangeRate.TABLE_FIELD_CODE].ToString(),
            Name = reader[CurrencyExchangeRate.TABLE_FIELD_NAME].ToString()
        };
        decimal rate;
        // NumberStyles.Number with the invariant culture allows a sign, a dot decimal point and
        // comma group separators, so stored text 1,234.5 gives 1234.5 whatever the machine's
        // locale.
        bool result = decimal.TryParse(reader[CurrencyExchangeRate.TABLE_FIELD_RATE].ToString(), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out rate);
        // A rate that fails to parse falls back to 1 instead of throwing, so the record still
        // loads.
        store.Rate = result ? rate : 1;
        return store;
    }
    #endregion

    #region 数据插入操作相关
    /// <summary>
    /// 是否存在某个编号的汇率记录
    /// </summary>
    /// <param name="id"></param>
    /// <param name="connection"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection connection)
    {
        // count(1) always returns one row, so the scalar is the number of rows with this id, which
        // is zero when there are none.
        StringBuilder sb = new StringBuilder("SELECT count(1) FROM ");
        sb.Append(CurrencyExchangeRate.TABLE_NAME);
        sb.Append(" WHERE ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_ID, id));
            object obj = command.ExecuteScalar();
            // The count is converted through its string form, and any count above zero means the
            // id exists.
            return obj != null && int.Parse(obj.ToString()) > 0;
        }
    }
    /// <summary>
    /// 是否存在某个编码的汇率记录
    /// </summary>
    /// <param name="code"></param>
    /// <param name="connection"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByCode(string code, SQLiteConnection connection)
    {
        // Same count query, keyed by code; since code is not unique in the schema, the count can
        // exceed one.
        StringBuilder sb = new StringBuilder("SELECT count(1) FROM ");
        sb.Append(CurrencyExchangeRate.TABLE_NAME);
        sb.Append(" WHERE ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CODE);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CODE);
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_CODE, code));
            object obj = command.ExecuteScalar();
            // Zero matching rows gives a count of 0 and so false; a null scalar also gives false.
            return obj != null && int.Parse(obj.ToString()) > 0;
        }
    }
    /// <summary>
    /// 保存汇率记录
    /// </summary>
    /// <param name="model"></param>
    /// <param name="connection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRecord(CurrencyExchangeRate model, SQLiteConnection connection)
    {
        // Parameters are bound by name, so the order of the Add calls below need not follow the
        // column list.
        StringBuilder sb = this.SQL_InsertRate();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_UID, model.Uid));
            // An id already in the table breaks the primary key, and ExecuteNonQuery then throws
            // instead of replacing the row; ExistsById can tell this beforehand.
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_ID, model.Id));
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_ENABLE, model.Enable));
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_CREATED_DATE, model.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_Updated_Date, model.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_CODE, model.Code));
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_NAME, model.Name));
            // The decimal rate is written into the TEXT column, and the Find methods read it back
            // through Parse.
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_RATE, model.Rate));
            command.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 批量保存汇率记录
    /// </summary>
    /// <param name="models"></param>
    /// <param name="connection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRecords(List<CurrencyExchangeRate> models, SQLiteConnection connection)
    {
        // Each record is a separate insert with no transaction of its own; if one throws, rows
        // inserted before it stay unless the caller rolls back its own transaction.
        foreach (CurrencyExchangeRate store in models)
        {
            this.InsertRecord(store, connection);
        }
    }
    /// <summary>
    /// 汇率记录插入SQL
    /// </summary>
    /// <returns></returns>
    private StringBuilder SQL_InsertRate()
    {
        // Builds the INSERT with one @ placeholder per column, in the same order as the column
        // list.
        StringBuilder sb = new StringBuilder("INSERT INTO ");
        sb.Append(CurrencyExchangeRate.TABLE_NAME);
        sb.Append("(");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_UID);
        sb.Append(",");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        sb.Append(",");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ENABLE);
        sb.Append(",");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CREATED_DATE);
        sb.Append(",");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_Updated_Date);
        sb.Append(",");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CODE);
        sb.Append(",");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_NAME);
        sb.Append(",");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_RATE);
        sb.Append(") VALUES(@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_UID);
        sb.Append(",@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        sb.Append(",@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ENABLE);
        sb.Append(",@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CREATED_DATE);
        sb.Append(",@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_Updated_Date);
        sb.Append(",@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CODE);
        sb.Append(",@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_NAME);
        sb.Append(",@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_RATE);
        sb.Append(")");
        return sb;
    }
    #endregion

    #region 数据更新操作相关
    /// <summary>
    /// 更新汇率记录
    /// </summary>
    /// <param name="model"></param>
    /// <param name="connection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateRecord(CurrencyExchangeRate model, SQLiteConnection connection)
    {
        // Uid is neither bound nor in the SET list, so an update leaves the stored Uid unchanged;
        // Id is used only to pick the row.
        StringBuilder sb = this.SQL_UpdateRate();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_ENABLE, model.Enable));
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_CREATED_DATE, model.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_Updated_Date, model.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_CODE, model.Code));
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_NAME, model.Name));
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_RATE, model.Rate));
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_ID, model.Id));
            // If no row has this id, nothing changes and no error is raised.
            command.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 批量更新汇率记录
    /// </summary>
    /// <param name="models"></param>
    /// <param name="connection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateRecords(List<CurrencyExchangeRate> models, SQLiteConnection connection)
    {
        // Updates run one by one on the caller's connection; a failure partway leaves earlier
        // updates applied unless the caller rolls back.
        foreach (CurrencyExchangeRate store in models)
        {
            this.UpdateRecord(store, connection);
        }
    }
    /// <summary>
    /// 获取更新汇率表信息公共Sql
    /// </summary>
    /// <returns></returns>
    private StringBuilder SQL_UpdateRate()
    {
        // Every column except Uid and Id is overwritten from the model, so null or default fields
        // in the model replace the stored values.
        StringBuilder sb = new StringBuilder("UPDATE ");
        sb.Append(CurrencyExchangeRate.TABLE_NAME);
        sb.Append(" SET ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ENABLE);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ENABLE);
        sb.Append(",");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CREATED_DATE);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CREATED_DATE);
        sb.Append(",");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_Updated_Date);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_Updated_Date);
        sb.Append(",");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CODE);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_CODE);
        sb.Append(",");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_NAME);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_NAME);
        sb.Append(",");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_RATE);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_RATE);
        sb.Append(" WHERE ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        return sb;
    }
    #endregion

    #region 数据删除操作相关
    /// <summary>
    /// 修改汇率记录有效状态
    /// </summary>
    /// <param name="id"></param>
    /// <param name="enable"></param>
    /// <param name="connection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection connection)
    {
        // Changes only the enable flag of one row and leaves every other column, including
        // UpdatedDate, as it was.
        StringBuilder sb = new StringBuilder("UPDATE ");
        sb.Append(CurrencyExchangeRate.TABLE_NAME);
        sb.Append(" SET ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ENABLE);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ENABLE);
        sb.Append(" WHERE ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_ENABLE, enable));
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_ID, id));
            // An unknown id updates zero rows without error.
            command.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 删除汇率记录
    /// </summary>
    /// <param name="id"></param>
    /// <param name="connection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection connection)
    {
        // Removes the row outright, unlike UpdateEnable, which only changes the flag; an unknown
        // id deletes nothing.
        StringBuilder sb = new StringBuilder("DELETE FROM ");
        sb.Append(CurrencyExchangeRate.TABLE_NAME);
        sb.Append(" WHERE ");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        sb.Append("=@");
        sb.Append(CurrencyExchangeRate.TABLE_FIELD_ID);
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(CurrencyExchangeRate.TABLE_FIELD_ID, id));
            command.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 根据编号批量删除汇率记录
    /// </summary>
    /// <param name="ids"></param>
    /// <param name="connection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection connection)
    {
        // Deletes are issued one id at a time, so a duplicate id finds nothing on its second pass.
        foreach (long id in ids)
        {
            this.DeleteById(id, connection);
        }
    }
    /// <summary>
    /// 清空汇率表
    /// </summary>
    /// <param name="connection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll(SQLiteConnection connection)
    {
        // With no WHERE clause this deletes every row but keeps the table, so CreateTables need
        // not run again.
        StringBuilder sb = new StringBuilder("DELETE FROM ");
        sb.Append(CurrencyExchangeRate.TABLE_NAME);
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.ExecuteNonQuery();
        }
    }
    #endregion
}
