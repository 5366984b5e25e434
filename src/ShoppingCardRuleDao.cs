/*
 * Reads and writes stored-value ticket rows in the local SQLite table recordcard, always on a
 * connection the caller supplies and has already opened; nothing here opens, closes or commits.
 * Queries share one column list from GetRecordCardCoreSql and one row mapper, GetRecordCard, while
 * inserts and updates bind every column through named parameters. The key is id, an INTEGER
 * PRIMARY KEY, so inserting an id that already exists raises a constraint error, and Exists lets a
 * caller choose Update instead. All methods are Synchronized on the singleton, and the list
 * overloads loop over the single-row versions without a transaction of their own.
 */
using log4net;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

/// <summary>
/// 会员储值券数据操作类
/// </summary>
internal sealed class ShoppingCardRuleDao
{
    #region Signleton

    /// <summary>
    /// 静态数据操作对象
    /// </summary>
    private static ShoppingCardRuleDao _instance;

    /// <summary>
    /// 私有构造函数
    /// </summary>
    private ShoppingCardRuleDao()
    {
    }
    /// <summary>
    /// 获取实体对象
    /// </summary>
    /// <returns>实例对象</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ShoppingCardRuleDao GetInstance()
    {
        // Synchronized on a static method locks on the type, so two threads cannot both see null
        // and create two instances.
        if (_instance == null)
        {
            _instance = new ShoppingCardRuleDao();
        }

        return _instance;
    }
    
    #endregion

    #region 方法

