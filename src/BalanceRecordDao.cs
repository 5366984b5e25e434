/*
 * Stores and reads balance records (the BalanceRecord entity) in the SQLite table
 * tradeusertransaction, over a connection that the caller opens and owns. One shared instance
 * comes from GetInstance. CreateTables must run before any other call so that the table exists.
 * The SQL for the create, select, insert and update statements is built by private helpers, and
 * the public methods add named parameters to it and run it. Reads pass each row through Convert,
 * and the batch methods loop over the single-row ones. Every public method is marked Synchronized,
 * so calls on the shared instance run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using App.Customers;

/// <summary>
/// 账目处理
/// </summary>
internal sealed class BalanceRecordDao
{
    /// <summary>
    /// 实例
    /// </summary>
    private static BalanceRecordDao unique;

    /// <summary>
    /// The constructor is private, so the only way to get an instance is GetInstance.
    /// </summary>
    private BalanceRecordDao()
    {
    }

    /// <summary>
    /// 获得实例
    /// </summary>
    /// <returns>实例</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static BalanceRecordDao GetInstance()
    {
        // GetInstance is a static Synchronized method, so it locks on the type. Two threads
        // calling it at once cannot both see null and create two instances.
        if (unique == null)
        {
            unique = new BalanceRecordDao();
        }

        return unique;
    }

    /// <summary>
    /// 创建表格
    /// </summary>
    /// <param name="conn">连接</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection conn)
    {
        // 创建表格
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            // Because the statement says IF NOT EXISTS, calling this again on a database that
            // already has the table does nothing. An existing table with other columns is left as
            // it is.
            cmd.CommandText = this.CreateSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 创建表格
    /// </summary>
    /// <returns>创建表格String</returns>
    private StringBuilder CreateSql()
    {
        // Column names here must match the names that FindSql, SaveSql, UpdateTtSql and Convert
        // use. Renaming a column means changing all five places.
        StringBuilder createTt = new StringBuilder(" CREATE TABLE IF NOT EXISTS [tradeusertransaction] (");
        createTt.Append(" 'Uid' CHAR(36), ");
        createTt.Append(" 'Id' INT(11) PRIMARY KEY, ");
        createTt.Append(" 'Enable' INT(11), ");
        createTt.Append(" 'CreatedDate' CHAR(20), ");
        createTt.Append(" 'UpdatedDate' CHAR(20), ");
        createTt.Append(" 'TradeUserId' INT(11) DEFAULT 0, ");
        createTt.Append(" 'ChangeType' INT(11) DEFAULT 1, ");
        // The declared types do not always match the entity: Datetime is declared DECIMAL,
        // BussinessUid INT, and OldMoney and NewMoney CHAR(36). SQLite stores whatever value is
        // bound, which is why Convert reads every column back through ToString.
        createTt.Append(" 'Datetime' DECIMAL(18,3) DEFAULT 0, ");
        createTt.Append(" 'BussinessUid' INT(11) DEFAULT 0, ");
        createTt.Append(" 'BussinessId' INT(11) DEFAULT 0, ");
        createTt.Append(" 'Customer_id' INT(11) DEFAULT 0, ");
        createTt.Append(" 'OldMoney' CHAR(36), ");
        createTt.Append(" 'RechargeMoney' DECIMAL(18,3) DEFAULT 0, ");
        createTt.Append(" 'GiftMoney' DECIMAL(18,3) DEFAULT 0, ");
        createTt.Append(" 'BuyMoney' DECIMAL(18,3) DEFAULT 0, ");
        createTt.Append(" 'NewMoney' CHAR(36), ");
        createTt.Append(" 'Remarks' TEXT ");
        createTt.Append(" )");
        return createTt;
    }

    /// <summary>
    /// 根据ID查询账目
    /// </summary>
    /// <param name="id">账目ID</param>
    /// <param name="conn">连接</param>
    /// <returns>账目</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public BalanceRecord FindById(long id, SQLiteConnection conn)
    {
        // The result stays null when no row has the given Id, so callers must check for null.
        BalanceRecord tradeUserTransaction = null;
        StringBuilder sqlBuilder = this.FindSql();
        sqlBuilder.Append(" WHERE Id = @ID ");
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlBuilder.ToString();
            cmd.Parameters.Add(new SQLiteParameter("ID", id));

            // The reader is read once at most. Id is the primary key, so there is at most one
            // matching row.
            SQLiteDataReader reader = cmd.ExecuteReader();

            if (reader.Read())
            {
                tradeUserTransaction = this.Convert(reader);
            }

            reader.Close();
        }

        return tradeUserTransaction;
    }

    /// <summary>
    /// 查找账目SQL
    /// </summary>
    /// <returns>账目SQL</returns>
    private StringBuilder FindSql()
    {
        // The column list ends without a WHERE clause, so callers can append their own filter, as
        // FindById does.
        StringBuilder builderSql = new StringBuilder("SELECT ");
        builderSql.Append(" tt.Uid, ");
        builderSql.Append(" tt.Id, ");
        builderSql.Append(" tt.Enable, ");
        builderSql.Append(" tt.CreatedDate, ");
        builderSql.Append(" tt.UpdatedDate, ");
        builderSql.Append(" tt.TradeUserId, ");
        builderSql.Append(" tt.ChangeType, ");
        builderSql.Append(" tt.Datetime, ");
        builderSql.Append(" tt.BussinessUid, ");
        builderSql.Append(" tt.BussinessId, ");
        builderSql.Append(" tt.Customer_id, ");
        builderSql.Append(" tt.OldMoney, ");
        builderSql.Append(" tt.RechargeMoney, ");
        builderSql.Append(" tt.GiftMoney, ");
        builderSql.Append(" tt.BuyMoney, ");
        builderSql.Append(" tt.NewMoney, ");
        builderSql.Append(" tt.Remarks ");
        builderSql.Append(" FROM [tradeusertransaction] tt ");
        return builderSql;
    }

    /// <summary>
    /// 根据查询结果转化为账目
    /// </summary>
    /// <param name="reader">查询结果</param>
    /// <returns>账目</returns>
    private BalanceRecord Convert(SQLiteDataReader reader)
    {
        // Id, Enable, TradeUserId, ChangeType and BussinessId go through long.Parse or int.Parse.
        // A NULL column turns into an empty string through DBNull.ToString, and Parse then throws
        // FormatException. The money columns below fall back to zero instead.
        BalanceRecord tradeUserTransaction = new BalanceRecord()
        {
            Uid = reader["Uid"].ToString(),
            Id = long.Parse(reader["Id"].ToString()),
            Enable = int.Parse(reader["Enable"].ToString()),
            CreatedDate = reader["CreatedDate"].ToString(),
            UpdatedDate = reader["UpdatedDate"].ToString(),
            TradeUserId = long.Parse(reader["TradeUserId"].ToString()),
            ChangeType = int.Parse(reader["ChangeType"].ToString()),
            Datetime = reader["Datetime"].ToString(),
            BussinessUid = reader["BussinessUid"].ToString(),
            BussinessId = long.Parse(reader["BussinessId"].ToString())
        };

        // Only the customer's Id is filled in from Customer_id. The other Customer2 members keep
        // their default values, and the customer row is not loaded here.
        tradeUserTransaction.Customer = new Customer2()
        {
            Id = long.Parse(reader["Customer_id"].ToString())
        };

        decimal decimalVar;
        // OldMoney and NewMoney use InvariantCulture with NumberStyles.Number, so stored text such
        // as "12.50" reads as 12.50 whatever the machine's culture is. Text that fails to parse,
        // such as an empty value, gives 0.
        bool boolVar = Decimal.TryParse(reader["OldMoney"].ToString(), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimalVar);
        tradeUserTransaction.OldMoney = boolVar ? decimalVar : Decimal.Zero;

        decimal rechargeMoney;
        // RechargeMoney, GiftMoney and BuyMoney use the plain TryParse overload. That overload
        // follows the current culture, and a failed parse gives 0.
        boolVar = Decimal.TryParse(reader["RechargeMoney"].ToString(), out rechargeMoney);
        tradeUserTransaction.RechargeMoney = boolVar ? rechargeMoney : Decimal.Zero;

        decimal giftMoney;
        boolVar = Decimal.TryParse(reader["GiftMoney"].ToString(), out giftMoney);
        tradeUserTransaction.GiftMoney = boolVar ? giftMoney : Decimal.Zero;

        decimal buyMoney;
        boolVar = Decimal.TryParse(reader["BuyMoney"].ToString(), out buyMoney);
        tradeUserTransaction.BuyMoney = boolVar ? buyMoney : Decimal.Zero;

        decimal newMoney;
        boolVar = Decimal.TryParse(reader["NewMoney"].ToString(), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out newMoney);
        tradeUserTransaction.NewMoney = boolVar ? newMoney : Decimal.Zero;

        tradeUserTransaction.Remarks = reader["Remarks"].ToString();
        return tradeUserTransaction;
    }

    /// <summary>
    /// 通过账目的Id来判断账目是否存在
    /// </summary>
    /// <param name="id">账目ID</param>
    /// <param name="conn">连接</param>
    /// <returns>存在或不存在账目true/false</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection conn)
    {
        // COUNT always returns one row, giving 0 when no record has this Id. So the method returns
        // false for an unknown Id rather than failing.
        StringBuilder builderSql = new StringBuilder("SELECT COUNT(tt.Id) FROM [tradeusertransaction] tt WHERE tt.Id = @ID");
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = builderSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("ID", id));

            object returnObj = cmd.ExecuteScalar();
            // The null check covers an ExecuteScalar call that returns nothing. Any count above
            // zero means the record exists.
            return returnObj != null && int.Parse(returnObj.ToString()) > 0;
        }
    }

    /// <summary>
    /// 插入账目
    /// </summary>
    /// <param name="tradeUserTransaction">账目</param>
    /// <param name="conn">连接</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Insert(BalanceRecord tradeUserTransaction, SQLiteConnection conn)
    {
        // 插入语句SqlBuilder
        StringBuilder builderSql = this.SaveSql();

        // Id is the primary key, so inserting a record whose Id already exists fails with a
        // constraint error from SQLite. Callers can check first with Exists.
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = builderSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("Uid", tradeUserTransaction.Uid));
            cmd.Parameters.Add(new SQLiteParameter("Id", tradeUserTransaction.Id));
            cmd.Parameters.Add(new SQLiteParameter("Enable", tradeUserTransaction.Enable));
            cmd.Parameters.Add(new SQLiteParameter("CreatedDate", tradeUserTransaction.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("UpdatedDate", tradeUserTransaction.UpdatedDate));

            cmd.Parameters.Add(new SQLiteParameter("TradeUserId", tradeUserTransaction.TradeUserId));
            cmd.Parameters.Add(new SQLiteParameter("ChangeType", tradeUserTransaction.ChangeType));
            // The record's own Datetime is not written here. The stored value is whatever
            // DateHelper.FormatToday returns at insert time, while Update writes the record's
            // Datetime as it stands.
            cmd.Parameters.Add(new SQLiteParameter("Datetime", DateHelper.FormatToday()));
            cmd.Parameters.Add(new SQLiteParameter("BussinessUid", tradeUserTransaction.BussinessUid));
            cmd.Parameters.Add(new SQLiteParameter("BussinessId", tradeUserTransaction.BussinessId));
            // Customer must not be null, because its Id is read for the Customer_id column.
            cmd.Parameters.Add(new SQLiteParameter("Customer_id", tradeUserTransaction.Customer.Id));

            cmd.Parameters.Add(new SQLiteParameter("OldMoney", tradeUserTransaction.OldMoney));
            cmd.Parameters.Add(new SQLiteParameter("RechargeMoney", tradeUserTransaction.RechargeMoney));
            cmd.Parameters.Add(new SQLiteParameter("GiftMoney", tradeUserTransaction.GiftMoney));
            cmd.Parameters.Add(new SQLiteParameter("BuyMoney", tradeUserTransaction.BuyMoney));
            cmd.Parameters.Add(new SQLiteParameter("NewMoney", tradeUserTransaction.NewMoney));
            cmd.Parameters.Add(new SQLiteParameter("Remarks", tradeUserTransaction.Remarks));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 批量创建
    /// </summary>
    /// <param name="members">账目列表</param>
    /// <param name="conn">连接</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void InsertAll(List<BalanceRecord> members, SQLiteConnection conn)
    {
        // Each record is inserted by its own statement and no transaction is opened here. If one
        // insert throws, the rows before it stay in the table and the rest are not attempted.
        foreach (var m in members)
        {
            this.Insert(m, conn);
        }
    }

    /// <summary>
    /// 插入账目
    /// </summary>
    /// <returns>创建sql</returns>
    private StringBuilder SaveSql()
    {
        // 插入语句StringBuilder
        StringBuilder insertTt = new StringBuilder(" INSERT INTO [tradeusertransaction] ");
        insertTt.Append(" ( ");
        insertTt.Append(" Uid, ");
        insertTt.Append(" Id, ");
        insertTt.Append(" Enable, ");
        insertTt.Append(" CreatedDate, ");
        insertTt.Append(" UpdatedDate, ");
        insertTt.Append(" TradeUserId, ");
        insertTt.Append(" ChangeType, ");
        insertTt.Append(" Datetime, ");
        insertTt.Append(" BussinessUid, ");
        insertTt.Append(" BussinessId, ");
        insertTt.Append(" Customer_Id, ");
        insertTt.Append(" OldMoney, ");
        insertTt.Append(" RechargeMoney, ");
        insertTt.Append(" GiftMoney, ");
        insertTt.Append(" BuyMoney, ");
        insertTt.Append(" NewMoney, ");
        insertTt.Append(" Remarks ");
        insertTt.Append(" ) ");
        // The placeholders are matched to parameters by name, not by position, so each @name here
        // needs a parameter of the same name in Insert.
        insertTt.Append(" VALUES ( ");
        insertTt.Append(" @Uid,@Id,@Enable,@CreatedDate,@UpdatedDate, ");
        insertTt.Append(" @TradeUserId,@ChangeType,@Datetime,@BussinessUid, ");
        insertTt.Append(" @BussinessId,@Customer_Id,@OldMoney,@RechargeMoney, ");
        insertTt.Append(" @GiftMoney,@BuyMoney,@NewMoney,@Remarks ");
        insertTt.Append(" ) ");
        return insertTt;
    }

    /// <summary>
    /// 更新账目
    /// </summary>
    /// <param name="tradeUserTransaction">账目</param>
    /// <param name="conn">连接</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Update(BalanceRecord tradeUserTransaction, SQLiteConnection conn)
    {
        // 构造更新语句sqlBuilder
        StringBuilder updateTtSql = this.UpdateTtSql();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            // Uid is not part of the update, so the stored Uid never changes once inserted. Every
            // other column is overwritten from the record, including CreatedDate.
            cmd.CommandText = updateTtSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("Enable", tradeUserTransaction.Enable));
            cmd.Parameters.Add(new SQLiteParameter("CreatedDate", tradeUserTransaction.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("UpdatedDate", tradeUserTransaction.UpdatedDate));

            cmd.Parameters.Add(new SQLiteParameter("TradeUserId", tradeUserTransaction.TradeUserId));
            cmd.Parameters.Add(new SQLiteParameter("ChangeType", tradeUserTransaction.ChangeType));
            cmd.Parameters.Add(new SQLiteParameter("Datetime", tradeUserTransaction.Datetime));
            cmd.Parameters.Add(new SQLiteParameter("BussinessUid", tradeUserTransaction.BussinessUid));
            cmd.Parameters.Add(new SQLiteParameter("BussinessId", tradeUserTransaction.BussinessId));
            cmd.Parameters.Add(new SQLiteParameter("Customer_id", tradeUserTransaction.Customer.Id));

            cmd.Parameters.Add(new SQLiteParameter("OldMoney", tradeUserTransaction.OldMoney));
            cmd.Parameters.Add(new SQLiteParameter("RechargeMoney", tradeUserTransaction.RechargeMoney));
            cmd.Parameters.Add(new SQLiteParameter("GiftMoney", tradeUserTransaction.GiftMoney));
            cmd.Parameters.Add(new SQLiteParameter("BuyMoney", tradeUserTransaction.BuyMoney));
            cmd.Parameters.Add(new SQLiteParameter("NewMoney", tradeUserTransaction.NewMoney));
            cmd.Parameters.Add(new SQLiteParameter("Remarks", tradeUserTransaction.Remarks));

            // Id binds the WHERE clause. A record whose Id is not in the table updates zero rows
            // and raises no error.
            cmd.Parameters.Add(new SQLiteParameter("Id", tradeUserTransaction.Id));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 更新账目
    /// </summary>
    /// <param name="members">账目列表</param>
    /// <param name="conn">连接</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateAll(List<BalanceRecord> members, SQLiteConnection conn)
    {
        // This runs one Update per record in list order, with no transaction. An exception stops
        // the loop and leaves the earlier updates in place.
        foreach (var m in members)
        {
            this.Update(m, conn);
        }
    }

    /// <summary>
    /// 更新账目SQL
    /// </summary>
    /// <returns>创建sql</returns>
    private StringBuilder UpdateTtSql()
    {
        // The SET list must name the same parameters that Update adds. A placeholder without a
        // matching parameter would be bound as NULL or make the command fail.
        StringBuilder builderSql = new StringBuilder(" UPDATE [tradeusertransaction] SET ");
        builderSql.Append(" Enable = @Enable, ");
        builderSql.Append(" CreatedDate = @CreatedDate, ");
        builderSql.Append(" UpdatedDate = @UpdatedDate, ");

        builderSql.Append(" TradeUserId = @TradeUserId, ");
        builderSql.Append(" ChangeType = @ChangeType, ");
        builderSql.Append(" Datetime = @Datetime, ");
        builderSql.Append(" BussinessUid = @BussinessUid, ");
        builderSql.Append(" BussinessId = @BussinessId, ");
        builderSql.Append(" Customer_id = @Customer_id, ");

        builderSql.Append(" OldMoney = @OldMoney, ");
        builderSql.Append(" RechargeMoney = @RechargeMoney, ");
        builderSql.Append(" GiftMoney = @GiftMoney, ");
        builderSql.Append(" BuyMoney = @BuyMoney, ");
        builderSql.Append(" NewMoney = @NewMoney, ");
        builderSql.Append(" Remarks = @Remarks ");
        // The filter uses only the primary key, so at most one row changes per call.
        builderSql.Append(" WHERE Id = @Id ");
        return builderSql;
    }

    /// <summary>
    /// 更新账目状态
    /// </summary>
    /// <param name="id">账目ID</param>
    /// <param name="status">状态</param>
    /// <param name="conn">连接</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int status, SQLiteConnection conn)
    {
        // Only the Enable column changes. UpdatedDate and all other columns keep their stored
        // values.
        StringBuilder builderSql = new StringBuilder(" UPDATE [tradeusertransaction] SET Enable = @Enable WHERE Id = @Id");
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = builderSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("Enable", status));
            cmd.Parameters.Add(new SQLiteParameter("Id", id));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 删除账目
    /// </summary>
    /// <param name="id">账目ID</param>
    /// <param name="conn">连接</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Delete(long id, SQLiteConnection conn)
    {
        // Deleting an Id that does not exist affects no rows and does not throw.
        StringBuilder builderSql = new StringBuilder("DELETE FROM [tradeusertransaction] WHERE Id = @Id");
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = builderSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("Id", id));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 批量移除账目
    /// </summary>
    /// <param name="ids">账目IDs</param>
    /// <param name="conn">连接</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> ids, SQLiteConnection conn)
    {
        // Each Id gets its own DELETE. Duplicates in the list are harmless, because the second
        // delete of the same Id matches nothing.
        foreach (long id in ids)
        {
            this.Delete(id, conn);
        }
    }

    /// <summary>
    /// 清空账目表
    /// </summary>
    /// <param name="conn">连接</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void ClearTable(SQLiteConnection conn)
    {
        // A DELETE without a WHERE clause removes every row but keeps the table, so later calls
        // work without running CreateTables again.
        StringBuilder builderSql = new StringBuilder("DELETE FROM [tradeusertransaction]");
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = builderSql.ToString();
            cmd.ExecuteNonQuery();
        }
    }
}
