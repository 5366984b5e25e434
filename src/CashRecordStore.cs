/*
 * Holds the SQL for the Income_expenses_log table and converts CashRecord objects to and from its
 * rows. Every method takes an already opened SQLiteConnection from the caller, so this store never
 * opens, commits or closes anything itself. Rows are keyed by the text Uid. Id, cashier and type
 * are stored as plain numbers, and the booleans as 0 or 1. Inserts and updates use parameterized
 * statements built fresh on each call, and all reads share one SELECT column list that ReadRecord
 * turns back into a CashRecord. is_lock and is_upload track each row: ListAllUids returns rows
 * that are locked but not yet uploaded, and DeleteByUid marks a row as uploaded.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class CashRecordStore
{
    #region 宣告變數
    /// <summary>
    /// 單一實體
    /// </summary>
    private static CashRecordStore instance;

    #endregion
    #region 單一實體
    private CashRecordStore() { }
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CashRecordStore GetInstance()
    {
        // Synchronized on a static method locks the type, so concurrent first calls still create
        // only one instance.
        if (instance == null)
        {
            instance = new CashRecordStore();
        }
        return instance;
    }
    #endregion
    #region 建置基本表格
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection e)
    {
        using (var cmd = e.CreateCommand())
        {
            // Because of IF NOT EXISTS, calling this again leaves an existing table and its rows
            // untouched.
            cmd.CommandText = BuildCreateTableSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }
    private StringBuilder BuildCreateTableSql()
    {
        StringBuilder sb = new StringBuilder("CREATE TABLE IF NOT EXISTS ");//支出記錄表
        sb.Append("Income_expenses_log ( ");
        // Uid is the primary key, so inserting a Uid that already exists raises a constraint
        // error. Id carries no uniqueness.
        sb.Append("Uid  CHARACTER(36) PRIMARY KEY NOT NULL, ");
        sb.Append("Id BIGINT, ");
        sb.Append("Enable INTEGER, ");
        // Dates are stored as text. SQLite does not enforce the declared length of 23.
        sb.Append("Created_date VARCHAR(23), ");
        sb.Append("Updated_date VARCHAR(23), ");
        sb.Append("Cashier_id BIGINT, ");
        // In SQLite, decimal(19,10) gets NUMERIC affinity, so amounts are held as INTEGER or REAL
        // values.
        sb.Append("Amount decimal (19,10), ");
        sb.Append("Ieo_datetime VARCHAR(23), ");
        sb.Append("remark VARCHAR(1023), ");
        sb.Append("pay_method_code INTEGER, ");
        sb.Append("income_expenses_type_id BIGINT,");
        sb.Append("is_lock TINYINT,");
        sb.Append("is_upload TINYINT)");
        return sb;
    }
    #endregion
    #region 基本新增資料1筆

    /// <summary>
    /// 新增支出記錄
    /// </summary>
    /// <param name="e">支出實例</param>
    /// <param name="n">連線介面</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(CashRecord e, SQLiteConnection n)
    {
        // e.Cashier and e.IncomeExpensesType must not be null, because their Id fills the id
        // columns. The booleans are written as 1 or 0, which matches the TINYINT columns and the
        // == 1 test in ReadRecord.
        StringBuilder sql = BuildInsertSql();
        using (SQLiteCommand cmd = n.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("p_Uid", e.Uid));
            cmd.Parameters.Add(new SQLiteParameter("p_Id", e.Id));
            cmd.Parameters.Add(new SQLiteParameter("p_Enable", e.Enable));
            cmd.Parameters.Add(new SQLiteParameter("p_Created_date", e.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("p_Updated_date", e.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("p_Cashier_id", e.Cashier.Id));
            cmd.Parameters.Add(new SQLiteParameter("p_Amount", e.Amount));
            cmd.Parameters.Add(new SQLiteParameter("p_Ieo_datetime", e.Datetime));
            cmd.Parameters.Add(new SQLiteParameter("p_remark", e.Remark));
            cmd.Parameters.Add(new SQLiteParameter("p_pay_method_code", e.PayMethodCode));
            cmd.Parameters.Add(new SQLiteParameter("p_income_expenses_type_id", e.IncomeExpensesType.Id));
            cmd.Parameters.Add(new SQLiteParameter("p_is_lock", e.IsLock ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("p_is_upload", e.IsUpload ? 1 : 0));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 新增支出記錄
    /// </summary>
    /// <param name="e">支出記錄集合</param>
    /// <param name="n">連線介面</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<CashRecord> e, SQLiteConnection n)
    {
        // Records are inserted one at a time on the given connection. If a Uid is a duplicate, the
        // loop throws part way through, and rows inserted before it stay unless the caller's
        // transaction is rolled back.
        foreach (var log in e)
        {
            Insert(log, n);
        }
    }

    private StringBuilder BuildInsertSql()
    {//name Income_expenses_log
        StringBuilder sb = new StringBuilder("INSERT INTO Income_expenses_log ");
        sb.Append("(Uid,");
        sb.Append("Id,");
        sb.Append("Enable,");
        sb.Append("Created_date,");
        sb.Append("Updated_date,");
        sb.Append("Cashier_id,");
        sb.Append("Amount,");
        sb.Append("Ieo_datetime,");
        sb.Append("remark,");
        sb.Append("pay_method_code,");
        sb.Append("income_expenses_type_id,");
        sb.Append("is_lock,");
        sb.Append("is_upload) ");
        // Placeholders follow the same order as the column list, and each @name is bound by the
        // matching p_ parameter that Insert adds.
        sb.Append("VALUES(@p_Uid, ");
        sb.Append("@p_Id, ");
        sb.Append("@p_Enable, ");
        sb.Append("@p_Created_date, ");
        sb.Append("@p_Updated_date, ");
        sb.Append("@p_Cashier_id, ");
        sb.Append("@p_Amount, ");
        sb.Append("@p_Ieo_datetime, ");
        sb.Append("@p_remark, ");
        sb.Append("@p_pay_method_code, ");
        sb.Append("@p_income_expenses_type_id, ");
        sb.Append("@p_is_lock, ");
        sb.Append("@p_is_upload ");
        sb.Append(")");
        return sb;
    }

    #endregion



    #region 基本查詢
    /// <summary>
    /// 根據Uid查詢支出記錄
    /// </summary>
    /// <param name="e">uid</param>
    /// <param name="n">連線介面</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CashRecord FindByUid(String e, SQLiteConnection n)
    {
        CashRecord model = null;
        StringBuilder sb = BuildSelectSql();
        // BuildSelectSql ends with a trailing space after the table name, so the appended WHERE
        // clause joins correctly.
        sb.Append("WHERE Uid=@p_Uid");
        using (SQLiteCommand cmd = n.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter("p_Uid", e));
            SQLiteDataReader sqlR = cmd.ExecuteReader();
            // Only the first row is read. Since Uid is the primary key, at most one row can match,
            // and null is returned when none does.
            if (sqlR.Read())
            {
                model = ReadRecord(sqlR);
            }
            sqlR.Close();
        }
        return model;
    }

    /// <summary>
    /// 依收銀員與鎖定狀態查詢支出記錄
    /// </summary>
    /// <param name="e">收銀員Id</param>
    /// <param name="n">是否鎖定</param>
    /// <param name="g">連線介面</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CashRecord> ListByCashierAndLock(long e, bool n, SQLiteConnection g)
    {
        List<CashRecord> logs = new List<CashRecord>();
        StringBuilder sql = BuildSelectSql();
        // SQLite compares identifiers without regard to case, so Cashier_Id and Is_Lock resolve to
        // the Cashier_id and is_lock columns.
        sql.Append("WHERE Cashier_Id=@p_Cashier_Id ");
        sql.Append("AND Is_Lock=@p_Is_Lock");
        using (SQLiteCommand cmd = g.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("p_Cashier_Id", e));
            // n is sent as 1 or 0, the same way Insert and Update store is_lock. There is no ORDER
            // BY, so the rows come back in no defined order.
            cmd.Parameters.Add(new SQLiteParameter("p_Is_Lock", n ? 1 : 0));
            SQLiteDataReader sqlR = cmd.ExecuteReader();
            while (sqlR.Read())
            {
                logs.Add(ReadRecord(sqlR));
            }
            sqlR.Close();
        }
        return logs;
    }
    /// <summary>
    /// 交班日更新
    /// </summary>
    /// <param name="e">Uid</param>
    /// <param name="n">交班日</param>
    /// <param name="g">連線介面</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SetUidById(String e, long n, SQLiteConnection g)
    {
        StringBuilder sb = new StringBuilder("UPDATE Income_expenses_log SET ");
        sb.Append("Updated_Date=@p_Updated_Date ");
        sb.Append("WHERE Uid=@p_Uid");
        using (SQLiteCommand cmd = g.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            // Stores the number n in Updated_Date for the row whose Uid is e, and leaves every
            // other column unchanged. Any n that is not above EntityBase.ID_NONE is stored as
            // ID_NONE itself.
            cmd.Parameters.Add(new SQLiteParameter("p_Updated_Date", n > EntityBase.ID_NONE ? n : EntityBase.ID_NONE));//交班日
            cmd.Parameters.Add(new SQLiteParameter("p_Uid", e));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 查詢Uid列表
    /// </summary>
    /// <param name="e">連線介面</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<String> ListAllUids(SQLiteConnection e)
    {
        List<String> uids = new List<String>();
        StringBuilder sb = new StringBuilder("SELECT Uid FROM Income_expenses_log ");
        sb.Append("WHERE ");
        // Only rows that are locked and not yet uploaded are selected. Once DeleteByUid sets
        // is_upload to 1, a row drops out of this list.
        sb.Append("is_lock=1 ");
        sb.Append("AND is_upload=0");
        using (SQLiteCommand cmd = e.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            SQLiteDataReader sqlR = cmd.ExecuteReader();
            while (sqlR.Read())
            {
                // Column 0 is Uid, which the schema declares NOT NULL.
                uids.Add(sqlR.GetString(0));
            }
            sqlR.Close();
        }
        return uids;
    }

    private StringBuilder BuildSelectSql()
    {
        StringBuilder sb = new StringBuilder("SELECT Uid,");
        sb.Append("Id,");
        sb.Append("Enable,");
        sb.Append("Created_date,");
        sb.Append("Updated_date,");
        sb.Append("Cashier_Id,");
        sb.Append("Amount,");
        sb.Append("Ieo_datetime,");
        sb.Append("remark,");
        sb.Append("pay_method_code,");
        sb.Append("income_expenses_type_id,");
        sb.Append("is_lock,");
        sb.Append("is_upload ");
        sb.Append("FROM Income_expenses_log ");
        return sb;
    }
    /// <summary>
    /// 使用sqliteDataReader來轉換類別
    /// </summary>
    /// <param name="e">sqliteDataReader</param>
    /// <returns></returns>
    private CashRecord ReadRecord(SQLiteDataReader e)
    {
        // Every column is read through ToString and then parsed. A NULL value becomes an empty
        // string, which the Parse calls reject with FormatException, so each numeric column must
        // hold a value. Cashier and IncomeExpensesType come back as stubs that carry only an Id.
        // IsLock and IsUpload are true only when the stored value is exactly 1.
        CashRecord model = new CashRecord()
        {
            Uid = e["Uid"].ToString(),
            Id = Int64.Parse(e["Id"].ToString()),
            Enable = Int32.Parse(e["Enable"].ToString()),
            CreatedDate = e["Created_Date"].ToString(),
            UpdatedDate = e["Updated_Date"].ToString(),
            Cashier = new Operator(Int64.Parse(e["Cashier_Id"].ToString())),
            Amount = Decimal.Parse(e["Amount"].ToString()),
            Datetime = e["Ieo_datetime"].ToString(),
            Remark = e["remark"].ToString(),
            PayMethodCode = Int32.Parse(e["pay_method_code"].ToString()),
            IncomeExpensesType = new ContentEntity() { Id = Int64.Parse(e["income_expenses_type_id"].ToString()) },
            IsLock = Int32.Parse(e["is_lock"].ToString()) == 1,
            IsUpload = Int32.Parse(e["is_upload"].ToString()) == 1
        };
        return model;
    }

    /// <summary>
    /// 檢查是否存在
    /// </summary>
    /// <param name="e">uid</param>
    /// <param name="n">連線介面</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(String e, SQLiteConnection n)
    {
        StringBuilder sb = new StringBuilder("SELECT COUNT(Uid) as CT FROM Income_expenses_log WHERE Uid=@p_Uid");
        using (SQLiteCommand cmd = n.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter("p_Uid", e));
            Object result = cmd.ExecuteScalar();
            // COUNT without GROUP BY returns exactly one row. Any count above 0 means the Uid is
            // present.
            return result != null && Int32.Parse(result.ToString()) > 0;
        }
    }

    #endregion
    #region 基本更新資料 

    /// <summary>
    /// 依照uid修改支出記錄
    /// </summary>
    /// <param name="e">支出記錄</param>
    /// <param name="n">連線介面</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(CashRecord e, SQLiteConnection n)
    {
        StringBuilder sb = BuildUpdateSql();
        using (SQLiteCommand cmd = n.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter("p_Id", e.Id));
            cmd.Parameters.Add(new SQLiteParameter("p_Enable", e.Enable));
            cmd.Parameters.Add(new SQLiteParameter("p_Created_date", e.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("p_Updated_date", e.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("p_Cashier_id", e.Cashier.Id));
            cmd.Parameters.Add(new SQLiteParameter("p_Amount", e.Amount));
            cmd.Parameters.Add(new SQLiteParameter("p_Ieo_datetime", e.Datetime));
            cmd.Parameters.Add(new SQLiteParameter("p_remark", e.Remark));
            cmd.Parameters.Add(new SQLiteParameter("p_pay_method_code", e.PayMethodCode));
            cmd.Parameters.Add(new SQLiteParameter("p_income_expenses_type_id", e.IncomeExpensesType.Id));
            cmd.Parameters.Add(new SQLiteParameter("p_is_lock", e.IsLock ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("p_is_upload", e.IsUpload ? 1 : 0));
            // Uid is bound last and appears only in the WHERE clause, so Update rewrites every
            // other column but never the key. An unknown Uid matches no row, and nothing is
            // written without any error.
            cmd.Parameters.Add(new SQLiteParameter("p_Uid", e.Uid));
            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 依照uid修改支出記錄
    /// </summary>
    /// <param name="e">支出記錄集合</param>
    /// <param name="n">連線介面</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<CashRecord> e, SQLiteConnection n)
    {
        // Records are updated one at a time on the same connection. Records with unknown Uids are
        // passed over without error.
        foreach (var log in e)
        {
            Update(log, n);
        }
    }

    private StringBuilder BuildUpdateSql()
    {
        StringBuilder sb = new StringBuilder("UPDATE Income_expenses_log SET ");
        sb.Append("Id=@p_Id,");
        sb.Append("Enable=@p_Enable,");
        sb.Append("Created_date=@p_Created_date,");
        sb.Append("Updated_date=@p_Updated_date,");
        sb.Append("Cashier_id=@p_Cashier_id,");
        sb.Append("Amount=@p_Amount,");
        sb.Append("Ieo_datetime=@p_Ieo_datetime,");
        sb.Append("remark=@p_remark,");
        sb.Append("pay_method_code=@p_pay_method_code,");
        sb.Append("income_expenses_type_id=@p_income_expenses_type_id,");
        sb.Append("is_lock=@p_is_lock,");
        sb.Append("is_upload=@p_is_upload ");
        sb.Append("WHERE Uid=@p_Uid");
        return sb;
    }
    #endregion
    #region 更新上傳狀態
    /// <summary>
    /// 根據Uid更新上傳狀態
    /// </summary>
    /// <param name="e">uid</param>
    /// <param name="n">連線介面</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByUid(String e, SQLiteConnection n)
    {
        // The row stays in the table; only is_upload is set to 1, and that removes the row from
        // the results of ListAllUids.
        StringBuilder sb = new StringBuilder("UPDATE Income_expenses_log SET ");
        sb.Append("is_upload=1 ");
        sb.Append("WHERE Uid=@p_Uid");
        using (SQLiteCommand cmd = n.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter("p_Uid", e));
            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 一次更新多筆
    /// </summary>
    /// <param name="e">uids</param>
    /// <param name="n">連線介面</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAllByUid(List<String> e, SQLiteConnection n)
    {
        // Each Uid is marked in turn. Unknown Uids change nothing.
        foreach (var uid in e)
        {
            DeleteByUid(uid, n);
        }
    }


    #endregion
    #region 更新交班日
    /// <summary>
    /// 更新交班後版本異常
    /// </summary>
    /// <param name="e">連線介面</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearTable(SQLiteConnection e)
    {
        StringBuilder sb = new StringBuilder("UPDATE Income_expenses_log SET ");
        // Wherever updated_date compares equal to 0, the row's Id is copied into updated_date, and
        // all other rows are left alone. No rows are removed.
        sb.Append("updated_date=id ");
        sb.Append("WHERE updated_date=0");
        using (SQLiteCommand cmd = e.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.ExecuteNonQuery();
        }
    }

    #endregion

}
