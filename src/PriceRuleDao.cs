/*
 * Reads and writes CategoryPricingRule rows in the SQLite table PC_VIPDISCOUNTCATEGORY through one
 * shared instance. Each public operation builds its SQL text with a private StringBuilder helper,
 * binds named parameters and runs it on a connection the caller opens and keeps owning. None of
 * these methods opens or closes that connection or wraps its work in a transaction. Every public
 * method is marked Synchronized, so calls on the shared instance run one at a time. Removal by id
 * only changes the status, through a read followed by an update, while DropTable empties the
 * table.
 */
using App.Customers;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// 分类价格规则CURD操作
/// </summary>
internal sealed class PriceRuleDao
{
	/// <summary>
	/// Created on the first GetInstance call and then kept; the private constructor leaves that
	/// method as the only way to get an object.
	/// </summary>
	private static PriceRuleDao instance = null;

	private PriceRuleDao()
	{
	}

	/// <summary>
	/// Synchronized on a static method locks on the type, so two threads calling at once cannot
	/// both see null and build two instances.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public static PriceRuleDao GetInstance()
	{
		if (PriceRuleDao.instance == null)
		{
			PriceRuleDao.instance = new PriceRuleDao();
		}
		return PriceRuleDao.instance;
	}

	/// <summary>
	/// 创建表
	/// </summary>
	/// <param name="conn"></param>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void CreateTable(SQLiteConnection conn)
	{
		// The statement has no IF NOT EXISTS, so SQLite throws if the table is already there; call
		// this only when the table is missing.
		using (SQLiteCommand sQLiteCommand = conn.CreateCommand())
		{
			sQLiteCommand.CommandText = this.BuildCreateTableSql().ToString();
			sQLiteCommand.ExecuteNonQuery();
		}
	}

	private StringBuilder BuildCreateTableSql()
	{
		// The schema sets no primary key or unique constraint, so nothing stops two rows sharing
		// an ID; the lookups below cope by taking the first match or by counting.
		StringBuilder stringBuilder = new StringBuilder("CREATE TABLE ");
		stringBuilder.Append("PC_VIPDISCOUNTCATEGORY ");
		stringBuilder.Append("(");
		stringBuilder.Append("UID      TEXT, ");
		stringBuilder.Append("ID       INT(11), ");
		stringBuilder.Append("STATUS   TINYINT(1), ");
		stringBuilder.Append("CREATED               DATETIME, ");
		stringBuilder.Append("UPDATED               DATETIME, ");
		stringBuilder.Append("CATEGORYID               INT(11), ");
		stringBuilder.Append("ORDERID               INT(11), ");
		stringBuilder.Append("ISDENIEDCLIENT              BOOLEAN, ");
		stringBuilder.Append("ISDENIEDSHOP              BOOLEAN ");
		stringBuilder.Append(");");
		return stringBuilder;
	}

	/// <summary>
	/// 根据ID查找价格规则
	/// </summary>
	/// <param name="id"></param>
	/// <param name="conn"></param>
	/// <returns></returns>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public CategoryPricingRule FindById(long id, SQLiteConnection conn)
	{
		CategoryPricingRule result = null;
		StringBuilder stringBuilder = this.BuildSelectSql();
		stringBuilder.Append("WHERE ID=@id ");
		using (SQLiteCommand sQLiteCommand = conn.CreateCommand())
		{
			sQLiteCommand.CommandText = stringBuilder.ToString();
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@id", id));
			SQLiteDataReader sQLiteDataReader = sQLiteCommand.ExecuteReader();
			// Only the first matching row is read: with no match the method returns null, and with
			// duplicate IDs the other rows are ignored.
			if (sQLiteDataReader.Read())
			{
				result = this.ReadRule(sQLiteDataReader);
			}
			sQLiteDataReader.Close();
		}
		return result;
	}

	/// <summary>
	/// 查找全部价格规则
	/// </summary>
	/// <param name="conn"></param>
	/// <returns></returns>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public List<CategoryPricingRule> GetAll(SQLiteConnection conn)
	{
		// An empty table gives an empty list, never null. The select has no WHERE clause, so rows
		// of every status are returned, including ones DisableById has switched off.
		List<CategoryPricingRule> list = new List<CategoryPricingRule>();
		StringBuilder stringBuilder = this.BuildSelectSql();
		using (SQLiteCommand sQLiteCommand = conn.CreateCommand())
		{
			sQLiteCommand.CommandText = stringBuilder.ToString();
			SQLiteDataReader sQLiteDataReader = sQLiteCommand.ExecuteReader();
			while (sQLiteDataReader.Read())
			{
				list.Add(this.ReadRule(sQLiteDataReader));
			}
			sQLiteDataReader.Close();
		}
		return list;
	}

