/*
 * Gives the program one shared data-access object for CustomerProductOrder rows kept in SQLite: it
 * creates and drops the table, reads rows by id, by product, by product and category or all at
 * once, checks whether rows exist, and inserts, updates and disables rows. The text of every
 * statement is assembled from StringTable.edr fragments. Every row-returning query starts from
 * getFindSql and turns each reader row into an object through setProductListView. The caller owns
 * the SQLiteConnection and passes it into every call, and no method here opens or closes it. Every
 * public method is marked Synchronized, so calls on the shared instance run one at a time, and the
 * batch and disable methods reuse the single-row methods while holding the same lock.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Data.SQLite;
using App.Customers;

/// <summary>
/// 商品一覧設定テーブルDAO
/// </summary>
sealed class ProductListingRepository
{
    /// <summary>
    /// インスタンス
    /// </summary>
    private static ProductListingRepository instance;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    private ProductListingRepository()
    {
    }

    /// <summary>
    /// インスタンス取得
    /// </summary>
    /// <returns>インスタンス</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ProductListingRepository GetInstance()
    {
        // Creates the instance on first use. Because this static method is Synchronized, the lock
        // is on the type, so two threads cannot both see null here and build two separate
        // instances.
        if (instance == null)
        {
            instance = new ProductListingRepository();
        }
        return instance;

    }

    /// <summary>
    /// テーブルを作成する。
    /// </summary>
    /// <param name="cn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection cn)
    {
        // The using block disposes the command even when ExecuteNonQuery throws.
        using (SQLiteCommand CreateTblCom = cn.CreateCommand())
        {
            CreateTblCom.CommandText = getInitTableSql().ToString();
            CreateTblCom.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// テーブルを作成するSQL取得
    /// </summary>
    /// <returns></returns>
    private StringBuilder getInitTableSql()
    {
        // The fragments are concatenated in this exact order, and no separators are added here, so
        // moving or dropping one changes the statement that CreateTable runs.
        StringBuilder initTableSql = new StringBuilder(StringTable.edr(-923050994));
        initTableSql.Append(StringTable.edr(-923050550));
        initTableSql.Append(StringTable.edr(-923050624));
        initTableSql.Append(StringTable.edr(-923050658));
        initTableSql.Append(StringTable.edr(-923050732));
        initTableSql.Append(StringTable.edr(-923050286));
        initTableSql.Append(StringTable.edr(-923050264));
        initTableSql.Append(StringTable.edr(-923050330));
        initTableSql.Append(StringTable.edr(-923050372));
        initTableSql.Append(StringTable.edr(-923050438));
        initTableSql.Append(StringTable.edr(-923050000));
        initTableSql.Append(StringTable.edr(-923050098));
        initTableSql.Append(StringTable.edr(-923050172));
        initTableSql.Append(StringTable.edr(-923061921));
        return initTableSql;
    }

    /// <summary>
    /// id検索
    /// </summary>
    /// <param name="id">id</param>
    /// <param name="cn">SQLiteコネクション</param>
    /// <returns>商品一覧設定テーブル</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerProductOrder FindById(long id,
                                         SQLiteConnection cn)
    {
        // Stays null when no row matches, so callers such as Disable must check for null before
        // using the result.
        CustomerProductOrder result = null;
        StringBuilder findByIdSql = getFindSql();
        // Extends the shared base query with the condition fragment whose value is bound as a
        // parameter below, instead of placing the id into the SQL text.
        findByIdSql.Append(StringTable.edr(-923097081));

        using (SQLiteCommand findByIdCommand = cn.CreateCommand())
        {
            findByIdCommand.CommandText = findByIdSql.ToString();
            findByIdCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            SQLiteDataReader Reader = findByIdCommand.ExecuteReader();
            // Only the first matching row is read, and any further rows are ignored.
            if (Reader.Read())
            {
                result = setProductListView(Reader);
            }
            Reader.Close();
        }
        return result;
    }

    /// <summary>
    /// 商品カテゴリ検索
    /// </summary>
    /// <param name="id">商品id</param>
    /// <param name="categoryId">カテゴリid</param>
    /// <param name="cn">SQLiteコネクション</param>
    /// <returns>商品一覧設定テーブル</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CustomerProductOrder FindByProductAndCategory(long id,
                                                         long categoryId,
                                                         SQLiteConnection cn)
    {
        CustomerProductOrder result = null;
        StringBuilder findByCategorySql = getFindSql();
        // These four fragments extend the base query. Two of them are the same ones
        // FindByProductId appends, and both the product id and the category id are bound as
        // parameters.
        findByCategorySql.Append(StringTable.edr(-923050238));
        findByCategorySql.Append(StringTable.edr(-923050197));
        findByCategorySql.Append(StringTable.edr(-923051786));
        findByCategorySql.Append(StringTable.edr(-923099373));
        using (SQLiteCommand findByCategoryCommand = cn.CreateCommand())
        {
            findByCategoryCommand.CommandText = findByCategorySql.ToString();
            findByCategoryCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), id));
            findByCategoryCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923090086), categoryId));
            SQLiteDataReader Reader = findByCategoryCommand.ExecuteReader();
            // As in FindById, only the first match is mapped, and null is returned when nothing
            // matches.
            if (Reader.Read())
            {
                result = setProductListView(Reader);
            }
            Reader.Close();
        }
        return result;
    }

    /// <summary>
    /// 商品id検索
    /// </summary>
    /// <param name="id">商品id</param>
    /// <param name="cn">SQLiteコネクション</param>
    /// <returns>商品一覧設定リスト</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CustomerProductOrder> FindByProductId(long id,
                                                      SQLiteConnection cn)
    {
        // Starts as an empty list, so a product with no rows yields an empty list rather than
        // null.
        List<CustomerProductOrder> results = new List<CustomerProductOrder>();
        StringBuilder findByProductSql = getFindSql();
        using (SQLiteCommand findByProductCommand = cn.CreateCommand())
        {
            // Appends the two fragments shared with FindByProductAndCategory but binds only the
            // product id, so every row for that product is returned whatever its category.
            findByProductSql.Append(StringTable.edr(-923050238));
            findByProductSql.Append(StringTable.edr(-923051786));
            findByProductCommand.CommandText = findByProductSql.ToString();
            findByProductCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), id));
            SQLiteDataReader Reader = findByProductCommand.ExecuteReader();
            // Every returned row is mapped and added, in the order the reader yields them.
            while (Reader.Read())
            {
                results.Add(setProductListView(Reader));
            }
            Reader.Close();
        }
        return results;
    }

    /// <summary>
    /// 商品一覧設定データ取得
    /// </summary>
    /// <param name="cn">SQLiteコネクション</param>
    /// <returns>商品一覧設定リスト</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CustomerProductOrder> FindAll(SQLiteConnection cn)
    {
        // No condition is appended, so this returns every row the base query from getFindSql
        // selects.
        List<CustomerProductOrder> nonUploaded = new List<CustomerProductOrder>();
        StringBuilder findSql = getFindSql();

        using (SQLiteCommand NonUploadedCommand = cn.CreateCommand())
        {
            NonUploadedCommand.CommandText = findSql.ToString();
            SQLiteDataReader Reader = NonUploadedCommand.ExecuteReader();
            while (Reader.Read())
            {
                nonUploaded.Add(setProductListView(Reader));
            }
            Reader.Close();
        }
        return nonUploaded;
    }

    /// <summary>
    /// 商品一覧設定データ取得SQL
    /// </summary>
    /// <returns>商品一覧設定データ取得SQL</returns>
    private StringBuilder getFindSql()
    {
        // A new StringBuilder is built on each call, so each caller can append its own conditions
        // without affecting other queries.
        StringBuilder findSql = new StringBuilder(StringTable.edr(-923090072));
        findSql.Append(StringTable.edr(-923087664));
        findSql.Append(StringTable.edr(-923087664));
        findSql.Append(StringTable.edr(-923087628));
        findSql.Append(StringTable.edr(-923087720));
        findSql.Append(StringTable.edr(-923051795));
        findSql.Append(StringTable.edr(-923087684));
        findSql.Append(StringTable.edr(-923051855));
        findSql.Append(StringTable.edr(-923051947));
        findSql.Append(StringTable.edr(-923051911));
        return findSql;
    }


    /// <summary>
    /// リーダーから商品一覧設定テーブルに
    /// </summary>
    /// <param name="Reader">リーダー</param>
    /// <returns>商品一覧設定テーブル</returns>
    private CustomerProductOrder setProductListView(SQLiteDataReader Reader)
    {
        // Uid and Id are both read from the same column key. long.Parse and int.Parse throw
        // FormatException on text that is not a number, so the id, enable, product and category
        // columns must hold numeric values or the whole read fails.
        CustomerProductOrder productListView = new CustomerProductOrder
        {
            Uid = Reader[StringTable.edr(-923099226)].ToString(),
            Id = long.Parse(Reader[StringTable.edr(-923099226)].ToString()),
            Enable = int.Parse(Reader[StringTable.edr(-923101048)].ToString()),
            CreatedDate = Reader[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = Reader[StringTable.edr(-923100572)].ToString(),
            ProductId = long.Parse(Reader[StringTable.edr(-923094381)].ToString()),
            CategoryId = long.Parse(Reader[StringTable.edr(-923090086)].ToString())
        };
        long lngCustomerUserId;
        // TryParse means a value that does not parse becomes 0 instead of throwing. For example,
        // "42" gives 42, while "abc" gives 0L.
        bool result = long.TryParse(Reader[StringTable.edr(-923052029)].ToString(),
                                    out lngCustomerUserId);
        productListView.CustomerUserId = result ? lngCustomerUserId : 0L;
        decimal price;
        // Price follows the same rule: "12.50" gives 12.50m, and text that does not parse gives
        // decimal.Zero.
        result = decimal.TryParse(Reader[StringTable.edr(-923123748)].ToString(),
                                    out price);
        productListView.Price = result ? price : decimal.Zero;
        return productListView;
    }

    /// <summary>
    /// 重複確認
    /// </summary>
    /// <param name="id">id</param>
    /// <param name="cn">SQLiteコネクション</param>
    /// <returns>重複あり:true 重複なし:false</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id,
                           SQLiteConnection cn)
    {

        // The check is a single-fragment statement, and its first result column is read through
        // ExecuteScalar.
        StringBuilder checkDuplicateListdclSql = new StringBuilder(StringTable.edr(-923051974));


        using (SQLiteCommand checkDuplicateDdlCommand = cn.CreateCommand())
        {
            checkDuplicateDdlCommand.CommandText = checkDuplicateListdclSql.ToString();
            checkDuplicateDdlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));

            // ExecuteScalar returns null when there is no result row, which counts as false.
            // Otherwise the value is parsed as an int: "2" gives true and "0" gives false.
            // int.Parse throws if the value is not integer text.
            object result = checkDuplicateDdlCommand.ExecuteScalar();

            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// 重複確認
    /// </summary>
    /// <param name="id">商品id</param>
    /// <param name="categoryId">カテゴリid</param>
    /// <param name="cn">SQLiteコネクション</param>
    /// <returns>重複あり:true 重複なし:false</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByProductAndCategory(long id,
                                           long categoryId,
                                           SQLiteConnection cn)
    {

        // Uses the same scalar pattern as ExistsById, but the statement is keyed by both product
        // id and category id.
        StringBuilder checkDuplicateListdclSql = new StringBuilder(StringTable.edr(-923051528));

        using (SQLiteCommand checkDuplicateDdlCommand = cn.CreateCommand())
        {
            checkDuplicateDdlCommand.CommandText = checkDuplicateListdclSql.ToString();
            checkDuplicateDdlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), id));
            checkDuplicateDdlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923090086), categoryId));

            object result = checkDuplicateDdlCommand.ExecuteScalar();

            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// 商品一覧設定データ登録
    /// </summary>
    /// <param name="productListView">商品一覧設定テーブル</param>
    /// <param name="cn">SQLiteコネクション</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(CustomerProductOrder productListView ,SQLiteConnection cn)
    {
        // Builds a new insert statement for each row, and then binds all nine values of the object
        // onto it.
        StringBuilder productListViewSql = getRegisterSql();

        using (SQLiteCommand productListViewCommand = cn.CreateCommand())
        {
            productListViewCommand.CommandText = productListViewSql.ToString();
            // Uid, Id, Enable, both dates, ProductId, CategoryId, CustomerUserId and Price are
            // each bound under their own StringTable name.
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), productListView.Uid));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), productListView.Id));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048) , productListView.Enable));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), productListView.CreatedDate));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572) , productListView.UpdatedDate));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), productListView.ProductId));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923090086), productListView.CategoryId));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923052029), productListView.CustomerUserId));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923123748), productListView.Price));
            productListViewCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 商品一覧設定データ登録
    /// </summary>
    /// <param name="productListViews">商品一覧設定テーブル(リスト)</param>
    /// <param name="cn">SQLiteコネクション</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<CustomerProductOrder> productListViews,
                          SQLiteConnection cn)
    {
        // Runs one insert per item, and no transaction is opened here. An exception stops the
        // loop, and inserts already run for earlier items stay executed. Synchronized locks are
        // reentrant, so calling Insert while this method holds the lock does not block.
        foreach (CustomerProductOrder productListView in productListViews)
        {
            this.Insert(productListView, cn);
        }

    }

    /// <summary>
    /// 登録SQL取得
    /// </summary>
    /// <returns></returns>
    private StringBuilder getRegisterSql()
    {
        // Fragments are concatenated strictly in this order to form the insert text whose
        // parameters Insert binds by name.
        StringBuilder productListViewSql = new StringBuilder(StringTable.edr(-923051650));
        productListViewSql.Append(StringTable.edr(-923110165));
        productListViewSql.Append(StringTable.edr(-923110217));
        productListViewSql.Append(StringTable.edr(-923110308));
        productListViewSql.Append(StringTable.edr(-923110299));
        productListViewSql.Append(StringTable.edr(-923110350));
        productListViewSql.Append(StringTable.edr(-923109925));
        productListViewSql.Append(StringTable.edr(-923110058));
        productListViewSql.Append(StringTable.edr(-923019713));
        productListViewSql.Append(StringTable.edr(-923051766));
        productListViewSql.Append(StringTable.edr(-923051309));
        productListViewSql.Append(StringTable.edr(-923110099));
        productListViewSql.Append(StringTable.edr(-923109639));
        productListViewSql.Append(StringTable.edr(-923110165));
        productListViewSql.Append(StringTable.edr(-923109755));
        productListViewSql.Append(StringTable.edr(-923109806));
        productListViewSql.Append(StringTable.edr(-923109765));
        productListViewSql.Append(StringTable.edr(-923109888));
        productListViewSql.Append(StringTable.edr(-923109847));
        productListViewSql.Append(StringTable.edr(-923109468));
        productListViewSql.Append(StringTable.edr(-923051272));
        productListViewSql.Append(StringTable.edr(-923051391));
        productListViewSql.Append(StringTable.edr(-923051346));
        productListViewSql.Append(StringTable.edr(-923110099));
        return productListViewSql;
    }

    /// <summary>
    /// 更新SQL取得
    /// </summary>
    /// <returns></returns>
    private StringBuilder getUpdateSql()
    {
        // Fragments are concatenated in order to form the update text. The Id parameter bound last
        // in Update selects the row being changed.
        StringBuilder productListViewSql = new StringBuilder(StringTable.edr(-923051401));

        productListViewSql.Append(StringTable.edr(-923091371));
        productListViewSql.Append(StringTable.edr(-923091355));
        productListViewSql.Append(StringTable.edr(-923091403));
        productListViewSql.Append(StringTable.edr(-923091003));
        productListViewSql.Append(StringTable.edr(-923051513));
        productListViewSql.Append(StringTable.edr(-923051049));
        productListViewSql.Append(StringTable.edr(-923051032));
        productListViewSql.Append(StringTable.edr(-923093411));
        return productListViewSql;
    }

    /// <summary>
    /// 商品一覧設定データを更新
    /// </summary>
    /// <param name="productListView">商品一覧設定テーブル</param>
    /// <param name="cn">SQLiteコネクション</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(CustomerProductOrder productListView,
                       SQLiteConnection cn)
    {

        StringBuilder productListViewSql = getUpdateSql();
        using (SQLiteCommand productListViewCommand = cn.CreateCommand())
        {
            productListViewCommand.CommandText = productListViewSql.ToString();
            // Update binds eight values. Uid is not among them, so an update cannot change it,
            // while every other field in the object is written back.
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), productListView.Enable));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), productListView.CreatedDate));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), productListView.UpdatedDate));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), productListView.ProductId));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923090086), productListView.CategoryId));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923052029), productListView.CustomerUserId));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923123748), productListView.Price));
            productListViewCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), productListView.Id));
            productListViewCommand.ExecuteNonQuery();
        }

    }

    /// <summary>
    /// 商品一覧設定データを更新
    /// </summary>
    /// <param name="productListViews">商品一覧設定テーブル</param>
    /// <param name="cn">SQLiteコネクション</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<CustomerProductOrder> productListViews,
                          SQLiteConnection cn)
    {
        // Updates each item one at a time with no transaction opened here. A failure part-way
        // leaves the earlier updates applied.
        foreach (CustomerProductOrder productListView in productListViews)
        {
            Update(productListView ,cn);
        }
    }

    /// <summary>
    /// 指定された商品一覧設定データを無効化する
    /// </summary>
    /// <param name="id">id</param>
    /// <param name="cn">SQLiteコネクション</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Disable(long id,
                        SQLiteConnection cn)
    {

        // Reads the full row first so that Update writes back every other field unchanged, and
        // only Enable differs. An id with no row is skipped silently, with no error.
        CustomerProductOrder productListView = this.FindById(id, cn);
        if (productListView != null)
        {
            // Marks the row with EntityBase.ENABLE_DISABLED instead of deleting it, so FindById
            // and the other queries can still return it.
            productListView.Enable = EntityBase.ENABLE_DISABLED;
            Update(productListView, cn);
        }
    }

    /// <summary>
    /// 指定された商品一覧設定データを無効化する
    /// </summary>
    /// <param name="ids">id</param>
    /// <param name="cn">SQLiteコネクション</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<long> ids,
                           SQLiteConnection cn)
    {
        // Each id costs a separate read and update, and ids that match no row are skipped by
        // Disable.
        foreach ( long id in ids)
        {
            Disable(id, cn);
        }

    }

    /// <summary>
    /// 商品一覧設定テーブルを削除
    /// </summary>
    /// <param name="cn">SQLiteコネクション</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection cn)
    {
        // Runs a single fragment as the drop statement. Any later read or write through this class
        // fails until CreateTable runs again.
        StringBuilder productListViewSql = new StringBuilder(StringTable.edr(-923051125));
        using (SQLiteCommand productListViewCommand = cn.CreateCommand())
        {
            productListViewCommand.CommandText = productListViewSql.ToString();
            productListViewCommand.ExecuteNonQuery();
        }
    }


}
