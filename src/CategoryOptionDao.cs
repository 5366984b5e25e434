/*
 * Reads and writes per-category display settings in a SQLite table named categories, with one row
 * per setting keyed by id and linked to a category through category_id. GetInstance hands out a
 * single instance, and every public method is marked Synchronized, so calls on that instance run
 * one at a time. Callers own the connection: each method only creates commands on the
 * SQLiteConnection it is given and never opens or closes it. All queries share the column list
 * from BuildSelectSql and the row mapper ToModel, so a new column must be added to the create,
 * select, insert and update builders and to ToModel together.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;

/// <summary>
/// 商品分类设置数据库操作类
/// </summary>
sealed class CategoryOptionDao
{
	/// <summary>
	/// 静态唯一实例
	/// </summary>
	static CategoryOptionDao _instance = null;

	/// <summary>
	/// 构造函数
	/// </summary>
	CategoryOptionDao()
	{
	}


	/// <summary>
	/// 取得静态实例对象
	/// </summary>
	/// <returns></returns>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public static CategoryOptionDao GetInstance()
	{
		// Lazily creates the only instance; Synchronized on this static method locks on the type,
		// so two threads cannot both see null and create two instances.
		if (_instance == null)
			_instance = new CategoryOptionDao();

		return _instance;
	}

	/// <summary>
	/// 创建表
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void CreateTable(SQLiteConnection connection)
	{
		// Because of IF NOT EXISTS this can run on every start-up without error. An existing table
		// is left unchanged, so columns added later to BuildCreateSql do not reach a table created
		// before.
		using (var command = connection.CreateCommand())
		{
			command.CommandText = BuildCreateSql().ToString();
			command.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// 生成创建表语句
	/// </summary>
	/// <returns>sql语句</returns>
	private StringBuilder BuildCreateSql()
	{
		StringBuilder sql = new StringBuilder("CREATE TABLE IF NOT EXISTS `categories` (");
		sql.Append("`uid` varchar(36) NOT NULL,");
		sql.Append("`id` bigint(11) NOT NULL,");
		sql.Append("`enable` int(1) NOT NULL, ");
		sql.Append("`created` datetime DEFAULT CURRENT_TIMESTAMP,");
		sql.Append("`updated` datetime DEFAULT CURRENT_TIMESTAMP,");
		sql.Append("`category_id` int(11), ");
		sql.Append("`category_order` int(11) DEFAULT 0, ");
		// discount defaults to 100, the same fallback ToModel uses when the stored value cannot be
		// parsed.
		sql.Append("`discount` decimal(11,0) DEFAULT 100, ");
		// Hide flags are stored as 0 or 1; ToModel treats only 1 as true, and Insert and Update
		// write 1 or 0 from the booleans.
		sql.Append("`is_hide_from_client` int(1) NOT NULL DEFAULT 0, ");
		sql.Append("`is_hide_from_eshop` int(1) NOT NULL DEFAULT 0, ");
		sql.Append("`eshop_display_name` varchar(256) NOT NULL DEFAULT '', ");
		// The key is id alone, so uid and category_id may repeat across rows; REPLACE INTO in
		// BuildInsertSql relies on this key to overwrite a row.
		sql.Append("PRIMARY KEY (`id`))");
		return sql;
	}



	/// <summary>
	/// 查询某一分类设置
	/// </summary>
	/// <param name="id">id</param>
	/// <returns>分类设置</returns>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public CategoryDisplaySettings GetById(long id, SQLiteConnection connection)
	{
		// Stays null when no row has this id.
		CategoryDisplaySettings ret = null;

		StringBuilder sql = BuildSelectSql();
		sql.Append(" WHERE `id` = :ID");

		using (var command = connection.CreateCommand())
		{
			command.CommandText = sql.ToString();
			command.Parameters.Add(new SQLiteParameter("ID", id));

			var reader = command.ExecuteReader();
			// Only the first row is read; because id is the primary key there is at most one.
			if (reader.Read())
			{
				ret = ToModel(reader);
			}
			reader.Close();
		}

		return ret;
	}

	/// <summary>
	/// 通过分类ID获取商品分类设置
	/// </summary>
	/// <param name="categoryId">商品分类ID</param>
	/// <param name="connection"></param>
	/// <returns>符合条件的商品分类设置</returns>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public CategoryDisplaySettings GetByCategoryId(long categoryId, SQLiteConnection connection)
	{
		CategoryDisplaySettings ret = null;

		//SQL
		StringBuilder sql = BuildSelectSql();
		sql.Append(" WHERE `category_id` = :CATEGORY_ID");
		// Several rows can share one category_id, so ordering by updated descending and reading
		// only the first row returns the most recently updated one. For example, rows updated at
		// 10:00 and 11:00 give back the 11:00 row.
		sql.Append(" ORDER BY `updated` DESC");

		//查询DB
		using (var command = connection.CreateCommand())
		{
			command.CommandText = sql.ToString();
			command.Parameters.Add(new SQLiteParameter("CATEGORY_ID", categoryId));

			var reader = command.ExecuteReader();
			// Returns null when the category has no settings row.
			if (reader.Read())
			{
				ret = ToModel(reader);
			}

			reader.Close();
		}

		return ret;
	}


	/// <summary>
	/// 按有效状态查询商品分类设置
	/// </summary>
	/// <returns>商品分类设置列表</returns>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public List<CategoryDisplaySettings> GetByEnable(int isValid, SQLiteConnection connection)
	{
		// Starts empty and stays empty when nothing matches, so callers get a list and never null.
		List<CategoryDisplaySettings> ret = new List<CategoryDisplaySettings>();

		//SQL
		StringBuilder sql = BuildSelectSql();
		sql.Append(" WHERE `enable` = :ENABLE");

		//查询DB
		using (var command = connection.CreateCommand())
		{
			command.CommandText = sql.ToString();
			command.Parameters.Add(new SQLiteParameter("ENABLE", isValid));

			var reader = command.ExecuteReader();
			// Unlike the single-row lookups, every matching row is mapped.
			while (reader.Read())
			{
				ret.Add(ToModel(reader));
			}

			reader.Close();
		}

		return ret;
	}

	/// <summary>
	/// 查询所有有效的商品分类设置
	/// </summary>
	/// <returns>商品分类设置列表</returns>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public List<CategoryDisplaySettings> GetEnabled(SQLiteConnection connection)
	{
		// Shortcut for GetByEnable with EntityBase.ENABLE_ENABLED; rows with any other enable
		// value are left out.
		return GetByEnable(App.Customers.EntityBase.ENABLE_ENABLED, connection);
	}

	/// <summary>
	/// 生成查询语句
	/// </summary>
	/// <returns>sql语句</returns>
	private StringBuilder BuildSelectSql()
	{
		// ToModel reads each column by name, so the column order here does not matter to it.
		StringBuilder sql = new StringBuilder("SELECT ");
		sql.Append("`uid`, ");
		sql.Append("`id`, ");
		sql.Append("`enable`, ");
		sql.Append("`created`, ");
		sql.Append("`updated`, ");
		sql.Append("`category_id`, ");
		sql.Append("`category_order`, ");
		sql.Append("`discount`, ");
		sql.Append("`is_hide_from_client`, ");
		sql.Append("`is_hide_from_eshop`, ");
		sql.Append("`eshop_display_name` ");
		sql.Append("FROM `categories`");
		return sql;
	}

	/// <summary>
	/// 将SQLiteDataReader转换成分类设置
	/// </summary>
	/// <param name="reader">源</param>
	/// <returns>分类设置</returns>
	private CategoryDisplaySettings ToModel(SQLiteDataReader reader)
	{
            // Required columns are parsed strictly: a non-numeric value in id, enable or
            // category_id makes long.Parse or int.Parse throw, and the exception leaves this
            // method. created and updated are kept as the text the provider returns.
            var options = new CategoryDisplaySettings()
            {
                Uid = reader["uid"].ToString(),
                Id = long.Parse(reader["id"].ToString()),
                Enable = int.Parse(reader["enable"].ToString()),
                CreatedDate = reader["created"].ToString(),
                UpdatedDate = reader["updated"].ToString(),
                CategoryId = long.Parse(reader["category_id"].ToString())
            };

	    int tmp;
            // A NULL column reads as an empty string through ToString, so TryParse fails and the
            // order falls back to 0.
            options.CategoryOrder = int.TryParse(reader["category_order"].ToString(), out tmp) ? tmp : 0 ;
	    
            decimal tmpDicount;
	    var resultDecimal = decimal.TryParse(reader["discount"].ToString(), out tmpDicount);
            // Discount follows the same pattern: a NULL or unparsable value becomes 100, which
            // matches the column default.
            options.Discount = resultDecimal ? tmpDicount : 100;

	    int tmpHideFromClient;
            bool resultHideInt = int.TryParse(reader["is_hide_from_client"].ToString(), out tmpHideFromClient);
            // True only when the stored value parses and equals exactly 1; 0, 2, NULL or text all
            // give false.
            options.IsHideFromClient = resultHideInt && tmpHideFromClient == 1;

	    int tmpHideFromEShop;
	    bool resultEShopHideInt = int.TryParse(reader["is_hide_from_eshop"].ToString(), out tmpHideFromEShop);
	    options.IsHideFromEShop = resultEShopHideInt && tmpHideFromEShop == 1;
	    // The display name is copied as text, and a NULL reads as an empty string.
	    options.EShopDisplayName = reader["eshop_display_name"].ToString();

            return options;
	}

	/// <summary>
	/// 根据服务器ID判断是否存在指定记录
	/// </summary>
	/// <param name="id">服务器ID</param>
	/// <returns>true:存在,false:不存在</returns>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public bool ExistsById(long id, SQLiteConnection connection)
	{
		// Counts rows instead of loading them, so no other column is mapped or parsed.
		StringBuilder sql = new StringBuilder("SELECT Count(*) FROM `categories`");
		sql.Append(" WHERE `id` = :ID");

		//查询
		using (var command = connection.CreateCommand())
		{
			command.CommandText = sql.ToString();
			command.Parameters.Add(new SQLiteParameter("ID", id));

			object objRecord = command.ExecuteScalar();

			// ExecuteScalar returns the count, which is converted through its string form; a count
			// of 0 gives false.
			return objRecord != null && int.Parse(objRecord.ToString()) > 0;
		}
	}

	/// <summary>
	/// 根据categoryId判断是否存在指定记录
	/// </summary>
	/// <param name="categoryId">categoryId</param>
	/// <returns>true:存在,false:不存在</returns>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public bool ExistsByCategoryId(long categoryId, SQLiteConnection connection)
	{
		StringBuilder sql = new StringBuilder("SELECT Count(*) FROM `categories`");
		sql.Append(" WHERE `category_id` = :CATEGORY_ID");

		//查询
		using (var command = connection.CreateCommand())
		{
			command.CommandText = sql.ToString();
			command.Parameters.Add(new SQLiteParameter("CATEGORY_ID", categoryId));

			object objRecord = command.ExecuteScalar();

			return objRecord != null && int.Parse(objRecord.ToString()) > 0;
		}
	}


	/// <summary>
	/// 插入一条分类设置
	/// </summary>
	/// <param name="model">分类设置</param>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void Insert(CategoryDisplaySettings model, SQLiteConnection connection)
	{
		// REPLACE INTO means a row whose id already exists is deleted and written again with these
		// values, so Insert also overwrites.
		StringBuilder sql = BuildInsertSql();

		using (var command = connection.CreateCommand())
		{
			command.CommandText = sql.ToString();
			command.Parameters.Add(new SQLiteParameter("uid", model.Uid));
			command.Parameters.Add(new SQLiteParameter("id", model.Id));
			command.Parameters.Add(new SQLiteParameter("enable", model.Enable));
			command.Parameters.Add(new SQLiteParameter("created", model.CreatedDate));
			command.Parameters.Add(new SQLiteParameter("updated", model.UpdatedDate));
			command.Parameters.Add(new SQLiteParameter("category_id", model.CategoryId));
                command.Parameters.Add(new SQLiteParameter("category_order", model.CategoryOrder));
                command.Parameters.Add(new SQLiteParameter("discount", model.Discount));

                // Booleans are written as 1 or 0, the form ToModel reads back.
                command.Parameters.Add(new SQLiteParameter("is_hide_from_client", model.IsHideFromClient? 1: 0));
                command.Parameters.Add(new SQLiteParameter("is_hide_from_eshop", model.IsHideFromEShop? 1: 0));
                command.Parameters.Add(new SQLiteParameter("eshop_display_name", model.EShopDisplayName));
                command.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// 插入多条
	/// </summary>
	/// <param name="options">分类设置列表</param>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void Insert(List<CategoryDisplaySettings> options, SQLiteConnection connection)
	{
		foreach (CategoryDisplaySettings model in options)
		{
			// Each model is written by its own statement and no transaction is opened here. If a
			// write fails part way, earlier rows stay written unless the caller's transaction
			// rolls them back. An empty list writes nothing.
			Insert(model, connection);
		}
	}

	/// <summary>
	/// 生成插入语句
	/// </summary>
	/// <returns>sql语句</returns>
	private StringBuilder BuildInsertSql()
	{
		// The column list and the value placeholders must stay in the same order, because values
		// are matched to columns by position in the statement.
		StringBuilder sql = new StringBuilder("REPLACE INTO `categories` (");
		sql.Append("`uid`, ");
		sql.Append("`id`, ");
		sql.Append("`enable`, ");
		sql.Append("`created`, ");
		sql.Append("`updated`, ");
		sql.Append("`category_id`, ");
            sql.Append("`category_order`, ");
            sql.Append("`discount`,");

            sql.Append("`is_hide_from_client`,");
            sql.Append("`is_hide_from_eshop`,");
            sql.Append("`eshop_display_name`");
            sql.Append(") VALUES (:uid,");
		sql.Append(":id,");
		sql.Append(":enable,");
		sql.Append(":created,");
		sql.Append(":updated,");
		sql.Append(":category_id, ");
            sql.Append(":category_order, ");
            sql.Append(":discount, ");
            sql.Append(":is_hide_from_client, ");
            sql.Append(":is_hide_from_eshop, ");
            sql.Append(":eshop_display_name");
            sql.Append(")");
		return sql;
	}

	/// <summary>
	/// 更新分类设置
	/// </summary>
	/// <param name="model">分类设置</param>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void Update(CategoryDisplaySettings model, SQLiteConnection connection)
	{
		// Every column except uid and id is overwritten from the model, so each field is written
		// back exactly as the model currently holds it.
		StringBuilder sql = BuildUpdateSql();

		using (var command = connection.CreateCommand())
		{
			command.CommandText = sql.ToString();
			command.Parameters.Add(new SQLiteParameter("enable", model.Enable));
			command.Parameters.Add(new SQLiteParameter("created", model.CreatedDate));
			command.Parameters.Add(new SQLiteParameter("updated", model.UpdatedDate));
			command.Parameters.Add(new SQLiteParameter("category_id", model.CategoryId));
                command.Parameters.Add(new SQLiteParameter("category_order", model.CategoryOrder));
                command.Parameters.Add(new SQLiteParameter("discount", model.Discount));

                command.Parameters.Add(new SQLiteParameter("is_hide_from_client", model.IsHideFromClient ? 1 : 0));
	        command.Parameters.Add(new SQLiteParameter("is_hide_from_eshop", model.IsHideFromEShop ? 1 : 0));
	        command.Parameters.Add(new SQLiteParameter("eshop_display_name", model.EShopDisplayName));

	        // id is used only in the WHERE clause; when no row has it, nothing changes and no
	        // error is raised.
	        command.Parameters.Add(new SQLiteParameter("id", model.Id));

			command.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// 更新多条分类设置
	/// </summary>
	/// <param name="options">分类设置列表</param>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void Update(List<CategoryDisplaySettings> options, SQLiteConnection connection)
	{
		foreach (CategoryDisplaySettings model in options)
		{
			// Follows the same per-row pattern as the list Insert, with no transaction of its own.
			Update(model, connection);
		}
	}

	/// <summary>
	/// 生成更新语句
	/// </summary>
	/// <returns>sql语句</returns>
	private StringBuilder BuildUpdateSql()
	{
		StringBuilder sql = new StringBuilder("UPDATE `categories`");
		sql.Append(" SET `enable` = :enable, ");
		sql.Append("`created` = :created, ");
		sql.Append("`updated` = :updated, ");
		sql.Append("`category_id` = :category_id, ");
            sql.Append("`category_order` = :category_order, ");
            sql.Append("`discount` = :discount, ");

            sql.Append("`is_hide_from_client` = :is_hide_from_client, ");
            sql.Append("`is_hide_from_eshop` = :is_hide_from_eshop, ");
            sql.Append("`eshop_display_name` = :eshop_display_name ");

            // uid cannot be changed through Update because it is not in the SET list.
            sql.Append("WHERE `id` = :id");
		return sql;
	}

	/// <summary>
	/// 删除一条分类设置
	/// </summary>
	/// <param name="id">分类设置ID</param>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void DeleteById(long id, SQLiteConnection connection)
	{
		// Deleting an id that does not exist is not an error.
		StringBuilder sql = new StringBuilder("DELETE FROM `categories`");
		sql.Append(" WHERE `id` = :ID");

		using (var command = connection.CreateCommand())
		{
			command.CommandText = sql.ToString();
			command.Parameters.Add(new SQLiteParameter("ID", id));
			command.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// 删除多条分类设置
	/// </summary>
	/// <param name="ids">分类设置ID列表</param>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void DeleteByIds(List<long> ids, SQLiteConnection connection)
	{
		// Runs one DELETE per id; an empty list does nothing.
		foreach (long id in ids)
		{
			DeleteById(id, connection);
		}
	}

	/// <summary>
	/// 删除所有分类设置
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void DropTable(SQLiteConnection connection)
	{
		// Removes every row but keeps the table, so the other methods keep working afterwards
		// without calling CreateTable again.
		StringBuilder sql = new StringBuilder("DELETE FROM `categories`");
		using (var command = connection.CreateCommand())
		{
			command.CommandText = sql.ToString();
			command.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// 删除指定分类的设置
	/// </summary>
	/// <param name="categoryId">分类ID</param>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void DeleteByCategoryId(long categoryId, SQLiteConnection connection)
	{
		// Removes all rows for the category, which can be more than one because category_id is not
		// a key.
		StringBuilder sql = new StringBuilder("DELETE FROM `categories`");
		sql.Append(" WHERE `category_id` = :CATEGORY_ID");

		using (var command = connection.CreateCommand())
		{
			command.CommandText = sql.ToString();
			command.Parameters.Add(new SQLiteParameter("CATEGORY_ID", categoryId));
			command.ExecuteNonQuery();
		}
	}

	/// <summary>
	/// 删除多个分类的设置
	/// </summary>
	/// <param name="categoryIds">分类ID列表</param>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void DeleteByCategoryIds(List<long> categoryIds, SQLiteConnection connection)
	{
		// Runs one DELETE per category id, with no transaction of its own.
		foreach (long categoryId in categoryIds)
		{
			DeleteByCategoryId(categoryId, connection);
		}
	}
}
