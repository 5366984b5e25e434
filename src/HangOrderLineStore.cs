/*
 * Persists hang order lines in SQLite, mapping each row to a HangOrderItem with its embedded
 * Product2, Category and Guide. One lazily created instance serves all callers. Every public
 * method is synchronized on that instance, so calls run one at a time, and nested calls such as
 * DisableByUid into GetByUid and Update re-enter the same lock. Each read method takes SQL text
 * from a private builder, appends a filter fragment, binds named parameters and maps rows through
 * toModel. The caller owns the connection, passes it into each call and must have opened it before
 * any command runs.
 */
using App.Customers;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Data access for hang order lines; instances come only from GetInstance, since the constructor is
/// private.
/// </summary>
internal sealed class HangOrderLineStore
{
    /// <summary>
    /// The one shared instance, created on the first GetInstance call and never replaced
    /// afterwards.
    /// </summary>
    private static HangOrderLineStore impl;
    private HangOrderLineStore()
    {
    }

    /// <summary>
    /// Synchronized on a static method locks the type, so two threads racing on the first call
    /// cannot create two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static HangOrderLineStore GetInstance()
    {
        if (impl == null)
        {
            impl = new HangOrderLineStore();
        }
        return impl;
    }

    /// <summary>
    /// Runs the schema text from getTableSql once per call; whether a repeated call succeeds when
    /// the table already exists depends on that text.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection sqlite_conn)
    {
        using (SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand())
        {
            sqlite_cmd.CommandText = getTableSql().ToString();
            sqlite_cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Builds the schema statement by concatenating fixed fragments in order; a new builder is
    /// returned on every call.
    /// </summary>
    private StringBuilder getTableSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923025022));
        sql.Append(StringTable.edr(-923025062));
        sql.Append(StringTable.edr(-923040901));
        sql.Append(StringTable.edr(-923025134));
        sql.Append(StringTable.edr(-923025110));
        sql.Append(StringTable.edr(-923024670));
        sql.Append(StringTable.edr(-923024710));
        sql.Append(StringTable.edr(-923024782));
        sql.Append(StringTable.edr(-923024886));
        sql.Append(StringTable.edr(-923024446));
        sql.Append(StringTable.edr(-923024486));
        sql.Append(StringTable.edr(-923024558));
        sql.Append(StringTable.edr(-923024534));
        sql.Append(StringTable.edr(-923024606));
        sql.Append(StringTable.edr(-923022086));
        sql.Append(StringTable.edr(-923022158));
        sql.Append(StringTable.edr(-923022262));
        sql.Append(StringTable.edr(-923022334));
        sql.Append(StringTable.edr(-923021862));
        sql.Append(StringTable.edr(-923021934));
        sql.Append(StringTable.edr(-923021910));
        sql.Append(StringTable.edr(-923021982));
        sql.Append(StringTable.edr(-923022022));
        sql.Append(StringTable.edr(-923021582));
        sql.Append(StringTable.edr(-923021686));
        sql.Append(StringTable.edr(-923021758));
        sql.Append(StringTable.edr(-923099151));

