/*
 * Maps StockFlowItem rows to a SQLite table and back, as one shared instance. Every public method
 * is marked Synchronized, so calls on the instance run one at a time. Every method takes a
 * connection from the caller and never opens, closes or begins a transaction on it, so atomicity
 * across several calls is up to the caller. SQL text is assembled from StringTable.edr fragments.
 * The read methods share SelectColumn for the column list and ConvertStock for the row mapping.
 * Insert and Update bind values under the same keys that ConvertStock reads, which lets an item
 * written here be read back field for field.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

/// <summary>
/// 库存流水明细DAO
/// </summary>
sealed class StockFlowDetailDao
{
    /// <summary>
    /// Created on first use by GetInstance and kept for the life of the process.
    /// </summary>
    private static StockFlowDetailDao _instance;

    private StockFlowDetailDao()
    {
    }

    /// <summary>
    /// 静态方法，以便于访问唯一实例
    /// </summary>
    /// 
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StockFlowDetailDao GetInstance()
    {
        // The check and the creation happen inside one synchronized static method, so two threads
        // calling at once still get the same instance.
        if (_instance == null)
        {
            _instance = new StockFlowDetailDao();
        }
        return _instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        using (SQLiteCommand command = connection.CreateCommand())
        {
            // The whole DDL is built fresh on each call and run as one command. Any SQLite error,
            // for example from a schema conflict, propagates to the caller unchanged.
            command.CommandText = CreateTableSQL().ToString();
            command.ExecuteNonQuery();
        }
    }

    private StringBuilder CreateTableSQL()
    {
        // The statement is only the concatenation of these fragments in this exact order. No
        // spaces or commas are added between them, so any separator has to be inside the fragments
        // themselves. Inserting a new column means adding its fragment at the right position.
        StringBuilder createSql = new StringBuilder(StringTable.edr(-923155908));
        createSql.Append(StringTable.edr(-923155488));
        createSql.Append(StringTable.edr(-923155548));
        createSql.Append(StringTable.edr(-923155608));
        createSql.Append(StringTable.edr(-923155668));
        createSql.Append(StringTable.edr(-923153264));
        createSql.Append(StringTable.edr(-923153324));
        createSql.Append(StringTable.edr(-923153384));
        createSql.Append(StringTable.edr(-923152932));
        createSql.Append(StringTable.edr(-923153024));
        createSql.Append(StringTable.edr(-923153084));
        createSql.Append(StringTable.edr(-923153144));
        createSql.Append(StringTable.edr(-923152692));
        createSql.Append(StringTable.edr(-923152720));
        createSql.Append(StringTable.edr(-923152780));
        createSql.Append(StringTable.edr(-923152840));
        createSql.Append(StringTable.edr(-923152388));
        createSql.Append(StringTable.edr(-923152480));
        createSql.Append(StringTable.edr(-923152540));
        createSql.Append(StringTable.edr(-923152600));
        createSql.Append(StringTable.edr(-923247854));
        createSql.Append(StringTable.edr(-923154196));
        createSql.Append(StringTable.edr(-923154352));
        createSql.Append(StringTable.edr(-923154412));
        return createSql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockFlowItem GetByUid(string uid, SQLiteConnection connection)
    {
        StockFlowItem stock = null;
        StringBuilder sql = SelectColumn();
        // Adds the filter to a fresh copy of the shared column list. The uid is then bound as a
        // parameter under the same key that ConvertStock uses to read the uid column.
        sql.Append(StringTable.edr(-923078865));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));
            SQLiteDataReader reader = command.ExecuteReader();
            // Only the first row is read. If nothing matches, stock stays null, so callers must
            // check for null. If several rows share the uid, only one of them is returned.
            if (reader.Read())
            {
                // Any parse failure inside ConvertStock is thrown straight out of this method to
                // the caller.
                stock = this.ConvertStock(reader);
            }
            reader.Close();
        }
        return stock;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StockFlowItem> GetByStockFlowUid(string stockFlowUid, SQLiteConnection connection)
    {
        List<StockFlowItem> stocks = new List<StockFlowItem>();
        StringBuilder sql = SelectColumn();
        // The first and third fragments are the same ones GetByStockFlowId uses. Only the middle
        // fragment differs, selecting by the flow's uid rather than its numeric id.
        sql.Append(StringTable.edr(-923113091));
        sql.Append(StringTable.edr(-923153960));
        sql.Append(StringTable.edr(-923153942));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923154045), stockFlowUid));
            SQLiteDataReader reader = command.ExecuteReader();
            // Every matching row is added in the order the reader returns it. If nothing matches,
            // the result is an empty list, never null.
            while (reader.Read())
            {
                stocks.Add(this.ConvertStock(reader));
            }
            reader.Close();
        }
        return stocks;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StockFlowItem> GetByStockFlowId(long stockFlowId, SQLiteConnection connection)
    {
        List<StockFlowItem> stocks = new List<StockFlowItem>();
        StringBuilder sql = SelectColumn();
        sql.Append(StringTable.edr(-923113091));
        // Same query shape as GetByStockFlowUid, but the filter and the bound value use the
        // numeric stock flow id.
        sql.Append(StringTable.edr(-923153996));
        sql.Append(StringTable.edr(-923153942));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923154112), stockFlowId));
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                stocks.Add(this.ConvertStock(reader));
            }
            reader.Close();
        }
        return stocks;
    }

    private StringBuilder SelectColumn()
    {
        // Returns a new StringBuilder on every call, so each query can append its own filter
        // without changing the text another query uses.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923123422));
        sql.Append(StringTable.edr(-923122994));
        sql.Append(StringTable.edr(-923123046));
        sql.Append(StringTable.edr(-923123034));
        sql.Append(StringTable.edr(-923123086));
        sql.Append(StringTable.edr(-923154060));
        sql.Append(StringTable.edr(-923154176));
        sql.Append(StringTable.edr(-923112903));
        sql.Append(StringTable.edr(-923154132));
        sql.Append(StringTable.edr(-923112507));
        sql.Append(StringTable.edr(-923153672));
        sql.Append(StringTable.edr(-923153788));
        sql.Append(StringTable.edr(-923153840));
        sql.Append(StringTable.edr(-923153796));
        sql.Append(StringTable.edr(-923153912));
        sql.Append(StringTable.edr(-923153452));
        sql.Append(StringTable.edr(-923153440));
        sql.Append(StringTable.edr(-923153524));
        sql.Append(StringTable.edr(-923153576));
        return sql;
    }

    private StockFlowItem ConvertStock(SQLiteDataReader reader)
    {
        // Each column is read by key, turned into a string and parsed. A SQL NULL comes back as
        // DBNull, and its ToString is empty. As a result, a NULL in a text column becomes "", but
        // a NULL in any id, enable or amount column makes long.Parse, int.Parse or decimal.Parse
        // throw FormatException. Product and ProductUnitExchange get only their Id filled in, and
        // Supplier is built from its id alone, so any other details must be loaded elsewhere.
        StockFlowItem stockVO = new StockFlowItem
        {
            Uid = reader[StringTable.edr(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.edr(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.edr(-923101048)].ToString()),
            CreatedDate = reader[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.edr(-923100572)].ToString(),
            StockFlowUid = reader[StringTable.edr(-923154045)].ToString(),
            StockFlowId = long.Parse(reader[StringTable.edr(-923154112)].ToString()),
            Product = new Product2
            {
                Id = long.Parse(reader[StringTable.edr(-923094381)].ToString())
            },
            Supplier = new Supplier(long.Parse(reader[StringTable.edr(-923044518)].ToString())),
            ProductUnitExchange = new ProductUnitConversion
            {
                Id = long.Parse(reader[StringTable.edr(-923112631)].ToString())
            },
            Stock = decimal.Parse(reader[StringTable.edr(-923044579)].ToString()),
            BatchNo = reader[StringTable.edr(-923153564)].ToString(),
            ProductionDate = reader[StringTable.edr(-923044112)].ToString(),
            Quantity = decimal.Parse(reader[StringTable.edr(-923112600)].ToString()),
            PaidQuantity = decimal.Parse(reader[StringTable.edr(-923153641)].ToString()),
            Price = decimal.Parse(reader[StringTable.edr(-923123748)].ToString()),
            Subtotal = decimal.Parse(reader[StringTable.edr(-923153653)].ToString()),
            Remarks = reader[StringTable.edr(-923074566)].ToString()
        };
        return stockVO;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string uid, SQLiteConnection connection)
    {
        // Nothing is appended, so the whole count query comes from one fragment, with the uid
        // bound as a parameter.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923153606));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));
            object result = command.ExecuteScalar();
            // The item exists only when the scalar parses to an int greater than 0. For example, a
            // count of 2 gives true, while 0 or no row at all (a null result) gives false. A
            // DBNull scalar has empty text, so int.Parse throws instead of returning false.
            if (result != null && int.Parse(result.ToString()) > 0)
            {
                return true;
            }
            return false;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(StockFlowItem stock, SQLiteConnection connection)
    {
        // Seventeen values plus the uid are bound, and their keys match the column keys read in
        // ConvertStock. Product, Supplier and ProductUnitExchange must be non-null, because their
        // Id is read here without a check.
        StringBuilder sql = CreateSQL();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), stock.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), stock.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), stock.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), stock.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), stock.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923154045), stock.StockFlowUid));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923154112), stock.StockFlowId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), stock.Product.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923044518), stock.Supplier.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112631), stock.ProductUnitExchange.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923044579), stock.Stock));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923153564), stock.BatchNo));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923044112), stock.ProductionDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112600), stock.Quantity));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923153641), stock.PaidQuantity));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923123748), stock.Price));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923153653), stock.Subtotal));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074566), stock.Remarks));

            // The returned row count is discarded, so the caller learns of a failed insert only
            // through an exception.
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRange(List<StockFlowItem> stocks, SQLiteConnection connection)
    {
        // Items are inserted one at a time on the caller's connection with no transaction of its
        // own. If the third of five inserts fails, the first two stay written unless the caller
        // rolls back its transaction. Calling the synchronized Insert from this synchronized
        // method does not deadlock, because the monitor lock is re-entrant. A null list throws
        // NullReferenceException.
        foreach (StockFlowItem stock in stocks)
        {
            this.Insert(stock, connection);
        }
    }

    private StringBuilder CreateSQL()
    {
        // Fragments are joined in order with nothing added between them, and one fragment key
        // appears twice in the sequence. Every parameter key that Insert binds has to be present
        // in the resulting text for the values to reach their columns.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923151113));
        sql.Append(StringTable.edr(-923110165));
        sql.Append(StringTable.edr(-923110217));
        sql.Append(StringTable.edr(-923110308));
        sql.Append(StringTable.edr(-923110299));
        sql.Append(StringTable.edr(-923110350));
        sql.Append(StringTable.edr(-923109925));
        sql.Append(StringTable.edr(-923151229));
        sql.Append(StringTable.edr(-923151192));
        sql.Append(StringTable.edr(-923110058));
        sql.Append(StringTable.edr(-923151247));
        sql.Append(StringTable.edr(-923110017));
        sql.Append(StringTable.edr(-923151330));
        sql.Append(StringTable.edr(-923151321));
        sql.Append(StringTable.edr(-923150900));
        sql.Append(StringTable.edr(-923019784));
        sql.Append(StringTable.edr(-923150955));
        sql.Append(StringTable.edr(-923019821));
        sql.Append(StringTable.edr(-923150942));
        sql.Append(StringTable.edr(-923151029));
        sql.Append(StringTable.edr(-923110099));
        sql.Append(StringTable.edr(-923109639));
        sql.Append(StringTable.edr(-923110165));
        sql.Append(StringTable.edr(-923109755));
        sql.Append(StringTable.edr(-923109806));
        sql.Append(StringTable.edr(-923109765));
        sql.Append(StringTable.edr(-923109888));
        sql.Append(StringTable.edr(-923109847));
        sql.Append(StringTable.edr(-923151088));
        sql.Append(StringTable.edr(-923151047));
        sql.Append(StringTable.edr(-923109468));
        sql.Append(StringTable.edr(-923150650));
        sql.Append(StringTable.edr(-923109555));
        sql.Append(StringTable.edr(-923150609));
        sql.Append(StringTable.edr(-923150668));
        sql.Append(StringTable.edr(-923150755));
        sql.Append(StringTable.edr(-923150742));
        sql.Append(StringTable.edr(-923150797));
        sql.Append(StringTable.edr(-923150376));
        sql.Append(StringTable.edr(-923150367));
        sql.Append(StringTable.edr(-923150450));
        sql.Append(StringTable.edr(-923109597));
        return sql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(StockFlowItem stock, SQLiteConnection connection)
    {
        StringBuilder sql = this.UpdateSQL();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            // The same eighteen values as Insert are bound, here with the uid added last. Which
            // row gets changed is decided by the statement from UpdateSQL.
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), stock.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), stock.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), stock.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), stock.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923154045), stock.StockFlowUid));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923154112), stock.StockFlowId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), stock.Product.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923044518), stock.Supplier.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112631), stock.ProductUnitExchange.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923044579), stock.Stock));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923153564), stock.BatchNo));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923044112), stock.ProductionDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112600), stock.Quantity));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923153641), stock.PaidQuantity));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923123748), stock.Price));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923153653), stock.Subtotal));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074566), stock.Remarks));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), stock.Uid));

            // The affected row count is not checked, so updating an item whose row does not exist
            // finishes without error and changes nothing.
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateRange(List<StockFlowItem> stocks, SQLiteConnection connection)
    {
        // Works like InsertRange: each item is updated in turn with no transaction here, so a
        // failure partway through leaves the earlier updates in place unless the caller rolls
        // back.
        foreach (StockFlowItem stock in stocks)
        {
            Update(stock, connection);
        }
    }

    private StringBuilder UpdateSQL()
    {
        // Builds a new statement on each call by joining the fragments in order. Its parameter
        // keys have to match the eighteen that Update binds.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923150505));
        sql.Append(StringTable.edr(-923111241));
        sql.Append(StringTable.edr(-923111297));
        sql.Append(StringTable.edr(-923122203));
        sql.Append(StringTable.edr(-923122259));
        sql.Append(StringTable.edr(-923150561));
        sql.Append(StringTable.edr(-923152185));
        sql.Append(StringTable.edr(-923111081));
        sql.Append(StringTable.edr(-923152241));
        sql.Append(StringTable.edr(-923111137));
        sql.Append(StringTable.edr(-923152265));
        sql.Append(StringTable.edr(-923152321));
        sql.Append(StringTable.edr(-923151897));
        sql.Append(StringTable.edr(-923151953));
        sql.Append(StringTable.edr(-923152105));
        sql.Append(StringTable.edr(-923121667));
        sql.Append(StringTable.edr(-923151649));
        sql.Append(StringTable.edr(-923151737));
        sql.Append(StringTable.edr(-923112338));
        return sql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection connection)
    {
        // Runs the single statement held in this fragment with no condition and no parameters.
        // DeleteWhere starts from the same fragment and adds a condition after it.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923151793));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteWhere(string uid, SQLiteConnection connection)
    {
        // The uid is pasted into the SQL text instead of being bound, so each single quote is
        // doubled to keep it inside the string literal. For example, a'b becomes a''b. A null uid
        // stays null, and concatenating null adds nothing, so the condition then has no value
        // between its two fragments.
        string escapedUid = uid == null ? null : uid.Replace("'", "''");
        StringBuilder sql = new StringBuilder(StringTable.edr(-923151793));
        sql.Append(StringTable.edr(-923151853) + escapedUid + StringTable.edr(-923106997));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
    }
}
