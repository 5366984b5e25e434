/*
 * Reads and writes customer pass-product rows in SQLite, alongside a few related helpers.
 * PassProductFinder gets its own connection through its base class, builds a query whose optional
 * id filter is a list of numbered parameters, and turns each row into a SalesRecord.
 * PassProductStore is a single process-wide instance whose database methods each take a connection
 * from the caller. Those methods assemble SQL from string-table fragments, bind named parameters,
 * and map rows to PassProductItem through one shared row-mapping method. The remaining types are
 * two plain records, hex/byte conversion helpers, and a dialog view model whose close command sets
 * IsOpen to false.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using log4net;
using MahApps.Metro.Controls.Dialogs;

/// <summary>
/// Loads sales rows for one customer, optionally narrowed to a set of ids. Unlike PassProductStore,
/// it manages its own connection, obtained through the inherited OpenConnection.
/// </summary>
internal sealed class PassProductFinder : DataAccessBase {
    public PassProductFinder() {
    }

    /// <summary>
    /// Builds the query from string-table fragments, splices the optional id list in between two
    /// fixed parts, then reads every row into a SalesRecord. ids must be non-null: its Count is
    /// read before the try block, so a null list throws to the caller instead of being logged. An
    /// empty list leaves the filter out entirely.
    /// </summary>
    public List<SalesRecord> FindByCustomer(long customerId, List<long> ids) {
        List<SalesRecord> records = new List<SalesRecord>();
        StringBuilder idFilter = new StringBuilder();
        List<SQLiteParameter> idParameters = new List<SQLiteParameter>();
        // Only a non-empty list adds the filter, and each id becomes its own parameter, so values
        // are bound rather than written into the SQL text. For ids [5, 9], the table prefix is
        // followed by "@filterId0,@filterId1)", with @filterId0 = 5 and @filterId1 = 9.
        if (ids.Count > 0) {
            idFilter.Append(StringTable.edr(-922817353));
            for (int i = 0; i < ids.Count; i++) {
                string parameterName = "@filterId" + i;
                idFilter.Append(parameterName);
                idFilter.Append(',');
                idParameters.Add(new SQLiteParameter(parameterName, ids[i]));
            }
            // Drops the comma left after the last parameter name before closing the list. The loop
            // has run at least once here, so there is always a comma to remove.
            idFilter.Remove(idFilter.Length - 1, 1);
            idFilter.Append(')');
        }
        // Fragments are joined in order with nothing added between them, so any spacing in the
        // query must come from the fragments themselves.
        StringBuilder sql = new StringBuilder(StringTable.edr(-922817367));
        sql.Append(StringTable.edr(-922817515));
        sql.Append(StringTable.edr(-922817087));
        sql.Append(StringTable.edr(-922817139));
        sql.Append(StringTable.edr(-922817159));
        sql.Append(StringTable.edr(-922817243));
        sql.Append(StringTable.edr(-922816879));
        sql.Append(StringTable.edr(-922816854));
        sql.Append(StringTable.edr(-922817002));
        // This is empty when ids was empty, so the query then runs straight from the preceding
        // fragment into the following one.
        sql.Append(idFilter.ToString());
        sql.Append(StringTable.edr(-922816990));
        // The connection comes from the base class and is opened here; the finally block disposes
        // it on every path.
        SQLiteConnection connection = OpenConnection();
        try {
            connection.Open();
            using (SQLiteCommand command = connection.CreateCommand()) {
                command.CommandText = sql.ToString();
                // The customer id is bound under its own name, alongside the numbered id
                // parameters added next.
                command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923080364), customerId));
                foreach (SQLiteParameter parameter in idParameters) {
                    command.Parameters.Add(parameter);
                }
                SQLiteDataReader reader = command.ExecuteReader();
                while (reader.Read()) {
                    // Each column is read as text and parsed, so a NULL or non-numeric value
                    // throws, lands in the catch, and ends the read.
                    long saleId = long.Parse(reader[StringTable.edr(-923099226)].ToString());
                    string code = reader[StringTable.edr(-923124178)].ToString();
                    long parentSaleId = long.Parse(reader[StringTable.edr(-923094381)].ToString());
                    int status = int.Parse(reader[StringTable.edr(-923067207)].ToString());
                    long price = long.Parse(reader[StringTable.edr(-923123748)].ToString());
                    int level = int.Parse(reader[StringTable.edr(-923101048)].ToString());
                    int stage = int.Parse(reader[StringTable.edr(-923067384)].ToString());
                    // The customer id is parsed as int, so the stored value must fit in Int32 or
                    // int.Parse throws OverflowException.
                    int recordCustomerId = int.Parse(reader[StringTable.edr(-923124203)].ToString());
                    int itemCount = int.Parse(reader[StringTable.edr(-923128660)].ToString());
                    long sortOrder = long.Parse(reader[StringTable.edr(-923020085)].ToString());
                    SalesRecord record = new SalesRecord() {
                        SaleId = saleId,
                        Code = code,
                        ParentSaleId = parentSaleId,
                        Status = status,
                        Price = price,
                        Level = level,
                        Stage = stage,
                        CustomerId = recordCustomerId,
                        ItemCount = itemCount,
                        SortOrder = sortOrder
                    };
                    records.Add(record);
                }
                reader.Close();
            }
        } catch (Exception ex) {
            // Any failure is logged and swallowed. The caller gets whatever records were read
            // before the failure, possibly none, and cannot tell a failed query from an empty
            // result.
            log.Error(ex.Message, ex);
        } finally {
            if (connection != null) {
                connection.Dispose();
            }
        }
        return records;
    }
}

/// <summary>
/// Holds the SQL operations on the customer pass-product table. Each public instance method is
/// Synchronized, which locks on the one instance, so calls from different threads run one at a
/// time. The batch methods re-enter that lock on the same thread when they call the single-row
/// methods. The caller owns the connection: nothing here opens, closes or disposes it.
/// </summary>
internal sealed class PassProductStore {
    /// <summary>
    /// Created lazily by GetInstance and kept for the life of the process.
    /// </summary>
    private static PassProductStore instance;

    /// <summary>
    /// Private, so GetInstance is the only way to obtain the store.
    /// </summary>
    private PassProductStore() {
    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads racing on first use still
    /// create only one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PassProductStore GetInstance() {
        if (instance == null) {
            instance = new PassProductStore();
        }
        return instance;
    }

    /// <summary>
    /// Runs the create statement assembled by BuildCreateTableSql on the caller's connection.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection) {
        using (SQLiteCommand command = connection.CreateCommand()) {
            command.CommandText = BuildCreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// The order of the Append calls is the order of the statement text, so reordering them changes
    /// the SQL. Each call returns a new builder.
    /// </summary>
    private StringBuilder BuildCreateTableSql() {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923133329));
        sql.Append(StringTable.edr(-923133400));
        sql.Append(StringTable.edr(-923132955));
        sql.Append(StringTable.edr(-923133018));
        sql.Append(StringTable.edr(-923133085));
        sql.Append(StringTable.edr(-923133124));
        sql.Append(StringTable.edr(-923130631));
        sql.Append(StringTable.edr(-923130694));
        sql.Append(StringTable.edr(-923130761));
        sql.Append(StringTable.edr(-923130832));
        sql.Append(StringTable.edr(-923130419));
        sql.Append(StringTable.edr(-923130482));
        sql.Append(StringTable.edr(-923130549));
        sql.Append(StringTable.edr(-923130620));
        sql.Append(StringTable.edr(-923130175));
        sql.Append(StringTable.edr(-923130238));
        sql.Append(StringTable.edr(-923130273));
        sql.Append(StringTable.edr(-923130344));
        sql.Append(StringTable.edr(-923078074));
        sql.Append(StringTable.edr(-923129899));
        sql.Append(StringTable.edr(-923129976));
        sql.Append(StringTable.edr(-923129985));
        return sql;
    }

    /// <summary>
    /// Looks up one row by id, using the shared select text plus a filter. Returns null when no row
    /// matches, and reads only the first row if several do.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PassProductItem FindCustomerPassProduct(long id, SQLiteConnection connection) {
        PassProductItem item = null;
        // BuildSelectSql returns a fresh builder, so appending the filter here does not affect
        // other queries.
        StringBuilder sql = BuildSelectSql();
        sql.Append(StringTable.edr(-923099255));
        using (SQLiteCommand command = connection.CreateCommand()) {
            command.CommandText = sql.ToString();
            // The bound name must match a placeholder in the appended filter text. The same table
            // entry names the id parameter in every method of this class.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read()) {
                item = ReadItem(reader);
            }
            reader.Close();
        }
        return item;
    }

    /// <summary>
    /// Returns the rows matching both enable and customerId, in the order the database yields them,
    /// or an empty list when none match.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PassProductItem> FindCustomerPassProducts(int enable, long customerId, SQLiteConnection connection) {
        List<PassProductItem> items = new List<PassProductItem>();
        StringBuilder sql = BuildSelectSql();
        sql.Append(StringTable.edr(-923130092));
        using (SQLiteCommand command = connection.CreateCommand()) {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923080364), customerId));
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read()) {
                items.Add(ReadItem(reader));
            }
            reader.Close();
        }
        return items;
    }

    /// <summary>
    /// Shared start of both find queries; callers append their own filter to the builder this
    /// returns.
    /// </summary>
    private StringBuilder BuildSelectSql() {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923131691));
        sql.Append(StringTable.edr(-923131673));
        sql.Append(StringTable.edr(-923131727));
        sql.Append(StringTable.edr(-923131837));
        sql.Append(StringTable.edr(-923131795));
        sql.Append(StringTable.edr(-923131841));
        sql.Append(StringTable.edr(-923131447));
        sql.Append(StringTable.edr(-923131493));
        sql.Append(StringTable.edr(-923131483));
        sql.Append(StringTable.edr(-923131549));
        sql.Append(StringTable.edr(-923131635));
        sql.Append(StringTable.edr(-923131169));
        sql.Append(StringTable.edr(-923131159));
        sql.Append(StringTable.edr(-923131205));
        sql.Append(StringTable.edr(-923131323));
        sql.Append(StringTable.edr(-923131369));
        sql.Append(StringTable.edr(-923131359));
        sql.Append(StringTable.edr(-923130893));
        sql.Append(StringTable.edr(-923130979));
        sql.Append(StringTable.edr(-923130961));
        sql.Append(StringTable.edr(-923131015));
        return sql;
    }

    /// <summary>
    /// Maps the current row to a PassProductItem holding a nested PromotionRule. Every numeric
    /// column is parsed from its text, so a NULL or non-numeric value throws FormatException.
    /// decimal.Parse uses the current culture, so the PayAmount text must use that culture's
    /// decimal separator. The column names reuse the table entries that serve as parameter names in
    /// the insert.
    /// </summary>
    private PassProductItem ReadItem(SQLiteDataReader reader) {
        PassProductItem item = new PassProductItem() {
            Uid = reader[StringTable.edr(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.edr(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.edr(-923101048)].ToString()),
            CreatedDate = reader[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.edr(-923100572)].ToString(),
            ChargeUserId = long.Parse(reader[StringTable.edr(-923131079)].ToString()),
            CustomerId = long.Parse(reader[StringTable.edr(-923080364)].ToString())
        };
        long passProductId = long.Parse(reader[StringTable.edr(-923128622)].ToString());
        string description = reader[StringTable.edr(-923128636)].ToString();
        int times = int.Parse(reader[StringTable.edr(-923128601)].ToString());
        // The rule is rebuilt from this row alone, with just Id, Times and Description set.
        PromotionRule passProduct = new PromotionRule() { Id = passProductId, Times = times, Description = description };
        item.PassProduct = passProduct;
        item.CashierId = long.Parse(reader[StringTable.edr(-923128676)].ToString());
        item.GuiderId = long.Parse(reader[StringTable.edr(-923128691)].ToString());
        item.BuyDate = reader[StringTable.edr(-923128643)].ToString();
        item.ExpireDate = reader[StringTable.edr(-923074620)].ToString();
        // Reads the same column entry that PassProductFinder reads as ItemCount.
        item.AvailableTimes = int.Parse(reader[StringTable.edr(-923128660)].ToString());
        item.ValidStartTime = reader[StringTable.edr(-923128762)].ToString();
        item.PayMethod = reader[StringTable.edr(-923128711)].ToString();
        item.PayMethodCode = int.Parse(reader[StringTable.edr(-923128722)].ToString());
        item.PayAmount = decimal.Parse(reader[StringTable.edr(-923128832)].ToString());
        return item;
    }

    /// <summary>
    /// Returns true only when the scalar result is non-null and parses to an integer above zero.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsCustomerPassProduct(long id, SQLiteConnection connection) {
        using (SQLiteCommand command = connection.CreateCommand()) {
            command.CommandText = StringTable.edr(-923128783);
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            object result = command.ExecuteScalar();
            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// Binds seventeen values, including the nested PassProduct's Id, so item.PassProduct must be
    /// non-null. Each parameter name must match a placeholder in the text from BuildInsertSql.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertCustomerPassProduct(PassProductItem item, SQLiteConnection connection) {
        StringBuilder sql = BuildInsertSql();
        using (SQLiteCommand command = connection.CreateCommand()) {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), item.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), item.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), item.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), item.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), item.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923131079), item.ChargeUserId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923080364), item.CustomerId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128622), item.PassProduct.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128676), item.CashierId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128691), item.GuiderId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128643), item.BuyDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074620), item.ExpireDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128660), item.AvailableTimes));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128762), item.ValidStartTime));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128711), item.PayMethod));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128722), item.PayMethodCode));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128832), item.PayAmount));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs one insert per item on the same connection. Unless the caller opened a transaction, a
    /// failure partway leaves the earlier rows written.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertCustomerPassProducts(List<PassProductItem> items, SQLiteConnection connection) {
        foreach (PassProductItem item in items) {
            InsertCustomerPassProduct(item, connection);
        }
    }

    /// <summary>
    /// Insert text assembled in fragment order; its placeholders are what the parameter names in
    /// InsertCustomerPassProduct bind to.
    /// </summary>
    private StringBuilder BuildInsertSql() {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923128335));
        sql.Append(StringTable.edr(-923135981));
        sql.Append(StringTable.edr(-923128420));
        sql.Append(StringTable.edr(-923128405));
        sql.Append(StringTable.edr(-923128458));
        sql.Append(StringTable.edr(-923128547));
        sql.Append(StringTable.edr(-923128536));
        sql.Append(StringTable.edr(-923128073));
        sql.Append(StringTable.edr(-923128190));
        sql.Append(StringTable.edr(-923128151));
        sql.Append(StringTable.edr(-923128204));
        sql.Append(StringTable.edr(-923128317));
        sql.Append(StringTable.edr(-923128274));
        sql.Append(StringTable.edr(-923127819));
        sql.Append(StringTable.edr(-923127936));
        sql.Append(StringTable.edr(-923127889));
        sql.Append(StringTable.edr(-923127942));
        sql.Append(StringTable.edr(-923128063));
        sql.Append(StringTable.edr(-923128020));
        sql.Append(StringTable.edr(-923129605));
        sql.Append(StringTable.edr(-923129722));
        sql.Append(StringTable.edr(-923129683));
        sql.Append(StringTable.edr(-923129736));
        sql.Append(StringTable.edr(-923129849));
        sql.Append(StringTable.edr(-923129390));
        sql.Append(StringTable.edr(-923129351));
        sql.Append(StringTable.edr(-923129468));
        sql.Append(StringTable.edr(-923129517));
        sql.Append(StringTable.edr(-923129474));
        sql.Append(StringTable.edr(-923129595));
        sql.Append(StringTable.edr(-923129136));
        sql.Append(StringTable.edr(-923129089));
        sql.Append(StringTable.edr(-923129206));
        sql.Append(StringTable.edr(-923129263));
        sql.Append(StringTable.edr(-923129220));
        sql.Append(StringTable.edr(-923129333));
        sql.Append(StringTable.edr(-923128874));
        sql.Append(StringTable.edr(-923128835));
        sql.Append(StringTable.edr(-923128952));
        return sql;
    }

    /// <summary>
    /// Binds the same values as the insert except Uid, with Id added last. PassProduct must be
    /// non-null here too.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateCustomerPassProduct(PassProductItem item, SQLiteConnection connection) {
        StringBuilder sql = BuildUpdateSql();
        using (SQLiteCommand command = connection.CreateCommand()) {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), item.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), item.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), item.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923131079), item.ChargeUserId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923080364), item.CustomerId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128622), item.PassProduct.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128676), item.CashierId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128691), item.GuiderId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128643), item.BuyDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074620), item.ExpireDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128660), item.AvailableTimes));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128762), item.ValidStartTime));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128711), item.PayMethod));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128722), item.PayMethodCode));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128832), item.PayAmount));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), item.Id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs one update per item, with the same partial-failure behaviour as the batch insert.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateCustomerPassProducts(List<PassProductItem> items, SQLiteConnection connection) {
        foreach (PassProductItem item in items) {
            UpdateCustomerPassProduct(item, connection);
        }
    }

    /// <summary>
    /// Update text assembled in fragment order; the names bound in UpdateCustomerPassProduct refer
    /// to its placeholders.
    /// </summary>
    private StringBuilder BuildUpdateSql() {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923129001));
        sql.Append(StringTable.edr(-923128977));
        sql.Append(StringTable.edr(-923129049));
        sql.Append(StringTable.edr(-923126529));
        sql.Append(StringTable.edr(-923126601));
        sql.Append(StringTable.edr(-923126705));
        sql.Append(StringTable.edr(-923126777));
        sql.Append(StringTable.edr(-923126305));
        sql.Append(StringTable.edr(-923126377));
        sql.Append(StringTable.edr(-923126353));
        sql.Append(StringTable.edr(-923126425));
        sql.Append(StringTable.edr(-923126465));
        sql.Append(StringTable.edr(-923126025));
        sql.Append(StringTable.edr(-923126129));
        sql.Append(StringTable.edr(-923126201));
        sql.Append(StringTable.edr(-923126241));
        sql.Append(StringTable.edr(-923125801));
        return sql;
    }

    /// <summary>
    /// Binds only the enable value and the id, under the same names the row-level methods use.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnableById(long id, int enable, SQLiteConnection connection) {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923125777));
        using (SQLiteCommand command = connection.CreateCommand()) {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs the delete text with only the id bound.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection connection) {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923125929));
        using (SQLiteCommand command = connection.CreateCommand()) {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs one statement per id, and an empty list does nothing. Earlier deletions stay if a later
    /// one throws, unless the caller wraps the calls in a transaction.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection connection) {
        foreach (long id in ids) {
            DeleteById(id, connection);
        }
    }

    /// <summary>
    /// Runs a fixed statement from the string table with no parameters.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection connection) {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923125990));
        using (SQLiteCommand command = connection.CreateCommand()) {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
    }
}

/// <summary>
/// Data holder for one refund. RefundDatetime is a string, so its format is whatever the code that
/// fills it writes.
/// </summary>
internal sealed class PassProductRefundRecord : EntityBase {
    public PassProductRefundRecord() {
    }

    public long CustomerPassProductId { get; set; }

    public long PassProductId { get; set; }

    public long CustomerId { get; set; }

    public string RefundDatetime { get; set; }

    public string Description { get; set; }

    public decimal Price { get; set; }

    public long CashierId { get; set; }
}

/// <summary>
/// Property bag linking a coupon code to a customer, a ticket and a promotion coupon. CreatedDate
/// is a string, like the other dates here.
/// </summary>
internal sealed class CouponRecord {
    public CouponRecord() {
    }

    public string Uid { get; set; }

    public string Code { get; set; }

    public long CustomerId { get; set; }

    public string TicketUid { get; set; }

    public long PromotionCouponId { get; set; }

    public string CreatedDate { get; set; }
}

/// <summary>
/// Converts between hex text and byte arrays. Both methods use the same string-table prefix, so
/// text from ToHexString carries the prefix that TryParseHex strips.
/// </summary>
internal sealed class HexConverter {
    public HexConverter() {
    }

    /// <summary>
    /// Returns false, with an empty array, only for null or empty text; every other failure throws.
    /// So false means no input, not bad input. An odd length throws ArgumentException with the
    /// length appended, and a non-hex pair throws FormatException from byte.Parse.
    /// </summary>
    public static bool TryParseHex(string text, out byte[] bytes) {
        if (string.IsNullOrEmpty(text)) {
            bytes = new byte[0];
            return false;
        }
        // Strips two characters when the text begins with the table prefix; the length check below
        // then applies to what remains.
        if (text.StartsWith(StringTable.edr(-922842350))) {
            text = text.Remove(0, 2);
        }
        int length = text.Length;
        // Every byte takes exactly two characters, so text of odd length cannot be split into
        // bytes.
        if (length % 2 == 1) {
            throw new ArgumentException(StringTable.edr(-922842341) + length);
        }
        int byteCount = length / 2;
        bytes = new byte[byteCount];
        // Pair i occupies characters 2i and 2i+1. For "1A2B", byteCount is 2, giving 0x1A and then
        // 0x2B.
        for (int i = 0; i < byteCount; i++) {
            byte value = byte.Parse(text.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
            bytes[i] = value;
        }
        return true;
    }

    /// <summary>
    /// Null or empty input returns string.Empty without the prefix. Otherwise the result is the
    /// prefix followed by two uppercase hex characters per byte.
    /// </summary>
    public static string ToHexString(byte[] bytes) {
        if (bytes == null || bytes.Length < 1) {
            return string.Empty;
        }
        int count = bytes.Length;
        StringBuilder builder = new StringBuilder(StringTable.edr(-922842350));
        for (int i = 0; i < count; i++) {
            // Convert.ToString in base 16 gives lowercase and drops leading zeros. So 10 yields
            // "a", which becomes "A" and is widened to two characters below, while 255 yields "ff"
            // and becomes "FF".
            string hex = Convert.ToString(bytes[i], 16).ToUpper();
            // Single-character results get a table entry prepended, so every byte contributes the
            // same width.
            builder.Append(hex.Length == 1 ? StringTable.edr(-923101962) + hex : hex);
        }
        return builder.ToString();
    }

    /// <summary>
    /// The bytes depend on the platform's default encoding, so the same text can encode differently
    /// on machines with different settings. Null text throws ArgumentNullException.
    /// </summary>
    internal static byte[] EncodeDefault(string text) {
        return Encoding.Default.GetBytes(text);
    }
}

/// <summary>
/// Exposes IsOpen, which starts true, and a CloseCommand that sets it to false. IsOpen and
/// Successed raise change notifications only when their value actually changes.
/// </summary>
internal sealed class CloseDialogViewModel : ViewModelBase {
    private readonly IDialogCoordinator dialogCoordinator;
    private bool successed;
    private RelayCommand closeCommand;
    /// <summary>
    /// GetCurrentMethod in a field initializer runs inside the constructor, so DeclaringType
    /// resolves to this class and the logger is named after it.
    /// </summary>
    protected ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Starts true, so the dialog counts as open from construction.
    /// </summary>
    private bool isOpen = true;

    /// <summary>
    /// The command is created once here. Its setter is private, so callers can invoke it but not
    /// replace it.
    /// </summary>
    public CloseDialogViewModel(IDialogCoordinator coordinator) {
        dialogCoordinator = coordinator;
        CloseCommand = new RelayCommand(ExecuteClose, false);
    }

    public bool IsOpen {
        get {
            return isOpen;
        }
        set {
            // Assigning the current value raises no PropertyChanged event.
            if (isOpen != value) {
                isOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }
    }

    public bool Successed {
        get {
            return successed;
        }
        set {
            // Same guard as IsOpen: an unchanged value raises no notification.
            if (successed != value) {
                successed = value;
                RaisePropertyChanged(() => Successed);
            }
        }
    }

    public RelayCommand CloseCommand {
        get {
            return closeCommand;
        }
        private set {
            closeCommand = value;
        }
    }

    /// <summary>
    /// Setting IsOpen to false raises its change notification, which is the only effect of closing.
    /// </summary>
    private void Close() {
        IsOpen = false;
    }

    private void ExecuteClose() {
        Close();
    }
}