	private StringBuilder BuildSelectSql()
	{
		StringBuilder stringBuilder = new StringBuilder("SELECT ");
		stringBuilder.Append("UID, ");
		stringBuilder.Append("ID, ");
		stringBuilder.Append("STATUS, ");
		stringBuilder.Append("CREATED, ");
		stringBuilder.Append("UPDATED, ");
		stringBuilder.Append("CATEGORYID, ");
		stringBuilder.Append("ORDERID, ");
		stringBuilder.Append("ISDENIEDCLIENT, ");
		stringBuilder.Append("ISDENIEDSHOP ");
		stringBuilder.Append("FROM PC_VIPDISCOUNTCATEGORY ");
		return stringBuilder;
	}

	/// <summary>
	/// Columns are looked up by name, so their order in the select helper does not matter here. A
	/// NULL column reads as an empty string, which makes the Parse calls throw FormatException.
	/// </summary>
	private CategoryPricingRule ReadRule(SQLiteDataReader reader)
	{
		return new CategoryPricingRule
		{
			Uid = reader["UID"].ToString(),
			Id = long.Parse(reader["ID"].ToString()),
			Enable = int.Parse(reader["STATUS"].ToString()),
			CreatedDate = reader["CREATED"].ToString(),
			UpdatedDate = reader["UPDATED"].ToString(),
			CategoryId = long.Parse(reader["CATEGORYID"].ToString()),
			RuleType = int.Parse(reader["ORDERID"].ToString()),
			FixedPoint = decimal.Parse(reader["ISDENIEDCLIENT"].ToString()),
			SellPricePercent = decimal.Parse(reader["ISDENIEDSHOP"].ToString())
		};
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public bool Exists(long id, SQLiteConnection conn)
	{
		StringBuilder stringBuilder = new StringBuilder("SELECT COUNT(ID) FROM PC_VIPDISCOUNTCATEGORY ");
		stringBuilder.Append("WHERE ID=@id ");
		bool result;
		using (SQLiteCommand sQLiteCommand = conn.CreateCommand())
		{
			sQLiteCommand.CommandText = stringBuilder.ToString();
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@id", id));
			object obj = sQLiteCommand.ExecuteScalar();
			// The count is turned to text and parsed as an int: two rows with ID 5 give "2" and so
			// true, while no row gives "0" and so false.
			result = (obj != null && int.Parse(obj.ToString()) > 0);
		}
		return result;
	}

	/// <summary>
	/// 保存
	/// </summary>
	/// <param name="value"></param>
	/// <param name="conn"></param>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void Insert(CategoryPricingRule value, SQLiteConnection conn)
	{
		StringBuilder stringBuilder = this.BuildInsertSql();
		using (SQLiteCommand sQLiteCommand = conn.CreateCommand())
		{
			sQLiteCommand.CommandText = stringBuilder.ToString();
			// The parameter names must match the placeholders written by the insert helper, not
			// the column names. No check for an existing ID is made here.
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@uid", value.Uid));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@id", value.Id));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@status", value.Enable));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@created", value.CreatedDate));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@updated", value.UpdatedDate));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@CategoryId", value.CategoryId));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@CategoryOrder", value.RuleType));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@IsHideFromClient", value.FixedPoint));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@IsHideFromEShop", value.SellPricePercent));
			sQLiteCommand.ExecuteNonQuery();
		}
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void Insert(List<CategoryPricingRule> list, SQLiteConnection conn)
	{
		// Each rule is inserted with its own statement and no transaction, so if one row throws,
		// the rows before it stay in the table and the rest are not written.
		foreach (CategoryPricingRule current in list)
		{
			this.Insert(current, conn);
		}
	}

	private StringBuilder BuildInsertSql()
	{
		StringBuilder stringBuilder = new StringBuilder("INSERT INTO PC_VIPDISCOUNTCATEGORY ");
		stringBuilder.Append("( ");
		stringBuilder.Append("UID, ");
		stringBuilder.Append("ID, ");
		stringBuilder.Append("STATUS, ");
		stringBuilder.Append("CREATED, ");
		stringBuilder.Append("UPDATED, ");
		stringBuilder.Append("CATEGORYID, ");
		stringBuilder.Append("ORDERID, ");
		stringBuilder.Append("ISDENIEDCLIENT, ");
		stringBuilder.Append("ISDENIEDSHOP ");
		stringBuilder.Append(") ");
		stringBuilder.Append("VALUES ");
		stringBuilder.Append("( ");
		stringBuilder.Append("@uid, ");
		stringBuilder.Append("@id, ");
		stringBuilder.Append("@status, ");
		stringBuilder.Append("@created, ");
		stringBuilder.Append("@updated, ");
		stringBuilder.Append("@CategoryId, ");
		stringBuilder.Append("@CategoryOrder, ");
		stringBuilder.Append("@IsHideFromClient, ");
		stringBuilder.Append("@IsHideFromEShop ");
		stringBuilder.Append(") ");
		return stringBuilder;
	}

	/// <summary>
	/// 根据Value更新
	/// </summary>
	/// <param name="value"></param>
	/// <param name="conn"></param>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void Update(CategoryPricingRule value, SQLiteConnection conn)
	{
		StringBuilder stringBuilder = this.BuildUpdateSql();
		using (SQLiteCommand sQLiteCommand = conn.CreateCommand())
		{
			sQLiteCommand.CommandText = stringBuilder.ToString();
			// UID is not in the SET list, so an update never changes it. Every row whose ID
			// matches gets the same values, and an ID with no row changes nothing and raises no
			// error.
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@status", value.Enable));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@created", value.CreatedDate));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@updated", value.UpdatedDate));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@CategoryId", value.CategoryId));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@CategoryOrder", value.RuleType));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@IsHideFromClient", value.FixedPoint));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@IsHideFromEShop", value.SellPricePercent));
			sQLiteCommand.Parameters.Add(new SQLiteParameter("@id", value.Id));
			sQLiteCommand.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// 批量更新
	/// </summary>
	/// <param name="list"></param>
	/// <param name="conn"></param>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void UpdateAll(List<CategoryPricingRule> list, SQLiteConnection conn)
	{
		// Rules whose ID has no row are passed over silently, because Update does not report how
		// many rows it changed.
		foreach (CategoryPricingRule current in list)
		{
			this.Update(current, conn);
		}
	}

	private StringBuilder BuildUpdateSql()
	{
		StringBuilder stringBuilder = new StringBuilder("UPDATE PC_VIPDISCOUNTCATEGORY SET ");
		stringBuilder.Append("STATUS = @status, ");
		stringBuilder.Append("CREATED = @created, ");
		stringBuilder.Append("UPDATED = @updated, ");
		stringBuilder.Append("CATEGORYID = @CategoryId, ");
		stringBuilder.Append("ORDERID = @CategoryOrder, ");
		stringBuilder.Append("ISDENIEDCLIENT = @IsHideFromClient, ");
		stringBuilder.Append("ISDENIEDSHOP = @IsHideFromEShop ");
		stringBuilder.Append("WHERE ");
		stringBuilder.Append("ID = @id ");
		return stringBuilder;
	}

	/// <summary>
	/// 删除价格规则
	/// </summary>
	/// <param name="id"></param>
	/// <param name="conn"></param>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void DisableById(long id, SQLiteConnection conn)
	{
		// The full row is read first so that Update writes every other column back unchanged
		// alongside the new status; an unknown ID leaves the table as it was. Synchronized locks
		// are reentrant, so the nested FindById and Update calls on the same instance do not
		// block.
		CategoryPricingRule pricingRule = this.FindById(id, conn);
		if (pricingRule != null)
		{
			pricingRule.Enable = EntityBase.ENABLE_DISABLED;
			this.Update(pricingRule, conn);
		}
	}

	/// <summary>
	/// 批量删除价格规则
	/// </summary>
	/// <param name="ids"></param>
	/// <param name="conn"></param>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void DisableByIds(List<long> ids, SQLiteConnection conn)
	{
		// A repeated ID is simply disabled twice, with the same result. If one call throws, the
		// loop stops and the IDs before it stay disabled.
		foreach (long current in ids)
		{
			this.DisableById(current, conn);
		}
	}

	/// <summary>
	/// 清除全部价格规则信息
	/// </summary>
	/// <param name="conn"></param>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void DropTable(SQLiteConnection conn)
	{
		// Removes every row but keeps the table, so CreateTable need not run again before new
		// inserts.
		StringBuilder stringBuilder = new StringBuilder("DELETE FROM PC_VIPDISCOUNTCATEGORY ");
		using (SQLiteCommand sQLiteCommand = conn.CreateCommand())
		{
			sQLiteCommand.CommandText = stringBuilder.ToString();
			sQLiteCommand.ExecuteNonQuery();
		}
	}
}
