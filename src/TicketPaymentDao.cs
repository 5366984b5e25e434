/*
 * Data access for the tb_ticket_payment SQLite table, which holds payment rows keyed by uid and
 * linked to a ticket by ticket_uid and ticket_id. One lazily created instance serves all callers,
 * and every public method is marked Synchronized, so calls on it run one at a time. Callers pass
 * in an open SQLiteConnection and own its lifetime and any transaction; this class only builds
 * commands on it. Reads map rows through BuildTicketPayment using the shared column list from
 * CreateSelectBaseSql, and writes bind named parameters. Disabling changes a row's enable column
 * and rewrites the row through Update rather than removing it.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Text;
using App.Customers;

internal sealed class TicketPaymentDao
{
    private static TicketPaymentDao instance;
    private TicketPaymentDao()
    {
    }

    /// <summary>
    /// On this static method the Synchronized attribute locks on the type, so two first calls
    /// cannot both create an instance.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static TicketPaymentDao GetInstance()
    {
        if (instance == null)
        {
            instance = new TicketPaymentDao();
        }
        return instance;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void CreateSchema(SQLiteConnection dbConnect)
    {
        using (SQLiteCommand cmd = dbConnect.CreateCommand())
        {
            // IF NOT EXISTS makes repeated schema creation a no-op once the table exists.
            cmd.CommandText = CreateTbSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    private StringBuilder CreateTbSql()
    {
        StringBuilder sql = new StringBuilder("CREATE TABLE IF NOT EXISTS `tb_ticket_payment` (");
        sql.Append("   `uid`            TEXT    NOT NULL,");
        sql.Append("   `id`             INTEGER NOT NULL,");
        sql.Append("   `enable`         INTEGER NOT NULL,");
        sql.Append("   `created_date`   TEXT    NOT NULL,");
        sql.Append("   `updated_date`   TEXT    NOT NULL,");
        sql.Append("   `ticket_uid`     TEXT    NOT NULL,");
        sql.Append("   `ticket_id`      INTEGER NOT NULL,");
        sql.Append("   `pay_method`     INTEGER NOT NULL,");
        // Amount is stored as TEXT, so BuildTicketPayment parses it back into a decimal, and the
        // SUM in QueryIdAmountPairs runs over this text column.
        sql.Append("   `amount`         TEXT    NOT NULL,");
        // uid is the only key: inserting an existing uid raises a constraint error, and Update
        // matches rows on this same column.
        sql.Append("   PRIMARY KEY (`uid`)");
        sql.Append(");");

        return sql;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public TicketPayment FindByUid(string uid, SQLiteConnection dbConnect)
    {
        TicketPayment ret = null;
        StringBuilder sql = CreateSelectBaseSql();
        // Because uid is the primary key, at most one row matches; the method returns that row, or
        // null when none does.
        sql.Append(" WHERE uid=@Uid");
        using (SQLiteCommand cmd = dbConnect.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Uid", uid));
            SQLiteDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                ret = BuildTicketPayment(dr);
            }
            dr.Close();
        }
        return ret;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<TicketPayment> ListByUid(string ticketUid, SQLiteConnection dbConnect)
    {
        List<TicketPayment> ret = new List<TicketPayment>();
        StringBuilder sql = CreateSelectBaseSql();
        // Filters on ticket_uid, not on the row's own uid, returning every payment of one ticket,
        // disabled ones included, or an empty list.
        sql.Append(" WHERE ticket_uid=@TicketUid");
        using (SQLiteCommand cmd = dbConnect.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@TicketUid", ticketUid));
            SQLiteDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                ret.Add(BuildTicketPayment(dr));
            }
            dr.Close();
        }
        return ret;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<TicketPayment> ListAll(SQLiteConnection dbConnect)
    {
        List<TicketPayment> ret = new List<TicketPayment>();
        // There is no WHERE clause, so every row is returned whatever its enable value.
        StringBuilder sql = CreateSelectBaseSql();

        using (SQLiteCommand cmd = dbConnect.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            SQLiteDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                ret.Add(BuildTicketPayment(dr));
            }
            dr.Close();
        }
        return ret;
    }

    /// <summary>
    /// 按支付方式汇总金额
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<Dictionary<int, object>> QueryIdAmountPairs(string startDate, string endDate, SQLiteConnection dbConnect)
    {
        List<Dictionary<int, object>> ret = new List<Dictionary<int, object>>();
        // Groups enabled payments by pay_method and sums their amounts, returning one single-entry
        // dictionary per method; for example, two method-1 rows of 10 and 5.5 give a dictionary
        // mapping 1 to 15.5.
        StringBuilder sql = new StringBuilder("SELECT pay_method AS code");
        sql.Append(" , SUM(amount) AS amount");
        sql.Append(" FROM tb_ticket_payment");
        sql.Append(" WHERE enable=1");
        // Dates are compared as text and both bounds are inclusive, so startDate and endDate must
        // use the same string format as created_date for the range to hold.
        sql.Append(" AND created_date>=@StartDate");
        sql.Append(" AND created_date<=@EndDate");
        sql.Append(" GROUP BY pay_method");
        using (SQLiteCommand cmd = dbConnect.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@StartDate", startDate));
            cmd.Parameters.Add(new SQLiteParameter("@EndDate", endDate));
            SQLiteDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                // Each pay_method group yields exactly one row, so no key repeats across the
                // returned dictionaries.
                int code = int.Parse(dr["code"].ToString());
                decimal amount = decimal.Parse(dr["amount"].ToString());
                Dictionary<int, object> pair = new Dictionary<int, object>();
                pair.Add(code, amount);
                ret.Add(pair);
            }
            dr.Close();
        }
        return ret;
    }

    private StringBuilder CreateSelectBaseSql()
    {
        // This projection is shared by FindByUid, ListByUid and ListAll; BuildTicketPayment reads
        // columns by name, so any added column needs a matching read there.
        StringBuilder sql = new StringBuilder("SELECT `uid`");
        sql.Append(" , `id`");
        sql.Append(" , `enable`");
        sql.Append(" , `created_date`");
        sql.Append(" , `updated_date`");
        sql.Append(" , `ticket_uid`");
        sql.Append(" , `ticket_id`");
        sql.Append(" , `pay_method`");
        sql.Append(" , `amount`");
        sql.Append(" FROM tb_ticket_payment");
        return sql;
    }

    /// <summary>
    /// 从dataReader构建对象
    /// </summary>
    /// <param name="dr"></param>
    /// <returns></returns>
    private TicketPayment BuildTicketPayment(SQLiteDataReader dr)
    {
        TicketPayment ret = new TicketPayment
        {
            Uid = dr["uid"].ToString(),
            Id = long.Parse(dr["id"].ToString()),
            Enable = int.Parse(dr["enable"].ToString()),
            CreatedDate = dr["created_date"].ToString(),
            UpdatedDate = dr["updated_date"].ToString(),
            TicketUid = dr["ticket_uid"].ToString(),
            TicketId = long.Parse(dr["ticket_id"].ToString()),
        };
        // Only the payment type code is read from the row, and the rest of PaymentType keeps its
        // defaults.
        ret.PayMethod = new PaymentType { Code = int.Parse(dr["pay_method"].ToString()) };
        decimal amount;
        // Amount text is parsed with the invariant culture, so "12.50" reads as 12.50 whatever the
        // machine settings; text that fails to parse becomes zero instead of throwing.
        bool parsed = decimal.TryParse(dr["amount"].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out amount);
        ret.Amount = parsed ? amount : decimal.Zero;
        return ret;
    }

    /// <summary>
    /// 检测是否存在
    /// </summary>
    /// <param name="uid"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string uid, SQLiteConnection dbConnect)
    {
        StringBuilder sql = new StringBuilder("SELECT count(1) FROM tb_ticket_payment WHERE uid=@Uid");
        using (SQLiteCommand cmd = dbConnect.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Uid", uid));
            object result = cmd.ExecuteScalar();
            // count(1) always returns one row, so the result is true exactly when some row has
            // this uid, whether enabled or disabled.
            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// 插入
    /// </summary>
    /// <param name="entity"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Insert(TicketPayment entity, SQLiteConnection dbConnect)
    {
        StringBuilder sql = CreateInsertSql();

        using (SQLiteCommand cmd = dbConnect.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Uid", entity.Uid));
            cmd.Parameters.Add(new SQLiteParameter("@Id", entity.Id));
            cmd.Parameters.Add(new SQLiteParameter("@Enable", entity.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@CreatedDate", entity.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@UpdatedDate", entity.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@TicketUid", entity.TicketUid));
            cmd.Parameters.Add(new SQLiteParameter("@TicketId", entity.TicketId));
            // PayMethod must be non-null here, since its Code is what gets stored.
            cmd.Parameters.Add(new SQLiteParameter("@PayMethod", entity.PayMethod.Code));
            cmd.Parameters.Add(new SQLiteParameter("@Amount", entity.Amount));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 插入
    /// </summary>
    /// <param name="list"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Insert(List<TicketPayment> list, SQLiteConnection dbConnect)
    {
        // Each item is inserted on the caller's connection with no transaction of its own, so a
        // failure partway leaves earlier rows in place unless the caller rolls back.
        foreach (var item in list)
        {
            Insert(item, dbConnect);
        }
    }

    /// <summary>
    /// 构建插入sql
    /// </summary>
    /// <returns></returns>
    private StringBuilder CreateInsertSql()
    {
        StringBuilder sql = new StringBuilder("INSERT INTO tb_ticket_payment");
        sql.Append(" (");
        sql.Append("uid");
        sql.Append(", id");
        sql.Append(", enable");
        sql.Append(", created_date");
        sql.Append(", updated_date");
        sql.Append(", ticket_uid");
        sql.Append(", ticket_id");
        sql.Append(", pay_method");
        sql.Append(", amount");
        sql.Append(")");
        sql.Append(" VALUES");
        sql.Append(" (");
        sql.Append("@Uid");
        sql.Append(", @Id");
        sql.Append(", @Enable");
        sql.Append(", @CreatedDate");
        sql.Append(", @UpdatedDate");
        sql.Append(", @TicketUid");
        sql.Append(", @TicketId");
        sql.Append(", @PayMethod");
        sql.Append(", @Amount");
        sql.Append(")");
        return sql;
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="entity"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Update(TicketPayment entity, SQLiteConnection dbConnect)
    {
        // Every column except uid is overwritten from the entity, so the entity must be fully
        // populated, not just its changed fields; a uid with no row updates nothing and raises no
        // error.
        StringBuilder sql = CreateUpdateBase();
        using (SQLiteCommand cmd = dbConnect.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            // Parameters bind by name, so their order here need not follow the SET list; @Uid
            // feeds only the WHERE clause.
            cmd.Parameters.Add(new SQLiteParameter("@Id", entity.Id));
            cmd.Parameters.Add(new SQLiteParameter("@Enable", entity.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@CreatedDate", entity.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@UpdatedDate", entity.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@TicketUid", entity.TicketUid));
            cmd.Parameters.Add(new SQLiteParameter("@TicketId", entity.TicketId));
            cmd.Parameters.Add(new SQLiteParameter("@PayMethod", entity.PayMethod.Code));
            cmd.Parameters.Add(new SQLiteParameter("@Amount", entity.Amount));
            cmd.Parameters.Add(new SQLiteParameter("@Uid", entity.Uid));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    /// <param name="list"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateAll(List<TicketPayment> list, SQLiteConnection dbConnect)
    {
        // As with the list Insert, updates run one by one with no transaction here; an entity
        // whose uid has no row is passed over without error.
        foreach (var item in list)
        {
            Update(item, dbConnect);
        }
    }

    /// <summary>
    /// 构建更新sql
    /// </summary>
    /// <returns></returns>
    private StringBuilder CreateUpdateBase()
    {
        StringBuilder sql = new StringBuilder("UPDATE tb_ticket_payment SET");
        sql.Append(" id=@Id,");
        sql.Append(" enable=@Enable,");
        sql.Append(" created_date=@CreatedDate,");
        sql.Append(" updated_date=@UpdatedDate,");
        sql.Append(" ticket_uid=@TicketUid,");
        sql.Append(" ticket_id=@TicketId,");
        sql.Append(" pay_method=@PayMethod,");
        sql.Append(" amount=@Amount");
        sql.Append(" WHERE uid=@Uid");

        return sql;
    }

    /// <summary>
    /// 根据uid置为无效
    /// </summary>
    /// <param name="uid"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DisableByUid(string uid, SQLiteConnection dbConnect)
    {
        // The full row is read first so the rewrite in Update keeps its other columns; a missing
        // uid is skipped silently.
        TicketPayment entity = FindByUid(uid, dbConnect);
        if (entity != null)
        {
            // Only enable changes, and updated_date keeps the loaded value.
            entity.Enable = EntityBase.ENABLE_DISABLED;
            Update(entity, dbConnect);
        }
    }

    /// <summary>
    /// 批量置为无效
    /// </summary>
    /// <param name="uids"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DisableAll(List<string> uids, SQLiteConnection dbConnect)
    {
        // Each uid is looked up and rewritten in turn on the caller's connection, which takes two
        // statements per uid.
        foreach (string uid in uids)
        {
            DisableByUid(uid, dbConnect);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DropSchema(SQLiteConnection dbConnect)
    {
        // IF EXISTS lets this run even when the table was never created; when it does exist, all
        // its payment rows are lost.
        StringBuilder sql = new StringBuilder("DROP TABLE IF EXISTS tb_ticket_payment");
        using (SQLiteCommand cmd = dbConnect.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.ExecuteNonQuery();
        }
    }
}
