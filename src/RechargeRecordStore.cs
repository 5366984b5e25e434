/*
 * Persists recharge records in the SQLite table D_T_RECHARGE through one shared instance whose
 * public methods each run on a connection the caller supplies and has opened. The table must
 * exist, which CreateTable ensures, before any other call. Inserts, updates and disables write
 * rows keyed by the text uid, while the finders build their SELECT from one shared column list and
 * turn each row into a RechargeViewModel through ReadRecord. Every public method locks the
 * instance, and methods that call others, such as DisableRecord and the batch loops, re-enter that
 * same lock. Transactions are left to the caller, so batch writes are atomic only inside one.
 */
using App.Customers;
using log4net;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

sealed class RechargeRecordStore
{
    /// <summary>
    /// Created lazily by GetInstance; the private constructor leaves it as the only instance.
    /// </summary>
    private static RechargeRecordStore thiz;
    private RechargeRecordStore() { }

    /// <summary>
    /// 单例
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RechargeRecordStore GetInstance()
    {
        // GetInstance is static and Synchronized, so the lock is on the type and two threads
        // cannot both see null and build two instances.
        if (thiz == null)
        {
            thiz = new RechargeRecordStore();
        }
        return thiz;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="sQLiteConnection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection sQLiteConnection)
    {
        // The command is disposed when the block exits; the connection stays open and belongs to
        // the caller.
        using (SQLiteCommand sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            // IF NOT EXISTS makes repeated calls harmless, but an existing table keeps its old
            // columns even if this definition changes.
            sQLiteCommand.CommandText = BuildCreateTableSql().ToString();
            sQLiteCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// F_UID is the text primary key that every lookup, update and duplicate check uses; F_ID is a
    /// separate integer column with no uniqueness rule.
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        StringBuilder sqlbuf = new StringBuilder("CREATE TABLE IF NOT EXISTS D_T_RECHARGE ( ");
        sqlbuf.Append(" F_UID TEXT NOT NULL PRIMARY KEY ");
        sqlbuf.Append(" ,F_ID INTEGER NOT NULL ");
        sqlbuf.Append(" ,F_ENABLE INTEGER NOT NULL ");
        sqlbuf.Append(" ,F_CREATED TEXT NOT NULL ");
        sqlbuf.Append(" ,F_UPDATED TEXT NOT NULL ");
        sqlbuf.Append(" ,F_DATETIME TEXT NOT NULL ");
        sqlbuf.Append(" ,F_RECHARGE_TYPE TEXT NOT NULL ");
        sqlbuf.Append(" ,F_PAYMETHOD INTEGER NOT NULL ");
        sqlbuf.Append(" ,F_CASHIER_ID INTEGER NOT NULL ");
        // Only the guider and the three amount columns may hold NULL; ReadRecord turns such NULLs
        // into EntityBase.ID_NONE or zero.
        sqlbuf.Append(" ,F_GUIDER_ID INTEGER DEFAULT NULL ");
        sqlbuf.Append(" ,F_CUSTOMER_ID INTEGER NOT NULL ");
        sqlbuf.Append(" ,F_RECHARGE_MONEY INTEGER DEFAULT NULL ");
        sqlbuf.Append(" ,F_GIFT_MONEY INTEGER DEFAULT NULL ");
        sqlbuf.Append(" ,F_GIFT_POINT INTEGER DEFAULT NULL ");
        sqlbuf.Append(" ,F_RECHARGE_RULE_ID INTEGER NOT NULL ");
        sqlbuf.Append(" ,F_STATUS INTEGER NOT NULL ");
        sqlbuf.Append(" );");

        return sqlbuf;
    }

    /// <summary>
    /// 查询Uid充值记录
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="sQLiteConnection"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public RechargeViewModel FindByUid(string uid, SQLiteConnection sQLiteConnection)
    {
        // Stays null when no row has this uid, which DisableRecord relies on to skip unknown uids.
        RechargeViewModel result = null;
        StringBuilder sqlbuf = BuildSelectSql();
        sqlbuf.Append(" WHERE D.F_UID = @F_UID ");

        using (SQLiteCommand sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = sqlbuf.ToString();
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_UID", uid));

            SQLiteDataReader sQLiteDataReader = sQLiteCommand.ExecuteReader();
            // Read is called once; since F_UID is the primary key, at most one row can match.
            if (sQLiteDataReader.Read())
            {
                result = ReadRecord(sQLiteDataReader);
            }
            sQLiteDataReader.Close();
        }

        return result;
    }

    /// <summary>
    /// 按收银员查询
    /// </summary>
    /// <param name="cashierId"></param>
    /// <param name="start"></param>
    /// <param name="limit"></param>
    /// <param name="sQLiteConnection"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<RechargeViewModel> FindRecordsByKeys(long cashierId, string start, string limit, SQLiteConnection sQLiteConnection)
    {
        List<RechargeViewModel> result = new List<RechargeViewModel>();

        StringBuilder sqlbuf = BuildSelectSql();
        // The cashier's recharges created from start to limit, the two dates its caller passes.
        sqlbuf.Append(" WHERE D.F_CASHIER_ID = @F_CASHIER_ID ");
        // F_CREATED is TEXT, so both bounds compare as strings and both ends are inclusive; the
        // range is right only when stored values and bounds share one format whose string order
        // follows time order, such as fixed-width year, month, day fields.
        sqlbuf.Append(" AND D.F_CREATED >= @F_START AND D.F_CREATED <= @F_LIMIT ");
        // Newest first; an empty list comes back when nothing matches.
        sqlbuf.Append(" ORDER BY D.F_CREATED DESC ");

        using (SQLiteCommand sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = sqlbuf.ToString();
            // Parameters are matched by name, so their order here need not follow the SQL.
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_START", start));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_LIMIT", limit));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_CASHIER_ID", cashierId));

            SQLiteDataReader sQLiteDataReader = sQLiteCommand.ExecuteReader();
            while (sQLiteDataReader.Read())
            {
                result.Add(ReadRecord(sQLiteDataReader));
            }
            sQLiteDataReader.Close();
        }

        return result;
    }