        return sql;
    }

    /// <summary>
    /// Returns the line whose uid matches, or null when no row matches; if several rows match, only
    /// the first one read is mapped.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public HangOrderItem GetByUid(string uid, SQLiteConnection sqlite_conn)
    {
        HangOrderItem model = null;
        StringBuilder sql = getSelectSql();
        // Filter fragment appended after the shared select text; it must reference the parameter
        // bound below by the same name.
        sql.Append(StringTable.edr(-923078865));
        using (SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand())
        {
            sqlite_cmd.CommandText = sql.ToString();

            // The same lookup key serves as the parameter name here and as the column name read in
            // toModel and bound in Insert and Update.
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));

            SQLiteDataReader sqlite_datareader = sqlite_cmd.ExecuteReader();

            if (sqlite_datareader.Read())
            {
                model = toModel(sqlite_datareader);
            }

            sqlite_datareader.Close();
        }

        return model;
    }

    /// <summary>
    /// Returns every line belonging to one hang order, in whatever order the appended fragments
    /// give; an unknown uid yields an empty list, never null.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<HangOrderItem> GetByHangOrderUid(string hangOrderUid, SQLiteConnection sqlite_conn)
    {
        List<HangOrderItem> result = new List<HangOrderItem>();
        StringBuilder sql = getSelectSql();
        // Two fragments complete the statement after the column list; together they must use the
        // parameter name bound below.
        sql.Append(StringTable.edr(-923021798));
        sql.Append(StringTable.edr(-923021787));
        using (SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand())
        {
            sqlite_cmd.CommandText = sql.ToString();
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923021371), hangOrderUid));

            SQLiteDataReader sqlite_datareader = sqlite_cmd.ExecuteReader();
            while (sqlite_datareader.Read())
            {
                result.Add(toModel(sqlite_datareader));
            }

            sqlite_datareader.Close();
        }

        return result;
    }

    /// <summary>
    /// Returns all rows selected by the select text plus one trailing fragment, with no parameters;
    /// an empty table gives an empty list.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<HangOrderItem> GetAll(SQLiteConnection sqlite_conn)
    {
        List<HangOrderItem> result = new List<HangOrderItem>();
        StringBuilder sql = getSelectSql();
        sql.Append(StringTable.edr(-923026326));
        using (SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand())
        {
            sqlite_cmd.CommandText = sql.ToString();

            SQLiteDataReader sqlite_datareader = sqlite_cmd.ExecuteReader();
            while (sqlite_datareader.Read())
            {
                result.Add(toModel(sqlite_datareader));
            }

            sqlite_datareader.Close();
        }

        return result;
    }

    /// <summary>
    /// Builds the common select prefix used by the three read methods; a fresh builder on each call
    /// lets each caller append its own filter without affecting the others.
    /// </summary>
    private StringBuilder getSelectSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923021314));
        sql.Append(StringTable.edr(-923021434));
        sql.Append(StringTable.edr(-923115512));
        sql.Append(StringTable.edr(-923021394));
        sql.Append(StringTable.edr(-923021450));
        sql.Append(StringTable.edr(-923021538));
        sql.Append(StringTable.edr(-923021530));
        sql.Append(StringTable.edr(-923023154));
        sql.Append(StringTable.edr(-923023210));
        sql.Append(StringTable.edr(-923023170));
        sql.Append(StringTable.edr(-923023290));
        sql.Append(StringTable.edr(-923023250));
        sql.Append(StringTable.edr(-923023306));
        sql.Append(StringTable.edr(-923022882));
        sql.Append(StringTable.edr(-923022874));
        sql.Append(StringTable.edr(-923022962));
        sql.Append(StringTable.edr(-923115016));
        sql.Append(StringTable.edr(-923023018));
        sql.Append(StringTable.edr(-923022978));
        sql.Append(StringTable.edr(-923023098));
        sql.Append(StringTable.edr(-923023058));
        sql.Append(StringTable.edr(-923022602));
        sql.Append(StringTable.edr(-923022690));
        sql.Append(StringTable.edr(-923022682));
        sql.Append(StringTable.edr(-923022770));

        return sql;
    }

    /// <summary>
    /// Maps the reader's current row into a HangOrderItem and must be called only after Read has
    /// returned true. Columns are looked up by name, so the select text must return every name read
    /// here.
    /// </summary>
    private HangOrderItem toModel(SQLiteDataReader sqlite_datareader)
    {
        HangOrderItem model = new HangOrderItem()
        {
            Uid = sqlite_datareader[StringTable.edr(-923100597)].ToString(),
            HangOrderUid = sqlite_datareader[StringTable.edr(-923021371)].ToString(),
            Datetime = sqlite_datareader[StringTable.edr(-923135784)].ToString()
        };
        // flag is reused for each TryParse below, so each result is consumed before the next parse
        // overwrites it.
        bool flag;
        Product2 id;
        // A product id that does not parse, such as the empty text a null column gives, falls back
        // to EntityBase.ID_NONE instead of failing.
        flag = long.TryParse(sqlite_datareader[StringTable.edr(-923094381)].ToString(), out var num);
        string id2 = sqlite_datareader[StringTable.edr(-923022826)].ToString();
        string id3 = sqlite_datareader[StringTable.edr(-923022848)].ToString();
        // The category id uses long.Parse rather than TryParse, so a null or non-numeric value
        // here throws FormatException and aborts the whole read; Insert and Update always bind a
        // number for this column.
        long id4 = long.Parse(sqlite_datareader[StringTable.edr(-923090086)].ToString());
        string id5 = sqlite_datareader[StringTable.edr(-923022793)].ToString();
        string id6 = sqlite_datareader[StringTable.edr(-923022805)].ToString();
        string id7 = sqlite_datareader[StringTable.edr(-923022376)].ToString();
        string id8 = sqlite_datareader[StringTable.edr(-923022391)].ToString();
        string id9 = sqlite_datareader[StringTable.edr(-923022338)].ToString();
        // Builds the product snapshot stored with the line; only the fields held in this table are
        // filled, and other Product2 properties keep their defaults.
        id = new Product2
        {
            Id = flag ? num : EntityBase.ID_NONE,
            Barcode = id2,
            Name = id3,
            Attribute1 = id6,
            Attribute2 = id7,
            Attribute3 = id8,
            Attribute4 = id9,
            Category = new Category
            {
                Id = id4,
                Name = id5
            }
        };
        model.Product = id;
        // Price and quantity fall back to 0 when the text does not parse; decimal.TryParse follows
        // the current culture, so a value such as 12.50 depends on the decimal separator in
        // effect.
        flag = decimal.TryParse(sqlite_datareader[StringTable.edr(-923022353)].ToString(), out var result);
        model.OriginalPrice = (flag ? result : 0m);
        flag = decimal.TryParse(sqlite_datareader[StringTable.edr(-923112600)].ToString(), out var result2);
        model.Quantity = (flag ? result2 : 0m);
        // A guide id that does not parse becomes ID_NONE; a Guide object is always created, so
        // Guider is never null after a read.
        flag = long.TryParse(sqlite_datareader[StringTable.edr(-923128691)].ToString(), out var num2);
        model.Guider = new Guide
        {
            Id = flag ? num2 : EntityBase.ID_NONE
        };
        int result3;
        // Flag is true only when the stored value parses as the integer 1; 0, empty text or any
        // other number gives false.
        bool flag2 = int.TryParse(sqlite_datareader[StringTable.edr(-923022464)].ToString(), out result3);
        model.Flag = (flag2 && result3 == 1);
        // Remarks from a null column become the empty string, since DBNull converts to empty text;
        // Enable is not read here and keeps its default.
        model.Remarks = sqlite_datareader[StringTable.edr(-923074566)].ToString();
        return model;
    }

    /// <summary>
    /// Returns whether a row with this uid exists, by reading a single scalar from a fixed query
    /// and testing it for a value above zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string uid, SQLiteConnection sqlite_conn)
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923022449));
        using (SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand())
        {
            sqlite_cmd.CommandText = sql.ToString();
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));

            object count = sqlite_cmd.ExecuteScalar();

            // A null scalar, meaning no result row, counts as not existing; any non-null value
            // must be integer text for int.Parse to succeed.
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }

    /// <summary>
    /// Writes one new row from the model; Product must not be null because its fields are read
    /// unconditionally, and Enable is not bound here.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(HangOrderItem model, SQLiteConnection sqlite_conn)
    {
        StringBuilder sql = getInsertSql();
        using (SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand())
        {
            sqlite_cmd.CommandText = sql.ToString();
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), model.Uid));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923021371), model.HangOrderUid));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923135784), model.Datetime));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), model.Product.Id));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022826), model.Product.Barcode));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022353), model.OriginalPrice));
            // This column and the six bound to null below are always written as null, by both
            // Insert and Update.
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923123748), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112600), model.Quantity));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022520), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022495), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022565), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022540), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923020077), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923020085), null));
            // A missing guide, or one whose id is at or below ID_NONE, is stored as ID_NONE, so
            // the column always holds a number that toModel's TryParse can read back.
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128691), (model.Guider == null || model.Guider.Id <= EntityBase.ID_NONE) ? EntityBase.ID_NONE : model.Guider.Id));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022464), model.Flag));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074566), model.Remarks));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022848), model.Product.Name));
            // A null category, or one whose id is at or below ID_NONE, writes ID_NONE and keeps
            // the column numeric for the long.Parse in toModel; a null category also writes an
            // empty name.
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923090086), (model.Product.Category != null && model.Product.Category.Id > EntityBase.ID_NONE) ? model.Product.Category.Id : EntityBase.ID_NONE));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022793), (model.Product.Category != null) ? model.Product.Category.Name : string.Empty));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022805), model.Product.Attribute1));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022376), model.Product.Attribute2));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022391), model.Product.Attribute3));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022338), model.Product.Attribute4));
            sqlite_cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Inserts each item with its own command and opens no transaction; if one insert throws, the
    /// items before it stay written unless a transaction held by the caller rolls them back. An
    /// empty list does nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<HangOrderItem> list, SQLiteConnection sqlite_conn)
    {
        foreach (HangOrderItem model in list)
        {
            Insert(model, sqlite_conn);
        }
    }

    /// <summary>
    /// Builds the insert statement from fragments; its placeholders must match the names Insert
    /// binds.
    /// </summary>
    private StringBuilder getInsertSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923020061));
        sql.Append(StringTable.edr(-923110165));
        sql.Append(StringTable.edr(-923110217));
        sql.Append(StringTable.edr(-923020145));
        sql.Append(StringTable.edr(-923020204));
        sql.Append(StringTable.edr(-923110058));
        sql.Append(StringTable.edr(-923020163));
        sql.Append(StringTable.edr(-923020278));
        sql.Append(StringTable.edr(-923019821));
        sql.Append(StringTable.edr(-923019784));
        sql.Append(StringTable.edr(-923019903));
        sql.Append(StringTable.edr(-923019858));
        sql.Append(StringTable.edr(-923019913));
        sql.Append(StringTable.edr(-923020004));
        sql.Append(StringTable.edr(-923019995));
        sql.Append(StringTable.edr(-923019534));
        sql.Append(StringTable.edr(-923019621));
        sql.Append(StringTable.edr(-923019616));
        sql.Append(StringTable.edr(-923019703));
        sql.Append(StringTable.edr(-923019754));
        sql.Append(StringTable.edr(-923019713));
        sql.Append(StringTable.edr(-923019324));
        sql.Append(StringTable.edr(-923019283));
        sql.Append(StringTable.edr(-923019334));
        sql.Append(StringTable.edr(-923019453));
        sql.Append(StringTable.edr(-923019416));
        sql.Append(StringTable.edr(-923110099));
        sql.Append(StringTable.edr(-923109639));
        sql.Append(StringTable.edr(-923110165));
        sql.Append(StringTable.edr(-923019471));
        sql.Append(StringTable.edr(-923021091));
        sql.Append(StringTable.edr(-923021079));
        sql.Append(StringTable.edr(-923021131));
        sql.Append(StringTable.edr(-923021247));
        sql.Append(StringTable.edr(-923021203));
        sql.Append(StringTable.edr(-923021255));
        sql.Append(StringTable.edr(-923020859));
        sql.Append(StringTable.edr(-923020911));
        sql.Append(StringTable.edr(-923020867));
        sql.Append(StringTable.edr(-923020983));
        sql.Append(StringTable.edr(-923021035));
        sql.Append(StringTable.edr(-923021023));
        sql.Append(StringTable.edr(-923020595));
        sql.Append(StringTable.edr(-923020647));
        sql.Append(StringTable.edr(-923020635));
        sql.Append(StringTable.edr(-923020687));
        sql.Append(StringTable.edr(-923020771));
        sql.Append(StringTable.edr(-923020759));
        sql.Append(StringTable.edr(-923020299));
        sql.Append(StringTable.edr(-923020415));
        sql.Append(StringTable.edr(-923020371));
        sql.Append(StringTable.edr(-923020423));
        sql.Append(StringTable.edr(-923020539));
        sql.Append(StringTable.edr(-923109597));

        return sql;
    }

    /// <summary>
    /// Rewrites the stored row for the model, binding the same fields as Insert plus Enable and the
    /// uid, with the same guide and category normalization.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(HangOrderItem model, SQLiteConnection sqlite_conn)
    {
        StringBuilder sql = getUpdateSql();
        using (SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand())
        {
            sqlite_cmd.CommandText = sql.ToString();
            sqlite_cmd.CommandText = sql.ToString();
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923021371), model.HangOrderUid));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923135784), model.Datetime));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), model.Product.Id));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022826), model.Product.Barcode));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022353), model.OriginalPrice));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923123748), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112600), model.Quantity));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022520), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022495), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022565), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022540), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923020077), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923020085), null));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128691), (model.Guider == null || model.Guider.Id <= EntityBase.ID_NONE) ? EntityBase.ID_NONE : model.Guider.Id));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022464), model.Flag));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074566), model.Remarks));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022848), model.Product.Name));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923090086), (model.Product.Category != null && model.Product.Category.Id > EntityBase.ID_NONE) ? model.Product.Category.Id : EntityBase.ID_NONE));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022793), (model.Product.Category != null) ? model.Product.Category.Name : string.Empty));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022805), model.Product.Attribute1));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022376), model.Product.Attribute2));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022391), model.Product.Attribute3));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022338), model.Product.Attribute4));
            // Enable is written only here, which is how DisableByUid marks a line disabled without
            // deleting it.
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), model.Enable));
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), model.Uid));
            sqlite_cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Updates each item in turn with separate commands; a failure partway leaves earlier updates
    /// applied unless the caller uses a transaction.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<HangOrderItem> list, SQLiteConnection sqlite_conn)
    {
        foreach (HangOrderItem model in list)
        {
            Update(model, sqlite_conn);
        }
    }

    /// <summary>
    /// Builds the update statement; every name bound in Update, including Enable and the uid, must
    /// appear as a placeholder in this text.
    /// </summary>
    private StringBuilder getUpdateSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923018031));
        sql.Append(StringTable.edr(-923018003));
        sql.Append(StringTable.edr(-923018071));
        sql.Append(StringTable.edr(-923018139));
        sql.Append(StringTable.edr(-923018207));
        sql.Append(StringTable.edr(-923017731));
        sql.Append(StringTable.edr(-923017799));
        sql.Append(StringTable.edr(-923017867));
        sql.Append(StringTable.edr(-923017935));
        sql.Append(StringTable.edr(-923017523));
        sql.Append(StringTable.edr(-923017591));
        sql.Append(StringTable.edr(-923017651));
        sql.Append(StringTable.edr(-923017679));
        sql.Append(StringTable.edr(-923017227));
        sql.Append(StringTable.edr(-923017287));
        sql.Append(StringTable.edr(-923017347));
        sql.Append(StringTable.edr(-923017439));
        sql.Append(StringTable.edr(-923019019));
        sql.Append(StringTable.edr(-923019127));
        sql.Append(StringTable.edr(-923019171));
        sql.Append(StringTable.edr(-923019247));
        sql.Append(StringTable.edr(-923019227));
        sql.Append(StringTable.edr(-923018759));
        sql.Append(StringTable.edr(-923018867));
        sql.Append(StringTable.edr(-923112338));

        return sql;
    }

    /// <summary>
    /// Removes lines by hang order uid with one parameterized statement; matching no rows is not an
    /// error, since ExecuteNonQuery simply reports zero affected rows.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByHangOrderUid(string hangOrderUid, SQLiteConnection sqlite_conn)
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923018943));
        using (SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand())
        {
            sqlite_cmd.CommandText = sql.ToString();
            sqlite_cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923021371), hangOrderUid));
            sqlite_cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Soft-deletes one line by reading the row, setting Enable to ENABLE_DISABLED and writing the
    /// whole row back through Update. An unknown uid does nothing. The nested calls re-enter the
    /// lock this method already holds, which Monitor-based synchronization allows.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableByUid(string uid, SQLiteConnection sqlite_conn)
    {
        // The row is read first because Update rewrites every column, so all other fields must
        // come from what is stored.
        HangOrderItem model = GetByUid(uid, sqlite_conn);
        if (model != null)
        {
            model.Enable = EntityBase.ENABLE_DISABLED;
            Update(model, sqlite_conn);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableManyByUid(List<string> uids, SQLiteConnection sqlite_conn)
    {
        // Disables each uid separately, with one read and one write per uid; uids that are not
        // found are skipped, and a duplicate uid is simply disabled twice.
        foreach (string uid in uids)
        {
            DisableByUid(uid, sqlite_conn);
        }
    }

    /// <summary>
    /// Runs one fixed statement with no parameters against the table.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection sqlite_conn)
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923018993));
        using (SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand())
        {
            sqlite_cmd.CommandText = sql.ToString();
            sqlite_cmd.ExecuteNonQuery();
        }
    }
}
