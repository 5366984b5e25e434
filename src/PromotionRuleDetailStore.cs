/*
 * Stores coupon rule records of type PromotionRule in the SQLite table tb_promotion_coupon_rule,
 * as a lazily created singleton. Every public method takes a connection from the caller and builds
 * one parameterized command on it, so connection lifetime and any transaction belong to the
 * caller. Private builder methods assemble the insert, update and select statements. Their column
 * lists and parameter names must stay matched with the parameters added in Insert and Update and
 * with the names ToPromotionRule reads. The batch methods loop over the single-row ones on the
 * same connection.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;

internal sealed class PromotionRuleDetailStore
{

    /// <summary>
    /// Created on the first GetInstance call and shared by every caller afterwards.
    /// </summary>
    private static PromotionRuleDetailStore instance;

    private PromotionRuleDetailStore()
    {
    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so concurrent first calls still create
    /// just one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionRuleDetailStore GetInstance()
    {
        if (instance == null)
        {
            instance = new PromotionRuleDetailStore();
        }

        return instance;
    }

    /// <summary>
    /// 根据ID判断是否存在
    /// </summary>
    /// <param name="id">主键</param>
    /// <param name="con">数据库连接</param>
    /// <returns>是否存在</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection con)
    {
        // Synchronized on these instance methods locks on the singleton, so only one of its
        // database calls runs at a time across threads. COUNT(*) comes back as a scalar, is parsed
        // from its text form, and any count above zero means at least one row has this id.
        StringBuilder sbSql = new StringBuilder("SELECT COUNT(*) FROM tb_promotion_coupon_rule WHERE id = @id ");
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sbSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@id", id));

            object obj = cmd.ExecuteScalar();
            return obj != null && int.Parse(obj.ToString()) > 0;
        }
    }

    /// <summary>
    /// 转换为优惠券规则对象
    /// </summary>
    /// <param name="rd"></param>
    /// <returns></returns>
    private PromotionRule ToPromotionRule(SQLiteDataReader rd)
    {
        // Columns are looked up by name, so each name here must match a column selected by
        // SelectForAdd. Ids and numbers are parsed from the column's text form; a value that is
        // not a valid number of the target type makes that Parse throw FormatException and the
        // whole row fails. Dates and text are kept as unparsed strings.
        return new PromotionRule()
        {
            Uid = rd["uid"].ToString(),
            Id = long.Parse(rd["id"].ToString()),
            Enable = int.Parse(rd["enable"].ToString()),
            CreatedDate = rd["created_date"].ToString(),
            UpdatedDate = rd["updated_date"].ToString(),
            Description = rd["description"].ToString(),
            ProductId = long.Parse(rd["product_id"].ToString()),
            Times = int.Parse(rd["times"].ToString()),
            Price = decimal.Parse(rd["price"].ToString()),
            TimeLimitType = int.Parse(rd["time_limit_type"].ToString()),
            DurationInDays = int.Parse(rd["duration_in_days"].ToString()),
            LimitBeginDateTime = rd["limit_begin_date_time"].ToString(),
            LimitEndDateTime = rd["limit_end_date_time"].ToString(),
            UsageLimitType = int.Parse(rd["usage_limit_type"].ToString()),
            UsageLimitTimes = int.Parse(rd["usage_limit_times"].ToString()),
            PassProductType = int.Parse(rd["pass_product_type"].ToString()),
            PromotionRuleUserId = long.Parse(rd["promotion_rule_user_id"].ToString()),
            PromotionRuleId = long.Parse(rd["promotion_rule_id"].ToString())
        };
    }

    /// <summary>
    /// 增加方法
    /// </summary>
    /// <param name="entity">对象</param>
    /// <param name="con">数据库连接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(PromotionRule entity, SQLiteConnection con)
    {
        // Parameter names added below must match the @ placeholders produced by BuildInsertSql;
        // SQLite binds them by name, so the order of the Add calls does not matter.
        StringBuilder sbSql = BuildInsertSql();
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sbSql.ToString();

            cmd.Parameters.Add(new SQLiteParameter("@uid", entity.Uid));
            cmd.Parameters.Add(new SQLiteParameter("@id", entity.Id));
            cmd.Parameters.Add(new SQLiteParameter("@enable", entity.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@created_date", entity.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@updated_date", entity.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@description", entity.Description));
            cmd.Parameters.Add(new SQLiteParameter("@product_id", entity.ProductId));
            cmd.Parameters.Add(new SQLiteParameter("@times", entity.Times));
            cmd.Parameters.Add(new SQLiteParameter("@price", entity.Price));
            cmd.Parameters.Add(new SQLiteParameter("@time_limit_type", entity.TimeLimitType));
            cmd.Parameters.Add(new SQLiteParameter("@duration_in_days", entity.DurationInDays));
            cmd.Parameters.Add(new SQLiteParameter("@limit_begin_date_time", entity.LimitBeginDateTime));
            cmd.Parameters.Add(new SQLiteParameter("@limit_end_date_time", entity.LimitEndDateTime));
            cmd.Parameters.Add(new SQLiteParameter("@usage_limit_type", entity.UsageLimitType));
            cmd.Parameters.Add(new SQLiteParameter("@usage_limit_times", entity.UsageLimitTimes));
            cmd.Parameters.Add(new SQLiteParameter("@pass_product_type", entity.PassProductType));
            cmd.Parameters.Add(new SQLiteParameter("@promotion_rule_user_id", entity.PromotionRuleUserId));
            cmd.Parameters.Add(new SQLiteParameter("@promotion_rule_id", entity.PromotionRuleId));

            // The table declares no primary key or unique constraint, so inserting an id that
            // already exists adds a second row with that id instead of failing.
            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 批量增加方法
    /// </summary>
    /// <param name="entityList">对象集合</param>
    /// <param name="con">数据库连接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<PromotionRule> entityList, SQLiteConnection con)
    {
        // Each entity is inserted with its own command on the caller's connection. Nothing here
        // wraps the loop in a transaction, so if one insert throws, the rows before it stay
        // written unless the caller rolls back its own transaction. A null list throws
        // NullReferenceException at the foreach.
        foreach (PromotionRule entity in entityList)
        {
            this.Insert(entity, con);
        }
    }

    /// <summary>
    /// 新增语句
    /// </summary>
    /// <returns></returns>
    private StringBuilder BuildInsertSql()
    {
        // Eighteen columns are listed, followed by eighteen placeholders in the same order. A new
        // column means extending both lists here, the parameters in Insert and the reads in
        // ToPromotionRule.
        StringBuilder sbSql = new StringBuilder("INSERT INTO ");
        sbSql.Append("tb_promotion_coupon_rule");
        sbSql.Append(" (uid, ");
        sbSql.Append("id, ");
        sbSql.Append("enable, ");
        sbSql.Append("created_date, ");
        sbSql.Append("updated_date, ");
        sbSql.Append("description, ");
        sbSql.Append("product_id, ");
        sbSql.Append("times, ");
        sbSql.Append("price, ");
        sbSql.Append("time_limit_type, ");
        sbSql.Append("duration_in_days, ");
        sbSql.Append("limit_begin_date_time, ");
        sbSql.Append("limit_end_date_time, ");
        sbSql.Append("usage_limit_type, ");
        sbSql.Append("usage_limit_times, ");
        sbSql.Append("pass_product_type, ");
        sbSql.Append("promotion_rule_user_id, ");
        sbSql.Append("promotion_rule_id) ");
        sbSql.Append("VALUES ( ");
        sbSql.Append("@uid, ");
        sbSql.Append("@id, ");
        sbSql.Append("@enable, ");
        sbSql.Append("@created_date, ");
        sbSql.Append("@updated_date, ");
        sbSql.Append("@description, ");
        sbSql.Append("@product_id, ");
        sbSql.Append("@times, ");
        sbSql.Append("@price, ");
        sbSql.Append("@time_limit_type, ");
        sbSql.Append("@duration_in_days, ");
        sbSql.Append("@limit_begin_date_time, ");
        sbSql.Append("@limit_end_date_time, ");
        sbSql.Append("@usage_limit_type, ");
        sbSql.Append("@usage_limit_times, ");
        sbSql.Append("@pass_product_type, ");
        sbSql.Append("@promotion_rule_user_id, ");
        sbSql.Append("@promotion_rule_id");
        sbSql.Append(");");
        return sbSql;
    }

    /// <summary>
    /// 修改方法
    /// </summary>
    /// <param name="entity">对象</param>
    /// <param name="con">数据库连接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(PromotionRule entity, SQLiteConnection con)
    {
        // uid is not in the SET list, so an update leaves the stored uid unchanged, and @id only
        // selects the row. An id with no matching row updates nothing and raises no error; with
        // duplicate ids every matching row receives the same values.
        StringBuilder sbSql = BuildUpdateSql();
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sbSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@enable", entity.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@created_date", entity.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@updated_date", entity.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@description", entity.Description));
            cmd.Parameters.Add(new SQLiteParameter("@product_id", entity.ProductId));
            cmd.Parameters.Add(new SQLiteParameter("@times", entity.Times));
            cmd.Parameters.Add(new SQLiteParameter("@price", entity.Price));
            cmd.Parameters.Add(new SQLiteParameter("@time_limit_type", entity.TimeLimitType));
            cmd.Parameters.Add(new SQLiteParameter("@duration_in_days", entity.DurationInDays));
            cmd.Parameters.Add(new SQLiteParameter("@limit_begin_date_time", entity.LimitBeginDateTime));
            cmd.Parameters.Add(new SQLiteParameter("@limit_end_date_time", entity.LimitEndDateTime));
            cmd.Parameters.Add(new SQLiteParameter("@usage_limit_type", entity.UsageLimitType));
            cmd.Parameters.Add(new SQLiteParameter("@usage_limit_times", entity.UsageLimitTimes));
            cmd.Parameters.Add(new SQLiteParameter("@pass_product_type", entity.PassProductType));
            cmd.Parameters.Add(new SQLiteParameter("@promotion_rule_user_id", entity.PromotionRuleUserId));
            cmd.Parameters.Add(new SQLiteParameter("@promotion_rule_id", entity.PromotionRuleId));
            cmd.Parameters.Add(new SQLiteParameter("@id", entity.Id));

            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 修改方法
    /// </summary>
    /// <param name="entityList">对象集合</param>
    /// <param name="con">数据库连接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<PromotionRule> entityList, SQLiteConnection con)
    {
        // Same pattern as InsertAll: no transaction of its own, and an exception stops the loop
        // after the earlier updates have already run.
        foreach (PromotionRule entity in entityList)
        {
            Update(entity, con);
        }
    }

    /// <summary>
    /// 修改语句
    /// </summary>
    /// <returns></returns>
    private StringBuilder BuildUpdateSql()
    {
        // Sixteen columns are set; uid and id are not among them, and every SET placeholder must
        // match a parameter added in Update.
        StringBuilder sbSql = new StringBuilder("UPDATE ");
        sbSql.Append("tb_promotion_coupon_rule");
        sbSql.Append(" SET enable=@enable, ");
        sbSql.Append("created_date=@created_date, ");
        sbSql.Append("updated_date=@updated_date, ");
        sbSql.Append("description=@description, ");
        sbSql.Append("product_id=@product_id, ");
        sbSql.Append("times=@times, ");
        sbSql.Append("price=@price, ");
        sbSql.Append("time_limit_type=@time_limit_type, ");
        sbSql.Append("duration_in_days=@duration_in_days, ");
        sbSql.Append("limit_begin_date_time=@limit_begin_date_time, ");
        sbSql.Append("limit_end_date_time=@limit_end_date_time, ");
        sbSql.Append("usage_limit_type=@usage_limit_type, ");
        sbSql.Append("usage_limit_times=@usage_limit_times, ");
        sbSql.Append("pass_product_type=@pass_product_type, ");
        sbSql.Append("promotion_rule_user_id=@promotion_rule_user_id, ");
        sbSql.Append("promotion_rule_id=@promotion_rule_id ");
        sbSql.Append(" WHERE id=@id ");
        return sbSql;
    }

    /// <summary>
    /// 修改启用状态
    /// </summary>
    /// <param name="id">主键</param>
    /// <param name="enable">启用状态</param>
    /// <param name="con">数据库连接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection con)
    {
        // Changes only the enable column of the rows with this id; every other field keeps its
        // value.
        StringBuilder sbSql = new StringBuilder("UPDATE tb_promotion_coupon_rule SET enable=@enable WHERE id=@id ");
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sbSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@enable", enable));
            cmd.Parameters.Add(new SQLiteParameter("@id", id));

            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 创建表，如果表原先不存在
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection con)
    {
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            // IF NOT EXISTS makes a repeated call a no-op, and an existing table is not altered to
            // match a changed column list.
            cmd.CommandText = BuildCreateTableSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 建表语句
    /// </summary>
    /// <returns></returns>
    private StringBuilder BuildCreateTableSql()
    {
        // Every column is NOT NULL. uid, the two stored dates, description and the two limit date
        // columns have no DEFAULT, so a null value for any of them makes the insert fail. SQLite
        // ignores the sizes in varchar(40) and decimal(12, 2), so they limit neither length nor
        // scale.
        StringBuilder sbSql = new StringBuilder("CREATE TABLE IF NOT EXISTS ");
        sbSql.Append("tb_promotion_coupon_rule (");
        sbSql.Append("uid varchar(40) NOT NULL, ");
        sbSql.Append("id integer NOT NULL DEFAULT '0', ");
        sbSql.Append("enable integer NOT NULL DEFAULT '1', ");
        sbSql.Append("created_date date NOT NULL, ");
        sbSql.Append("updated_date date NOT NULL, ");
        sbSql.Append("description varchar(100) NOT NULL, ");
        sbSql.Append("product_id integer NOT NULL DEFAULT '0', ");
        sbSql.Append("times integer NOT NULL DEFAULT '0', ");
        sbSql.Append("price decimal(12, 2) NOT NULL DEFAULT '0.00', ");
        sbSql.Append("time_limit_type integer NOT NULL DEFAULT '1', ");
        sbSql.Append("duration_in_days integer NOT NULL DEFAULT '0', ");
        sbSql.Append("limit_begin_date_time date NOT NULL, ");
        sbSql.Append("limit_end_date_time date NOT NULL, ");
        sbSql.Append("usage_limit_type integer NOT NULL DEFAULT '0', ");
        sbSql.Append("usage_limit_times integer NOT NULL DEFAULT '0', ");
        sbSql.Append("pass_product_type integer NOT NULL DEFAULT '0', ");
        sbSql.Append("promotion_rule_user_id integer NOT NULL DEFAULT '0', ");
        sbSql.Append("promotion_rule_id integer NOT NULL DEFAULT '0');");
        return sbSql;
    }

    /// <summary>
    /// 根据ID获取对象，不存在时返回null
    /// </summary>
    /// <param name="id">主键</param>
    /// <param name="con">数据库连接</param>
    /// <returns>对象或null</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionRule GetById(long id, SQLiteConnection con)
    {
        // Returns null when no row matches; with several rows for the id, only the first row the
        // reader yields is mapped.
        PromotionRule rule = null;
        StringBuilder sbSql = this.SelectForAdd();
        sbSql.Append(" WHERE id=@id ");
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sbSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@id", id));

            SQLiteDataReader rd = cmd.ExecuteReader();
            if (rd.Read())
            {
                rule = this.ToPromotionRule(rd);
            }
            rd.Close();
        }
        return rule;
    }

    /// <summary>
    /// 查询优惠券规则表中数据
    /// </summary>
    /// <param name="enable"></param>
    /// <param name="keyword"></param>
    /// <param name="con"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionRule> SearchByEnableAndDescription(int enable, string keyword, SQLiteConnection con)
    {
        // Always returns a list, which is empty when nothing matches.
        List<PromotionRule> list = new List<PromotionRule>();
        StringBuilder sbSql = this.SelectForAdd();
        sbSql.Append(" WHERE enable = @enable ");
        // A null or empty keyword leaves out the description filter entirely, so every row with
        // the given enable value is returned.
        if (!string.IsNullOrEmpty(keyword))
        {
            sbSql.Append(" AND description like @description ");
        }

        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sbSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@enable", enable));
            if (!string.IsNullOrEmpty(keyword))
            {
                // The keyword is wrapped in % on both sides for a substring match, e.g. "gift"
                // becomes "%gift%". Any % or _ inside the keyword still acts as a LIKE wildcard,
                // and SQLite's LIKE ignores case only for ASCII letters.
                cmd.Parameters.Add(new SQLiteParameter("@description", "%" + keyword + "%"));
            }

            SQLiteDataReader rd = cmd.ExecuteReader();
            while (rd.Read())
            {
                list.Add(this.ToPromotionRule(rd));
            }
            rd.Close();
        }
        return list;
    }
    /// <summary>
    /// 查询字段语句
    /// </summary>
    /// <returns></returns>
    private StringBuilder SelectForAdd()
    {
        // Selects the eighteen columns ToPromotionRule reads. Callers append their WHERE clause
        // directly after the alias cr, so the string must end right after the FROM part.
        StringBuilder sbSql = new StringBuilder("SELECT ");
        sbSql.Append(" cr.uid, ");
        sbSql.Append(" cr.id, ");
        sbSql.Append(" cr.enable, ");
        sbSql.Append(" cr.created_date, ");
        sbSql.Append(" cr.updated_date, ");
        sbSql.Append(" cr.description, ");
        sbSql.Append(" cr.product_id, ");
        sbSql.Append(" cr.times, ");
        sbSql.Append(" cr.price, ");
        sbSql.Append(" cr.time_limit_type, ");
        sbSql.Append(" cr.duration_in_days, ");
        sbSql.Append(" cr.limit_begin_date_time, ");
        sbSql.Append(" cr.limit_end_date_time, ");
        sbSql.Append(" cr.usage_limit_type, ");
        sbSql.Append(" cr.usage_limit_times, ");
        sbSql.Append(" cr.pass_product_type, ");
        sbSql.Append(" cr.promotion_rule_user_id, ");
        sbSql.Append(" cr.promotion_rule_id ");
        sbSql.Append(" FROM tb_promotion_coupon_rule cr");

        return sbSql;
    }

    /// <summary>
    /// 删除方法
    /// </summary>
    /// <param name="id">主键</param>
    /// <param name="con">数据库连接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection con)
    {
        // Removes every row with this id, duplicates included; an id with no row is a silent
        // no-op.
        StringBuilder sbSql = new StringBuilder("DELETE FROM tb_promotion_coupon_rule WHERE id=@id ");
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sbSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@id", id));

            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 批量删除方法
    /// </summary>
    /// <param name="ruleId">主键集合</param>
    /// <param name="con">数据库连接</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ruleId, SQLiteConnection con)
    {
        // Deletes one id at a time on the caller's connection with no transaction of its own; a
        // repeated id deletes nothing on later passes.
        foreach (long id in ruleId)
        {
            DeleteById(id, con);
        }
    }

    /// <summary>
    /// 删除表方法
    /// </summary>
    /// <param name="con"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection con)
    {
        // Issues DELETE without a WHERE clause: every row goes while the table and its columns
        // remain, so Insert works afterwards without calling CreateTable again.
        StringBuilder sbSql = new StringBuilder("DELETE FROM tb_promotion_coupon_rule;");
        using (SQLiteCommand cmd = con.CreateCommand())
        {
            cmd.CommandText = sbSql.ToString();
            cmd.ExecuteNonQuery();
        }
    }
}