    /// <summary>
    /// 创建数据表
    /// </summary>
    /// <param name="sqliteConnection">本地数据库链接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection sqliteConnection)
    {
        using (SQLiteCommand command = sqliteConnection.CreateCommand())
        {
            // CREATE TABLE IF NOT EXISTS lets this run at every start without error; an existing
            // table is left exactly as it is.
            command.CommandText = this.GetCreateRecordCardTableSql().ToString();

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 获取会员储值信息
    /// </summary>
    /// <param name="id"></param>
    /// <param name="sqliteConnection"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ShoppingCardTicket GetById(long id, SQLiteConnection sqliteConnection)
    {
        // Stays null when no row has the given id.
        ShoppingCardTicket RecordCard = null;

        StringBuilder sqlString = this.GetRecordCardCoreSql();
        // Appended to the shared SELECT, giving "... FROM recordcard WHERE id = @id".
        sqlString.Append(" WHERE id = @id");

        using (SQLiteCommand command = sqliteConnection.CreateCommand())
        {
            command.CommandText = sqlString.ToString();
            command.Parameters.Add(new SQLiteParameter("@id", id));

            SQLiteDataReader reader = command.ExecuteReader();
            // At most one row can match because id is the primary key, so a single Read is enough.
            if (reader.Read())
            {
                RecordCard = this.GetRecordCard(reader);
            }

            reader.Close();
        }

        return RecordCard;
    }

    /// <summary>
    /// 获取会员储值信息
    /// </summary>
    /// <param name="enable">状态</param>
    /// <param name="ruleId">储值规则id</param>
    /// <param name="sqliteConnection">本地数据库链接</param>
    /// <returns>储值信息</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ShoppingCardTicket> GetByEnableAndRule(int enable, long ruleId, SQLiteConnection sqliteConnection)
    {
        List<ShoppingCardTicket> data = new List<ShoppingCardTicket>();

        StringBuilder sqlString = this.GetRecordCardCoreSql();
        // Newest ids first: matching rows with ids 3, 7 and 5 come back as 7, 5, 3. When nothing
        // matches, an empty list is returned, not null.
        sqlString.Append(" WHERE enable = @enable AND account_rule_id = @account_rule_id ORDER BY id DESC");

        using (SQLiteCommand command = sqliteConnection.CreateCommand())
        {
            command.CommandText = sqlString.ToString();
            command.Parameters.Add(new SQLiteParameter("@enable", enable));
            command.Parameters.Add(new SQLiteParameter("@account_rule_id", ruleId));

            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                data.Add(this.GetRecordCard(reader));
            }

            reader.Close();
        }

        return data;
    }

    /// <summary>
    /// 判断指定id是否存在
    /// </summary>
    /// <param name="id">ID</param>
    /// <param name="sqliteConnection">本地数据库链接</param>
    /// <returns>是否存在</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection sqliteConnection)
    {
        // COUNT(1) always returns exactly one row, so the scalar is the count and never missing.
        StringBuilder sqlString = new StringBuilder(@"SELECT COUNT(1) FROM recordcard WHERE id = @id");

        using (SQLiteCommand command = sqliteConnection.CreateCommand())
        {
            command.CommandText = sqlString.ToString();
            command.Parameters.Add(new SQLiteParameter("@id", id));

            var value = command.ExecuteScalar();
            // The scalar is a numeric object; going through its text gives 1 for an existing id
            // and 0 otherwise.
            return value != null && int.Parse(value.ToString()) > 0;
        }
    }

    /// <summary>
    /// 存储会员储值信息
    /// </summary>
    /// <param name="RecordCard">储值信息</param>
    /// <param name="sqliteConnection">本地数据库链接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(ShoppingCardTicket RecordCard, SQLiteConnection sqliteConnection)
    {
        StringBuilder sqlString = this.GetSaveRecordCardSql();

        using (SQLiteCommand command = sqliteConnection.CreateCommand())
        {
            command.CommandText = sqlString.ToString();
            // Parameter names must match those in GetSaveRecordCardSql; uid is written only here,
            // on insert.
            command.Parameters.Add(new SQLiteParameter("@uid", RecordCard.Uid));
            command.Parameters.Add(new SQLiteParameter("@id", RecordCard.Id));
            command.Parameters.Add(new SQLiteParameter("@enable", RecordCard.Enable));
            command.Parameters.Add(new SQLiteParameter("@created_date", RecordCard.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("@updated_date", RecordCard.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("@ticket_id", RecordCard.TicketId));
            command.Parameters.Add(new SQLiteParameter("@account_rule_id", RecordCard.ShoppingCardRuleId));
            command.Parameters.Add(new SQLiteParameter("@amount", RecordCard.Amount));

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 存储会员储值信息
    /// </summary>
    /// <param name="data">储值信息</param>
    /// <param name="sqliteConnection">本地数据库链接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(List<ShoppingCardTicket> data, SQLiteConnection sqliteConnection)
    {
        // Each row is its own statement, so without a transaction opened by the caller, a failing
        // row leaves the earlier ones stored.
        foreach (var RecordCard in data)
        {
            this.Insert(RecordCard, sqliteConnection);
        }
    }

    /// <summary>
    /// 更新会员储值信息
    /// </summary>
    /// <param name="RecordCard">储值信息</param>
    /// <param name="sqliteConnection">本地数据库链接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(ShoppingCardTicket RecordCard, SQLiteConnection sqliteConnection)
    {
        StringBuilder sqlString = this.GetUpdateRecordCardSql();

        using (SQLiteCommand command = sqliteConnection.CreateCommand())
        {
            command.CommandText = sqlString.ToString();
            // uid and id are not in the SET list, so an update never changes them; id only selects
            // the row.
            command.Parameters.Add(new SQLiteParameter("@enable", RecordCard.Enable));
            command.Parameters.Add(new SQLiteParameter("@created_date", RecordCard.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("@updated_date", RecordCard.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("@ticket_id", RecordCard.TicketId));
            command.Parameters.Add(new SQLiteParameter("@account_rule_id", RecordCard.ShoppingCardRuleId));
            command.Parameters.Add(new SQLiteParameter("@amount", RecordCard.Amount));
            command.Parameters.Add(new SQLiteParameter("@id", RecordCard.Id));

            // Updating an id that has no row affects nothing and raises no error.
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 更新会员储值信息
    /// </summary>
    /// <param name="data">储值信息</param>
    /// <param name="sqliteConnection">本地数据库链接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(List<ShoppingCardTicket> data, SQLiteConnection sqliteConnection)
    {
        foreach (var RecordCard in data)
        {
            this.Update(RecordCard, sqliteConnection);
        }
    }

    /// <summary>
    /// 更新状态
    /// </summary>
    /// <param name="id"></param>
    /// <param name="enable"></param>
    /// <param name="sqliteConnection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection sqliteConnection)
    {
        // Changes only the enable column, leaving the amount, dates and links as they were.
        StringBuilder sqlString = new StringBuilder(@"
UPDATE 
	recordcard	
SET 
    enable = @enable
WHERE
	id = @id");

        using (SQLiteCommand command = sqliteConnection.CreateCommand())
        {
            command.CommandText = sqlString.ToString();
            command.Parameters.Add(new SQLiteParameter("@enable", enable));
            command.Parameters.Add(new SQLiteParameter("@id", id));

            command.ExecuteNonQuery();

        }
    }

    /// <summary>
    /// 删除指定储值信息
    /// </summary>
    /// <param name="id">ID</param>
    /// <param name="sqliteConnection">本地数据库链接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection sqliteConnection)
    {
        StringBuilder sqlString = new StringBuilder(@"
DELETE
FROM 
	recordcard	
WHERE 
    id = @id");

        using (SQLiteCommand command = sqliteConnection.CreateCommand())
        {
            command.CommandText = sqlString.ToString();
            command.Parameters.Add(new SQLiteParameter("@id", id));

            // Deleting an id that is not present is not an error; the statement removes no rows.
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 删除储值信息列表
    /// </summary>
    /// <param name="ids">ID列表</param>
    /// <param name="sqliteConnection">本地数据库链接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection sqliteConnection)
    {
        // One DELETE per id; a duplicate id is harmless because the second delete finds no row.
        foreach (long id in ids)
        {
            DeleteById(id, sqliteConnection);
        }
    }

    /// <summary>
    /// 清空储值信息
    /// </summary>
    /// <param name="sqliteConnection">本地数据库链接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearTable(SQLiteConnection sqliteConnection)
    {
        // Removes every row but keeps the table and its definition.
        StringBuilder sqlString = new StringBuilder(@"DELETE FROM recordcard");

        using (SQLiteCommand command = sqliteConnection.CreateCommand())
        {
            command.CommandText = sqlString.ToString();

            command.ExecuteNonQuery();
        }
    }

    #region 核心方法

    /// <summary>
    /// 获取会员储值核心SQL语句
    /// </summary>
    /// <returns>核心SQL语句</returns>
    private StringBuilder GetRecordCardCoreSql()
    {
        // Returned as a StringBuilder so callers can append a WHERE clause; the column names here
        // must match the keys read in GetRecordCard.
        StringBuilder sqlString = new StringBuilder(@"SELECT ");
        sqlString.Append(@" uid ");
        sqlString.Append(@" ,enable ");
        sqlString.Append(@" ,created_date ");
        sqlString.Append(@" ,updated_date ");
        sqlString.Append(@" ,id ");
        sqlString.Append(@" ,account_rule_id ");
        sqlString.Append(@" ,ticket_id ");
        sqlString.Append(@" ,amount ");
        // No trailing space follows the table name, so every appended clause must start with a
        // space, as the one in GetById does.
        sqlString.Append(@" FROM recordcard");

        return sqlString;
    }

    /// <summary>
    /// 会员储值对象实例化
    /// </summary>
    /// <param name="reader">SQL数据</param>
    /// <returns>储值信息</returns>
    private ShoppingCardTicket GetRecordCard(SQLiteDataReader reader)
    {
        ShoppingCardTicket RecordCard = new ShoppingCardTicket();

        // Every column goes through ToString and a Parse call, so a NULL in id, enable, ticket_id,
        // account_rule_id or amount becomes an empty string and makes Parse throw a
        // FormatException.
        RecordCard.Uid = reader["uid"].ToString();
        RecordCard.Id = long.Parse(reader["id"].ToString());
        RecordCard.Enable = int.Parse(reader["enable"].ToString());
        RecordCard.CreatedDate = reader["created_date"].ToString();
        RecordCard.UpdatedDate = reader["updated_date"].ToString();

        RecordCard.TicketId = long.Parse(reader["ticket_id"].ToString());
        RecordCard.ShoppingCardRuleId = long.Parse(reader["account_rule_id"].ToString());

        // The amount is read back through its text form, so 12.5 stored in the numeric column
        // becomes the decimal 12.5.
        RecordCard.Amount = decimal.Parse(reader["amount"].ToString());

        return RecordCard;
    }

    #endregion

    #region SQL

    /// <summary>
    /// 会员储值建表 SQL
    /// </summary>
    /// <returns>SQL语言</returns>
    private StringBuilder GetCreateRecordCardTableSql()
    {
        StringBuilder sqlString = new StringBuilder(@"CREATE TABLE IF NOT EXISTS recordcard (");
        sqlString.Append(@" uid VARCHAR(64) ");
        // INTEGER PRIMARY KEY makes id the SQLite rowid: it must be unique, and an id given on
        // insert is kept as given.
        sqlString.Append(@" ,id INTEGER PRIMARY KEY ");
        sqlString.Append(@" ,enable INTEGER ");
        sqlString.Append(@" ,created_date VARCHAR(32) ");
        sqlString.Append(@" ,updated_date VARCHAR(32) ");
        sqlString.Append(@" ,ticket_id INTEGER ");
        sqlString.Append(@" ,account_rule_id INTEGER ");
        // SQLite gives this column numeric affinity only; the precision and scale in DECIMAL(18,2)
        // are not enforced.
        sqlString.Append(@" ,amount DECIMAL(18,2) ");
        sqlString.Append(@" )");

        return sqlString;
    }

    /// <summary>
    /// 会员储值入库 SQL
    /// </summary>
    /// <returns>SQL语言</returns>
    private StringBuilder GetSaveRecordCardSql()
    {
        // Values bind by parameter name, so the column order here does not have to follow the
        // order in which Insert adds the parameters.
        StringBuilder sqlString = new StringBuilder(@"
INSERT INTO recordcard (
    uid
    ,id
    ,enable
    ,created_date
    ,updated_date
    ,ticket_id
    ,account_rule_id
    ,amount
)
VALUES (
    @uid
    ,@id
    ,@enable
    ,@created_date
    ,@updated_date
    ,@ticket_id
    ,@account_rule_id
    ,@amount
)");

        return sqlString;
    }

    /// <summary>
    /// 会员储值更新 SQL
    /// </summary>
    /// <returns>SQL语言</returns>
    private StringBuilder GetUpdateRecordCardSql()
    {
        StringBuilder sqlString = new StringBuilder(@"
UPDATE 
	recordcard	
SET 
    enable = @enable
    ,created_date = @created_date
    ,updated_date = @updated_date
    ,ticket_id = @ticket_id
    ,account_rule_id = @account_rule_id
    ,amount = @amount
WHERE
	id = @id");

        return sqlString;
    }
    #endregion

    #endregion
}
