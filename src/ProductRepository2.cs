/*
 * Stores and reads product rows in an SQLite table named products through one shared repository
 * instance. Every public method takes an open SQLiteConnection from the caller, builds its SQL in
 * a StringBuilder, binds values as named parameters, and runs one command per call or per list
 * item. Read methods share one SELECT built by getProductSelect, which joins categories, suppliers
 * and units. Each returned row becomes a Product2 through getProductFromReader, so the selected
 * column names and the reader's lookups must stay in step. Most public methods carry the
 * Synchronized attribute, which locks on the one instance and so runs those calls one at a time.
 * CreateTable must have run on a connection before the other queries can find the table.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using App.Customers;

/// <summary>
/// Singleton repository over the products table. The private constructor means callers get the
/// object only through GetInstance. It holds no state of its own besides the instance, so every
/// method depends only on its arguments and on the connection passed in.
/// </summary>
internal sealed class ProductRepository2
{
    //单例对象
    private static ProductRepository2 instance;
    /// <summary>
    /// 默认构造方法,防止其他类创建实例对象
    /// </summary>
    private ProductRepository2()
    {
    }

    /// <summary>
    /// 线程锁只允许创建一个实例对象
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static ProductRepository2 GetInstance()
    {
        // Synchronized on a static method locks on the type, so two threads cannot both see null
        // here and build two objects. The first caller creates the instance and every later caller
        // gets that same reference.
        if (instance == null)
            instance = new ProductRepository2();
        // Because all callers share this one object, the Synchronized instance methods below all
        // lock on it and so never run at the same time as each other.
        return instance;
    }

    ///产品表中查询对象 添加 修改 删除 查询方法对象
    ///
    /// <summary>
    /// 初始化表
    /// </summary>
    /// <param name="dbConnect"></param>
    #region  初始化数据库
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection dbConnect)
    {
        // The command is disposed when the using block ends, but the connection stays open and
        // remains the caller's to close.
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            // The statement uses CREATE TABLE IF NOT EXISTS, so calling this again on a database
            // that already has a products table changes nothing, even if that table's columns
            // differ from the ones listed below.
            dbCommand.CommandText = getCreateProductsSql().ToString();
            dbCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Returns the DDL as a builder rather than a string. The only caller here converts it with
    /// ToString, so nothing else is appended to it.
    /// </summary>
    private StringBuilder getCreateProductsSql()
    {

        StringBuilder TSqlBuilder = new StringBuilder("CREATE TABLE IF NOT EXISTS \"products\" (");
        // uid is the primary key, declared at the end of the statement, and is sized for 36
        // characters. Insert writes it from Product2.Uid, while every read, update and delete in
        // this class matches rows by id instead.
        TSqlBuilder.Append("\"uid\"  VARCHAR(36) NOT NULL,");
        // id has no UNIQUE or NOT NULL constraint in this schema. Lookups by id therefore take the
        // first matching row, and a NULL id would make long.Parse throw in getProductFromReader.
        TSqlBuilder.Append(" \"id\"  INTEGER ,");
        // New rows default to enabled (1). The list queries and counts filter on enable=1, so
        // setting 0 hides a product from them without deleting it.
        TSqlBuilder.Append(" \"enable\"  INTEGER DEFAULT 1,");
        // Dates are declared NUMERIC but are bound from and read back into string properties.
        // Whatever text the caller stores is what comes back.
        TSqlBuilder.Append("\"created_date\"  NUMERIC,");
        TSqlBuilder.Append("\"updated_date\"  NUMERIC,");
        TSqlBuilder.Append(" \"barcode\"  VARCHAR(64),");
        TSqlBuilder.Append("\"category_id\"  INTEGER,");
        TSqlBuilder.Append("\"supplier_id\"  INTEGER,");
        // name is NOT NULL with an empty-string default. That lets the name-only queries call
        // GetString(0) on every row they return.
        TSqlBuilder.Append("\"name\"  VARCHAR(32) NOT NULL DEFAULT '',");
        TSqlBuilder.Append("\"buy_price\"  NUMERIC(10,2) DEFAULT 0.00,");
        TSqlBuilder.Append("\"sell_price\"  NUMERIC(10,2) NOT NULL DEFAULT 0.00,");
        // stock, max_stock and min_stock may be NULL. On read, a NULL stock becomes 0, while NULL
        // max or min stock stays null on the Product2.
        TSqlBuilder.Append("\"stock\"  NUMERIC(10,2),");
        TSqlBuilder.Append("\"max_stock\"  NUMERIC(10,2),");
        TSqlBuilder.Append("\"min_stock\"  NUMERIC(10,2),");
        TSqlBuilder.Append("\"pinyin\"  VARCHAR(20),");
        TSqlBuilder.Append("\"sell_price2\"  NUMERIC(10,2),");
        // The three flag columns hold 0 or 1. Insert and Update write 1 for true, and the reader
        // treats only the value 1 as true.
        TSqlBuilder.Append("\"is_customer_discount\"  INTEGER(1) DEFAULT 0,");
        TSqlBuilder.Append("\"customer_price\"  NUMERIC(10,2),");
        TSqlBuilder.Append("\"production_date\"  NUMERIC,");
        TSqlBuilder.Append("\"shelf_life\"  INTEGER,");
        TSqlBuilder.Append("\"plu_code\"  VARCHAR(64),");
        TSqlBuilder.Append("\"attribute1\"  TEXT,");
        TSqlBuilder.Append("\"attribute2\"  TEXT,");
        TSqlBuilder.Append("\"attribute3\"  TEXT,");
        TSqlBuilder.Append("\"attribute4\"  TEXT,");
        TSqlBuilder.Append("\"is_point\"  INTEGER DEFAULT 0,");
        TSqlBuilder.Append("\"is_gift\"  INTEGER DEFAULT 0,");
        TSqlBuilder.Append("\"unit_id\"  INTEGER,");
        TSqlBuilder.Append("\"description\"  TEXT,");
        // The closing PRIMARY KEY clause also ends the column list. Any column added later must go
        // before this line and keep a trailing comma.
        TSqlBuilder.Append("PRIMARY KEY (\"uid\"));");

        // Returned unexecuted; CreateTable turns it into the command text.
        return TSqlBuilder;

    }
    #endregion

    #region 数据表查询单个对象
    /// <summary>
    /// 根据ID查询对象
    /// </summary>
    /// <param name="id"></param>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public Product2 GetById(long id, SQLiteConnection dbConnect)
    {
        // Stays null when no row has this id, so callers must check for null before using the
        // result.
        Product2 product = null;
        StringBuilder TSqlBuilder = getProductSelect();
        // The WHERE clause is added after the three LEFT JOINs from getProductSelect. It qualifies
        // the column with products so it is not confused with the id columns of the joined tables.
        TSqlBuilder.Append(" WHERE products.id=@id");
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            // The id is passed as a parameter, not spliced into the text. The same @id name must
            // appear in the WHERE clause above.
            dbCommand.Parameters.Add(new SQLiteParameter("@id", id));
            // The reader is closed by hand after one Read, so only the first matching row is
            // mapped. It is not wrapped in using.
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            if (dataReader.Read())
            {
                product = getProductFromReader(dataReader);
            }
            dataReader.Close();
        }


        return product;
    }

    #endregion

    /// <summary>
    /// 根据条码获取产品信息
    /// </summary>
    /// <param name="barcode"></param>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public Product2 GetByBarcode(string barcode, SQLiteConnection dbConnect)
    {
        // Null when no product has exactly this barcode. Disabled products are found too, because
        // this query has no enable filter.
        Product2 product = null;
        StringBuilder TSqlBuilder = getProductSelect();
        // Plain = uses SQLite's default binary comparison, so the match is exact and
        // case-sensitive.
        TSqlBuilder.Append(" WHERE products.barcode=@barcode");
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@barcode", barcode));
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            if (dataReader.Read())
            {
                product = getProductFromReader(dataReader);
            }
            dataReader.Close();
        }


        return product;
    }

    /// <summary>
    /// 条码以输入开头的启用商品
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<Product2> GetEnabledByBarcodePrefix(string barcode, SQLiteConnection dbConnect)
    {
        // Returns an empty list, never null, when nothing matches.
        List<Product2> productList = new List<Product2>();
        StringBuilder TSqlBuilder = getProductSelect();
        // Only enabled rows are searched. LIKE in SQLite ignores ASCII letter case by default.
        TSqlBuilder.Append(" WHERE products.enable=1 AND products.barcode LIKE @barcode");
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            // Appending % turns the input into a prefix match, so "690" matches "6901234". A null
            // barcode concatenates to just "%" and matches every enabled product. A % or _ inside
            // the input also acts as a wildcard.
            dbCommand.Parameters.Add(new SQLiteParameter("@barcode", barcode + "%"));
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            while (dataReader.Read())
            {
                productList.Add(getProductFromReader(dataReader));
            }
            dataReader.Close();
        }
        return productList;
    }

    /// <summary>
    /// 获取商品数量
    /// </summary>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public int CountProducts(SQLiteConnection dbConnect)
    {
        int result;
        // Counts only enabled products. Disabled rows are excluded here, unlike in GetAll.
        StringBuilder TSqlBuilder = new StringBuilder("SELECT COUNT(*) FROM products ");
        TSqlBuilder.Append(" WHERE products.enable=1");
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            // COUNT(*) always yields one row. Its value is turned into text and parsed back to
            // int, which throws if the count ever exceeds int.MaxValue.
            result = int.Parse(dbCommand.ExecuteScalar().ToString());
        }
        return result;
    }
    /// <summary>
    /// 根据分类查询
    /// </summary>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<Product2> GetByCategoryAndKeyword(long categoryId, string keyword, SQLiteConnection dbConnect)
    {
        // Both filters are optional. With no category and an empty keyword, this returns every
        // enabled product, newest id first.
        List<Product2> productList = new List<Product2>();
        StringBuilder TSqlBuilder = getProductSelect();
        TSqlBuilder.Append(" WHERE products.enable=1");
        // The category filter applies only when categoryId is greater than EntityBase.ID_NONE.
        // Passing ID_NONE or anything lower means all categories.
        if (categoryId > EntityBase.ID_NONE)
        {
            TSqlBuilder.Append(" AND products.category_id = @categoryId");
        }

        // A null or empty keyword adds no name filter. Any other keyword is matched anywhere in
        // the name.
        if (!string.IsNullOrEmpty(keyword))
        {
            TSqlBuilder.Append(" AND products.name LIKE @keyword");
        }

        // Descending id puts the highest ids first in the list.
        TSqlBuilder.Append(" ORDER BY products.id DESC");
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            // This test repeats the one used to build the SQL, so @categoryId is bound exactly
            // when its placeholder is in the text. If one of the two checks is changed, the other
            // must change too.
            if (categoryId > EntityBase.ID_NONE)
            {
                dbCommand.Parameters.Add(new SQLiteParameter("@categoryId", categoryId));
            }
            if (!string.IsNullOrEmpty(keyword))
            {
                // Wrapping the keyword in % on both sides gives a contains-match. For example,
                // "tea" matches "green tea bag".
                dbCommand.Parameters.Add(
                    new SQLiteParameter("@keyword", "%" + keyword + "%"));
            }
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            while (dataReader.Read())
            {
                productList.Add(getProductFromReader(dataReader));
            }
            dataReader.Close();
        }

        return productList;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<Product2> GetByCategoryId(long categoryId, SQLiteConnection dbConnect)
    {
        // Returns enabled products in one category, highest id first, as an empty list when none
        // match.
        List<Product2> productList = new List<Product2>();
        StringBuilder TSqlBuilder = getProductSelect();
        TSqlBuilder.Append(" WHERE products.enable=1");
        // This test uses >=, so a categoryId equal to EntityBase.ID_NONE still adds the filter and
        // matches rows whose category_id equals that value. Only ids below ID_NONE skip the
        // filter.
        if (categoryId >= EntityBase.ID_NONE)
        {
            TSqlBuilder.Append(" AND products.category_id = @categoryId");
        }

        TSqlBuilder.Append(" ORDER BY products.id DESC");
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            // Same comparison as the SQL branch above, so the placeholder and the parameter are
            // always added together.
            if (categoryId >= EntityBase.ID_NONE)
            {
                dbCommand.Parameters.Add(new SQLiteParameter("@categoryId", categoryId));
            }

            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            while (dataReader.Read())
            {
                productList.Add(getProductFromReader(dataReader));
            }
            dataReader.Close();
        }

        return productList;
    }

    /// <summary>
    /// Returns only names, not full products, for enabled rows whose name contains the keyword,
    /// highest id first.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<String> SearchColumnValues(string keyword, SQLiteConnection dbConnect)
    {
        List<String> productNameList = new List<String>();
        // This selects just one column, so the loop below reads it by index 0 rather than by name.
        StringBuilder TSqlBuilder = new StringBuilder("SELECT products.name FROM products ");
        TSqlBuilder.Append(" WHERE products.enable=1");
        TSqlBuilder.Append(" AND products.name LIKE @keyword");
        TSqlBuilder.Append(" ORDER BY products.id DESC");
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            // A null or empty keyword yields "%%", which matches every enabled name.
            dbCommand.Parameters.Add(
                new SQLiteParameter("@keyword", "%" + keyword + "%"));
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            while (dataReader.Read())
            {
                // GetString(0) relies on name being non-null, which the table's NOT NULL
                // constraint ensures for rows created by CreateTable.
                productNameList.Add(dataReader.GetString(0));
            }
            dataReader.Close();
        }

        return productNameList;
    }

    /// <summary>
    /// 查询所有商品
    /// </summary>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<Product2> GetAll(SQLiteConnection dbConnect)
    {
        // Uses the shared SELECT with no WHERE or ORDER BY, so disabled products are included and
        // row order is whatever SQLite returns.
        List<Product2> productList = new List<Product2>();
        StringBuilder TSqlBuilder = getProductSelect();
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            while (dataReader.Read())
            {
                productList.Add(getProductFromReader(dataReader));
            }
            dataReader.Close();
        }


        return productList;
    }

    /// <summary>
    /// 获取所有商品名字
    /// </summary>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<String> GetAllNames(SQLiteConnection dbConnect)
    {
        // Lists the names of enabled products only.
        List<String> nameList = new List<String>();
        StringBuilder TSqlBuilder = new StringBuilder("SELECT products.name FROM products ");
        TSqlBuilder.Append(" WHERE products.enable=1");
        // The rest of the statement comes from StringTable.edr and is appended directly after the
        // enable filter.
        TSqlBuilder.Append(StringTable.edr(-923046390));
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            while (dataReader.Read())
            {
                // Each row contributes one string, so the result has one entry per enabled
                // product, and duplicate names stay duplicated.
                nameList.Add(dataReader.GetString(0));
            }
            dataReader.Close();
        }


        return nameList;
    }


    /// <summary>
    /// 构建查询语句
    /// </summary>
    /// <returns></returns>
    private StringBuilder getProductSelect()
    {
        // The SELECT built here is the base for every method that returns Product2. Each later
        // WHERE or ORDER BY fragment is appended directly after the final JOIN.
        StringBuilder TSqlBuilder = new StringBuilder("SELECT products.id,products.uid,products.enable,");
        // The joined names are aliased (category, supplier, base_unit_name) because
        // getProductFromReader looks them up by those aliases. Renaming an alias here breaks the
        // mapping there.
        TSqlBuilder.Append("products.barcode,products.category_id,categories.name as category,");
        TSqlBuilder.Append("products.supplier_id,suppliers.name as supplier,");
        TSqlBuilder.Append("products.name,products.buy_price,products.sell_price,products.stock,products.max_stock,products.min_stock,products.pinyin,");
        TSqlBuilder.Append("products.sell_price2,products.is_customer_discount,");
        TSqlBuilder.Append("products.customer_price,products.production_date,products.shelf_life,products.plu_code,products.attribute1,");
        TSqlBuilder.Append("products.attribute2,products.attribute3,products.attribute4,");
        TSqlBuilder.Append("products.is_point,products.is_gift,products.unit_id,products.description,");
        TSqlBuilder.Append("products.created_date,products.updated_date,");
        // The leading spaces only pad the text. The alias base_unit_name is what the reader uses
        // for both BaseUnitName and ProductUnit.Name.
        TSqlBuilder.Append("    units.name AS base_unit_name FROM products");
        // LEFT JOINs keep products whose category, supplier or unit row is missing. Their joined
        // name columns come back NULL and read as empty strings.
        TSqlBuilder.Append(" LEFT JOIN categories ON categories.id=products.category_id");
        TSqlBuilder.Append(" LEFT JOIN suppliers ON suppliers.id=products.supplier_id");
        TSqlBuilder.Append(" LEFT JOIN units ON units.id=products.unit_id");
        return TSqlBuilder;
    }
    /// <summary>
    /// 从数据读取
    /// </summary>
    /// <param name="sqliteDataReader"></param>
    /// <returns></returns>
    private Product2 getProductFromReader(SQLiteDataReader sqliteDataReader)
    {
        // Maps the current reader row to a new Product2 by column name. NULL values arrive as
        // DBNull, whose ToString is an empty string, so each TryParse below fails on NULL and
        // takes its fallback.
        Product2 product = new Product2();
        product.Uid = sqliteDataReader["uid"].ToString();
        // id and enable use Parse rather than TryParse, so a NULL or non-numeric value in either
        // column throws instead of falling back.
        product.Id = long.Parse(sqliteDataReader["id"].ToString());
        product.Enable = int.Parse(sqliteDataReader["enable"].ToString());
        product.CreatedDate = sqliteDataReader["created_date"].ToString();
        product.UpdatedDate = sqliteDataReader["updated_date"].ToString();
        product.Barcode = sqliteDataReader["barcode"].ToString();
        long outCategoryId;
        // A parseable category_id builds a Category with the joined name. If the category row
        // itself is gone, Id is kept but Name is empty.
        if (long.TryParse(sqliteDataReader["category_id"].ToString(), out outCategoryId))
        {
            product.Category = new Category
            {
                Id = outCategoryId,
                Name = sqliteDataReader["category"].ToString(),
            };
        }
        else
        {
            // A NULL category_id maps to the shared Category.DefaultCategory object rather than to
            // a new Category.
            product.Category = Category.DefaultCategory;
        }
        long outSupplierId;
        // Same rule as category: a parseable supplier_id gives a Supplier with the joined name,
        // and NULL gives Supplier.DefaultSupplier.
        if (long.TryParse(sqliteDataReader["supplier_id"].ToString(), out outSupplierId))
        {
            product.Supplier = new Supplier
            {
                Id = outSupplierId,
                Name = sqliteDataReader["supplier"].ToString(),
            };
        }
        else
        {
            product.Supplier = Supplier.DefaultSupplier;
        }

        product.Name = sqliteDataReader["name"].ToString();
        decimal outBuyPrice;
        // Unparseable or NULL prices and stock become 0. For example, a row with stock NULL reads
        // back as Stock 0, not null.
        product.BuyPrice = decimal.TryParse(sqliteDataReader["buy_price"].ToString(), out outBuyPrice) ? outBuyPrice : 0;
        decimal outSellPrice;
        product.SellPrice = decimal.TryParse(sqliteDataReader["sell_price"].ToString(), out outSellPrice) ? outSellPrice : 0;
        decimal outStock;
        product.Stock = decimal.TryParse(sqliteDataReader["stock"].ToString(), out outStock) ? outStock : 0;
        decimal outMaxStock;
        // max_stock, min_stock, sell_price2, customer_price and shelf_life keep NULL as null. This
        // lets callers tell "not set" apart from zero, unlike the three fields above.
        if (decimal.TryParse(sqliteDataReader["max_stock"].ToString(), out outMaxStock))
        {
            product.MaxStock = outMaxStock;
        }
        else
        {
            product.MaxStock = null;
        }
        decimal outMinStock;
        if (decimal.TryParse(sqliteDataReader["min_stock"].ToString(), out outMinStock))
        {
            product.MinStock = outMinStock;
        }
        else
        {
            product.MinStock = null;
        }
        product.Pinyin = sqliteDataReader["pinyin"].ToString();
        decimal OutSellPrice2;
        if (decimal.TryParse(sqliteDataReader["sell_price2"].ToString(), out OutSellPrice2))
        {
            product.SellPrice2 = OutSellPrice2;
        }
        else
        {
            product.SellPrice2 = null;
        }
        int outIsCustomerDiscount;
        // True only when the stored value parses to exactly 1. NULL, 0, 2 or text all give false.
        product.IsCustomerDiscount = int.TryParse(sqliteDataReader["is_customer_discount"].ToString(), out outIsCustomerDiscount) && outIsCustomerDiscount == 1;
        decimal outCustomerPrice;
        if (decimal.TryParse(sqliteDataReader["customer_price"].ToString(), out outCustomerPrice))
        {
            product.CustomerPrice = outCustomerPrice;
        }
        else
        {
            product.CustomerPrice = null;
        }
        // production_date is passed through as text, so a NULL comes back as an empty string
        // rather than null.
        product.ProductionDate = sqliteDataReader["production_date"].ToString();
        int outShelfLife;
        if (int.TryParse(sqliteDataReader["shelf_life"].ToString(), out outShelfLife))
        {
            product.ShelfLife = outShelfLife;
        }
        else
        {
            product.ShelfLife = null;
        }
        product.PluCode = sqliteDataReader["plu_code"].ToString();
        product.Attribute1 = sqliteDataReader["attribute1"].ToString();
        product.Attribute2 = sqliteDataReader["attribute2"].ToString();
        product.Attribute3 = sqliteDataReader["attribute3"].ToString();
        product.Attribute4 = sqliteDataReader["attribute4"].ToString();
        int outIsPoint;
        product.IsPoint = int.TryParse(sqliteDataReader["is_point"].ToString(), out outIsPoint) && outIsPoint == 1;
        int outIsGift;
        product.IsGift = int.TryParse(sqliteDataReader["is_gift"].ToString(), out outIsGift) && outIsGift == 1;

        product.Description = sqliteDataReader["description"].ToString();
        // The unit name comes from the units join, not from the products table. It is empty when
        // unit_id is NULL or the unit row is missing.
        product.BaseUnitName = sqliteDataReader["base_unit_name"].ToString();
        long outUnitId;

        // A parseable unit_id gives a ProductUnit that reuses BaseUnitName as its name. Otherwise
        // the shared ProductUnit.DefaultProductUnit is used.
        if (long.TryParse(sqliteDataReader["unit_id"].ToString(), out outUnitId))
        {
            product.ProductUnit = new ProductUnit
            {
                Id = outUnitId,
                Name = product.BaseUnitName,
            };
        }
        else
        {
            product.ProductUnit = ProductUnit.DefaultProductUnit;
        }
        return product;
    }

    /// <summary>
    /// 根根ID是否存在
    /// </summary>
    /// <param name="id"></param>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection dbConnect)
    {
        // Counts every row with this id, enabled or not, so disabled products still count as
        // existing.
        StringBuilder TSqlBuilder = new StringBuilder("SELECT COUNT(*) FROM products where id=@id");
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@id", id));
            object obj = dbCommand.ExecuteScalar();
            // COUNT(*) returns one row, so obj is not null in practice. The result is true for any
            // count of 1 or more.
            if (obj != null && int.Parse(obj.ToString()) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }

    /// <summary>
    /// 根据条码查询是否被使用
    /// </summary>
    /// <param name="barcode"></param>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool ExistsByBarcode(string barcode, SQLiteConnection dbConnect)
    {
        // Exact barcode match across all rows, enabled or disabled, so a disabled product's
        // barcode still reads as taken.
        StringBuilder TSqlBuilder = new StringBuilder("SELECT COUNT(*) FROM products where barcode=@barcode");
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@barcode", barcode));
            object obj = dbCommand.ExecuteScalar();
            if (obj != null && int.Parse(obj.ToString()) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
    #region 数据表新增信息

    /// <summary>
    /// 将表增加信息
    /// </summary>
    /// <param name="n"></param>
    /// <param name="dbConnect"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Insert(Product2 n, SQLiteConnection dbConnect)
    {
        // Writes one new row. The SQL and parameter names come from getInsertProductSql and must
        // match it name for name.
        StringBuilder TSqlBuilder = getInsertProductSql();
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@uid", n.Uid));
            dbCommand.Parameters.Add(new SQLiteParameter("@id", n.Id));
            dbCommand.Parameters.Add(new SQLiteParameter("@enable", n.Enable));
            dbCommand.Parameters.Add(new SQLiteParameter("@created_date", n.CreatedDate));
            dbCommand.Parameters.Add(new SQLiteParameter("@updated_date", n.UpdatedDate));
            dbCommand.Parameters.Add(new SQLiteParameter("@barcode", n.Barcode));
            // Category and Supplier are dereferenced here, so both must be non-null on the
            // product. A product read back from this class always has them, because the reader
            // substitutes defaults.
            dbCommand.Parameters.Add(new SQLiteParameter("@category_id", n.Category.Id));
            dbCommand.Parameters.Add(new SQLiteParameter("@supplier_id", n.Supplier.Id));
            dbCommand.Parameters.Add(new SQLiteParameter("@name", n.Name));
            dbCommand.Parameters.Add(new SQLiteParameter("@buy_price", n.BuyPrice));
            dbCommand.Parameters.Add(new SQLiteParameter("@sell_price", n.SellPrice));
            dbCommand.Parameters.Add(new SQLiteParameter("@stock", n.Stock));
            // Nullable values such as MaxStock are bound as they are. When a value is null, the
            // column is stored as NULL and reads back as null.
            dbCommand.Parameters.Add(new SQLiteParameter("@max_stock", n.MaxStock));
            dbCommand.Parameters.Add(new SQLiteParameter("@min_stock", n.MinStock));
            dbCommand.Parameters.Add(new SQLiteParameter("@pinyin", n.Pinyin));
            dbCommand.Parameters.Add(new SQLiteParameter("@sell_price2", n.SellPrice2));
            dbCommand.Parameters.Add(new SQLiteParameter("@customer_price", n.CustomerPrice));
            dbCommand.Parameters.Add(new SQLiteParameter("@production_date", n.ProductionDate));
            dbCommand.Parameters.Add(new SQLiteParameter("@shelf_life", n.ShelfLife));
            dbCommand.Parameters.Add(new SQLiteParameter("@plu_code", n.PluCode));
            dbCommand.Parameters.Add(new SQLiteParameter("@attribute1", n.Attribute1));
            dbCommand.Parameters.Add(new SQLiteParameter("@attribute2", n.Attribute2));
            dbCommand.Parameters.Add(new SQLiteParameter("@attribute3", n.Attribute3));
            dbCommand.Parameters.Add(new SQLiteParameter("@attribute4", n.Attribute4));
            dbCommand.Parameters.Add(new SQLiteParameter("@is_customer_discount", n.IsCustomerDiscount ? 1 : 0));
            dbCommand.Parameters.Add(new SQLiteParameter("@is_point", n.IsPoint ? 1 : 0));
            dbCommand.Parameters.Add(new SQLiteParameter("@is_gift", n.IsGift ? 1 : 0));
            dbCommand.Parameters.Add(new SQLiteParameter("@description", n.Description));
            // uid is the primary key, so inserting a product whose Uid already exists makes SQLite
            // reject the statement, and the exception reaches the caller.
            dbCommand.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 所有产品批量添加
    /// </summary>
    /// <param name="nList"></param>
    /// <param name="dbConnect"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteRange(List<Product2> nList, SQLiteConnection dbConnect)
    {
        // Despite its name, this overload inserts each product in turn through Insert. Each row is
        // a separate statement. The nested Synchronized call re-enters the lock this method
        // already holds.
        foreach (Product2 n in nList)
        {
            Insert(n, dbConnect);
        }
    }

    /// <summary>
    /// 创建增加产品的sql语句
    /// </summary>
    /// <returns></returns>
    private StringBuilder getInsertProductSql()
    {
        // Builds the column list and the matching placeholder list in the same order. A column
        // added to one list must be added to the other.
        StringBuilder TSqlBuilder = new StringBuilder("INSERT INTO products(");
        // unit_id is not among the inserted columns. A new row's unit_id therefore stays NULL and
        // reads back as DefaultProductUnit until something else sets it.
        TSqlBuilder.Append("uid,id,enable,created_date,updated_date,barcode,category_id,supplier_id");
        TSqlBuilder.Append(",name,buy_price,sell_price,stock,max_stock,min_stock,pinyin,sell_price2");
        TSqlBuilder.Append(",is_customer_discount,customer_price,production_date,shelf_life,plu_code");
        TSqlBuilder.Append(",attribute1,attribute2,attribute3,attribute4,is_point,is_gift,description");
        TSqlBuilder.Append(") VALUES(");
        TSqlBuilder.Append("@uid,@id,@enable,@created_date,@updated_date,@barcode,@category_id,@supplier_id");
        TSqlBuilder.Append(",@name,@buy_price,@sell_price,@stock,@max_stock,@min_stock,@pinyin,@sell_price2");
        TSqlBuilder.Append(",@is_customer_discount,@customer_price,@production_date,@shelf_life,@plu_code");
        TSqlBuilder.Append(",@attribute1,@attribute2,@attribute3,@attribute4,@is_point,@is_gift,@description");
        TSqlBuilder.Append(");");
        return TSqlBuilder;
    }
    #endregion



    #region 修改数据库表中信息
    /// <summary>
    /// 实体更新
    /// </summary>
    /// <param name="n"></param>
    /// <param name="dbConnect"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Update(Product2 n, SQLiteConnection dbConnect)
    {
        // Overwrites every editable column of the row whose id matches n.Id. uid, id, created_date
        // and unit_id are left unchanged.
        StringBuilder TSqlBuilder = getUpdateProductSql();
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@enable", n.Enable));
            dbCommand.Parameters.Add(new SQLiteParameter("@updated_date", n.UpdatedDate));
            dbCommand.Parameters.Add(new SQLiteParameter("@barcode", n.Barcode));
            // As in Insert, Category and Supplier must be non-null. Their Id values are what get
            // stored.
            dbCommand.Parameters.Add(new SQLiteParameter("@category_id", n.Category.Id));
            dbCommand.Parameters.Add(new SQLiteParameter("@supplier_id", n.Supplier.Id));
            dbCommand.Parameters.Add(new SQLiteParameter("@name", n.Name));
            dbCommand.Parameters.Add(new SQLiteParameter("@buy_price", n.BuyPrice));
            dbCommand.Parameters.Add(new SQLiteParameter("@sell_price", n.SellPrice));
            dbCommand.Parameters.Add(new SQLiteParameter("@stock", n.Stock));
            dbCommand.Parameters.Add(new SQLiteParameter("@max_stock", n.MaxStock));
            dbCommand.Parameters.Add(new SQLiteParameter("@min_stock", n.MinStock));
            dbCommand.Parameters.Add(new SQLiteParameter("@pinyin", n.Pinyin));
            dbCommand.Parameters.Add(new SQLiteParameter("@sell_price2", n.SellPrice2));
            dbCommand.Parameters.Add(new SQLiteParameter("@customer_price", n.CustomerPrice));
            dbCommand.Parameters.Add(new SQLiteParameter("@production_date", n.ProductionDate));
            dbCommand.Parameters.Add(new SQLiteParameter("@shelf_life", n.ShelfLife));
            dbCommand.Parameters.Add(new SQLiteParameter("@plu_code", n.PluCode));
            dbCommand.Parameters.Add(new SQLiteParameter("@attribute1", n.Attribute1));
            dbCommand.Parameters.Add(new SQLiteParameter("@attribute2", n.Attribute2));
            dbCommand.Parameters.Add(new SQLiteParameter("@attribute3", n.Attribute3));
            dbCommand.Parameters.Add(new SQLiteParameter("@attribute4", n.Attribute4));
            dbCommand.Parameters.Add(new SQLiteParameter("@is_customer_discount", n.IsCustomerDiscount ? 1 : 0));
            dbCommand.Parameters.Add(new SQLiteParameter("@is_point", n.IsPoint ? 1 : 0));
            dbCommand.Parameters.Add(new SQLiteParameter("@is_gift", n.IsGift ? 1 : 0));
            dbCommand.Parameters.Add(new SQLiteParameter("@description", n.Description));
            // Parameters are matched by name, so adding @id last does not matter. It only selects
            // the row to change.
            dbCommand.Parameters.Add(new SQLiteParameter("@id", n.Id));
            // If no row has this id, the statement changes nothing and raises no error.
            dbCommand.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 批量更新
    /// </summary>
    /// <param name="nList"></param>
    /// <param name="dbConnect"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveAllFromCategory(List<Product2> nList, SQLiteConnection dbConnect)
    {
        // Despite its name, this overload updates each product through Update, one statement per
        // item, stopping at the first exception.
        foreach (Product2 n in nList)
        {
            Update(n, dbConnect);
        }
    }

    private StringBuilder getUpdateProductSql()
    {
        // The SET list mirrors the parameters bound in Update. The two must be edited together.
        StringBuilder TSqlBuilder = new StringBuilder("UPDATE products SET ");
        TSqlBuilder.Append("enable=@enable,updated_date=@updated_date,barcode=@barcode,category_id=@category_id,supplier_id=@supplier_id");
        TSqlBuilder.Append(",name=@name,buy_price=@buy_price,sell_price=@sell_price,stock=@stock,max_stock=@max_stock,min_stock=@min_stock,pinyin=@pinyin,sell_price2=@sell_price2");
        TSqlBuilder.Append(",is_customer_discount=@is_customer_discount,customer_price=@customer_price,production_date=@production_date,shelf_life=@shelf_life,plu_code=@plu_code");
        TSqlBuilder.Append(",attribute1=@attribute1,attribute2=@attribute2,attribute3=@attribute3,attribute4=@attribute4,is_point=@is_point,is_gift=@is_gift,description=@description");

        // Rows are chosen by id, not uid. If several rows share an id, all of them receive the
        // same values.
        TSqlBuilder.Append(" WHERE id=@id");
        return TSqlBuilder;
    }
    #endregion

    #region 添加库存
    /// <summary>
    /// 添加库存
    /// </summary>
    /// <param name="id"></param>
    /// <param name="stockNum"></param>
    /// <param name="dbConnect"></param>
    public void UpdateStockLevel(long id, decimal stockNum, SQLiteConnection dbConnect)
    {
        // Adds stockNum to the current stock in SQL, so a negative value reduces stock. If stock
        // is NULL, NULL plus a number stays NULL and reads back as 0. Unlike its neighbours, this
        // method has no Synchronized attribute, so it does not take the instance lock.
        string TSql = "UPDATE products SET stock=stock+@stock WHERE id=@id"; ;

        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            // The increment happens in one statement inside the database, so the change does not
            // depend on a stock value read earlier by the caller.
            dbCommand.CommandText = TSql;
            dbCommand.Parameters.Add(new SQLiteParameter("@stock", stockNum));
            dbCommand.Parameters.Add(new SQLiteParameter("@id", id));
            dbCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 设置库存
    /// </summary>
    /// <param name="id"></param>
    /// <param name="stockNum"></param>
    /// <param name="dbConnect"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void SetStock(long id, decimal stockNum, SQLiteConnection dbConnect)
    {
        // The SQL text comes from StringTable.edr. The method binds @stock and @id, which that
        // text is expected to use.
        string TSql = StringTable.edr(-923236850);

        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSql;
            dbCommand.Parameters.Add(new SQLiteParameter("@stock", stockNum));
            dbCommand.Parameters.Add(new SQLiteParameter("@id", id));
            dbCommand.ExecuteNonQuery();
        }
    }
    #endregion

    /// <summary>
    /// 设置启用状态
    /// </summary>
    /// <param name="id"></param>
    /// <param name="enable"></param>
    /// <param name="dbConnect"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void SetEnable(long id, int enable, SQLiteConnection dbConnect)
    {
        // Statement text from StringTable.edr, with the new enable value and the row id bound by
        // name.
        StringBuilder TSqlBuilder = new StringBuilder(StringTable.edr(-923236733));
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@enable", enable));
            dbCommand.Parameters.Add(new SQLiteParameter("@id", id));
            dbCommand.ExecuteNonQuery();
        }
    }

    #region 删除
    /// <summary>
    /// 根据Id删除
    /// </summary>
    /// <param name="id"></param>
    /// <param name="dbConnect"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Delete(long id, SQLiteConnection dbConnect)
    {
        // Removes every row with this id. A missing id changes nothing and raises no error.
        StringBuilder TSqlBuilder = new StringBuilder("DELETE FROM products WHERE  id=@id");
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@id", id));
            dbCommand.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 根据ID批量删除
    /// </summary>
    /// <param name="idList"></param>
    /// <param name="dbConnect"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteRange(List<long> idList, SQLiteConnection dbConnect)
    {
        // Deletes one id at a time through Delete. An empty list does nothing, and a failure part
        // way leaves the earlier deletes in place.
        foreach (long id in idList)
        {
            Delete(id, dbConnect);
        }
    }

    /// <summary>
    /// 清空商品表
    /// </summary>
    /// <param name="dbConnect"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Clear(SQLiteConnection dbConnect)
    {
        // Runs a statement from StringTable.edr with no parameters against the products table.
        StringBuilder TSqlBuilder = new StringBuilder(StringTable.edr(-923236846));
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 根据分类删除
    /// </summary>
    /// <param name="id"></param>
    /// <param name="dbConnect"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveFromCategory(long id, SQLiteConnection dbConnect)
    {
        // Statement text from StringTable.edr, with the category id bound as @category_id.
        StringBuilder TSqlBuilder = new StringBuilder(StringTable.edr(-923238293));
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@category_id", id));
            dbCommand.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 根据分类ID批量删除
    /// </summary>
    /// <param name="idList"></param>
    /// <param name="dbConnect"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveAllFromCategory(List<long> idList, SQLiteConnection dbConnect)
    {
        // Calls RemoveFromCategory once per id, in list order.
        foreach (long id in idList)
        {
            RemoveFromCategory(id, dbConnect);
        }
    }

    /// <summary>
    /// 根据供应商删除
    /// </summary>
    /// <param name="id"></param>
    /// <param name="dbConnect"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void RemoveFromSupplier(long id, SQLiteConnection dbConnect)
    {
        // Statement text from StringTable.edr, with the supplier id bound as @supplier_id.
        StringBuilder TSqlBuilder = new StringBuilder(StringTable.edr(-923237930));
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@supplier_id", id));
            dbCommand.ExecuteNonQuery();
        }
    }
    #endregion

    /// <summary>
    /// 根据ID查询对象
    /// </summary>
    /// <param name="id"></param>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public Product2 FindById(long id, SQLiteConnection dbConnect)
    {
        // Returns null when no row has this id. The query and mapping are the same as in GetById.
        Product2 product = null;
        StringBuilder TSqlBuilder = getProductSelect();
        TSqlBuilder.Append(" WHERE products.id=@id");
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@id", id));
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            if (dataReader.Read())
            {
                product = getProductFromReader(dataReader);
            }
            dataReader.Close();
        }
        return product;
    }

    #region 条件查询
    /// <summary>
    /// 根据条件查询商品
    /// </summary>
    /// <param name="criteria"></param>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<Product2> SearchProducts(SearchCriteria criteria, SQLiteConnection dbConnect)
    {
        // Builds a filtered product list from SearchCriteria. The base condition and several
        // fragments are read from StringTable.edr, while the keyword condition is written inline.
        List<Product2> productList = new List<Product2>();
        StringBuilder TSqlBuilder = getProductSelect();
        TSqlBuilder.Append(StringTable.edr(-923236415));
        // The item-id fragment is added only for a non-null, non-empty list. GetItemIds is called
        // again on each use, so it should return the same list every time.
        if (criteria.GetItemIds() != null && criteria.GetItemIds().Count > 0)
        {
            TSqlBuilder.Append(StringTable.edr(-923236378));
            // The ids are joined into the SQL text rather than bound, with the separator taken
            // from StringTable.edr. Because they are long values, only digits and minus signs
            // enter the text.
            TSqlBuilder.Append(string.Join<long>(StringTable.edr(-923236480), criteria.GetItemIds().ToArray()));
            TSqlBuilder.Append(StringTable.edr(-923236471));
        }
        // A supplier filter applies only when GetGuiderId has a value above 0. Null, 0 or a
        // negative value means all suppliers.
        if (criteria.GetGuiderId().HasValue && criteria.GetGuiderId().Value > 0)
        {
            TSqlBuilder.Append(StringTable.edr(-923236426));
        }
        if (!string.IsNullOrEmpty(criteria.Keyword))
        {
            TSqlBuilder.Append(" AND products.name LIKE @keyword");
        }
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            // @enable is always bound from criteria.Enable. The supplier and keyword parameters
            // below repeat the exact tests used to build the SQL, so each placeholder and its
            // value appear together.
            dbCommand.Parameters.Add(new SQLiteParameter("@enable", criteria.Enable));
            if (criteria.GetGuiderId().HasValue && criteria.GetGuiderId().Value > 0)
            {
                // The nullable value is bound directly. The check above guarantees it has a value
                // by this point.
                dbCommand.Parameters.Add(new SQLiteParameter("@supplier_id", criteria.GetGuiderId()));
            }
            if (!string.IsNullOrEmpty(criteria.Keyword))
            {
                dbCommand.Parameters.Add(
                    new SQLiteParameter("@keyword", "%" + criteria.Keyword + "%"));
            }
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            while (dataReader.Read())
            {
                productList.Add(getProductFromReader(dataReader));
            }
            dataReader.Close();
        }
        return productList;
    }

    /// <summary>
    /// 根据条件分页查询商品
    /// </summary>
    /// <param name="criteria"></param>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<Product2> SearchPage(SearchCriteria criteria, SQLiteConnection dbConnect)
    {
        // Same filters as SearchProducts, followed by a paging clause so only one page of rows is
        // returned.
        List<Product2> productList = new List<Product2>();
        StringBuilder TSqlBuilder = getProductSelect();
        TSqlBuilder.Append(StringTable.edr(-923236415));
        if (criteria.GetItemIds() != null && criteria.GetItemIds().Count > 0)
        {
            TSqlBuilder.Append(StringTable.edr(-923236378));
            TSqlBuilder.Append(string.Join<long>(StringTable.edr(-923236480), criteria.GetItemIds().ToArray()));
            TSqlBuilder.Append(StringTable.edr(-923236471));
        }
        if (criteria.GetGuiderId().HasValue && criteria.GetGuiderId().Value > 0)
        {
            TSqlBuilder.Append(StringTable.edr(-923236426));
        }
        if (!string.IsNullOrEmpty(criteria.Keyword))
        {
            TSqlBuilder.Append(" AND products.name LIKE @keyword");
        }
        // The paging fragment from StringTable.edr is appended last, after all WHERE conditions.
        TSqlBuilder.Append(StringTable.edr(-923077725));
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@enable", criteria.Enable));
            if (criteria.GetGuiderId().HasValue && criteria.GetGuiderId().Value > 0)
            {
                dbCommand.Parameters.Add(new SQLiteParameter("@supplier_id", criteria.GetGuiderId()));
            }
            if (!string.IsNullOrEmpty(criteria.Keyword))
            {
                dbCommand.Parameters.Add(
                    new SQLiteParameter("@keyword", "%" + criteria.Keyword + "%"));
            }
            // Offset and PageSize are bound under names also taken from StringTable.edr, and these
            // must match the placeholders in the paging fragment.
            dbCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923077820), criteria.Offset));
            dbCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923077771), criteria.PageSize));
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            while (dataReader.Read())
            {
                productList.Add(getProductFromReader(dataReader));
            }
            dataReader.Close();
        }
        return productList;
    }

    /// <summary>
    /// 根据条件统计库存
    /// </summary>
    /// <param name="criteria"></param>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public StockTotals GetStockTotals(SearchCriteria criteria, SQLiteConnection dbConnect)
    {
        // Returns totals for the products matching the same criteria used by SearchProducts. If
        // the query yields no row, the new StockTotals is returned unchanged.
        StockTotals stockTotals = new StockTotals();
        // The aggregate SELECT comes from StringTable.edr. The same WHERE fragments are then
        // appended in the same order as in SearchProducts.
        StringBuilder TSqlBuilder = new StringBuilder(StringTable.edr(-923236514));
        TSqlBuilder.Append(StringTable.edr(-923236415));
        if (criteria.GetItemIds() != null && criteria.GetItemIds().Count > 0)
        {
            TSqlBuilder.Append(StringTable.edr(-923236378));
            TSqlBuilder.Append(string.Join<long>(StringTable.edr(-923236480), criteria.GetItemIds().ToArray()));
            TSqlBuilder.Append(StringTable.edr(-923236471));
        }
        if (criteria.GetGuiderId().HasValue && criteria.GetGuiderId().Value > 0)
        {
            TSqlBuilder.Append(StringTable.edr(-923236426));
        }
        if (!string.IsNullOrEmpty(criteria.Keyword))
        {
            TSqlBuilder.Append(" AND products.name LIKE @keyword");
        }
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@enable", criteria.Enable));
            if (criteria.GetGuiderId().HasValue && criteria.GetGuiderId().Value > 0)
            {
                dbCommand.Parameters.Add(new SQLiteParameter("@supplier_id", criteria.GetGuiderId()));
            }
            if (!string.IsNullOrEmpty(criteria.Keyword))
            {
                dbCommand.Parameters.Add(
                    new SQLiteParameter("@keyword", "%" + criteria.Keyword + "%"));
            }
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            // Only the first row is read, since the aggregate query is expected to produce a
            // single summary row.
            if (dataReader.Read())
            {
                // The quantity uses int.Parse, so a NULL or non-integer value in that column
                // throws. The three totals below fall back to 0 when their value will not parse,
                // for example when no product matches and a sum is NULL.
                stockTotals.SetQuantity(int.Parse(dataReader[StringTable.edr(-923075362)].ToString()));
                decimal outTotalStock;
                stockTotals.TotalStock = decimal.TryParse(dataReader[StringTable.edr(-923238167)].ToString(), out outTotalStock) ? outTotalStock : 0;
                decimal outTotalBuyPrice;
                stockTotals.TotalBuyPrice = decimal.TryParse(dataReader[StringTable.edr(-923238242)].ToString(), out outTotalBuyPrice) ? outTotalBuyPrice : 0;
                decimal outTotalSellPrice;
                stockTotals.TotalSellPrice = decimal.TryParse(dataReader[StringTable.edr(-923238222)].ToString(), out outTotalSellPrice) ? outTotalSellPrice : 0;
            }
            dataReader.Close();
        }
        return stockTotals;
    }

    /// <summary>
    /// 根据条件排序分页查询商品
    /// </summary>
    /// <param name="criteria"></param>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<Product2> SearchSorted(CounterPair criteria, SQLiteConnection dbConnect)
    {
        // Like SearchPage, but takes a CounterPair, which exposes the same filter members plus
        // GetFirst for choosing a sort order.
        List<Product2> productList = new List<Product2>();
        StringBuilder TSqlBuilder = getProductSelect();
        TSqlBuilder.Append(StringTable.edr(-923236415));
        if (criteria.GetItemIds() != null && criteria.GetItemIds().Count > 0)
        {
            TSqlBuilder.Append(StringTable.edr(-923236378));
            TSqlBuilder.Append(string.Join<long>(StringTable.edr(-923236480), criteria.GetItemIds().ToArray()));
            TSqlBuilder.Append(StringTable.edr(-923236471));
        }
        if (criteria.GetGuiderId().HasValue && criteria.GetGuiderId().Value > 0)
        {
            TSqlBuilder.Append(StringTable.edr(-923236426));
        }
        if (!string.IsNullOrEmpty(criteria.Keyword))
        {
            TSqlBuilder.Append(" AND products.name LIKE @keyword");
        }
        // GetFirst 0 and 1 each append a different StringTable.edr fragment. Any other value
        // appends none, so rows come back in the database's own order.
        if (criteria.GetFirst() == 0)
        {
            TSqlBuilder.Append(StringTable.edr(-923238233));
        }
        else if (criteria.GetFirst() == 1)
        {
            TSqlBuilder.Append(StringTable.edr(-923238331));
        }
        // Paging comes after the optional sort fragment, so the sort, if any, is applied before
        // the offset and page size.
        TSqlBuilder.Append(StringTable.edr(-923077725));
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@enable", criteria.Enable));
            if (criteria.GetGuiderId().HasValue && criteria.GetGuiderId().Value > 0)
            {
                dbCommand.Parameters.Add(new SQLiteParameter("@supplier_id", criteria.GetGuiderId()));
            }
            if (!string.IsNullOrEmpty(criteria.Keyword))
            {
                dbCommand.Parameters.Add(
                    new SQLiteParameter("@keyword", "%" + criteria.Keyword + "%"));
            }
            dbCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923077820), criteria.Offset));
            dbCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923077771), criteria.PageSize));
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            while (dataReader.Read())
            {
                productList.Add(getProductFromReader(dataReader));
            }
            dataReader.Close();
        }
        return productList;
    }

    /// <summary>
    /// 根据条件排序统计库存
    /// </summary>
    /// <param name="criteria"></param>
    /// <param name="dbConnect"></param>
    /// <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public StockTotals GetSortedStockTotals(CounterPair criteria, SQLiteConnection dbConnect)
    {
        // Totals for the same filters as SearchSorted. The sort fragment is appended, but no
        // paging clause is added.
        StockTotals stockTotals = new StockTotals();
        StringBuilder TSqlBuilder = new StringBuilder(StringTable.edr(-923236514));
        TSqlBuilder.Append(StringTable.edr(-923236415));
        if (criteria.GetItemIds() != null && criteria.GetItemIds().Count > 0)
        {
            TSqlBuilder.Append(StringTable.edr(-923236378));
            TSqlBuilder.Append(string.Join<long>(StringTable.edr(-923236480), criteria.GetItemIds().ToArray()));
            TSqlBuilder.Append(StringTable.edr(-923236471));
        }
        if (criteria.GetGuiderId().HasValue && criteria.GetGuiderId().Value > 0)
        {
            TSqlBuilder.Append(StringTable.edr(-923236426));
        }
        if (!string.IsNullOrEmpty(criteria.Keyword))
        {
            TSqlBuilder.Append(" AND products.name LIKE @keyword");
        }
        // Same 0/1 choice as in SearchSorted. The fragment is added to the aggregate statement as
        // well, keeping both methods' SQL parallel.
        if (criteria.GetFirst() == 0)
        {
            TSqlBuilder.Append(StringTable.edr(-923238233));
        }
        else if (criteria.GetFirst() == 1)
        {
            TSqlBuilder.Append(StringTable.edr(-923238331));
        }
        // Binding follows the same conditions as the SQL branches above, and the totals are read
        // and defaulted as in GetStockTotals.
        using (SQLiteCommand dbCommand = dbConnect.CreateCommand())
        {
            dbCommand.CommandText = TSqlBuilder.ToString();
            dbCommand.Parameters.Add(new SQLiteParameter("@enable", criteria.Enable));
            if (criteria.GetGuiderId().HasValue && criteria.GetGuiderId().Value > 0)
            {
                dbCommand.Parameters.Add(new SQLiteParameter("@supplier_id", criteria.GetGuiderId()));
            }
            if (!string.IsNullOrEmpty(criteria.Keyword))
            {
                dbCommand.Parameters.Add(
                    new SQLiteParameter("@keyword", "%" + criteria.Keyword + "%"));
            }
            SQLiteDataReader dataReader = dbCommand.ExecuteReader();
            if (dataReader.Read())
            {
                stockTotals.SetQuantity(int.Parse(dataReader[StringTable.edr(-923075362)].ToString()));
                decimal outTotalStock;
                stockTotals.TotalStock = decimal.TryParse(dataReader[StringTable.edr(-923238167)].ToString(), out outTotalStock) ? outTotalStock : 0;
                decimal outTotalBuyPrice;
                stockTotals.TotalBuyPrice = decimal.TryParse(dataReader[StringTable.edr(-923238242)].ToString(), out outTotalBuyPrice) ? outTotalBuyPrice : 0;
                decimal outTotalSellPrice;
                stockTotals.TotalSellPrice = decimal.TryParse(dataReader[StringTable.edr(-923238222)].ToString(), out outTotalSellPrice) ? outTotalSellPrice : 0;
            }
            dataReader.Close();
        }
        return stockTotals;
    }
    #endregion
}
