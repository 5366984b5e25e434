/*
 * Reads and writes the SQLite table sales_promotion_product, mapping each row to and from a
 * CommonAttribute object. One lazily created instance is shared through GetInstance. Each public
 * method is marked Synchronized, so calls on that instance run one at a time. The repository holds
 * no connection: every call uses the open connection the caller passes in, and CreateSchema must
 * have run on that database before any query. The column names in the CREATE, SELECT, INSERT and
 * UPDATE builders and in getPromotionProduct must all be kept in step by hand.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

sealed class ProductPricingRuleRepository
{
   

    /// <summary>
    /// The single shared instance; it stays null until the first GetInstance call creates it.
    /// </summary>
    private static ProductPricingRuleRepository _instance = null;

    /// <summary>
    /// Private, so the only way to obtain a repository is GetInstance.
    /// </summary>
    private ProductPricingRuleRepository()
    {
       
    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads racing past the null check
    /// cannot each create an instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ProductPricingRuleRepository GetInstance()
    {

        if (_instance == null)
        {
            _instance = new ProductPricingRuleRepository(); 
        }

        return _instance;
    }

    /// <summary>
    /// 创建促活动商品表 
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateSchema(SQLiteConnection conn)
    {
        // Because the statement uses IF NOT EXISTS, repeated calls are harmless, but a table that
        // already exists with other columns is left as it is.
        using (SQLiteCommand dbcmd = conn.CreateCommand())
        {
            dbcmd.CommandText = CreatePromotionProductTableSql().ToString();
            dbcmd.ExecuteNonQuery();
        }
    }
    private StringBuilder CreatePromotionProductTableSql()
    {
        StringBuilder sql = new StringBuilder("CREATE TABLE IF NOT EXISTS sales_promotion_product  ( ");
        sql.Append("    uid  VARCHAR (50)   NULL DEFAULT NULL, ");

        // Insert always binds product.Id explicitly, so SQLite stores that value rather than
        // generating one, and an id already in the table makes the insert fail on the primary key.
        sql.Append("    id   INTEGER    PRIMARY KEY AUTOINCREMENT , ");
        // A new row is enabled unless the caller says otherwise; DisableById later writes
        // EntityBase.ENABLE_DISABLED here.
        sql.Append("    enable  INTEGER    NOT NULL DEFAULT '1', ");
        // Both dates are free text with NOT NULL and no default, so every Insert and Update must
        // supply a value for them.
        sql.Append("    created_date VARCHAR(50) NOT NULL  , ");
        sql.Append("    updated_date VARCHAR(50) NOT NULL  , ");

        sql.Append("    productId   INTEGER NOT NULL, ");
        // The optional settings from here on may be NULL. getPromotionProduct reads a NULL back as
        // 0, so a NULL and a stored 0 look the same to callers.
        sql.Append("    commission_type INTEGER NULL DEFAULT 0, ");
        sql.Append("    commission_value  DECIMAL(14,2) NULL DEFAULT 0.00, ");
        sql.Append("    reward_point_type  INTEGER NULL DEFAULT 0, ");
        sql.Append("    reward_point  DECIMAL(14,2) NULL DEFAULT 0.00, ");
        sql.Append("    can_appointed  INTEGER DEFAULT '0' NULL , ");
        sql.Append("    is_timing  INTEGER NULL DEFAULT 0, ");
        sql.Append("    minutes_for_sale_price  INTEGER NULL DEFAULT 0, ");
         
        sql.Append("    at_least_minutes  INTEGER NULL DEFAULT 0, ");
        sql.Append("    enable_batch  INTEGER NULL DEFAULT 0, ");
        sql.Append("    stock_deduction_type  INTEGER DEFAULT '0' NULL , ");
        sql.Append("    is_weighing  INTEGER DEFAULT '0' NULL , ");
        sql.Append("    disable_entire_discount  INTEGER DEFAULT '0' NULL , ");
         sql.Append("    is_current  INTEGER DEFAULT '0' NULL , ");
        sql.Append("    is_prior  INTEGER DEFAULT '0' NULL , ");

        sql.Append("    hide_from_client  INTEGER DEFAULT '0' NULL , ");
        sql.Append("    hide_from_self_service INTEGER DEFAULT '0' NULL , ");
        // The last column carries no trailing comma. When adding a column, put a comma on the
        // previous line and add the same name to the SELECT, INSERT and UPDATE builders and to the
        // mapper.
        sql.Append("    discard_price_type INTEGER DEFAULT '0' NULL  ");




        sql.Append("     ) ");
         
        return sql;
    }


    /// <summary>
    /// 根据Id获取获取活动商品
    /// </summary>

    [MethodImpl(MethodImplOptions.Synchronized)]
    public CommonAttribute GetById(long id, SQLiteConnection conn)
    {
        // The method returns null when no row has this id.
        CommonAttribute promotionproduct = null;

        StringBuilder sql = GetPromotionProductSql();

        // id is the primary key, so at most one row can match anyway.
        sql.Append(" WHERE id =@id  LIMIT 1 ");

        using(SQLiteCommand dbcmd = conn.CreateCommand())
        {
            dbcmd.CommandText = sql.ToString();
            dbcmd.Parameters.Add(new SQLiteParameter("@id", id));

            // Only the first row is read and mapped.
            SQLiteDataReader reader = dbcmd.ExecuteReader();
            if (reader.Read())
            {
                promotionproduct = getPromotionProduct(reader);
           
            }
            reader.Close();
        }
        return promotionproduct;
    }


    [MethodImpl(MethodImplOptions.Synchronized)]
    public CommonAttribute GetByProductId(long productId, SQLiteConnection conn)
    {
        CommonAttribute promotionproduct = null;

        StringBuilder sql = GetPromotionProductSql();

        // productId is not unique in the schema and the query has no ORDER BY. When several rows
        // share a product, which one comes back depends on SQLite's scan order.
        sql.Append(" WHERE productId =@productId  LIMIT 1 ");

        using (SQLiteCommand dbcmd = conn.CreateCommand())
        {
            dbcmd.CommandText = sql.ToString();
            dbcmd.Parameters.Add(new SQLiteParameter("@productId", productId));

            SQLiteDataReader reader = dbcmd.ExecuteReader();
            if (reader.Read())
            {
                promotionproduct = getPromotionProduct(reader);

            }
            reader.Close();
        }
        return promotionproduct;
    }

    /// <summary>
    /// 获取所有的促销产品
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CommonAttribute> GetAll(SQLiteConnection conn)
    {
        // The list is empty, never null, when the table has no rows. Disabled rows are included
        // because enable is not filtered.
        List<CommonAttribute> welist = new List<CommonAttribute>();

        StringBuilder sql = GetPromotionProductSql();
         
        using (SQLiteCommand dbcmd = conn.CreateCommand())
        {
            dbcmd.CommandText = sql.ToString();

            SQLiteDataReader reader = dbcmd.ExecuteReader();
            while (reader.Read())
            {
                welist.Add( getPromotionProduct(reader));
            }
            reader.Close();
        }

        return welist;
    }

    /// <summary>
    /// The mapper reads columns by name, so their order here does not matter, but every column it
    /// reads must be listed here.
    /// </summary>
    private StringBuilder GetPromotionProductSql()
    {

        StringBuilder sql = new StringBuilder(" SELECT uid ");

        sql.Append(" , id ");
        sql.Append(" , enable ");
        sql.Append(" , created_date ");
        sql.Append(" , updated_date ");

        sql.Append(" ,productId ");
        sql.Append(" ,commission_type ");
        sql.Append(" ,commission_value ");
        sql.Append(" ,reward_point_type ");
        sql.Append(" ,reward_point ");
        sql.Append(" ,can_appointed ");
        sql.Append(" ,is_timing ");
        sql.Append(" ,minutes_for_sale_price ");
         
        sql.Append(" ,at_least_minutes ");
        sql.Append(" ,enable_batch ");
        sql.Append(" ,stock_deduction_type ");
        sql.Append(" ,is_weighing ");
        sql.Append(" ,disable_entire_discount ");
         

        sql.Append(" ,is_current ");
        sql.Append(" ,is_prior ");
        sql.Append(" ,hide_from_client ");
        sql.Append(" ,hide_from_self_service ");
        sql.Append(" ,discard_price_type ");
         
        sql.Append(" FROM sales_promotion_product  ");
        return sql;
    }

    private CommonAttribute getPromotionProduct(SQLiteDataReader reader)
    {
         // id, enable and productId use Parse, so a NULL or non-numeric value throws. productId is
         // parsed as int, so a stored value above the int range throws OverflowException. A NULL
         // uid becomes an empty string, not null, because DBNull converts to "".
         CommonAttribute product = new CommonAttribute
                {
                    Uid = reader["uid"].ToString(),
                    Id = long.Parse(reader["id"].ToString()),
                    Enable = int.Parse(reader["enable"].ToString()),
                    CreatedDate = reader["created_date"].ToString(),
                    UpdatedDate = reader["updated_date"].ToString(),

                    ProductId = int.Parse(reader["productId"].ToString())
                };

         // Shared scratch values for the optional columns below. Each TryParse sets its own
         // success flag before it is used.
         bool success;
         int int_temp;
         decimal decimal_temp;

         // For a NULL column, DBNull gives "" and TryParse fails, so the property becomes 0. A
         // stored 3 gives "3", which parses to 3.
         success = int.TryParse(reader["commission_type"].ToString() , out int_temp);
         product.CommissionType = success ? int_temp : 0;

         // The same fallback applies to decimals: a NULL commission_value becomes 0.0M, and a
         // stored 12.50 comes back as 12.50.
         success = decimal.TryParse(reader["commission_value"].ToString(), out decimal_temp);
         product.CommissionValue = success ? decimal_temp : 0.0M;

         success = int.TryParse(reader["reward_point_type"].ToString(), out int_temp);
         product.RewardPointType = success ? int_temp : 0;

         success = decimal.TryParse(reader["reward_point"].ToString(), out decimal_temp);
         product.RewardPoint = success ? decimal_temp : 0.0M;

         success = int.TryParse(reader["can_appointed"].ToString(), out int_temp);
         product.CanAppointed = success ? int_temp : 0;
        
         success = int.TryParse(reader["is_timing"].ToString(), out int_temp);
         product.IsTiming = success ? int_temp : 0;

         success = int.TryParse(reader["minutes_for_sale_price"].ToString(), out int_temp);
         product.MinutesForSalePrice = success ? int_temp : 0;

         success = int.TryParse(reader["at_least_minutes"].ToString(), out int_temp);
         product.AtLeastMinutes = success ? int_temp : 0;

         success = int.TryParse(reader["enable_batch"].ToString(), out int_temp);
         product.EnableBatch = success ? int_temp : 0;

         success = int.TryParse(reader["stock_deduction_type"].ToString(), out int_temp);
         product.StockDeductionType = success ? int_temp : 0;

         success = int.TryParse(reader["is_weighing"].ToString(), out int_temp);
         product.IsWeighing = success ? int_temp : 0;

         success = int.TryParse(reader["disable_entire_discount"].ToString(), out int_temp);
         product.DisableEntireDiscount = success ? int_temp : 0;


         // The last five flags follow the same rule, so a missing or unparsable value is always
         // reported as 0.
         success = int.TryParse(reader["is_current"].ToString(), out int_temp);
         product.IsCurrent = success ? int_temp : 0;

         success = int.TryParse(reader["is_prior"].ToString(), out int_temp);
         product.IsPrior = success ? int_temp : 0;

         success = int.TryParse(reader["hide_from_client"].ToString(), out int_temp);
         product.HideFromClient = success ? int_temp : 0;

         success = int.TryParse(reader["hide_from_self_service"].ToString(), out int_temp);
         product.HideFromSelfService = success ? int_temp : 0;

         success = int.TryParse(reader["discard_price_type"].ToString(), out int_temp);
         product.DiscardPriceType = success ? int_temp : 0;
         

         return product;
    }


    /// <summary>
    /// 查看id是否存在
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id , SQLiteConnection conn)
    {
        // Counts the matching rows rather than loading one, so no mapping is done.
        StringBuilder sql = new StringBuilder("SELECT count(*)  FROM sales_promotion_product WHERE id = @id");
        using (SQLiteCommand dbcmd = conn.CreateCommand())
        {
            dbcmd.CommandText = sql.ToString();

            dbcmd.Parameters.Add(new SQLiteParameter("@id" , id));
            object val = dbcmd.ExecuteScalar();

            // count(*) always returns one row. A count of 0 gives false, and any count of 1 or
            // more gives true.
            return (val == null || int.Parse(val.ToString()) <= 0) ? false : true;
        }

    }


    /// <summary>
    /// 根据产品ID，查看活动是否存在
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByProductId(long productId, SQLiteConnection conn)
    {
        // Disabled rows count as existing, because enable is not checked.
        StringBuilder sql = new StringBuilder("SELECT count(*)  FROM sales_promotion_product WHERE productId = @productId");
        using (SQLiteCommand dbcmd = conn.CreateCommand())
        {
            dbcmd.CommandText = sql.ToString();

            dbcmd.Parameters.Add(new SQLiteParameter("@productId", productId));
            object val = dbcmd.ExecuteScalar();

            return (val == null || int.Parse(val.ToString()) <= 0) ? false : true;
        }

    }


    /// <summary>
    /// 创建一个促销产品
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(CommonAttribute product , SQLiteConnection conn)
    {
        // The parameter names bound below must match the @ placeholders in
        // CreatePromotionProductSql one for one. A placeholder with no bound value would be
        // inserted as NULL or cause an error.
        StringBuilder sql = CreatePromotionProductSql();
         
        using (SQLiteCommand dbcmd = conn.CreateCommand())
        {
            dbcmd.CommandText = sql.ToString();

            dbcmd.CommandText = sql.ToString();
            // All values come straight from the object: no id, uid or timestamps are generated
            // here.
            dbcmd.Parameters.Add(new SQLiteParameter("@uid", product.Uid));
            dbcmd.Parameters.Add(new SQLiteParameter("@id", product.Id));
            dbcmd.Parameters.Add(new SQLiteParameter("@enable", product.Enable));
            dbcmd.Parameters.Add(new SQLiteParameter("@created_date", product.CreatedDate));
            dbcmd.Parameters.Add(new SQLiteParameter("@updated_date", product.UpdatedDate));

            dbcmd.Parameters.Add(new SQLiteParameter("@productId", product.ProductId));
            dbcmd.Parameters.Add(new SQLiteParameter("@commission_type", product.CommissionType));
            dbcmd.Parameters.Add(new SQLiteParameter("@commission_value", product.CommissionValue));
            dbcmd.Parameters.Add(new SQLiteParameter("@reward_point_type", product.RewardPointType));
            dbcmd.Parameters.Add(new SQLiteParameter("@reward_point", product.RewardPoint));
            dbcmd.Parameters.Add(new SQLiteParameter("@can_appointed", product.CanAppointed));
            dbcmd.Parameters.Add(new SQLiteParameter("@is_timing", product.IsTiming));
            dbcmd.Parameters.Add(new SQLiteParameter("@minutes_for_sale_price", product.MinutesForSalePrice));
             
            dbcmd.Parameters.Add(new SQLiteParameter("@at_least_minutes", product.AtLeastMinutes));
            dbcmd.Parameters.Add(new SQLiteParameter("@enable_batch", product.EnableBatch));
            dbcmd.Parameters.Add(new SQLiteParameter("@stock_deduction_type", product.StockDeductionType));
            dbcmd.Parameters.Add(new SQLiteParameter("@is_weighing", product.IsWeighing));
            dbcmd.Parameters.Add(new SQLiteParameter("@disable_entire_discount", product.DisableEntireDiscount));

            dbcmd.Parameters.Add(new SQLiteParameter("@is_current", product.IsCurrent));
            dbcmd.Parameters.Add(new SQLiteParameter("@is_prior", product.IsPrior));
            dbcmd.Parameters.Add(new SQLiteParameter("@hide_from_client", product.HideFromClient));
            dbcmd.Parameters.Add(new SQLiteParameter("@hide_from_self_service", product.HideFromSelfService));
            dbcmd.Parameters.Add(new SQLiteParameter("@discard_price_type", product.DiscardPriceType));
            dbcmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 批量创建促销产品
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<CommonAttribute> products , SQLiteConnection conn)
    {
        // Each product is its own INSERT and no transaction is opened here, so a failure partway
        // leaves earlier rows in place. The nested call to the Synchronized Insert does not
        // deadlock, because the monitor is re-entrant for the same thread. An empty list does
        // nothing.
        foreach(var p in products)
        {
            Insert(p , conn);
        }
    }

    private StringBuilder CreatePromotionProductSql()
    {

        // The column list and the VALUES list must keep the same order, because SQLite pairs them
        // by position, not by name.
        StringBuilder sql = new StringBuilder(" INSERT INTO sales_promotion_product  ( ");

        sql.Append("  uid ");
        sql.Append(" , id ");
        sql.Append(" , enable ");
        sql.Append(" , created_date ");
        sql.Append(" , updated_date ");

        sql.Append(" , productId ");
        sql.Append(" , commission_type ");
        sql.Append(" , commission_value ");
        sql.Append(" , reward_point_type ");
        sql.Append(" , reward_point ");
        sql.Append(" , can_appointed ");
        sql.Append(" , is_timing ");
        sql.Append(" , minutes_for_sale_price ");
         
        sql.Append(" , at_least_minutes ");
        sql.Append(" , enable_batch ");
        sql.Append(" , stock_deduction_type ");
        sql.Append(" , is_weighing ");
        sql.Append(" , disable_entire_discount ");
           
        sql.Append(" , is_current ");
        sql.Append(" , is_prior ");
        sql.Append(" , hide_from_client ");
        sql.Append(" , hide_from_self_service  ");
        sql.Append(" , discard_price_type  ");

        sql.Append(" ) ");
        sql.Append(" VALUES  ( ");
        sql.Append("    @uid   , ");
        sql.Append("    @id   , ");
        sql.Append("    @enable   , ");
        sql.Append("    @created_date  , ");
        sql.Append("    @updated_date  , ");


        sql.Append("    @productId   , ");
        sql.Append("    @commission_type   , ");
        sql.Append("    @commission_value    , ");
        sql.Append("    @reward_point_type   , ");
        sql.Append("    @reward_point    , ");
        sql.Append("    @can_appointed   , ");
        sql.Append("    @is_timing   , ");
        sql.Append("    @minutes_for_sale_price   , ");
         
        sql.Append("    @at_least_minutes   , ");
        sql.Append("    @enable_batch   , ");
        sql.Append("    @stock_deduction_type   , ");
        sql.Append("    @is_weighing   , ");
        sql.Append("    @disable_entire_discount   , ");

        sql.Append("    @is_current   , ");
        sql.Append("    @is_prior   , ");
        sql.Append("    @hide_from_client   , ");
        sql.Append("    @hide_from_self_service   ,  ");
        sql.Append("    @discard_price_type     ");
          

        sql.Append(" )  ");
        return sql;
    }

  

    /// <summary>
    /// 更新促销产品
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(CommonAttribute product , SQLiteConnection conn)
    {

        // uid is not in the SET list, so Update never changes it. created_date is overwritten with
        // whatever the object holds. An id with no row updates nothing and raises no error.
        StringBuilder sql = UpdatePromotionProductSql();
        using (SQLiteCommand dbcmd = conn.CreateCommand())
        {
            dbcmd.CommandText = sql.ToString();

            dbcmd.Parameters.Add(new SQLiteParameter("@enable", product.Enable));
            dbcmd.Parameters.Add(new SQLiteParameter("@created_date", product.CreatedDate));
            dbcmd.Parameters.Add(new SQLiteParameter("@updated_date", product.UpdatedDate));

            dbcmd.Parameters.Add(new SQLiteParameter("@productId", product.ProductId));
            dbcmd.Parameters.Add(new SQLiteParameter("@commission_type", product.CommissionType));
            dbcmd.Parameters.Add(new SQLiteParameter("@commission_value", product.CommissionValue));
            dbcmd.Parameters.Add(new SQLiteParameter("@reward_point_type", product.RewardPointType));
            dbcmd.Parameters.Add(new SQLiteParameter("@reward_point", product.RewardPoint));
            dbcmd.Parameters.Add(new SQLiteParameter("@can_appointed", product.CanAppointed));
            dbcmd.Parameters.Add(new SQLiteParameter("@is_timing", product.IsTiming));
            dbcmd.Parameters.Add(new SQLiteParameter("@minutes_for_sale_price", product.MinutesForSalePrice));
             
            dbcmd.Parameters.Add(new SQLiteParameter("@at_least_minutes", product.AtLeastMinutes));
            dbcmd.Parameters.Add(new SQLiteParameter("@enable_batch", product.EnableBatch));
            dbcmd.Parameters.Add(new SQLiteParameter("@stock_deduction_type", product.StockDeductionType));
            dbcmd.Parameters.Add(new SQLiteParameter("@is_weighing", product.IsWeighing));
            dbcmd.Parameters.Add(new SQLiteParameter("@disable_entire_discount", product.DisableEntireDiscount));



            dbcmd.Parameters.Add(new SQLiteParameter("@is_current", product.IsCurrent));
            dbcmd.Parameters.Add(new SQLiteParameter("@is_prior", product.IsPrior));
            dbcmd.Parameters.Add(new SQLiteParameter("@hide_from_client", product.HideFromClient));
            dbcmd.Parameters.Add(new SQLiteParameter("@hide_from_self_service", product.HideFromSelfService));
            dbcmd.Parameters.Add(new SQLiteParameter("@discard_price_type", product.DiscardPriceType));

            // The id is bound last, but SQLite binds parameters by name, so the order of the Add
            // calls does not matter.
            dbcmd.Parameters.Add(new SQLiteParameter("@id", product.Id));
             

             dbcmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 批量更新
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<CommonAttribute> products, SQLiteConnection conn)
    {
        // Like InsertAll, this runs one UPDATE per product with no transaction around the loop.
        foreach (var p in products)
        {
            Update(p  , conn);
        }
    }

    private StringBuilder UpdatePromotionProductSql()
    {
        // Every column except uid and id is rewritten, so the object passed in must be fully
        // populated. Any field left at its default overwrites the stored value.
        StringBuilder  sql = new StringBuilder(" UPDATE   sales_promotion_product  SET ");

         
        sql.Append("  enable = @enable   , ");
        sql.Append("    created_date = @created_date  , ");
        sql.Append("    updated_date  = @updated_date  , ");


        sql.Append("    productId  = @productId   , ");
        sql.Append("    commission_type  = @commission_type   , ");
        sql.Append("    commission_value  = @commission_value    , ");
        sql.Append("    reward_point_type  = @reward_point_type   , ");
        sql.Append("    reward_point  = @reward_point    , ");
        sql.Append("    can_appointed  = @can_appointed   , ");
        sql.Append("    is_timing  = @is_timing   , ");
        sql.Append("    minutes_for_sale_price  = @minutes_for_sale_price   , ");
         
        sql.Append("    at_least_minutes  = @at_least_minutes   , ");
        sql.Append("    enable_batch  = @enable_batch   , ");
        sql.Append("    stock_deduction_type  = @stock_deduction_type   , ");
        sql.Append("    is_weighing  = @is_weighing   , ");
        sql.Append("    disable_entire_discount  = @disable_entire_discount   , ");
        

        sql.Append("    is_current  = @is_current   , ");
        sql.Append("    is_prior  = @is_prior   , ");
        sql.Append("    hide_from_client  = @hide_from_client   , ");
        sql.Append("    hide_from_self_service  = @hide_from_self_service   ,  ");
        sql.Append("    discard_price_type  = @discard_price_type     ");
        sql.Append("  WHERE id = @id  ");
         
        return sql;
    }

    /// <summary>
    /// 设置禁用
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableById(long id , SQLiteConnection conn)
    {
        // This is a read-modify-write: the whole row is loaded, Enable is changed, and every
        // column is written back. Optional columns that were NULL are written back as 0, because
        // of how the mapper reads them. updated_date keeps its loaded value, and an unknown id is
        // a no-op.
        CommonAttribute product = GetById(id, conn);
        if (product != null)
        {
            product.Enable = EntityBase.ENABLE_DISABLED;
            Update(product, conn);
        }
    }

    /// <summary>
    /// 设置禁用
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAllByIds(List<long> idList , SQLiteConnection conn)
    {
        // Each id costs one SELECT plus one UPDATE. Ids with no row are skipped silently.
        foreach(var id in idList)
        {
            DisableById(id, conn);
        }
    }

    /// <summary>
    /// 清空所有的促销商品
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearTable(SQLiteConnection conn)
    {
        // This removes every row but keeps the table, so CreateSchema need not run again. SQLite
        // does not reset the AUTOINCREMENT counter on DELETE.
        StringBuilder sql = new StringBuilder("DELETE FROM sales_promotion_product");
        using (SQLiteCommand dbcmd = conn.CreateCommand())
        {
            dbcmd.CommandText = sql.ToString();
            dbcmd.ExecuteNonQuery();
        }
    }
}
