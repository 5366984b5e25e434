/*
 * Reads and writes ticket line items (TicketItem) in SQLite through a caller-supplied connection,
 * which the store never opens or closes. Each public operation builds its SQL from fragments
 * fetched with StringTable.Get, binds values as named SQLiteParameter objects, and runs one
 * command per row. Reads go through BuildSelectSql plus a per-query tail, and every row is turned
 * into an object by ToTicketItem. Insert and Update bind the same set of named values, and the
 * batch and disable helpers are loops over these single-row calls. All public members are marked
 * Synchronized, so calls through the one shared instance run one at a time.
 */
using log4net;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// Process-wide singleton store; it holds no data of its own besides the instance reference, so all
/// state lives in the database behind the connection passed to each call.
/// </summary>
internal sealed class TicketItemStore
{
    /// <summary>
    /// Set lazily by GetInstance on first call and never reset, so every caller shares this one
    /// object and therefore the same Synchronized lock.
    /// </summary>
    private static TicketItemStore instance;

    /// <summary>
    /// Private so that GetInstance is the only way to obtain a store.
    /// </summary>
    private TicketItemStore()
    {

    }

    /** GetInstance
   * 获取实例
   * return:  TicketItemStore
   * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static TicketItemStore GetInstance()
    {

        // Synchronized on a static method locks on the TicketItemStore type, so the null check and
        // the creation below are atomic and two threads cannot each build an instance.
        if (instance == null)
        {
            instance = new TicketItemStore();

        }
        return instance;
    }

    #region  CreateTable
    /** CreateTable
    * 创建TicketItem表
    * return:  void
    * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {

        // The command is disposed at the end of the block; the connection belongs to the caller,
        // stays open, and must already be open for ExecuteNonQuery to run.
        using (var command = connection.CreateCommand())
        {
            // The builder is created fresh on every call, so CreateTable can be run against
            // several connections without leftover text.
            command.CommandText = BuildCreateTableSql().ToString();
            command.ExecuteNonQuery();

        }
    }

    /// <summary>
    /// Concatenates the table-definition fragments in a fixed order; the order of the appends is
    /// the order of the resulting SQL text, so inserting or moving a line changes the statement.
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923184183));
        sql.Append(StringTable.Get(-923184227));
        sql.Append(StringTable.Get(-923184303));
        sql.Append(StringTable.Get(-923184283));
        sql.Append(StringTable.Get(-923184327));
        sql.Append(StringTable.Get(-923181875));
        sql.Append(StringTable.Get(-923181951));
        sql.Append(StringTable.Get(-923181995));
        sql.Append(StringTable.Get(-923181975));
        sql.Append(StringTable.Get(-923182019));
        sql.Append(StringTable.Get(-923181583));
        sql.Append(StringTable.Get(-923181691));
        sql.Append(StringTable.Get(-923181735));
        sql.Append(StringTable.Get(-923181715));
        sql.Append(StringTable.Get(-923181791));
        sql.Append(StringTable.Get(-923181323));
        sql.Append(StringTable.Get(-923181431));
        sql.Append(StringTable.Get(-923181475));
        sql.Append(StringTable.Get(-923181551));
        sql.Append(StringTable.Get(-923028794));
        sql.Append(StringTable.Get(-923181531));
        sql.Append(StringTable.Get(-923181063));
        sql.Append(StringTable.Get(-923181171));
        sql.Append(StringTable.Get(-923181247));
        sql.Append(StringTable.Get(-923181291));
        sql.Append(StringTable.Get(-923181271));
        sql.Append(StringTable.Get(-923182851));
        sql.Append(StringTable.Get(-923182927));
        sql.Append(StringTable.Get(-923183035));
        sql.Append(StringTable.Get(-923032287));

        return sql;
    }

    #endregion

    #region FindByUid
    /** FindByUid
      * 使用UID值获取TicketItem
      * param： string uid：UID值
      * return:  TicketItem
      * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public TicketItem FindByUid(string uid, SQLiteConnection connection)
    {
        TicketItem item = null;

        // BuildSelectSql returns a new builder each time, so appending this query's own tail does
        // not affect other queries.
        var sql = BuildSelectSql();

        // One extra fragment after the shared select text narrows the query; the uid value is
        // supplied only through the parameter below, not spliced into the text.
        sql.Append(StringTable.Get(-923078865));

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            // The same StringTable key names this parameter and the column read for Uid in
            // ToTicketItem, and Insert and Update bind Uid under it too, so it must stay in step
            // across all of them.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), uid));
            var reader = command.ExecuteReader();

            // Only the first row is used; if none match, item stays null, which is what Disable
            // relies on to skip unknown uids.
            if (reader.Read())
            {
                item = this.ToTicketItem(reader);


            }

            // Closing the reader here releases the result set before the command is disposed; any
            // exception thrown by ToTicketItem above skips this line.
            reader.Close();
        }

        return item;
    }
    #endregion


    #region FindAllByTicketUid
    /** FindAllByTicketUid
     * 使用小票UID值获取TicketItem
     * param： string ticketUid:小票UID值
     * return:  List<TicketItem>
     * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<TicketItem> FindAllByTicketUid(string ticketUid, SQLiteConnection connection)
    {
        // Starts empty and is returned as is when no rows match, so callers get an empty list
        // rather than null.
        var items = new List<TicketItem>();


        var sql = BuildSelectSql();

        // Two fragments are appended here, one after the other, to the shared select text; the
        // ticket uid itself arrives only through the parameter bound below.
        sql.Append(StringTable.Get(-923183079));
        sql.Append(StringTable.Get(-923183072));

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            // This key is the same one used for the TicketUid column in ToTicketItem and for the
            // TicketUid parameter in Insert and Update.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923080374), ticketUid));
            var reader = command.ExecuteReader();

            while (reader.Read())
            {
                items.Add(this.ToTicketItem(reader));
            }

            reader.Close();
        }

        return items;
    }
    #endregion

    #region FindAll
    /** FindAll
     * 获取所有TicketItem记录
     * return:  List<TicketItem> TicketItem列表
     * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<TicketItem> FindAll(SQLiteConnection connection)
    {
        // Same shape as FindAllByTicketUid but with no parameter, so all rows the tail fragment
        // admits are loaded into memory at once.
        var items = new List<TicketItem>();

        var sql = BuildSelectSql();

        // Tail fragment for the unfiltered query; no value is bound for it.
        sql.Append(StringTable.Get(-923182650));

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            var reader = command.ExecuteReader();

            while (reader.Read())
            {
                items.Add(this.ToTicketItem(reader));
            }

            reader.Close();
        }

        return items;
    }

    /// <summary>
    /// Shared head of every read query; each caller appends its own tail, so the columns produced
    /// here must include every column ToTicketItem reads by name, or the indexer lookup there
    /// fails.
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923090072));
        sql.Append(StringTable.Get(-923090164));
        sql.Append(StringTable.Get(-923087664));
        sql.Append(StringTable.Get(-923087628));
        sql.Append(StringTable.Get(-923087720));
        sql.Append(StringTable.Get(-923182597));
        sql.Append(StringTable.Get(-923182689));
        sql.Append(StringTable.Get(-923182685));
        sql.Append(StringTable.Get(-923051795));
        sql.Append(StringTable.Get(-923182777));
        sql.Append(StringTable.Get(-923182741));
        sql.Append(StringTable.Get(-923182833));
        sql.Append(StringTable.Get(-923182381));
        sql.Append(StringTable.Get(-923182345));
        sql.Append(StringTable.Get(-923182437));
        sql.Append(StringTable.Get(-923182401));
        sql.Append(StringTable.Get(-923087772));
        sql.Append(StringTable.Get(-923025940));
        sql.Append(StringTable.Get(-923182525));
        sql.Append(StringTable.Get(-923075276));
        sql.Append(StringTable.Get(-923182489));
        sql.Append(StringTable.Get(-923087684));
        sql.Append(StringTable.Get(-923182581));
        sql.Append(StringTable.Get(-923182545));
        sql.Append(StringTable.Get(-923182093));
        sql.Append(StringTable.Get(-923182185));
        sql.Append(StringTable.Get(-923182149));
        sql.Append(StringTable.Get(-923182241));

        return sql;
    }
    #endregion

    #region ToTicketItem
    /// <summary>
    /// Maps the current reader row to a TicketItem; columns are looked up by name, so their order
    /// in the select text does not matter, but every name must be present.
    /// </summary>
    private TicketItem ToTicketItem(SQLiteDataReader reader)
    {
        // These fields use Parse, not TryParse: a NULL column reads as an empty string through
        // ToString, so long.Parse or int.Parse throws and the whole query call fails rather than
        // returning a partial item.
        TicketItem item = new TicketItem
        {
            Uid = reader[StringTable.Get(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.Get(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.Get(-923101048)].ToString()),
            CreatedDate = reader[StringTable.Get(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.Get(-923100572)].ToString(),
            TicketUid = reader[StringTable.Get(-923080374)].ToString(),
            TicketId = long.Parse(reader[StringTable.Get(-923165044)].ToString()),
            ItemIndex = int.Parse(reader[StringTable.Get(-923141722)].ToString())


        };


        bool parsed;
        long productId;
        string barcode;
        string name;
        long categoryId;
        string categoryName;
        string attribute1;
        string attribute2;
        string attribute3;
        string attribute4;
        Product2 product;
        // Product id falls back to EntityBase.ID_NONE when the stored text is not a valid long,
        // for example an empty string from a NULL column.
        parsed = long.TryParse(reader[StringTable.Get(-923094381)].ToString(), out productId);
        barcode = reader[StringTable.Get(-923022826)].ToString();
        name = reader[StringTable.Get(-923022848)].ToString();
        // Unlike product id, category id is parsed strictly, so a row whose category id is NULL or
        // non-numeric makes ToTicketItem throw.
        categoryId = long.Parse(reader[StringTable.Get(-923090086)].ToString());
        categoryName = reader[StringTable.Get(-923022793)].ToString();
        attribute1 = reader[StringTable.Get(-923022805)].ToString();
        attribute2 = reader[StringTable.Get(-923022376)].ToString();
        attribute3 = reader[StringTable.Get(-923022391)].ToString();
        attribute4 = reader[StringTable.Get(-923022338)].ToString();

        // A Product2 with a nested Category is always built, so item.Product and
        // item.Product.Category are never null for rows read here, even when the ids fell back to
        // ID_NONE.
        product = new Product2
        {
            Id = parsed ? productId : EntityBase.ID_NONE,
            Barcode = barcode,
            Name = name,
            Attribute1 = attribute1,
            Attribute2 = attribute2,
            Attribute3 = attribute3,
            Attribute4 = attribute4,
            Category = new Category
            {
                Id = categoryId,
                Name = categoryName
            }
        };

        item.Product = product;

        decimal quantity;
        // Each money or quantity field defaults to zero when the text does not parse; a stored
        // value of "2.5" gives Quantity 2.5, while an empty string gives 0.
        parsed = decimal.TryParse(reader[StringTable.Get(-923112600)].ToString(), out quantity);
        item.Quantity = parsed ? quantity : decimal.Zero;

        decimal originalPrice;
        parsed = decimal.TryParse(reader[StringTable.Get(-923022353)].ToString(), out originalPrice);
        item.OriginalPrice = parsed ? originalPrice : decimal.Zero;

        decimal price;
        parsed = decimal.TryParse(reader[StringTable.Get(-923123748)].ToString(), out price);
        item.Price = parsed ? price : decimal.Zero;

        decimal subOriginalAmount;
        parsed = decimal.TryParse(reader[StringTable.Get(-923182237)].ToString(), out subOriginalAmount);
        item.SubOriginalAmount = parsed ? subOriginalAmount : decimal.Zero;

        decimal subAmount;
        parsed = decimal.TryParse(reader[StringTable.Get(-923182311)].ToString(), out subAmount);
        item.SubAmount = parsed ? subAmount : decimal.Zero;

        decimal subProfit;
        parsed = decimal.TryParse(reader[StringTable.Get(-923182322)].ToString(), out subProfit);
        item.SubProfit = parsed ? subProfit : decimal.Zero;

        decimal discount;
        parsed = decimal.TryParse(reader[StringTable.Get(-923087430)].ToString(), out discount);
        item.Discount = parsed ? discount : decimal.Zero;

        // The guider reference is always created; only its Id carries data, and it becomes ID_NONE
        // when the text does not parse.
        long guiderId;
        parsed = long.TryParse(reader[StringTable.Get(-923128691)].ToString(), out guiderId);

        item.Guider = new Guide
        {
            Id = parsed ? guiderId : EntityBase.ID_NONE
        };

        long promotionRuleId;
        parsed = long.TryParse(reader[StringTable.Get(-923020085)].ToString(), out promotionRuleId);

        // Built the same way as Guider: always non-null, holding only an Id or ID_NONE.
        item.PromotionRule = new PromotionCampaign
        {
            Id = parsed ? promotionRuleId : EntityBase.ID_NONE
        };

        // Remarks is copied as text; a NULL column arrives as an empty string.
        item.Remarks = reader[StringTable.Get(-923074566)].ToString();


        return item;
    }
    #endregion

    #region  Exists
    /** Exists
     * 判断数据库中是否已存在该TicketItem
     * param： string uid
     * return:  bool
     * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(string uid, SQLiteConnection connection)
    {

        // Single fixed statement whose only input is the uid parameter bound below.
        var sql = new StringBuilder(StringTable.Get(-923182273));

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), uid));

            var result = command.ExecuteScalar();

            // ExecuteScalar gives the first column of the first row; a result of 3 yields true, 0
            // yields false, and no row at all (null) yields false.
            return result != null && int.Parse(result.ToString()) > 0;
        }


    }
    #endregion

    #region Insert
    /** Insert
     * 创建TicketItem记录
      * return:  void
     * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(TicketItem item, SQLiteConnection connection)
    {

        // Writes one new row; the caller decides between Insert and Update, for example by calling
        // Exists first, since this method does not check.
        var sql = BuildInsertSql();

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();


            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), item.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), item.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), item.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), item.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), item.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923080374), item.TicketUid));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923165044), item.TicketId));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923141722), item.ItemIndex));
            // item.Product must be non-null: its fields are read directly here and below, so a
            // null Product throws NullReferenceException before anything is written.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923094381), item.Product.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022826), item.Product.Barcode));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923112600), item.Quantity));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022353), item.OriginalPrice));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923123748), item.Price));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923182237), item.SubOriginalAmount));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923182311), item.SubAmount));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923182322), item.SubProfit));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923087430), item.Discount));
            // A missing guider or one whose Id is not above ID_NONE is stored as ID_NONE, so after
            // a round trip through ToTicketItem it comes back as a Guide with Id ID_NONE rather
            // than null. PromotionRule on the next line follows the same rule.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923128691), item.Guider != null && item.Guider.Id > EntityBase.ID_NONE ? item.Guider.Id : EntityBase.ID_NONE));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923020085), item.PromotionRule != null && item.PromotionRule.Id > EntityBase.ID_NONE ? item.PromotionRule.Id : EntityBase.ID_NONE));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923074566), item.Remarks));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022848), item.Product.Name));
            // Category is optional when writing: a null Category stores ID_NONE here and an empty
            // name on the next line.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923090086), item.Product.Category != null && item.Product.Category.Id > EntityBase.ID_NONE ? item.Product.Category.Id : EntityBase.ID_NONE));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022793), item.Product.Category != null ? item.Product.Category.Name : string.Empty));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022805), item.Product.Attribute1));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022376), item.Product.Attribute2));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022391), item.Product.Attribute3));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022338), item.Product.Attribute4));

            command.ExecuteNonQuery();
        }



    }
    #endregion

    #region InsertAll
    /** InsertAll
     * 创建所有TicketItem记录
     * param:  List<TicketItem> items
     * return:  void
     * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<TicketItem> items, SQLiteConnection connection)
    {
        // Each item runs as its own command and no transaction is started here, so if one insert
        // throws, the items before it are already written and the ones after it are not attempted.
        foreach (var item in items)
        {
            Insert(item, connection);
        }
    }

    /// <summary>
    /// Builds the insert text from a fixed sequence of fragments; every named parameter bound in
    /// Insert must have a matching placeholder here, and the reverse.
    /// </summary>
    private StringBuilder BuildInsertSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923179788));
        sql.Append(StringTable.Get(-923110165));
        sql.Append(StringTable.Get(-923110217));
        sql.Append(StringTable.Get(-923110308));
        sql.Append(StringTable.Get(-923110299));
        sql.Append(StringTable.Get(-923110350));
        sql.Append(StringTable.Get(-923109925));
        sql.Append(StringTable.Get(-923179904));
        sql.Append(StringTable.Get(-923179863));
        sql.Append(StringTable.Get(-923179914));
        sql.Append(StringTable.Get(-923110058));
        sql.Append(StringTable.Get(-923020163));
        sql.Append(StringTable.Get(-923019784));
        sql.Append(StringTable.Get(-923020278));
        sql.Append(StringTable.Get(-923019821));
        sql.Append(StringTable.Get(-923180001));
        sql.Append(StringTable.Get(-923179996));
        sql.Append(StringTable.Get(-923179571));
        sql.Append(StringTable.Get(-923179622));
        sql.Append(StringTable.Get(-923019621));
        sql.Append(StringTable.Get(-923019534));
        sql.Append(StringTable.Get(-923019703));
        sql.Append(StringTable.Get(-923019754));
        sql.Append(StringTable.Get(-923019713));
        sql.Append(StringTable.Get(-923019324));
        sql.Append(StringTable.Get(-923019283));
        sql.Append(StringTable.Get(-923019334));
        sql.Append(StringTable.Get(-923019453));
        sql.Append(StringTable.Get(-923019416));
        sql.Append(StringTable.Get(-923110099));
        sql.Append(StringTable.Get(-923109639));
        sql.Append(StringTable.Get(-923110165));
        sql.Append(StringTable.Get(-923019471));
        sql.Append(StringTable.Get(-923074026));
        sql.Append(StringTable.Get(-923074014));
        sql.Append(StringTable.Get(-923073586));
        sql.Append(StringTable.Get(-923073638));
        sql.Append(StringTable.Get(-923179613));
        sql.Append(StringTable.Get(-923179697));
        sql.Append(StringTable.Get(-923179749));
        sql.Append(StringTable.Get(-923021131));
        sql.Append(StringTable.Get(-923021247));
        sql.Append(StringTable.Get(-923020859));
        sql.Append(StringTable.Get(-923021203));
        sql.Append(StringTable.Get(-923021255));
        sql.Append(StringTable.Get(-923179737));
        sql.Append(StringTable.Get(-923179277));
        sql.Append(StringTable.Get(-923179361));
        sql.Append(StringTable.Get(-923179349));
        sql.Append(StringTable.Get(-923020647));
        sql.Append(StringTable.Get(-923020595));
        sql.Append(StringTable.Get(-923020687));
        sql.Append(StringTable.Get(-923020771));
        sql.Append(StringTable.Get(-923020759));
        sql.Append(StringTable.Get(-923020299));
        sql.Append(StringTable.Get(-923020415));
        sql.Append(StringTable.Get(-923020371));
        sql.Append(StringTable.Get(-923020423));
        sql.Append(StringTable.Get(-923020539));

        // Final fragment appended after all the others; it stays last when new fragments are added
        // above it.
        sql.Append(StringTable.Get(-923109597));

        return sql;
    }
    #endregion




    #region Update
    /** Update
      * 修改TicketItem记录
      * return:  void
      * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(TicketItem item, SQLiteConnection connection)
    {
        // Binds the same named values as Insert, including Uid, so the normalization of Guider,
        // PromotionRule and Category ids and names applies here in the same way.
        var sql = BuildUpdateSql();

        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();

            // Parameters are matched by name rather than position, so the order of these Add calls
            // does not have to follow the order of the placeholders in BuildUpdateSql.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), item.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), item.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), item.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), item.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923080374), item.TicketUid));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923165044), item.TicketId));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923141722), item.ItemIndex));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923094381), item.Product.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022826), item.Product.Barcode));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923112600), item.Quantity));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022353), item.OriginalPrice));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923123748), item.Price));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923182237), item.SubOriginalAmount));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923182311), item.SubAmount));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923182322), item.SubProfit));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923087430), item.Discount));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923128691), item.Guider != null && item.Guider.Id > EntityBase.ID_NONE ? item.Guider.Id : EntityBase.ID_NONE));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923020085), item.PromotionRule != null && item.PromotionRule.Id > EntityBase.ID_NONE ? item.PromotionRule.Id : EntityBase.ID_NONE));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923074566), item.Remarks));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022848), item.Product.Name));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923090086), item.Product.Category != null && item.Product.Category.Id > EntityBase.ID_NONE ? item.Product.Category.Id : EntityBase.ID_NONE));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022793), item.Product.Category != null ? item.Product.Category.Name : string.Empty));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022805), item.Product.Attribute1));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022376), item.Product.Attribute2));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022391), item.Product.Attribute3));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923022338), item.Product.Attribute4));
            // Uid is bound along with the other values; the other values are taken from the item
            // as it is, so every field of the item is written, not just the changed ones.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), item.Uid));

            command.ExecuteNonQuery();
        }
    }


    /** UpdateAll
     * 修改TicketItem记录
    * param:  List<TicketItem> items
      * return:  void
      * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<TicketItem> items, SQLiteConnection connection)
    {
        // Calls Update for each item in turn; there is no transaction here, so a failure midway
        // leaves the earlier items updated. The Synchronized lock is re-entered without blocking
        // because Monitor locks allow re-entry by the same thread.
        foreach (var item in items)
        {
            Update(item, connection);
        }

    }



    /// <summary>
    /// Update statement text in fixed fragment order; its placeholders must match the parameter
    /// names Update binds, including the one for Uid.
    /// </summary>
    private StringBuilder BuildUpdateSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923179401));
        sql.Append(StringTable.Get(-923179513));
        sql.Append(StringTable.Get(-923179049));
        sql.Append(StringTable.Get(-923091355));
        sql.Append(StringTable.Get(-923091403));
        sql.Append(StringTable.Get(-923179033));
        sql.Append(StringTable.Get(-923179081));
        sql.Append(StringTable.Get(-923179193));
        sql.Append(StringTable.Get(-923091003));
        sql.Append(StringTable.Get(-923179241));
        sql.Append(StringTable.Get(-923179225));
        sql.Append(StringTable.Get(-923180805));
        sql.Append(StringTable.Get(-923180913));
        sql.Append(StringTable.Get(-923180989));
        sql.Append(StringTable.Get(-923181026));
        sql.Append(StringTable.Get(-923180586));
        sql.Append(StringTable.Get(-923180562));
        sql.Append(StringTable.Get(-923180634));
        sql.Append(StringTable.Get(-923180727));
        sql.Append(StringTable.Get(-923112284));
        sql.Append(StringTable.Get(-923180800));
        sql.Append(StringTable.Get(-923088774));
        sql.Append(StringTable.Get(-923180755));
        sql.Append(StringTable.Get(-923180292));
        sql.Append(StringTable.Get(-923180411));
        sql.Append(StringTable.Get(-923180462));
        sql.Append(StringTable.Get(-923180421));
        sql.Append(StringTable.Get(-923112338));

        return sql;
    }
    #endregion





    #region Disable
    /** Disable
     * 停用TicketItem记录
     * param: string uid
      * return:  void
      * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Disable(string uid, SQLiteConnection connection)
    {

        // Disabling is a read-modify-write: the full row is loaded, then written back whole
        // through Update, and a uid with no row leaves item null so nothing is written.
        var item = this.FindByUid(uid, connection);

        if (item != null)
        {

            // Only the Enable flag changes; the row stays in the table, and later reads still
            // return it with this Enable value.
            item.Enable = EntityBase.ENABLE_DISABLED;

            this.Update(item, connection);
        }

    }
    #endregion

    #region DisableAll
    /** DisableAll
      * 停用TicketItem记录
     * param: List<string> uids
      * return:  void
      * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<string> uids, SQLiteConnection connection)
    {

        // Each uid is handled on its own, so unknown uids are skipped and a duplicate uid just
        // repeats the same lookup and write.
        foreach (var uid in uids)
        {
            this.Disable(uid, connection);
        }

    }
    #endregion



    #region DeleteAll
    /** DeleteAll
     * 清除TicketItem表
     * return:  void
     * **/
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection connection)
    {
        // Runs one fixed statement with no parameters, executed directly on the caller's
        // connection.
        var sql = new StringBuilder(StringTable.Get(-923180544));
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();

        }
    }
    #endregion
}
