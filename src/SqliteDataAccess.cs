/*
 * Runs SQL against the promotion coupon table over a SQLite connection supplied by the caller. It
 * prunes rows no longer backed by a usable member coupon, lists coupon sheets that lack a
 * promotion row, reads rows joined with their coupon sheets, inserts or replaces rows, and deletes
 * them. One lazily created instance is shared, and its public methods are marked Synchronized, so
 * calls on that instance run one at a time. Rows travel as DataRecord objects whose setters hold
 * columns of other meaning, with the same pairing in mapBean and InsertCoupon.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Data.SQLite;

/**
 * 促销优惠券数据库操作帮助类
 */
internal sealed class SqliteDataAccess
{
    private static SqliteDataAccess instance;

    private SqliteDataAccess()
    {

    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads cannot both see null and
    /// create separate instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SqliteDataAccess GetInstance()
    {
        if (instance == null)
        {
            instance = new SqliteDataAccess();
        }
        return instance;
    }

    /**
     * 清理促销优惠劵数据
     * @param connection
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection connection)
    {
        // No table is created here; the command only deletes promotion coupon rows, and
        // BuildCleanupSql decides which rows survive.
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = BuildCleanupSql().ToString();

            command.ExecuteNonQuery();
        }
    }

    private StringBuilder BuildCleanupSql()
    {
        // A promotion row is kept only when its key id_coupon_id equals promotion_coupon_id_id of
        // a coupon sheet that meets all of these: amount above 0; joined to a member coupon by
        // coupon_sheet_id; exchange end in the future, or past with member state WAIT_USE or
        // WAIT_COUPON; member expiry in the future, or past with state WAIT_USE. Example: row id 7
        // with coupon_id 12 becomes '7_12' and survives only if a qualifying sheet has
        // promotion_coupon_id 7 and id 12.
        StringBuilder sql = new StringBuilder("DELETE FROM norvivia_promotion_coupon");
        sql.Append(" WHERE (id||'_'||coupon_id) NOT IN (");
        sql.Append(" SELECT promotion_coupon_id||'_'||c.id");
        sql.Append(" FROM norvivia_coupon_sheet c, norvivia_member_coupon as m");
        // Times are compared against the local clock through DATETIME('now','localtime'), so
        // stored times are treated as local times.
        sql.Append(" WHERE (DATETIME(exchange_end_time)>DATETIME('now','localtime') OR (DATETIME(exchange_end_time)<=DATETIME('now','localtime')");
        sql.Append(" AND (m.state='WAIT_USE' or m.state='WAIT_COUPON'))) AND amount > 0");
        sql.Append(" AND c.coupon_sheet_id=m.coupon_sheet_id AND (DATETIME(m.expire_time)>DATETIME('now','localtime') ");
        sql.Append(" OR (DATETIME(m.expire_time)<=DATETIME('now','localtime') AND m.state='WAIT_USE'))");
        sql.Append(")");

        return sql;
    }

    /**
     * 获取所有促销优惠券ID
     * @param connection
     * @return
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<String> GetTableNames(SQLiteConnection connection)
    {
        List<String> datas = new List<String>();

        // Produces the same composite key form used by the cleanup for each coupon sheet with no
        // matching promotion row; the list is empty when every sheet is covered.
        StringBuilder sql = new StringBuilder("SELECT promotion_coupon_id||'_'||id cid");
        sql.Append(" FROM norvivia_coupon_sheet where cid not in (select id||'_'||coupon_id from norvivia_promotion_coupon)");

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();

            SQLiteDataReader dataReader = command.ExecuteReader();

            while (dataReader.Read())
            {
                datas.Add(dataReader.GetString(0));
            }
            dataReader.Close();
        }

        return datas;
    }

    /**
     * 查询指定促销优惠券代码
     * @param code
     * @param connection
     * @return
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DataRecord GetByCode(String code, SQLiteConnection connection)
    {
        // Only the first matching row is mapped; the result is null when no row has this code.
        DataRecord rlt = null;

        StringBuilder sql = BuildSelectSql();
        sql.Append(" WHERE code = @code");

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            // The code is bound as a parameter rather than spliced into the SQL text.
            command.Parameters.Add(new SQLiteParameter("@code", code));

            SQLiteDataReader dataReader = command.ExecuteReader();

            if (dataReader.Read())
            {
                rlt = mapBean(dataReader);
            }

            dataReader.Close();
        }

        return rlt;
    }

	/**
     * 查询促销优惠券ID
     * @param Id
     * @param connection
     * @return
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<DataRecord> GetByCouponId(int Id, SQLiteConnection connection)
    {
        List<DataRecord> datas = new List<DataRecord>();

        StringBuilder sql = BuildSelectSql();
        // Every row matching the id is returned, one for each joined coupon sheet.
        sql.Append(" WHERE id = @id");

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("@id", Id));

            SQLiteDataReader dataReader = command.ExecuteReader();

            while (dataReader.Read())
            {
                datas.Add(mapBean(dataReader));
            }

            dataReader.Close();
        }

        return datas;
    }
    
    /**
     * 查询所有促销优惠券
     * @param connection
     * @return
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<DataRecord> GetAll(SQLiteConnection connection)
    {
        List<DataRecord> datas = new List<DataRecord>();

        StringBuilder sql = BuildSelectSql();

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();

            SQLiteDataReader dataReader = command.ExecuteReader();

            while (dataReader.Read())
            {
                datas.Add(mapBean(dataReader));
            }

            dataReader.Close();
        }

        return datas;
    }

    /// <summary>
    /// The left join keeps each promotion row even without a coupon sheet, and repeats it once for
    /// each sheet whose promotion_coupon_id equals its coupon_id.
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        StringBuilder sql = new StringBuilder("SELECT norvivia_promotion_coupon.id,code,item_ids,category_ids,shop_ids,");
        sql.Append(" type,category,exchange_amount,amount,");
        sql.Append(" amount_limit,points,points_limit,expire_time,state from norvivia_promotion_coupon left join norvivia_coupon_sheet");
        sql.Append(" on norvivia_promotion_coupon.coupon_id = norvivia_coupon_sheet.promotion_coupon_id");

        return sql;
    }

    /// <summary>
    /// Columns land in setters with other names: code to label, item_ids to description, points to
    /// quantity, category to start date, expire_time to amount, type to remarks and id to status.
    /// points and expire_time must hold integer text and id must fit an int, because Parse throws
    /// otherwise, including on NULL, which reads as an empty string.
    /// </summary>
    private DataRecord mapBean(SQLiteDataReader dataReader)
    {
        DataRecord coupon = new DataRecord();

        coupon.SetLabel(dataReader["code"].ToString());
        coupon.SetDescription(dataReader["item_ids"].ToString());
        coupon.SetQuantity(long.Parse(dataReader["points"].ToString()));
        coupon.SetStartDate(dataReader["category"].ToString());
        coupon.SetAmount(long.Parse(dataReader["expire_time"].ToString()));
        coupon.SetRemarks(dataReader["type"].ToString());
        coupon.SetStatus(int.Parse(dataReader["id"].ToString()));

        return coupon;
    }

	// 保存
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertCoupon(DataRecord promotionCoupon, SQLiteConnection connection)
    {
		// Binds the same getter-to-column pairing that mapBean reads, so a record read and written
		// back keeps its values in the same columns.
		StringBuilder sql = BuildInsertSql();

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("@code", promotionCoupon.GetLabel()));
            command.Parameters.Add(new SQLiteParameter("@item_ids", promotionCoupon.GetDescription()));
            command.Parameters.Add(new SQLiteParameter("@points", promotionCoupon.GetQuantity()));
            command.Parameters.Add(new SQLiteParameter("@category", promotionCoupon.GetStartDate()));
            command.Parameters.Add(new SQLiteParameter("@expire_time", promotionCoupon.GetAmount()));
            command.Parameters.Add(new SQLiteParameter("@type", promotionCoupon.GetRemarks()));
            command.Parameters.Add(new SQLiteParameter("@id", promotionCoupon.GetStatus()));

            command.ExecuteNonQuery();
        }
    }

	private StringBuilder BuildInsertSql()
    {
        // OR REPLACE turns a unique-key clash into deleting the old row and inserting this one, so
        // columns outside this list, such as coupon_id, do not carry over from the old row.
        StringBuilder sql = new StringBuilder("INSERT OR REPLACE INTO norvivia_promotion_coupon(");
		sql.Append("code, ");
		sql.Append("item_ids, ");
		sql.Append("points, ");
		sql.Append("category, ");
		sql.Append("expire_time, ");
		sql.Append("type, ");
		sql.Append("id)");
        sql.Append("VALUES(");
		sql.Append("@code, ");
		sql.Append("@item_ids, ");
		sql.Append("@points, ");
		sql.Append("@category, ");
		sql.Append("@expire_time, ");
		sql.Append("@type, ");
		sql.Append("@id)");

        return sql;
    }

	//根据促销券代码删除数据
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByCode(String code, SQLiteConnection connection)
    {
        // Removes every row with this code, so duplicates are removed together; finding no match
        // is not an error.
        StringBuilder sql = new StringBuilder("DELETE FROM norvivia_promotion_coupon WHERE code=@code");

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("@code", code));

            command.ExecuteNonQuery();
        }
    }

	/**
     * 清理本地所有促销优惠记录
     * @param connection
     */
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        // Empties the promotion coupon table without dropping it, unlike CreateTables, which keeps
        // rows still in use.
        StringBuilder sql = new StringBuilder("DELETE FROM norvivia_promotion_coupon");

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();

            command.ExecuteNonQuery();
        }
    }
}
