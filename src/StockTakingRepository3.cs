/*
 * Stores stock-taking records in a SQLite table named stock_taking and reads them back through one
 * shared object obtained from GetInstance. Every public method takes an already open
 * SQLiteConnection from the caller. Each method builds its SQL text with StringBuilder helpers,
 * binds values as named parameters and turns result rows into StockTakingRecord objects through
 * ReadRecord. CreateTable must run before any other call, and again after DeleteAll, because
 * DeleteAll drops the table. Each public method is marked Synchronized, so calls on the single
 * instance run one at a time. The nested calls that DisableByUid makes into FindByUid and Update
 * re-enter the same monitor without blocking.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;

/// <summary>
/// Holds no per-connection state; its only field is the static instance, so one object serves every
/// connection passed in.
/// </summary>
internal sealed class StockTakingRepository3
{
    /// <summary>
    /// Set once by GetInstance and never cleared, so the same object lives for the rest of the
    /// process.
    /// </summary>
    private static StockTakingRepository3 instance;

    /// <summary>
    /// Private so that GetInstance is the only way to obtain an object.
    /// </summary>
    private StockTakingRepository3()
    {

    }

    /// <summary>
    /// 返回唯一实例
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StockTakingRepository3 GetInstance()
    {
        // Synchronized on a static method locks on the type, so two threads racing here cannot
        // both see null and create two objects.
        if (instance == null)
        {
            instance = new StockTakingRepository3();
        }
        return instance;
    }

    /// <summary>
    /// 创建库存盘点
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        // The command is disposed on leaving the block, but the connection stays owned by the
        // caller, who must have opened it beforehand.
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            // IF NOT EXISTS makes this call repeatable: on an existing table nothing changes, and
            // that table keeps its current column set even if the builder's column list differs.
            cmd.CommandText = this.BuildCreateTableSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 拼写sql语句
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        // uid is the primary key and so unique per row; id has no unique constraint, which is why
        // FindById and FindLatest take only the first matching row.
        StringBuilder sql = new StringBuilder("CREATE TABLE IF NOT EXISTS stock_taking(");
        sql.Append("uid TEXT PRIMARY KEY,");
        sql.Append("id  BIGINT ,");
        sql.Append("enable  INTEGER DEFAULT 0,");
        sql.Append("created_date  TEXT ,");
        sql.Append("updated_date  TEXT ,");
        sql.Append("sn  TEXT ,");
        sql.Append("datetime  TEXT DEFAULT NULL,");
        sql.Append("cashier_number  TEXT ,");
        sql.Append("start_time  TEXT ,");
        sql.Append("end_time  TEXT ,");
        // The DEFAULT 0 values apply only when an insert leaves a column out; Insert names every
        // column, so a null value it binds is stored as NULL, not as the default.
        sql.Append("stock_taking_type  INTEGER DEFAULT 0 ,");
        sql.Append("stock_taking_method  INTEGER DEFAULT 0 ,");
        sql.Append("is_zero_submit  INTEGER DEFAULT 0 ,");
        sql.Append("missing_goods  INTEGER DEFAULT 0,");
        sql.Append("total_old_stock  DECIMAL DEFAULT 0,");
        sql.Append("total_different_stock  DECIMAL DEFAULT 0,");
        sql.Append("total_new_stock  DECIMAL DEFAULT 0,");
        sql.Append("total_profit_and_loss_amount  DECIMAL DEFAULT 0,");
        sql.Append("remarks  TEXT ,");
        sql.Append("is_sent  INTEGER )");
        return sql;
    }

    /// <summary>
    /// 按uid查找
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockTakingRecord FindByUid(string uid, SQLiteConnection connection)
    {
        // Stays null when no row has this uid, which is how callers detect "not found";
        // DisableByUid relies on this.
        StockTakingRecord stockTaking = null;
        StringBuilder sql = this.BuildSelectSql();
        sql.Append("WHERE uid=@uid");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("uid", uid));
            // Only the first row is read; since uid is the primary key there can be at most one.
            SQLiteDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                stockTaking = this.ReadRecord(dr);
            }
            dr.Close();
        }
        return stockTaking;
    }

    /// <summary>
    /// 获取最新的盘点记录
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockTakingRecord FindLatest(SQLiteConnection connection)
    {
        StockTakingRecord stockTaking = null;
        StringBuilder sql = this.BuildSelectSql();
        // Disabled rows are filtered out, so a newer disabled record never hides an older enabled
        // one.
        sql.Append("WHERE enable=@enable ");
        // limit 0,1 means skip zero rows and take one, so the result is the enabled row with the
        // largest id, or null when none exist. Example: enabled ids 3 and 7 plus a disabled id 9
        // give the record with id 7.
        sql.Append("ORDER BY id desc limit 0,1");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("enable", EntityBase.ENABLE_ENABLED));
            SQLiteDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                stockTaking = this.ReadRecord(dr);
            }
            dr.Close();
        }
        return stockTaking;
    }

    /// <summary>
    /// 查找没有提交的数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StockTakingRecord> GetAll(SQLiteConnection connection)
    {
        // Created up front so callers get an empty list rather than null when nothing matches.
        List<StockTakingRecord> stockTakingList = new List<StockTakingRecord>();
        StringBuilder sql = this.BuildSelectSql();
        sql.Append("WHERE is_sent = x'02' ");
        sql.Append("AND enable = @enable ");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            SQLiteDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                stockTakingList.Add(this.ReadRecord(dr));
            }
            dr.Close();
        }
        return stockTakingList;
    }

    /// <summary>
    /// 按id查找
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockTakingRecord FindById(long id, SQLiteConnection connection)
    {
        // Null when no row has this id; because id is not unique, duplicate ids return whichever
        // matching row SQLite yields first.
        StockTakingRecord stockTaking = null;
        StringBuilder sql = this.BuildSelectSql();
        sql.Append("WHERE id=@id");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("id", id));
            SQLiteDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                stockTaking = this.ReadRecord(dr);
            }
            dr.Close();
        }
        return stockTaking;
    }

    /// <summary>
    /// 按时间段查找
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StockTakingRecord> FindByFilter(RemarkHolder f, SQLiteConnection connection)
    {
        List<StockTakingRecord> stockTakingList = new List<StockTakingRecord>();
        StringBuilder sql = this.BuildSelectSql();
        sql.Append("WHERE is_sent = x'02' ");
        sql.Append("AND enable = x'01' ");
        // BETWEEN is inclusive at both ends, and a record is kept when either its start or its end
        // falls inside the range. Example: for a range of 10:00 to 12:00, a record from 09:00 to
        // 11:00 matches through end_time. A record from 08:00 to 13:00 that spans the whole range
        // matches neither test and is left out. The columns are TEXT, so this follows time order
        // only if the values share one sortable string format.
        sql.Append("AND(start_time BETWEEN @starttime AND @endtime ");
        sql.Append("OR end_time BETWEEN @starttime AND @endtime)");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            // The filter's first and second values become the lower and upper bounds; each named
            // parameter appears twice in the SQL but is bound once.
            cmd.Parameters.Add(new SQLiteParameter("starttime", f.GetFirstValue()));
            cmd.Parameters.Add(new SQLiteParameter("endtime", f.GetSecondValue()));
            cmd.Parameters.Add(new SQLiteParameter("datetime", f.Offset));
            cmd.Parameters.Add(new SQLiteParameter("datetime", f.PageSize));
            SQLiteDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                stockTakingList.Add(this.ReadRecord(dr));
            }
            dr.Close();
        }
        return stockTakingList;
    }

    /// <summary>
    /// 按时间段查找未提交到服务器的盘点任务数量
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public IntHolder2 CountByFilter(RemarkHolder f, SQLiteConnection connection)
    {
        IntHolder2 stockTakingCount = new IntHolder2();
        // COUNT(id) skips rows whose id is NULL. An aggregate query always returns exactly one
        // row, so the Read below succeeds and yields 0 when nothing matches.
        StringBuilder sql = new StringBuilder("SELECT COUNT(id) as count ");
        sql.Append("FROM stock_taking ");
        sql.Append("WHERE is_sent = x'02' ");
        sql.Append("AND enable = x'01' ");
        // Repeats FindByFilter's conditions word for word, so the two must be kept in step when
        // either changes.
        sql.Append("AND(start_time BETWEEN @starttime AND @endtime ");
        sql.Append("OR end_time BETWEEN @starttime AND @endtime)");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("starttime", f.GetFirstValue()));
            cmd.Parameters.Add(new SQLiteParameter("endtime", f.GetSecondValue()));
            SQLiteDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // The count arrives as a 64-bit integer object and is converted through ToString
                // and int.Parse; a count above int.MaxValue would throw an OverflowException.
                stockTakingCount.SetValue(int.Parse(dr["count"].ToString()));
            }
            dr.Close();
        }
        return stockTakingCount;
    }

    /// <summary>
    /// 拼写sql语句
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        // The text ends with "FROM stock_taking " including its trailing space, which callers rely
        // on when they append a WHERE clause directly.
        StringBuilder sql = new StringBuilder("SELECT uid, id, enable, ");
        sql.Append("created_date, updated_date, sn, ");
        sql.Append("datetime, cashier_number, start_time, ");
        sql.Append("end_time, stock_taking_type, stock_taking_method, ");
        sql.Append("is_zero_submit, missing_goods, total_old_stock, ");
        sql.Append("total_different_stock, total_new_stock, total_profit_and_loss_amount, ");
        sql.Append("remarks, is_sent ");
        sql.Append("FROM stock_taking ");
        return sql;
    }

    /// <summary>
    /// 构造StockTaking对象
    /// </summary>
    private StockTakingRecord ReadRecord(SQLiteDataReader dr)
    {
        // Columns are read by name, so their order in BuildSelectSql does not matter, but every
        // name read here must be in that select list or the indexer throws. Numeric fields go
        // through ToString and Parse, so a NULL in any of them becomes an empty string and makes
        // Parse throw a FormatException. Only a stored 1 makes IsZeroSubmit true; 0 or any other
        // number gives false.
        return new StockTakingRecord
        {
            Uid = dr["uid"].ToString(),
            Id = long.Parse(dr["id"].ToString()),
            Enable = int.Parse(dr["enable"].ToString()),
            CreatedDate = dr["created_date"].ToString(),
            UpdatedDate = dr["updated_date"].ToString(),
            SerialNumber = dr["sn"].ToString(),
            Datetime = dr["datetime"].ToString(),
            CashierNumber = dr["cashier_number"].ToString(),
            StartTime = dr["start_time"].ToString(),
            EndTime = dr["end_time"].ToString(),
            StockTakingType = int.Parse(dr["stock_taking_type"].ToString()),
            StockTakingMethod = int.Parse(dr["stock_taking_method"].ToString()),
            IsZeroSubmit = (int.Parse(dr["is_zero_submit"].ToString()) == 1) ? true : false,
            MissingGoods = int.Parse(dr["missing_goods"].ToString()),
            TotalOldStock = decimal.Parse(dr["total_old_stock"].ToString()),
            TotalDifferentStock = decimal.Parse(dr["total_different_stock"].ToString()),
            TotalNewStock = decimal.Parse(dr["total_new_stock"].ToString()),
            TotalProfitAndLossAmount = decimal.Parse(dr["total_profit_and_loss_amount"].ToString()),
            Remarks = dr["remarks"].ToString(),
            IsSent = int.Parse(dr["is_sent"].ToString())
        };
    }

    /// <summary>
    /// 按uid查找是否存在
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string uid, SQLiteConnection connection)
    {
        // ExecuteScalar returns the first column of the first row, or null when no row has this
        // uid.
        StringBuilder sql = new StringBuilder("SELECT id FROM stock_taking ");
        sql.Append("WHERE uid = @uid ");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("uid", uid));
            object id = cmd.ExecuteScalar();
            // A matching row whose id is NULL, zero or negative counts as not existing.
            return ((null != id) && (long.Parse(id.ToString()) > 0));
        }
    }

    /// <summary>
    /// 新建
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(StockTakingRecord stockTaking, SQLiteConnection connection)
    {
        // INSERT OR IGNORE skips a record whose uid already exists without raising an error, and
        // the stored row keeps its old values; Update is the way to change an existing record.
        StringBuilder sql = this.BuildInsertSql();
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            // Each parameter pairs with the @-prefixed placeholder of the same name in
            // BuildInsertSql, so the names, not the order of these Add calls, decide which column
            // gets which value.
            cmd.Parameters.Add(new SQLiteParameter("uid", stockTaking.Uid));
            cmd.Parameters.Add(new SQLiteParameter("id", stockTaking.Id));
            cmd.Parameters.Add(new SQLiteParameter("enable", stockTaking.Enable));
            cmd.Parameters.Add(new SQLiteParameter("created_date", stockTaking.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("updated_date", stockTaking.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("sn", stockTaking.Datetime));
            cmd.Parameters.Add(new SQLiteParameter("datetime", stockTaking.Datetime));
            cmd.Parameters.Add(new SQLiteParameter("cashier_number", stockTaking.CashierNumber));
            cmd.Parameters.Add(new SQLiteParameter("start_time", stockTaking.StartTime));
            cmd.Parameters.Add(new SQLiteParameter("end_time", stockTaking.EndTime));
            cmd.Parameters.Add(new SQLiteParameter("stock_taking_type", stockTaking.StockTakingType));
            cmd.Parameters.Add(new SQLiteParameter("stock_taking_method", stockTaking.StockTakingMethod));
            // The bool is stored as 1 or 0, the pair that ReadRecord turns back into true or
            // false.
            cmd.Parameters.Add(new SQLiteParameter("is_zero_submit", stockTaking.IsZeroSubmit ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("missing_goods", stockTaking.MissingGoods));
            cmd.Parameters.Add(new SQLiteParameter("total_old_stock", stockTaking.TotalOldStock));
            cmd.Parameters.Add(new SQLiteParameter("total_different_stock", stockTaking.TotalDifferentStock));
            cmd.Parameters.Add(new SQLiteParameter("total_new_stock", stockTaking.TotalNewStock));
            cmd.Parameters.Add(new SQLiteParameter("total_profit_and_loss_amount", stockTaking.TotalProfitAndLossAmount));
            cmd.Parameters.Add(new SQLiteParameter("remarks", stockTaking.Remarks));
            cmd.Parameters.Add(new SQLiteParameter("is_sent", stockTaking.IsSent));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 批量新建
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<StockTakingRecord> stockTakings, SQLiteConnection connection)
    {
        // Each record is written by its own statement. Unless the caller has opened a transaction
        // on the connection, a failure part way through leaves the earlier records written. If the
        // list holds duplicate uids, the first one wins because of INSERT OR IGNORE.
        foreach (StockTakingRecord ex in stockTakings)
        {
            this.Insert(ex, connection);
        }
    }

    /// <summary>
    /// 拼写SQL语句
    /// </summary>
    private StringBuilder BuildInsertSql()
    {
        // The column list and the VALUES list are matched by position. Adding a column therefore
        // means adding its placeholder at the same spot in both lists and a matching parameter in
        // Insert.
        StringBuilder sql = new StringBuilder("INSERT OR IGNORE INTO stock_taking (");
        sql.Append("uid, ");
        sql.Append("id, ");
        sql.Append("enable, ");
        sql.Append("created_date, ");
        sql.Append("updated_date, ");
        sql.Append("sn, ");
        sql.Append("datetime, ");
        sql.Append("cashier_number, ");
        sql.Append("start_time, ");
        sql.Append("end_time, ");
        sql.Append("stock_taking_type, ");
        sql.Append("stock_taking_method, ");
        sql.Append("is_zero_submit, ");
        sql.Append("missing_goods, ");
        sql.Append("total_old_stock, ");
        sql.Append("total_different_stock, ");
        sql.Append("total_new_stock, ");
        sql.Append("total_profit_and_loss_amount, ");
        sql.Append("remarks, ");
        sql.Append("is_sent");
        sql.Append(") VALUES (");
        sql.Append("@uid, ");
        sql.Append("@id, ");
        sql.Append("@enable, ");
        sql.Append("@created_date, ");
        sql.Append("@updated_date, ");
        sql.Append("@sn, ");
        sql.Append("@datetime, ");
        sql.Append("@cashier_number, ");
        sql.Append("@start_time, ");
        sql.Append("@end_time, ");
        sql.Append("@stock_taking_type, ");
        sql.Append("@stock_taking_method, ");
        sql.Append("@is_zero_submit, ");
        sql.Append("@missing_goods, ");
        sql.Append("@total_old_stock, ");
        sql.Append("@total_different_stock, ");
        sql.Append("@total_new_stock, ");
        sql.Append("@total_profit_and_loss_amount, ");
        sql.Append("@remarks, ");
        sql.Append("@is_sent");
        sql.Append(")");
        return sql;
    }

    /// <summary>
    /// 更新
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(StockTakingRecord stockTaking, SQLiteConnection connection)
    {
        // Rewrites every column of the matching row from the record, not just the changed fields,
        // so the record must be fully loaded, for example by FindByUid.
        StringBuilder sql = this.BuildUpdateSql();
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("id", stockTaking.Id));
            cmd.Parameters.Add(new SQLiteParameter("enable", stockTaking.Enable));
            cmd.Parameters.Add(new SQLiteParameter("created_date", stockTaking.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("updated_date", stockTaking.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("sn", stockTaking.Datetime));
            cmd.Parameters.Add(new SQLiteParameter("datetime", stockTaking.Datetime));
            cmd.Parameters.Add(new SQLiteParameter("cashier_number", stockTaking.CashierNumber));
            cmd.Parameters.Add(new SQLiteParameter("start_time", stockTaking.StartTime));
            cmd.Parameters.Add(new SQLiteParameter("end_time", stockTaking.EndTime));
            cmd.Parameters.Add(new SQLiteParameter("stock_taking_type", stockTaking.StockTakingType));
            cmd.Parameters.Add(new SQLiteParameter("stock_taking_method", stockTaking.StockTakingMethod));
            cmd.Parameters.Add(new SQLiteParameter("is_zero_submit", stockTaking.IsZeroSubmit ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("missing_goods", stockTaking.MissingGoods));
            cmd.Parameters.Add(new SQLiteParameter("total_old_stock", stockTaking.TotalOldStock));
            cmd.Parameters.Add(new SQLiteParameter("total_different_stock", stockTaking.TotalDifferentStock));
            cmd.Parameters.Add(new SQLiteParameter("total_new_stock", stockTaking.TotalNewStock));
            cmd.Parameters.Add(new SQLiteParameter("total_profit_and_loss_amount", stockTaking.TotalProfitAndLossAmount));
            cmd.Parameters.Add(new SQLiteParameter("remarks", stockTaking.Remarks));
            cmd.Parameters.Add(new SQLiteParameter("is_sent", stockTaking.IsSent));
            // uid only picks the row in the WHERE clause and is never changed by this update. If
            // no row has this uid, the statement changes nothing and raises no error.
            cmd.Parameters.Add(new SQLiteParameter("uid", stockTaking.Uid));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 批量更新
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<StockTakingRecord> stockTakings, SQLiteConnection connection)
    {
        // Works like InsertAll, with one statement per record; a record whose uid has no row is
        // skipped without error.
        foreach (StockTakingRecord ex in stockTakings)
        {
            this.Update(ex, connection);
        }
    }

    /// <summary>
    /// 拼写SQL语句
    /// </summary>
    private StringBuilder BuildUpdateSql()
    {
        // id is part of the SET list, so an update can change a record's id while its uid stays
        // fixed.
        StringBuilder sql = new StringBuilder("UPDATE stock_taking SET ");
        sql.Append("id = @id, ");
        sql.Append("enable = @enable, ");
        sql.Append("created_date = @created_date, ");
        sql.Append("updated_date = @updated_date, ");
        sql.Append("sn = @sn, ");
        sql.Append("datetime = @datetime, ");
        sql.Append("cashier_number = @cashier_number, ");
        sql.Append("start_time = @start_time, ");
        sql.Append("end_time = @end_time, ");
        sql.Append("stock_taking_type = @stock_taking_type, ");
        sql.Append("stock_taking_method = @stock_taking_method, ");
        sql.Append("is_zero_submit = @is_zero_submit, ");
        sql.Append("missing_goods = @missing_goods, ");
        sql.Append("total_old_stock = @total_old_stock, ");
        sql.Append("total_different_stock = @total_different_stock, ");
        sql.Append("total_new_stock = @total_new_stock, ");
        sql.Append("total_profit_and_loss_amount = @total_profit_and_loss_amount, ");
        sql.Append("remarks = @remarks, ");
        sql.Append("is_sent = @is_sent ");
        sql.Append("WHERE uid = @uid");
        return sql;
    }

    /// <summary>
    /// 禁用
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableByUid(string uid, SQLiteConnection connection)
    {
        // Read-modify-write: the current row is loaded first so that Update, which rewrites every
        // column, keeps all other values and only enable changes.
        StockTakingRecord stockTaking = this.FindByUid(uid, connection);
        // A uid with no row is ignored without error.
        if (stockTaking != null)
        {
            stockTaking.Enable = EntityBase.ENABLE_DISABLED;
            this.Update(stockTaking, connection);
        }
    }

    /// <summary>
    /// 批量禁用
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<string> uidList, SQLiteConnection connection)
    {
        // Each uid costs one select and one update, and unknown uids are skipped.
        foreach (string uid in uidList)
        {
            DisableByUid(uid, connection);
        }
    }

    /// <summary>
    /// 删除
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByUid(string uid, SQLiteConnection connection)
    {
        // Removes the row outright, unlike DisableByUid, which keeps the row and marks it
        // disabled; an unknown uid deletes nothing.
        StringBuilder sql = new StringBuilder("DELETE FROM stock_taking WHERE uid = @uid");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("uid", uid));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 移除库存盘点
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection connection)
    {
        // Drops the whole table rather than deleting its rows, so every later query fails until
        // CreateTable is called again.
        StringBuilder sql = new StringBuilder("DROP TABLE stock_taking");
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.ExecuteNonQuery();
        }
    }
}
