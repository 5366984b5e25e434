/*
 * Stores promotion product discount rows in a local SQLite table and maps them back into objects,
 * through a lazily created single repository whose methods each take an open connection from the
 * caller. The same document holds a plain data object for a promotion campaign, and a single
 * application service that opens its own connection per call and forwards to a product image
 * repository, wrapping writes in transactions. It also holds a dialog view model that deducts
 * points from a customer and sends the change to a server, and static mappers that turn lists of
 * SDK shopping card objects into local objects.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;

#region SqlRepository

/// <summary>
/// 促销商品折扣的 SQL 运算.
/// </summary>
internal sealed class PromotionProductRepository
{
    /// <summary>
    /// InstanceInner.
    /// </summary>
    private static PromotionProductRepository instanceInner;

    /// <summary>
    /// Private so that the only way to get an instance is GetInstance, which keeps one shared
    /// repository per process.
    /// </summary>
    private PromotionProductRepository()
    {
    }

    /// <summary>
    /// 单体.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionProductRepository GetInstance()
    {
        // Synchronized on a static method locks on the type, so two threads cannot both see null
        // here and create two instances.
        if (PromotionProductRepository.instanceInner == null)
        {
            PromotionProductRepository.instanceInner = new PromotionProductRepository();
        }
        return PromotionProductRepository.instanceInner;
    }

    /// <summary>
    /// 建表.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        // The caller owns the connection and must have opened it; only the command is disposed
        // here, so the connection stays open for the caller's next step.
        using (SQLiteCommand command = connection.CreateCommand())
        {
            // The statement has no "if not exists" clause, so SQLite raises an error if the table
            // is already there; call this only when creating the schema.
            command.CommandText = this.CreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Promotion product table.
    /// </summary>
    private StringBuilder CreateTableSql()
    {
        // Column names here must match those read in BuildObject and written in InsertSql and
        // UpdateSql. uid is unique, so two rows with the same uid make the second insert fail with
        // a constraint error.
        StringBuilder sql = new StringBuilder(@"create table promotion_coupon_rule");
        sql.Append(@" (");
        sql.Append(@"id INTEGER PRIMARY KEY AUTOINCREMENT,");
        sql.Append(@"uid text unique,");
        sql.Append(@"enable integer,");
        sql.Append(@"created_date text,");
        sql.Append(@"updated_date text,");
        sql.Append(@"promotion_rule_id integer,");
        sql.Append(@"product_id integer,");
        sql.Append(@"promotion_product_selection_rule_id integer,");
        sql.Append(@"discount numeric");
        sql.Append(@")");
        sql.Append(@";");
        return sql;
    }

    /// <summary>
    /// 根据 id 查找数据.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionProductDiscount FindById(long id, SQLiteConnection connection)
    {
        // Stays null when no row has the given id, so callers must check for null.
        PromotionProductDiscount live = null;
        // ReadSql ends in an always-true WHERE, so each filter is simply appended with a leading
        // AND.
        StringBuilder sql = this.ReadSql();
        sql.Append(@" AND t.id = @id ");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            // The name is given without the @ sign and is matched to the @id placeholder in the
            // text.
            command.Parameters.Add(new SQLiteParameter("id", id));
            var reader = command.ExecuteReader();
            // Only the first row is read; id is the primary key, so at most one row can match.
            if (reader.Read())
            {
                live = this.BuildObject(reader);
            }
            reader.Close();
        }

        return live;
    }

    /// <summary>
    /// 根据 enable 查找数据.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionProductDiscount> FindByEnable(int enable, SQLiteConnection connection)
    {
        // An empty list, not null, is returned when no row has the given enable value.
        List<PromotionProductDiscount> records = new List<PromotionProductDiscount>();

        StringBuilder sql = this.ReadSql();
        sql.Append(@" AND t.enable = @enable ");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("enable", enable));

            var reader = command.ExecuteReader();
            // Rows are mapped in the order SQLite returns them; the query has no ORDER BY, so
            // callers get no guaranteed order.
            while (reader.Read())
            {
                records.Add(this.BuildObject(reader));
            }

            reader.Close();
        }

        return records;
    }

    /// <summary>
    /// 查找所有数据.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionProductDiscount> FindAll(SQLiteConnection connection)
    {
        List<PromotionProductDiscount> records = new List<PromotionProductDiscount>();

        // No filter is appended, so the always-true WHERE from ReadSql lets every row through.
        StringBuilder sql = this.ReadSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            var reader = command.ExecuteReader();
            while (reader.Read())
            {
                records.Add(this.BuildObject(reader));
            }

            reader.Close();
        }

        return records;
    }

    /// <summary>
    /// 读取 sql 模板.
    /// </summary>
    private StringBuilder ReadSql()
    {
        // Every read query starts here; `1 == 1` is always true in SQLite, so the text stays valid
        // whether or not AND clauses follow.
        StringBuilder sql = new StringBuilder(@"SELECT t.* FROM promotion_coupon_rule t");
        sql.Append(@" WHERE 1 == 1");
        return sql;
    }

    /// <summary>
    /// 从 SQLiteDataReader 构建对象实例.
    /// </summary>
    private PromotionProductDiscount BuildObject(SQLiteDataReader reader)
    {
        // Each column goes through ToString and then a Parse call. A NULL column gives an empty
        // string, which leaves the string fields empty but makes long.Parse, int.Parse or
        // decimal.Parse throw a FormatException. For example, a stored discount of 0.85 becomes
        // "0.85" and then 0.85m.
        PromotionProductDiscount obj = new PromotionProductDiscount();

        obj.Uid = reader["uid"].ToString();
        obj.Id = long.Parse(reader["id"].ToString());
        obj.Enable = int.Parse(reader["enable"].ToString());
        obj.CreatedDate = reader["created_date"].ToString();
        obj.UpdatedDate = reader["updated_date"].ToString();
        obj.PromotionRuleId = long.Parse(reader["promotion_rule_id"].ToString());
        obj.ProductId = long.Parse(reader["product_id"].ToString());
        obj.PromotionProductSelectionRuleId = long.Parse(reader["promotion_product_selection_rule_id"].ToString());
        obj.Discount = decimal.Parse(reader["discount"].ToString());

        return obj;
    }

    /// <summary>
    /// 检查指定 id 对应的数据是否存在.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection connection)
    {
        // COUNT(1) always returns exactly one row, holding 0 when nothing matches, so the null
        // test below is a guard and the count decides the answer.
        StringBuilder sql = new StringBuilder(@"SELECT COUNT(1) FROM promotion_coupon_rule row WHERE row.id = @id");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("id", id));
            var value = command.ExecuteScalar();
            // A count of "1" parses to 1 and gives true; "0" gives false.
            return value != null && int.Parse(value.ToString()) > 0;
        }
    }

    /// <summary>
    /// 插入一条数据.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(PromotionProductDiscount model, SQLiteConnection connection)
    {
        // The model's own id is written into the id column, so the AUTOINCREMENT counter is
        // bypassed. A row that already has that id or uid makes the insert throw.
        StringBuilder sql = this.InsertSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            // The parameter names must match the @ placeholders that InsertSql produces; the order
            // they are added in does not matter, because each is bound by name.
            command.Parameters.Add(new SQLiteParameter("uid", model.Uid));
            command.Parameters.Add(new SQLiteParameter("id", model.Id));
            command.Parameters.Add(new SQLiteParameter("enable", model.Enable));
            command.Parameters.Add(new SQLiteParameter("created_date", model.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("updated_date", model.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("promotion_rule_id", model.PromotionRuleId));
            command.Parameters.Add(new SQLiteParameter("product_id", model.ProductId));
            command.Parameters.Add(new SQLiteParameter("promotion_product_selection_rule_id", model.PromotionProductSelectionRuleId));
            command.Parameters.Add(new SQLiteParameter("discount", model.Discount));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 插入多条数据.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<PromotionProductDiscount> models, SQLiteConnection connection)
    {
        // Each model is passed to Insert in list order on the same connection. No transaction is
        // opened here, so rows inserted before a failing model stay in place unless the caller's
        // own transaction rolls them back.
        foreach (PromotionProductDiscount model in models)
        {
            this.Insert(model, connection);
        }
    }

    /// <summary>
    /// 插入 SQL.
    /// </summary>
    private StringBuilder InsertSql()
    {
        // The column list and the VALUES list must stay in the same order and the same count, nine
        // each, or values land in the wrong columns.
        StringBuilder sql = new StringBuilder(@"INSERT INTO promotion_coupon_rule");
        sql.Append(@" (");
        sql.Append(@"uid,");
        sql.Append(@"id,");
        sql.Append(@"enable,");
        sql.Append(@"created_date,");
        sql.Append(@"updated_date,");
        sql.Append(@"promotion_rule_id,");
        sql.Append(@"product_id,");
        sql.Append(@"promotion_product_selection_rule_id,");
        sql.Append(@"discount");
        sql.Append(@")");
        sql.Append(@" VALUES");
        sql.Append(@" (");
        sql.Append(@"@uid,");
        sql.Append(@"@id,");
        sql.Append(@"@enable,");
        sql.Append(@"@created_date,");
        sql.Append(@"@updated_date,");
        sql.Append(@"@promotion_rule_id,");
        sql.Append(@"@product_id,");
        sql.Append(@"@promotion_product_selection_rule_id,");
        sql.Append(@"@discount");
        sql.Append(@")");
        return sql;
    }

    /// <summary>
    /// 更新一条数据.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(PromotionProductDiscount model, SQLiteConnection connection)
    {
        // uid is not in the SET clause, so it never changes on update, and id is used only to pick
        // the row. A model whose id has no row updates nothing and raises no error.
        StringBuilder sql = this.UpdateSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("enable", model.Enable));
            command.Parameters.Add(new SQLiteParameter("created_date", model.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("updated_date", model.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("promotion_rule_id", model.PromotionRuleId));
            command.Parameters.Add(new SQLiteParameter("product_id", model.ProductId));
            command.Parameters.Add(new SQLiteParameter("promotion_product_selection_rule_id", model.PromotionProductSelectionRuleId));
            command.Parameters.Add(new SQLiteParameter("discount", model.Discount));
            command.Parameters.Add(new SQLiteParameter("id", model.Id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 更新多条数据.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateRange(List<PromotionProductDiscount> models, SQLiteConnection connection)
    {
        // Updates run one by one with no transaction here; the first exception stops the loop, and
        // the earlier updates remain.
        foreach (PromotionProductDiscount model in models)
        {
            this.Update(model, connection);
        }
    }

    /// <summary>
    /// 更新 SQL.
    /// </summary>
    private StringBuilder UpdateSql()
    {
        // Every column except id and uid is overwritten, including created_date, so callers must
        // pass the stored created date back in.
        StringBuilder sql = new StringBuilder(@"UPDATE promotion_coupon_rule SET");
        sql.Append(@" enable = @enable,");
        sql.Append(@" created_date = @created_date,");
        sql.Append(@" updated_date = @updated_date,");
        sql.Append(@" promotion_rule_id = @promotion_rule_id,");
        sql.Append(@" product_id = @product_id,");
        sql.Append(@" promotion_product_selection_rule_id = @promotion_product_selection_rule_id,");
        sql.Append(@" discount = @discount");
        sql.Append(@" WHERE id = @id");
        return sql;
    }

    /// <summary>
    /// 更新一条数据的状态.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection connection)
    {
        // Only the enable column changes; updated_date and the other columns keep their values.
        StringBuilder sql = new StringBuilder(@"UPDATE promotion_coupon_rule SET enable = @enable WHERE id = @id");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("enable", enable));
            command.Parameters.Add(new SQLiteParameter("id", id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 删除一条数据.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection connection)
    {
        // An id with no row deletes nothing and raises no error.
        StringBuilder sql = new StringBuilder(@"DELETE FROM promotion_coupon_rule WHERE id = @id");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("id", id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 删除多条数据.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection connection)
    {
        // Each id runs its own DELETE statement; a duplicate id in the list only repeats a delete
        // that affects nothing.
        foreach (long id in ids)
        {
            DeleteById(id, connection);
        }
    }

    /// <summary>
    /// 删除所有数据.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll(SQLiteConnection connection)
    {
        // Removes every row but keeps the table. With AUTOINCREMENT, SQLite keeps the highest used
        // id in its sequence table, so generated ids do not restart after a clear.
        StringBuilder sql = new StringBuilder(@"DELETE FROM promotion_coupon_rule");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
    }
}

#endregion

#region Vo

/// <summary>
/// 促销活动 数据对象.
/// </summary>
internal sealed class PromotionCampaign : EntityBase
{
    /// <summary>
    /// 指定关联分配的用户
    /// </summary>
    public List<long> assignUserIds = new List<long>();
    /// <summary>
    /// Plain backing fields; the properties below only get and set them, with no validation and no
    /// change notification.
    /// </summary>
    private string name;

    private string type;

    /// <summary>
    /// Start, end and excluded date-times are kept as strings and never parsed here, so their
    /// format is whatever the source supplies.
    /// </summary>
    private string startDatetime;

    private string endDatetime;

    /// <summary>
    /// These int fields are stored and returned as given, with no range check.
    /// </summary>
    private int forRShop;

    private int forEShop;

    private int forCustomer;

    private string cronExpression;

    private string excludeDateTime;

    private int enjoyCustomerDiscount;

    private int maxDiscountableQuantity;
    /// <summary>
    /// Backing field for PromotionCouponId; it defaults to 0 until it is set.
    /// </summary>
    private long promotionCouponId;

    private int useType;

    /// <summary>
    /// Initializes a new instance of the <see cref="PromotionCampaign" /> class.
    /// </summary>
    public PromotionCampaign()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PromotionCampaign" /> class.
    /// </summary>
    public PromotionCampaign(long id)
        : base(id)
    {
    }

    /// <summary>
    /// Gets or sets the Name.
    /// </summary>
    public string Name
    {
        get
        {
            return this.name;
        }

        set
        {
            this.name = value;
        }
    }

    /// <summary>
    /// Gets or sets the Type.
    /// </summary>
    public string Type
    {
        get
        {
            return this.type;
        }

        set
        {
            this.type = value;
        }
    }

    /// <summary>
    /// Gets or sets the StartDatetime.
    /// </summary>
    public string StartDatetime
    {
        get
        {
            return this.startDatetime;
        }

        set
        {
            this.startDatetime = value;
        }
    }

    /// <summary>
    /// Gets or sets the EndDatetime.
    /// </summary>
    public string EndDatetime
    {
        get
        {
            return this.endDatetime;
        }

        set
        {
            this.endDatetime = value;
        }
    }

    /// <summary>
    /// Gets or sets the ForRShop.
    /// </summary>
    public int ForRShop
    {
        get
        {
            return this.forRShop;
        }

        set
        {
            this.forRShop = value;
        }
    }

    /// <summary>
    /// Gets or sets the ForEShop.
    /// </summary>
    public int ForEShop
    {
        get
        {
            return this.forEShop;
        }

        set
        {
            this.forEShop = value;
        }
    }

    /// <summary>
    /// Gets or sets the ForCustomer.
    /// </summary>
    public int ForCustomer
    {
        get
        {
            return this.forCustomer;
        }

        set
        {
            this.forCustomer = value;
        }
    }

    /// <summary>
    /// Gets or sets the CronExpression.
    /// </summary>
    public string CronExpression
    {
        get
        {
            return this.cronExpression;
        }

        set
        {
            this.cronExpression = value;
        }
    }

    /// <summary>
    /// Gets or sets the ExcludeDateTime.
    /// </summary>
    public string ExcludeDateTime
    {
        get
        {
            return this.excludeDateTime;
        }

        set
        {
            this.excludeDateTime = value;
        }
    }

    /// <summary>
    /// Gets or sets the EnjoyCustomerDiscount.
    /// </summary>
    public int EnjoyCustomerDiscount
    {
        get
        {
            return this.enjoyCustomerDiscount;
        }

        set
        {
            this.enjoyCustomerDiscount = value;
        }
    }

    /// <summary>
    /// Gets or sets the MaxDiscountableQuantity.
    /// </summary>
    public int MaxDiscountableQuantity
    {
        get
        {
            return this.maxDiscountableQuantity;
        }

        set
        {
            this.maxDiscountableQuantity = value;
        }
    }

    /// <summary>
    /// Plain get and set over promotionCouponId, like the other properties of this class.
    /// </summary>
    public long PromotionCouponId
    {
        get
        {
            return this.promotionCouponId;
        }

        set
        {
            this.promotionCouponId = value;
        }
    }

    /// <summary>
    /// Gets or sets UseType.
    /// </summary>
    public int UseType
    {
        get
        {
            return this.useType;
        }

        set
        {
            this.useType = value;
        }
    }
}

#endregion

#region AppService

/// <summary>
/// 商品图片 应用服务.
/// </summary>
internal sealed class PromotionRuleService4 : ServiceBase
{
#pragma warning disable SA1310 // Field names must not contain underscore
    // ReSharper disable once InconsistentNaming
    private static PromotionRuleService4 instance_inner = null;
#pragma warning restore SA1310 // Field names must not contain underscore
    /// <summary>
    /// The productImageRepository.
    /// </summary>
    private ProductImageRepository productImageRepository;

    /// <summary>
    /// Initializes a new instance of the <see cref="PromotionRuleService4" /> class.
    /// </summary>
    private PromotionRuleService4()
    {
        // The shared ProductImageRepository instance is taken once, and every method of this
        // service uses it.
        this.productImageRepository = ProductImageRepository.GetInstance();
    }

    /// <summary>
    /// Runs before any static member of this class.
    /// </summary>
    static PromotionRuleService4()
    {
    }

    /// <summary>
    /// 单体.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    // ReSharper disable once InconsistentNaming
    public static PromotionRuleService4 GetInstance()
    {
        // Lazy creation under the type lock that Synchronized takes on a static method, so only
        // one service is ever built.
        if (instance_inner == null)
        {
            instance_inner = new PromotionRuleService4();
        }

        return instance_inner;
    }

    /// <summary>
    /// 根据 Id 查找数据.
    /// </summary>
    /// <param name="id">.</param>
    /// <returns>ProductImage.</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductImage GetById(long id)
    {
        // Each call opens a new connection and the using block disposes it on exit. Exceptions
        // from the repository are not caught here, so they reach the caller unchanged, unlike the
        // write methods, which wrap them.
        ProductImage promotionCoupon = null;

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            promotionCoupon = this.productImageRepository.GetById(id, connection);
        }

        return promotionCoupon;
    }

    /// <summary>
    /// 查找所有数据.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductImage> GetAll()
    {
        List<ProductImage> promotionCoupons = new List<ProductImage>();
        // The empty list created above is replaced by the repository's result, so it is returned
        // only if the repository itself returns it.
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            promotionCoupons = this.productImageRepository.GetAll(connection);
        }

        return promotionCoupons;
    }

    /// <summary>
    /// 检查指定 id 对应的数据是否存在.
    /// </summary>
    /// <param name="id">.</param>
    /// <returns>Boolean.</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id)
    {
        bool exists = true;

        // The initial true is overwritten by the repository's answer; if the check throws, the
        // exception leaves the method and that value is never returned.
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            exists = this.productImageRepository.Exists(id, connection);
        }

        return exists;
    }

    /// <summary>
    /// 根据 id 删除一条数据.
    /// </summary>
    /// <param name="id">.</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long id)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            // Stays null if Open or BeginTransaction throws, which is why the catch block checks
            // it before rolling back.
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // Deletes the repository rows tied to the given id inside the transaction, so
                // either all of them go or none do.
                this.productImageRepository.DeleteByProductId(id, connection);
                transaction.Commit();
            }
            catch (Exception exception)
            {
                // Rollback undoes partial work. The error is then logged and rethrown as
                // DataAccessException, keeping the original exception as the inner one.
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Logger.Error(exception);
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    /// <summary>
    /// 根据 ProductImage 保存数据.
    /// 不存在则创建
    /// 存在则更新
    /// </summary>
    /// <param name="model">.</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Save(ProductImage model)
    {
        // Returns without writing, and without any signal, when the model is null or its id is not
        // above EntityBase.ID_NONE; only models with a real id are saved.
        if (model == null || model.Id <= EntityBase.ID_NONE)
        {
            return;
        }

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();

                // The existence check and the write share one transaction, so the choice between
                // update and insert and its effect commit together or not at all.
                if (this.productImageRepository.Exists(model.Id, connection))
                {
                    this.productImageRepository.Update(model, connection);
                }
                else
                {
                    this.productImageRepository.Insert(model, connection);
                }

                transaction.Commit();
            }
            catch (Exception exception)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Logger.Error(exception);
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    /// <summary>
    /// 根据 ProductImage 列表保存数据.
    /// 不存在则创建.
    /// 存在则更新.
    /// </summary>
    /// <param name="models"> 数据列表.</param>
    /// <returns> 是否保存成功.</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool DeleteByIds(List<ProductImage> models)
    {
        // An empty or null list counts as success and no connection is opened.
        bool success = true;
        if (models == null || models.Count == 0)
        {
            return success;
        }

        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            connection.Open();
            // Each model is saved on its own with no transaction. A failure is logged, the flag
            // turns false and the loop goes on, so the other models are still written and the
            // result only says whether every one worked.
            foreach (ProductImage model in models)
            {
                try
                {
                    if (this.productImageRepository.Exists(model.Id, connection))
                    {
                        this.productImageRepository.Update(model, connection);
                    }
                    else
                    {
                        this.productImageRepository.Insert(model, connection);
                    }
                }
                catch (Exception exception)
                {
                    success = false;
                    Logger.Error(exception);
                }
            }
        }

        return success;
    }

    /// <summary>
    /// 根据 Ids 删除多条数据.
    /// </summary>
    /// <param name="ids">.</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids)
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // The repository's DisableAllByIds handles the whole list inside one transaction;
                // a failure rolls back every change in it.
                this.productImageRepository.DisableAllByIds(ids, connection);
                transaction.Commit();
            }
            catch (Exception exception)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Logger.Error(exception);
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    /// <summary>
    /// 清空所有数据.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Clear()
    {
        using (SQLiteConnection connection = DatabaseSetup.OpenConnection(false))
        {
            SQLiteTransaction transaction = null;
            try
            {
                connection.Open();
                transaction = connection.BeginTransaction();
                // The repository's DropTable runs inside the transaction, and its failure is
                // rolled back, logged and rethrown like the other writes.
                this.productImageRepository.DropTable(connection);
                transaction.Commit();
            }
            catch (Exception exception)
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }

                Logger.Error(exception);
                throw new DataAccessException(exception.Message, exception);
            }
        }
    }

    /// <summary>
    /// Forwards to the DeleteByIds overload that takes a List of ProductImage, chosen by the
    /// argument type, so each model is inserted or updated and the result is false if any one of
    /// them failed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool TrySaveAll(List<ProductImage> hvs)
    {
        return this.DeleteByIds(hvs);
    }
}

#endregion

#region Helper

/// <summary>
/// 提交对话框视图模型.
/// </summary>
internal sealed class SubmitDialogViewModel : SettingsViewModelBase
{
    /// <summary>
    /// The close command.
    /// </summary>
    private GalaSoft.MvvmLight.Command.RelayCommand closeCommand;

    /// <summary>
    /// The submit command.
    /// </summary>
    private GalaSoft.MvvmLight.Command.RelayCommand submitCommand;

    /// <summary>
    /// Backing field for ExchangePoint; its default of 0 fails the submit check until the user
    /// enters a positive amount.
    /// </summary>
    private decimal exchangePoint;

    /// <summary>
    /// Initializes a new instance of the <see cref="SubmitDialogViewModel" /> class.
    /// </summary>
    /// <param name="dialogCoordinator"> The dialog coordinator. </param>
    /// <param name="mv"> The model view. </param>
    public SubmitDialogViewModel(MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialogCoordinator, Customer2 mv)
        : base(dialogCoordinator)
    {
        // Close only hides the overlay. Submit's can-execute always returns true, so the button
        // stays enabled and the amount is checked in submitCommandImplementation instead.
        this.CloseCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.closeCommandImplementation, false);
        this.SubmitCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.submitCommandImplementation, () => true, false);
        // SubmitExchange changes this Customer's Point directly, so this is the object the dialog
        // updates.
        this.Customer = mv;
    }

    /// <summary>
    /// The customer whose points are exchanged.
    /// </summary>
    public Customer2 Customer { get; private set; }

    /// <summary>
    /// The points to exchange.
    /// </summary>
    public decimal ExchangePoint
    {
        get
        {
            return this.exchangePoint;
        }

        set
        {
            // The change event is raised only when the value really changes, which avoids needless
            // updates of bound controls.
            if (this.exchangePoint != value)
            {
                this.exchangePoint = value;
                this.RaisePropertyChanged(() => this.ExchangePoint);
            }
        }
    }

    /// <summary>
    /// Gets or sets the close command.
    /// </summary>
    public GalaSoft.MvvmLight.Command.RelayCommand CloseCommand
    {
        get
        {
            return this.closeCommand;
        }

        private set
        {
            this.closeCommand = value;
        }
    }

    /// <summary>
    /// Gets or sets the submit command.
    /// </summary>
    public GalaSoft.MvvmLight.Command.RelayCommand SubmitCommand
    {
        get
        {
            return this.submitCommand;
        }

        private set
        {
            this.submitCommand = value;
        }
    }

    /// <summary>
    /// The close overlay.
    /// </summary>
    private void CloseOverlay()
    {
        // IsOpen comes from the base class; setting it to false hides the dialog overlay.
        this.IsOpen = false;
    }

    /// <summary>
    /// The cancel command implementation.
    /// </summary>
    private void cancelCommandImplementation()
    {
    }

    /// <summary>
    /// The close command implementation.
    /// </summary>
    private void closeCommandImplementation()
    {
        this.CloseOverlay();
    }

    /// <summary>
    /// The submit command implementation.
    /// </summary>
    private async void submitCommandImplementation()
    {
        // Only a positive number of points, at most what the customer holds, can be exchanged.
        if (this.ExchangePoint <= 0m || this.ExchangePoint > this.Customer.Point)
        {
            // For example, a customer holding 100 points who asks for 150, or for 0, gets this
            // warning and nothing is sent to the server.
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "兑换积分无效");
            return;
        }
        // Captured by the lambda below, so the message set on the worker thread is readable here
        // after the await.
        string message = string.Empty;
        // The server call runs on a thread pool thread so the window stays responsive; after the
        // await the method goes on in the calling context and can touch the view again.
        await System.Threading.Tasks.Task.Run(() => message = this.SubmitExchange());
        // SubmitSuccessed is set in SubmitExchange's finally block, so it is current once the
        // awaited task ends.
        if (this.SubmitSuccessed)
        {
            // Successed is set before the overlay closes, so whoever checks it after closing sees
            // the outcome.
            this.Successed = true;
            this.CloseOverlay();
        }
        else
        {
            // The message is the server's Msg or the exception text that SubmitExchange returned.
            ToastNotifications.Messages.ErrorExtensions.ShowError(this.notifier, "兑换失败:" + message);
        }
    }

    /// <summary>
    /// Takes the points off the customer and saves the customer on the server; on failure the
    /// points are put back.
    /// </summary>
    private string SubmitExchange()
    {
        // The balance is saved before the deduction so it can be restored on failure. For example,
        // 100 points with 30 exchanged sends 70, and a failure puts 100 back.
        decimal point = this.Customer.Point;
        Dortetia.Pos.App.Sdk.Response.Customer.CustomerUpdateResponse response = null;
        try
        {
            this.Customer.Point = point - this.ExchangePoint;
            response = CustomerClient.GetInstance().UpdateCustomer(this.Customer);
        }
        catch (System.Exception ex)
        {
            this.logger.Error(ex);
            // An exception is turned into a failed response, so the finally block and the return
            // value are handled the same way as a failure the server reports.
            response = new Dortetia.Pos.App.Sdk.Response.Customer.CustomerUpdateResponse() { Successed = false, Msg = ex.Message };
        }
        finally
        {
            // Runs after both the success and the catch path; it records the outcome for the
            // caller and restores the local balance when the update failed, so the object matches
            // what the server holds.
            this.SubmitSuccessed = response.Successed;
            if (!response.Successed)
            {
                this.Customer.Point = point;
            }
        }
        return response.Msg;
    }
}

#endregion

#region Transform

/// <summary>
/// Static converters from SDK shopping card objects to the local card, rule and rule item types.
/// </summary>
internal sealed class ShoppingCardMapper
{
    /// <summary>
    /// A null input list yields an empty list. A null element maps to a null entry that is still
    /// added, so the output always has the same count as the input.
    /// </summary>
    internal static List<ValidityPeriod> ToBasisList(List<SdkShoppingCardRule> plist)
    {
        var list = new List<ValidityPeriod>();
        
        if (plist != null)
        {
            plist.ForEach(p =>
            {
                list.Add(ShoppingCardMapper.ToRule(p));
            });
        }

        return list;
    }

    /// <summary>
    /// Copies the shared entity fields along with the name and the duration in days, field for
    /// field, with no conversion.
    /// </summary>
    private static ValidityPeriod ToRule(SdkShoppingCardRule sdkShoppingCardRule)
    {
        if (sdkShoppingCardRule == null)
        {
            return null;
        }

        var obj = new ValidityPeriod();

        obj.Uid = sdkShoppingCardRule.Uid;
        obj.Id = sdkShoppingCardRule.Id;
        obj.Enable = sdkShoppingCardRule.Enable;
        obj.CreatedDate = sdkShoppingCardRule.CreatedDate;
        obj.UpdatedDate = sdkShoppingCardRule.UpdatedDate;
        obj.Name = sdkShoppingCardRule.Name;
        obj.DurationInDays = sdkShoppingCardRule.DurationInDays;

        return obj;
    }

    /// <summary>
    /// Same name as the other list converters; the compiler picks the overload by the element type
    /// of the list passed in.
    /// </summary>
    internal static List<ShoppingCardRuleItem> ToBasisList(List<SdkShoppingCardBasis> plist)
    {
        var list = new List<ShoppingCardRuleItem>();

        if (plist != null)
        {
            plist.ForEach(p =>
            {
                list.Add(ShoppingCardMapper.ToBasis(p));
            });
        }

        return list;
    }

    private static ShoppingCardRuleItem ToBasis(SdkShoppingCardBasis sdkShoppingCardBasis)
    {
        if (sdkShoppingCardBasis == null)
        {
            return null;
        }

        var obj = new ShoppingCardRuleItem();

        obj.Uid = sdkShoppingCardBasis.Uid;
        obj.Id = sdkShoppingCardBasis.Id;
        obj.Enable = sdkShoppingCardBasis.Enable;
        obj.CreatedDate = sdkShoppingCardBasis.CreatedDate;
        obj.UpdatedDate = sdkShoppingCardBasis.UpdatedDate;
        obj.ShoppingCardRuleId = sdkShoppingCardBasis.ShoppingCardRuleId;
        // Only the category id is carried over, through the Category constructor; the other
        // category fields are whatever that constructor sets.
        obj.Category = new Category(sdkShoppingCardBasis.CategoryId);

        return obj;
    }

    /// <summary>
    /// Like the other list converters, this maps null to an empty list and keeps null elements as
    /// null entries.
    /// </summary>
    internal static List<ShoppingCardUsage> ToBasisList(List<SdkShoppingCard> plist)
    {
        var list = new List<ShoppingCardUsage>();

        if (plist != null)
        {
            plist.ForEach(p =>
            {
                list.Add(ShoppingCardMapper.ToCard(p));
            });
        }

        return list;
    }

    private static ShoppingCardUsage ToCard(SdkShoppingCard sdkShoppingCard)
    {
        if (sdkShoppingCard == null)
        {
            return null;
        }

        var obj = new ShoppingCardUsage();

        obj.Uid = sdkShoppingCard.Uid;
        obj.Id = sdkShoppingCard.Id;
        obj.Enable = sdkShoppingCard.Enable;
        obj.CreatedDate = sdkShoppingCard.CreatedDate;
        obj.UpdatedDate = sdkShoppingCard.UpdatedDate;
        obj.ShoppingCardRuleUserId = sdkShoppingCard.ShoppingCardRuleUserId;
        // The rule is a new ValidityPeriod that holds only the rule id; its name and duration stay
        // at their defaults until it is filled from elsewhere.
        obj.ShoppingCardRule = new ValidityPeriod() { Id = sdkShoppingCard.ShoppingCardRuleId };
        obj.CustomerId = sdkShoppingCard.CustomerId;
        // Balance and the purchase, start and expiry times are copied as the SDK object gives
        // them, with no checks.
        obj.Balance = sdkShoppingCard.Balance;
        obj.PurchaseDateTime = sdkShoppingCard.PurchaseDateTime;
        obj.ValidStartTime = sdkShoppingCard.ValidStartTime;
        obj.ExpireDateTime = sdkShoppingCard.ExpireDateTime;

        return obj;
    }
}

#endregion
