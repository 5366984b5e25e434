/*
 * Stores payment type rows in the SQLite table t_guide_rule and maps them to PaymentType objects.
 * One shared instance comes from GetInstance, and every public method is synchronized on it; each
 * takes a connection the caller has already opened and does no transaction handling of its own.
 * Reads build on a common SELECT text and ModelFromDataReader, writes bind named parameters to
 * fixed SQL, DisableById removes a row softly by rewriting it with EntityBase.ENABLE_DISABLED, and
 * ResetTable deletes rows outright. CreateSchema has to have run before any other call touches the
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 支付方式数据持久处理
/// </summary>
sealed class PaymentTypeRepository
{
    private static PaymentTypeRepository singletonInstance = null;

    private PaymentTypeRepository() { }

    /// <summary>
    /// 获取当前(线程安全)
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PaymentTypeRepository GetInstance()
    {
        // The Synchronized attribute on this static method locks on the type, so only one instance
        // is ever built.
        if (singletonInstance == null)
        {
            singletonInstance = new PaymentTypeRepository();
        }
        return singletonInstance;
    }

    /// <summary>
    /// 数据表初始化
    /// </summary>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateSchema(SQLiteConnection conn)
    {
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            // The text holds two statements, the table and its index; both use IF NOT EXISTS, so
            // calling this again on an existing database changes nothing.
            comm.CommandText = CreateTableSql().ToString();
            comm.ExecuteNonQuery();
        }
    }

    #region 创建数据表

    /// <summary>
    /// Builds the DDL: id is the primary key and uid gets a unique index of its own, so inserting a
    /// duplicate id or uid fails; columns with DEFAULT 0 take that value when a statement omits
    /// them.
    /// </summary>
    private StringBuilder CreateTableSql()
    {
        StringBuilder sql = new StringBuilder("CREATE TABLE IF NOT EXISTS t_guide_rule (");
        sql.Append("id INTEGER NOT NULL,");
        sql.Append("uid TEXT NOT NULL,");
        sql.Append("enable INTEGER NOT NULL,");
        sql.Append("created_date TEXT NOT NULL,");
        sql.Append("updated_date TEXT NOT NULL,");
        sql.Append("code INTEGER NOT NULL DEFAULT 0,");
        sql.Append("name TEXT NOT NULL,");
        sql.Append("show_in_client INTEGER NOT NULL DEFAULT 0,");
        sql.Append("use_for_recharge INTEGER NOT NULL DEFAULT 0,");
        sql.Append("surcharge NUMERIC NOT NULL DEFAULT 0,");
        sql.Append("reorder INTEGER NOT NULL DEFAULT 0,");
        sql.Append("is_system INTEGER NOT NULL DEFAULT 0,");
        sql.Append("CONSTRAINT id_PK PRIMARY KEY (id));");
        sql.Append(" ");
        sql.Append("CREATE UNIQUE INDEX IF NOT EXISTS uid_name_UNIQUE ON t_guide_rule (uid ASC);");
        return sql;
    }

    #endregion

    #region 支付方式处理

    /// <summary>
    /// 支付方式查询(id主键)
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PaymentType FindById(long id, SQLiteConnection conn)
    {
        PaymentType type = null;
        StringBuilder sql = SelectSql();
        // No enable filter here, so a disabled row is still returned for its id.
        sql.Append(" WHERE a.id = @id;");
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql.ToString();
            comm.Parameters.Add(new SQLiteParameter("@id", id));
            SQLiteDataReader reader = comm.ExecuteReader();
            // Only the first row is read; id is the primary key, so there is at most one.
            if (reader.Read())
            {
                type = ModelFromDataReader(reader);
            }
            reader.Close();
        }
        return type;
    }

    /// <summary>
    /// 支付方式查询(Code关键字)
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PaymentType FindByCode(int code, SQLiteConnection conn)
    {
        PaymentType type = null;
        StringBuilder sql = SelectSql();
        // Code is not unique in the schema, so disabled rows are skipped and LIMIT 1 picks one of
        // possibly several enabled matches, in no stated order.
        sql.Append(" WHERE a.code = @code");
        // ENABLE_DISABLED is concatenated into the text rather than bound, so it has to stay a
        // numeric constant.
        sql.Append(" AND a.enable != " + EntityBase.ENABLE_DISABLED);
        sql.Append(" LIMIT 1;");
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql.ToString();
            comm.Parameters.Add(new SQLiteParameter("@code", code));
            SQLiteDataReader reader = comm.ExecuteReader();
            if (reader.Read())
            {
                type = ModelFromDataReader(reader);
            }
            reader.Close();
        }
        return type;
    }

    /// <summary>
    /// 查询所有支付方式
    /// </summary>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PaymentType> GetAll(SQLiteConnection conn)
    {
        List<PaymentType> types = new List<PaymentType>();
        StringBuilder sql = SelectSql();
        sql.Append(" WHERE a.enable != " + EntityBase.ENABLE_DISABLED);
        // Rows sort by reorder, then by code compared as an integer; disabled rows are left out,
        // and an empty table gives an empty list.
        sql.Append(" ORDER BY a.reorder ASC, CAST(a.code AS INTEGER) ASC;");
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql.ToString();
            SQLiteDataReader reader = comm.ExecuteReader();
            while (reader.Read())
            {
                types.Add(ModelFromDataReader(reader));
            }
            reader.Close();
        }
        return types;
    }

    /// <summary>
    /// Shared column list for the three lookups; callers append their own WHERE, ORDER BY or LIMIT
    /// clauses after the FROM alias a.
    /// </summary>
    private StringBuilder SelectSql()
    {
        StringBuilder sql = new StringBuilder("SELECT");
        sql.Append(" a.id,");
        sql.Append(" a.uid,");
        sql.Append(" a.enable,");
        sql.Append(" a.created_date,");
        sql.Append(" a.updated_date,");
        sql.Append(" a.is_system,");
        sql.Append(" a.reorder,");
        sql.Append(" a.code,");
        sql.Append(" a.name,");
        sql.Append(" a.show_in_client,");
        sql.Append(" a.use_for_recharge,");
        sql.Append(" a.surcharge");
        sql.Append(" FROM t_guide_rule AS a");
        return sql;
    }

    private PaymentType ModelFromDataReader(SQLiteDataReader reader)
    {
        // Required columns go through Parse, so a NULL or non-numeric value in id, enable or code
        // throws FormatException, while a NULL text column becomes an empty string.
        PaymentType type = new PaymentType()
        {
            Uid = reader["uid"].ToString(),
            Id = long.Parse(reader["id"].ToString()),
            Enable = int.Parse(reader["enable"].ToString()),
            CreatedDate = reader["created_date"].ToString(),
            UpdatedDate = reader["updated_date"].ToString(),
            Code = int.Parse(reader["code"].ToString()),
            Name = reader["name"].ToString(),
        };
        int tempValue;
        decimal tempDecimal;
        bool result;
        // Optional columns use TryParse with fallbacks: a flag is true only for exactly 1 (a
        // stored 2 reads as false), and an unparsable surcharge or reorder becomes 0.
        result = int.TryParse(reader["show_in_client"].ToString(), out tempValue);
        type.ShowInClient = result && tempValue == 1;
        result = int.TryParse(reader["use_for_recharge"].ToString(), out tempValue);
        type.UseForRecharge = result && tempValue == 1;
        result = decimal.TryParse(reader["surcharge"].ToString(), out tempDecimal);
        type.Surcharge = result ? tempDecimal : decimal.Zero;
        result = int.TryParse(reader["reorder"].ToString(), out tempValue);
        type.Reorder = result ? tempValue : 0;
        result = int.TryParse(reader["is_system"].ToString(), out tempValue);
        type.IsSystem = result && tempValue == 1;
        return type;
    }

    /// <summary>
    /// 检查id是否已经使用
    /// </summary>
    /// <param name="id"></param>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection conn)
    {
        // The query returns the id itself, or null when no row matches. The check then treats
        // any returned value as a match.
        StringBuilder sql = new StringBuilder("SELECT id FROM t_guide_rule WHERE id=@id;");
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql.ToString();
            comm.Parameters.Add(new SQLiteParameter("@id", id));
            Object result = comm.ExecuteScalar();
            return result != null && !(result is DBNull);
        }
    }

    /// <summary>
    /// 检查code是否已经使用
    /// </summary>
    /// <param name="code"></param>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByCode(int code, SQLiteConnection conn)
    {
        // Counts only enabled rows, so a code used solely by disabled rows reads as free; one
        // enabled and one disabled row with code 5 gives COUNT 1 and true.
        StringBuilder sql = new StringBuilder("SELECT COUNT(id) FROM t_guide_rule WHERE code=@code AND enable != " + EntityBase.ENABLE_DISABLED + ";");
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql.ToString();
            comm.Parameters.Add(new SQLiteParameter("@code", code));
            Object result = comm.ExecuteScalar();
            return result != null && Int32.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// 插入支付方式记录
    /// </summary>
    /// <param name="type"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(PaymentType type, SQLiteConnection conn)
    {
        // Writes every column, including the caller's id, so the id is not generated here; a
        // duplicate id or uid makes ExecuteNonQuery throw a SQLiteException.
        StringBuilder sql = InsertSql();
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql.ToString();
            comm.Parameters.Add(new SQLiteParameter("@uid", type.Uid));
            comm.Parameters.Add(new SQLiteParameter("@id", type.Id));
            comm.Parameters.Add(new SQLiteParameter("@enable", type.Enable));
            comm.Parameters.Add(new SQLiteParameter("@created_date", type.CreatedDate));
            comm.Parameters.Add(new SQLiteParameter("@updated_date", type.UpdatedDate));
            comm.Parameters.Add(new SQLiteParameter("@code", type.Code));
            comm.Parameters.Add(new SQLiteParameter("@name", type.Name));
            // Booleans are stored as 1 or 0, which ModelFromDataReader reads back through its
            // equals-1 check.
            comm.Parameters.Add(new SQLiteParameter("@show_in_client", type.ShowInClient ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@use_for_recharge", type.UseForRecharge ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@surcharge", type.Surcharge));
            comm.Parameters.Add(new SQLiteParameter("@reorder", type.Reorder));
            comm.Parameters.Add(new SQLiteParameter("@is_system", type.IsSystem ? 1 : 0));
            comm.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 批量插入支付方式
    /// </summary>
    /// <param name="types"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(List<PaymentType> types, SQLiteConnection conn)
    {
        // Each row is a separate statement with no transaction here, so a failure part way leaves
        // earlier rows written unless the caller wrapped the calls in one; a null list throws.
        foreach (PaymentType type in types)
        {
            Insert(type, conn);
        }
    }

    /// <summary>
    /// Parameter names in VALUES must match those bound in Insert; columns and values follow the
    /// same order.
    /// </summary>
    StringBuilder InsertSql()
    {
        StringBuilder sql = new StringBuilder("INSERT INTO t_guide_rule (");
        sql.Append("uid,");
        sql.Append("id,");
        sql.Append("enable,");
        sql.Append("created_date,");
        sql.Append("updated_date,");
        sql.Append("code,");
        sql.Append("name,");
        sql.Append("show_in_client,");
        sql.Append("use_for_recharge,");
        sql.Append("surcharge,");
        sql.Append("reorder,");
        sql.Append("is_system");
        sql.Append(") VALUES (");
        sql.Append("@uid,");
        sql.Append("@id,");
        sql.Append("@enable,");
        sql.Append("@created_date,");
        sql.Append("@updated_date,");
        sql.Append("@code,");
        sql.Append("@name,");
        sql.Append("@show_in_client,");
        sql.Append("@use_for_recharge,");
        sql.Append("@surcharge,");
        sql.Append("@reorder,");
        sql.Append("@is_system");
        sql.Append(");");
        return sql;
    }


    /// <summary>
    /// 更新支付方式记录
    /// </summary>
    /// <param name="type"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(PaymentType type, SQLiteConnection conn)
    {
        // Rewrites every column except uid, matched by id; when no row has that id nothing changes
        // and no error is raised.
        StringBuilder sql = UpdateSql();
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql.ToString();
            comm.Parameters.Add(new SQLiteParameter("@enable", type.Enable));
            comm.Parameters.Add(new SQLiteParameter("@created_date", type.CreatedDate));
            comm.Parameters.Add(new SQLiteParameter("@updated_date", type.UpdatedDate));
            comm.Parameters.Add(new SQLiteParameter("@code", type.Code));
            comm.Parameters.Add(new SQLiteParameter("@name", type.Name));
            comm.Parameters.Add(new SQLiteParameter("@show_in_client", type.ShowInClient ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@use_for_recharge", type.UseForRecharge ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@surcharge", type.Surcharge));
            comm.Parameters.Add(new SQLiteParameter("@reorder", type.Reorder));
            comm.Parameters.Add(new SQLiteParameter("@is_system", type.IsSystem ? 1 : 0));
            // Parameters are bound by name, so @id coming last still fills the WHERE clause.
            comm.Parameters.Add(new SQLiteParameter("@id", type.Id));
            comm.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 批量更新支付方式
    /// </summary>
    /// <param name="types"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<PaymentType> types, SQLiteConnection conn)
    {
        // Same per-row behavior as the batch insert: separate statements and no transaction of its
        // own.
        foreach (PaymentType type in types)
        {
            Update(type, conn);
        }
    }

    StringBuilder UpdateSql()
    {
        StringBuilder sql = new StringBuilder("UPDATE t_guide_rule SET ");
        sql.Append("enable = @enable,");
        sql.Append("created_date = @created_date,");
        sql.Append("updated_date = @updated_date,");
        sql.Append("code = @code,");
        sql.Append("name = @name,");
        sql.Append("show_in_client = @show_in_client,");
        sql.Append("use_for_recharge = @use_for_recharge,");
        sql.Append("surcharge = @surcharge,");
        sql.Append("reorder = @reorder,");
        sql.Append("is_system = @is_system ");
        sql.Append("WHERE id = @id;");
        return sql;
    }

    #endregion

    #region 支付方式删除
    /// <summary>
    /// 通过id禁用支付方式
    /// </summary>
    /// <param name="id"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableById(long id, SQLiteConnection conn)
    {
        // The row is read back in full and rewritten with Enable set to ENABLE_DISABLED, so all
        // other columns keep their stored values; an unknown id does nothing.
        PaymentType type = FindById(id, conn);
        if (type != null)
        {
            type.Enable = EntityBase.ENABLE_DISABLED;
            Update(type, conn);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<long> idlist, SQLiteConnection conn)
    {
        // Each id is disabled on its own; unknown ids are skipped without error.
        foreach (long id in idlist)
        {
            DisableById(id, conn);
        }
    }

    /// <summary>
    /// 清理数据表
    /// </summary>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ResetTable(SQLiteConnection conn)
    {
        // Deletes every row, enabled or disabled, whose id no sales_pay_item row references
        // through guide_rule_id, keeping referenced rows. Under SQL's NOT IN rules, a single NULL
        // guide_rule_id makes the test unknown for every row, and nothing is deleted.
        StringBuilder sql = new StringBuilder("DELETE FROM t_guide_rule WHERE id NOT IN (select p.guide_rule_id FROM sales_pay_item as p);");
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = sql.ToString();
            comm.ExecuteNonQuery();
        }
    }
    #endregion
}