    /// <summary>
    /// 充值查询
    /// </summary>
    /// <param name="queryOption"></param>
    /// <param name="sQLiteConnection"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<RechargeViewModel> FindRecordsByQuery(PaymentDetails queryOption, SQLiteConnection sQLiteConnection)
    {
        List<RechargeViewModel> result = new List<RechargeViewModel>();
        StringBuilder sqlbuf = BuildSelectSql();
        // Status is a bit mask test: & binds tighter than > in SQLite, so a row matches when it
        // shares any bit with the mask; e.g. status 2 with mask 3 gives 2 & 3 = 2 and is kept,
        // while with mask 4 it gives 0 and is dropped.
        sqlbuf.Append(" WHERE (D.F_STATUS & @F_STATUS > 0) ");
        // A blank or whitespace-only GetReference() leaves the recharge type unfiltered.
        if (!string.IsNullOrWhiteSpace(queryOption.GetReference()))
        {
            sqlbuf.Append(" AND D.F_RECHARGE_TYPE = @F_RECHARGE_TYPE ");
        }

        if (!string.IsNullOrWhiteSpace(queryOption.PayMethod))
        {
            sqlbuf.Append(" AND D.F_PAYMETHOD = @F_PAYMETHOD ");
        }

        // A missing or non-positive GetAmount() value means all cashiers; a positive one is
        // compared with F_CASHIER_ID.
        if (queryOption.GetAmount().HasValue)
        {
            if (queryOption.GetAmount().Value > 0)
            {
                sqlbuf.Append(" AND D.F_CASHIER_ID = @F_CASHIER_ID ");
            }
        }

        sqlbuf.Append(" ORDER BY D.F_CREATED DESC ");
        // SQLite reads LIMIT a,b as skip a rows, then return at most b; e.g. 20,10 yields the 21st
        // to 30th newest rows.
        sqlbuf.Append(" LIMIT @F_START,@F_LIMIT ");

        using (SQLiteCommand sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = sqlbuf.ToString();

            // Each optional parameter is guarded by the same test as its clause above; change one
            // test without the other and the SQL and its parameters fall out of step.
            if (!string.IsNullOrWhiteSpace(queryOption.GetReference()))
            {
                sQLiteCommand.Parameters.Add(new SQLiteParameter("F_RECHARGE_TYPE", queryOption.GetReference()));
            }

            if (!string.IsNullOrWhiteSpace(queryOption.PayMethod))
            {
                sQLiteCommand.Parameters.Add(new SQLiteParameter("F_PAYMETHOD", queryOption.PayMethod));
            }

            if (queryOption.GetAmount().HasValue)
            {
                if (queryOption.GetAmount().Value > 0)
                {
                    sQLiteCommand.Parameters.Add(new SQLiteParameter("F_CASHIER_ID", queryOption.GetAmount().Value));
                }
            }

            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_START", queryOption.GetNote()));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_LIMIT", queryOption.GetCode()));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_STATUS", queryOption.Offset));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_STATUS", queryOption.PageSize));

            // Every row goes through ReadRecord, so its parse rules apply here too.
            SQLiteDataReader sQLiteDataReader = sQLiteCommand.ExecuteReader();
            while (sQLiteDataReader.Read())
            {
                result.Add(ReadRecord(sQLiteDataReader));
            }
            sQLiteDataReader.Close();
        }

        return result;
    }

    /// <summary>
    /// 充值汇总查询
    /// </summary>
    /// <param name="queryOption"></param>
    /// <param name="sQLiteConnection"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public RechargeSummary GetRechargeSummary(PaymentDetails queryOption, SQLiteConnection sQLiteConnection)
    {
        // Keeps its default values if the reader returns no row.
        RechargeSummary result = new RechargeSummary();
        // Counts matching rows and sums their recharge and gift amounts, with the same filters as
        // FindRecordsByQuery but without paging.
        StringBuilder sqlbuf = new StringBuilder("SELECT COUNT(1) AS F_NUMS  ");
        sqlbuf.Append(" ,SUM(D.F_RECHARGE_MONEY) AS F_TOTAL_RECHARGE ");
        sqlbuf.Append(" ,SUM(D.F_GIFT_MONEY) AS F_TOTAL_GIFT ");

        sqlbuf.Append(" FROM D_T_RECHARGE D");
        sqlbuf.Append(" WHERE (D.F_STATUS & @F_STATUS > 0) ");
        if (!string.IsNullOrWhiteSpace(queryOption.GetReference()))
        {
            sqlbuf.Append(" AND D.F_RECHARGE_TYPE = @F_RECHARGE_TYPE ");
        }

        if (!string.IsNullOrWhiteSpace(queryOption.PayMethod))
        {
            sqlbuf.Append(" AND D.F_PAYMETHOD = @F_PAYMETHOD ");
        }

        if (queryOption.GetAmount().HasValue)
        {
            if (queryOption.GetAmount().Value > 0)
            {
                sqlbuf.Append(" AND D.F_CASHIER_ID = @F_CASHIER_ID ");
            }
        }

        sqlbuf.Append(" ORDER BY D.F_CREATED DESC ");

        using (SQLiteCommand sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = sqlbuf.ToString();

            if (!string.IsNullOrWhiteSpace(queryOption.GetReference()))
            {
                sQLiteCommand.Parameters.Add(new SQLiteParameter("F_RECHARGE_TYPE", queryOption.GetReference()));
            }

            if (!string.IsNullOrWhiteSpace(queryOption.PayMethod))
            {
                sQLiteCommand.Parameters.Add(new SQLiteParameter("F_PAYMETHOD", queryOption.PayMethod));
            }

            if (queryOption.GetAmount().HasValue)
            {
                if (queryOption.GetAmount().Value > 0)
                {
                    sQLiteCommand.Parameters.Add(new SQLiteParameter("F_CASHIER_ID", queryOption.GetAmount().Value));
                }
            }

            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_START", queryOption.GetNote()));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_LIMIT", queryOption.GetCode()));

            SQLiteDataReader sQLiteDataReader = sQLiteCommand.ExecuteReader();
            // An aggregate query with no GROUP BY returns exactly one row even when no record
            // matches, so this branch is taken then too.
            if (sQLiteDataReader.Read())
            {
                result.SetCount(int.Parse(sQLiteDataReader["F_NUMS"].ToString()));
                // SUM over no rows, or over only NULLs, is NULL; its string form is empty,
                // TryParse fails and the total falls back to zero, while the count reads 0.
                result.TotalRechargeMoney = decimal.TryParse(sQLiteDataReader["F_TOTAL_RECHARGE"].ToString(), out decimal rechargeMoney) ? rechargeMoney : decimal.Zero;
                result.TotalGiftMoney = decimal.TryParse(sQLiteDataReader["F_TOTAL_GIFT"].ToString(), out decimal giftMoney) ? giftMoney : decimal.Zero;
            }
            sQLiteDataReader.Close();
        }

        return result;
    }

    /// <summary>
    /// Shared by every finder; the alias D is what their appended WHERE and ORDER BY clauses refer
    /// to, and these column names are the keys ReadRecord reads.
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        StringBuilder sqlbuf = new StringBuilder("SELECT ");
        sqlbuf.Append(" D.F_UID ");
        sqlbuf.Append(" ,D.F_ID ");
        sqlbuf.Append(" ,D.F_ENABLE ");
        sqlbuf.Append(" ,D.F_CREATED ");
        sqlbuf.Append(" ,D.F_UPDATED ");
        sqlbuf.Append(" ,D.F_DATETIME ");
        sqlbuf.Append(" ,D.F_RECHARGE_TYPE ");
        sqlbuf.Append(" ,D.F_PAYMETHOD ");
        sqlbuf.Append(" ,D.F_CASHIER_ID ");
        sqlbuf.Append(" ,D.F_GUIDER_ID ");
        sqlbuf.Append(" ,D.F_CUSTOMER_ID ");
        sqlbuf.Append(" ,D.F_RECHARGE_MONEY ");
        sqlbuf.Append(" ,D.F_GIFT_MONEY ");
        sqlbuf.Append(" ,D.F_GIFT_POINT ");
        sqlbuf.Append(" ,D.F_RECHARGE_RULE_ID ");
        sqlbuf.Append(" ,D.F_STATUS ");
        sqlbuf.Append(" FROM D_T_RECHARGE D ");

        return sqlbuf;
    }

    /// <summary>
    /// F_ID, F_ENABLE, F_PAYMETHOD, F_RECHARGE_RULE_ID and F_STATUS go through Parse and throw on
    /// anything not numeric; the three person ids and the three amounts go through TryParse and
    /// fall back to a default.
    /// </summary>
    private RechargeViewModel ReadRecord(SQLiteDataReader sQLiteDataReader)
    {
        RechargeViewModel result = new RechargeViewModel()
        {
            Uid = sQLiteDataReader["F_UID"].ToString(),
            Id = long.Parse(sQLiteDataReader["F_ID"].ToString()),
            Enable = int.Parse(sQLiteDataReader["F_ENABLE"].ToString()),
            CreatedDate = sQLiteDataReader["F_CREATED"].ToString(),
            UpdatedDate = sQLiteDataReader["F_UPDATED"].ToString(),
            Datetime = sQLiteDataReader["F_DATETIME"].ToString(),
            RechargeType = sQLiteDataReader["F_RECHARGE_TYPE"].ToString()
        };

        // Only the numeric code is filled in; other PaymentType members keep their defaults.
        int payMethod = int.Parse(sQLiteDataReader["F_PAYMETHOD"].ToString());
        result.PayMethod = new PaymentType() { Code = payMethod };

        // A NULL or non-numeric id becomes EntityBase.ID_NONE and an Operator is still created, so
        // Cashier is never null after a read; the guider and customer below follow the same rule.
        long cashierId = long.TryParse(sQLiteDataReader["F_CASHIER_ID"].ToString(), out cashierId) ? cashierId : EntityBase.ID_NONE;
        result.Cashier = new Operator(cashierId);

        long guideId = long.TryParse(sQLiteDataReader["F_GUIDER_ID"].ToString(), out guideId) ? guideId : EntityBase.ID_NONE;
        result.Guider = new Guide(guideId);

        long customerId = long.TryParse(sQLiteDataReader["F_CUSTOMER_ID"].ToString(), out customerId) ? customerId : EntityBase.ID_NONE;
        result.Customer = new Customer2() { Id = customerId };

        // A NULL amount reads as zero, so callers cannot tell an unset amount from a zero one.
        result.RechargeMoney = decimal.TryParse(sQLiteDataReader["F_RECHARGE_MONEY"].ToString(), out decimal rechargeMoney) ? rechargeMoney : decimal.Zero;
        result.GiftMoney = decimal.TryParse(sQLiteDataReader["F_GIFT_MONEY"].ToString(), out decimal giftMoney) ? giftMoney : decimal.Zero;
        result.GiftPoint = decimal.TryParse(sQLiteDataReader["F_GIFT_POINT"].ToString(), out decimal giftPoint) ? giftPoint : decimal.Zero;
        result.RechargeRuleId = long.Parse(sQLiteDataReader["F_RECHARGE_RULE_ID"].ToString());
        int status = int.Parse(sQLiteDataReader["F_STATUS"].ToString());
        result.Status = status;

        return result;
    }

    /// <summary>
    /// 判断Uid充值记录是否存在
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="sQLiteConnection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string uid, SQLiteConnection sQLiteConnection)
    {
        // COUNT(1) always yields one row; the null check covers an absent scalar.
        StringBuilder sqlbuf = new StringBuilder(" SELECT COUNT(1) AS F_CNT FROM D_T_RECHARGE WHERE F_UID = @F_UID;  ");
        using (SQLiteCommand sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = sqlbuf.ToString();
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_UID", uid));
            object obj = sQLiteCommand.ExecuteScalar();
            return obj != null && int.Parse(obj.ToString()) > 0;
        }
    }

    /// <summary>
    /// 充值记录
    /// </summary>
    /// <param name="rechargeData"></param>
    /// <param name="sQLiteConnection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRecord(RechargeViewModel rechargeData, SQLiteConnection sQLiteConnection)
    {
        // Writes one row; if a row with the same uid already exists, nothing is written and no
        // error is raised. PayMethod must be set, since its Code is read without a null check.
        StringBuilder sqlbuf = BuildInsertSql();

        using (SQLiteCommand sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = sqlbuf.ToString();
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_UID", rechargeData.Uid));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_UID", rechargeData.Uid));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_ID", rechargeData.Id));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_ENABLE", rechargeData.Enable));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_CREATED", rechargeData.CreatedDate));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_UPDATED", rechargeData.UpdatedDate));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_DATETIME", rechargeData.Datetime));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_RECHARGE_TYPE", rechargeData.RechargeType));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_PAYMETHOD", rechargeData.PayMethod.Code));
            // A missing person or an id at or below EntityBase.ID_NONE is stored as
            // EntityBase.ID_NONE, which ReadRecord reads back as the same value.
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_CASHIER_ID", (rechargeData.Cashier == null || rechargeData.Cashier.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : rechargeData.Cashier.Id)));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_GUIDER_ID", (rechargeData.Guider == null || rechargeData.Guider.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : rechargeData.Guider.Id)));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_CUSTOMER_ID", (rechargeData.Customer == null || rechargeData.Customer.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : rechargeData.Customer.Id)));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_RECHARGE_MONEY", rechargeData.RechargeMoney));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_GIFT_MONEY", rechargeData.GiftMoney));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_GIFT_POINT", rechargeData.GiftPoint));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_RECHARGE_RULE_ID", rechargeData.RechargeRuleId));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_STATUS", rechargeData.Status));

            sQLiteCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 充值记录
    /// </summary>
    /// <param name="rechargeData"></param>
    /// <param name="sQLiteConnection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRecords(List<RechargeViewModel> rechargeData, SQLiteConnection sQLiteConnection)
    {
        // Rows are written one by one with no transaction of their own; an exception stops the
        // loop and leaves earlier rows in place unless the caller's transaction is rolled back.
        foreach (RechargeViewModel item in rechargeData)
        {
            InsertRecord(item, sQLiteConnection);
        }
    }

    /// <summary>
    /// The column list and the value list must stay in the same order, since the SELECT supplies
    /// values by position.
    /// </summary>
    private StringBuilder BuildInsertSql()
    {
        StringBuilder sqlbuf = new StringBuilder(@" INSERT INTO D_T_RECHARGE ( ");
        sqlbuf.Append(" F_UID ");
        sqlbuf.Append(" ,F_ID ");
        sqlbuf.Append(" ,F_ENABLE ");
        sqlbuf.Append(" ,F_CREATED ");
        sqlbuf.Append(" ,F_UPDATED ");
        sqlbuf.Append(" ,F_DATETIME ");
        sqlbuf.Append(" ,F_RECHARGE_TYPE ");
        sqlbuf.Append(" ,F_PAYMETHOD ");
        sqlbuf.Append(" ,F_CASHIER_ID ");
        sqlbuf.Append(" ,F_GUIDER_ID ");
        sqlbuf.Append(" ,F_CUSTOMER_ID ");
        sqlbuf.Append(" ,F_RECHARGE_MONEY ");
        sqlbuf.Append(" ,F_GIFT_MONEY ");
        sqlbuf.Append(" ,F_GIFT_POINT ");
        sqlbuf.Append(" ,F_RECHARGE_RULE_ID ");
        sqlbuf.Append(" ,F_STATUS ");
        sqlbuf.Append(" ) ");
        sqlbuf.Append(" SELECT @F_UID,@F_ID ");
        sqlbuf.Append(" ,@F_ENABLE ");
        sqlbuf.Append(" ,@F_CREATED ");
        sqlbuf.Append(" ,@F_UPDATED ");
        sqlbuf.Append(" ,@F_DATETIME ");
        sqlbuf.Append(" ,@F_RECHARGE_TYPE ");
        sqlbuf.Append(" ,@F_PAYMETHOD ");
        sqlbuf.Append(" ,@F_CASHIER_ID ");
        sqlbuf.Append(" ,@F_GUIDER_ID ");
        sqlbuf.Append(" ,@F_CUSTOMER_ID ");
        sqlbuf.Append(" ,@F_RECHARGE_MONEY ");
        sqlbuf.Append(" ,@F_GIFT_MONEY ");
        sqlbuf.Append(" ,@F_GIFT_POINT ");
        sqlbuf.Append(" ,@F_RECHARGE_RULE_ID ");
        // INSERT ... SELECT with WHERE NOT EXISTS produces no row when the uid is already present,
        // so a duplicate is skipped silently instead of failing on the primary key.
        sqlbuf.Append(" ,@F_STATUS WHERE NOT EXISTS (SELECT F_UID FROM D_T_RECHARGE WHERE F_UID=@F_UID); ");
        return sqlbuf;
    }

    /// <summary>
    /// 充值记录
    /// </summary>
    /// <param name="rechargeData"></param>
    /// <param name="sQLiteConnection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateRecord(RechargeViewModel rechargeData, SQLiteConnection sQLiteConnection)
    {
        // Overwrites every column of the row with this uid from rechargeData, so fields left unset
        // on the model replace stored values; an unknown uid changes nothing and raises no error.
        StringBuilder sqlbuf = BuildUpdateSql();

        using (SQLiteCommand sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = sqlbuf.ToString();
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_ID", rechargeData.Id));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_ENABLE", rechargeData.Enable));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_CREATED", rechargeData.CreatedDate));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_UPDATED", rechargeData.UpdatedDate));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_DATETIME", rechargeData.Datetime));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_RECHARGE_TYPE", rechargeData.RechargeType));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_PAYMETHOD", rechargeData.PayMethod.Code));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_CASHIER_ID", (rechargeData.Cashier == null || rechargeData.Cashier.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : rechargeData.Cashier.Id)));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_GUIDER_ID", (rechargeData.Guider == null || rechargeData.Guider.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : rechargeData.Guider.Id)));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_CUSTOMER_ID", (rechargeData.Customer == null || rechargeData.Customer.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : rechargeData.Customer.Id)));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_RECHARGE_MONEY", rechargeData.RechargeMoney));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_GIFT_MONEY", rechargeData.GiftMoney));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_GIFT_POINT", rechargeData.GiftPoint));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_RECHARGE_RULE_ID", rechargeData.RechargeRuleId));
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_STATUS", rechargeData.Status));
            // F_UID only selects the row in the WHERE clause; an update never changes the uid
            // itself.
            sQLiteCommand.Parameters.Add(new SQLiteParameter("F_UID", rechargeData.Uid));

            sQLiteCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 充值记录
    /// </summary>
    /// <param name="rechargeData"></param>
    /// <param name="sQLiteConnection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateRecords(List<RechargeViewModel> rechargeData, SQLiteConnection sQLiteConnection)
    {
        // Same per-row, no-transaction behavior as InsertRecords.
        foreach (RechargeViewModel item in rechargeData)
        {
            UpdateRecord(item, sQLiteConnection);
        }
    }

    private StringBuilder BuildUpdateSql()
    {
        StringBuilder sqlbuf = new StringBuilder("UPDATE D_T_RECHARGE SET ");
        sqlbuf.Append(" F_ID=@F_ID ");
        sqlbuf.Append(" ,F_ENABLE=@F_ENABLE");
        sqlbuf.Append(" ,F_CREATED=@F_CREATED ");
        sqlbuf.Append(" ,F_UPDATED=@F_UPDATED ");
        sqlbuf.Append(" ,F_DATETIME=@F_DATETIME ");
        sqlbuf.Append(" ,F_RECHARGE_TYPE=@F_RECHARGE_TYPE ");
        sqlbuf.Append(" ,F_PAYMETHOD=@F_PAYMETHOD ");
        sqlbuf.Append(" ,F_CASHIER_ID=@F_CASHIER_ID ");
        sqlbuf.Append(" ,F_GUIDER_ID=@F_GUIDER_ID ");
        sqlbuf.Append(" ,F_CUSTOMER_ID=@F_CUSTOMER_ID ");
        sqlbuf.Append(" ,F_RECHARGE_MONEY=@F_RECHARGE_MONEY ");
        sqlbuf.Append(" ,F_GIFT_MONEY=@F_GIFT_MONEY ");
        sqlbuf.Append(" ,F_GIFT_POINT=@F_GIFT_POINT ");
        sqlbuf.Append(" ,F_RECHARGE_RULE_ID=@F_RECHARGE_RULE_ID ");
        sqlbuf.Append(" ,F_STATUS=@F_STATUS ");
        sqlbuf.Append(" WHERE F_UID=@F_UID ");
        return sqlbuf;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableRecord(string uid, SQLiteConnection sQLiteConnection)
    {
        // Read, change, write: the whole stored row is loaded so UpdateRecord can write it back
        // with only Enable changed; the nested calls re-enter this instance's lock, and an unknown
        // uid is ignored.
        RechargeViewModel rechargeData = FindByUid(uid, sQLiteConnection);
        if (rechargeData != null)
        {
            rechargeData.Enable = EntityBase.ENABLE_DISABLED;
            UpdateRecord(rechargeData, sQLiteConnection);
        }
    }

    /// <summary>
    /// 充值记录
    /// </summary>
    /// <param name="uids"></param>
    /// <param name="sQLiteConnection"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableRecords(List<string> uids, SQLiteConnection sQLiteConnection)
    {
        // Each uid costs one SELECT and one UPDATE; unknown uids are skipped.
        foreach (string item in uids)
        {
            DisableRecord(item, sQLiteConnection);
        }
    }

    /// <summary>
    /// 清空数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ResetTable(SQLiteConnection sQLiteConnection)
    {
        // Removes every row but keeps the table, so no CreateTable call is needed afterwards.
        StringBuilder strBuilder = new StringBuilder("DELETE FROM D_T_RECHARGE;");
        using (SQLiteCommand sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = strBuilder.ToString();
            sQLiteCommand.ExecuteNonQuery();
        }
    }
}
