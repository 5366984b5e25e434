/*
 * Stores and reads supplier records in SQLite through one shared instance, building each command's
 * text from StringTable.edr fragments and binding values as named SQLiteParameter objects. Every
 * instance method takes a SQLiteConnection from the caller and disposes the commands it creates,
 * but never closes the connection. The private script builders return a fresh StringBuilder on
 * each call, which FindById, FindByNumber and SearchContacts extend with filter fragments before
 * running. SetSupplier turns each result row into a Supplier, and parameter names reuse the same
 * table entries as the column names it reads. The batch methods loop over the single-row methods,
 * running one command per item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using log4net;
using System.Runtime.CompilerServices;

///<summary>
///LookupDataAccess
///</summary>
internal sealed class LookupDataAccess
{
    /// <summary>
    /// Created lazily by GetInstance and never reset, so once built it lives for the rest of the
    /// process.
    /// </summary>
    private static LookupDataAccess instance = null;

    /// <summary>
    /// Private, so GetInstance is the only way to obtain an object of this class.
    /// </summary>
    private LookupDataAccess()
    {

    }

    /// <summary>
    /// On a static method Synchronized locks on the type, so two threads calling at the same moment
    /// cannot both see null and create two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static LookupDataAccess GetInstance()
    {
        if (instance == null)
        {
            instance = new LookupDataAccess();
        }

        return instance;
    }


    /// <summary>
    /// On instance methods Synchronized locks on the one shared object, so only one of these public
    /// methods runs at a time across all threads; nested calls, such as GetEnabledContacts into
    /// SearchContacts or InsertContacts into InsertContact, re-enter the same lock without
    /// blocking.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateSchema(SQLiteConnection sqLiteConnection)
    {
        using (SQLiteCommand command = sqLiteConnection.CreateCommand())
        {
            // The whole script is sent as a single command text, and the count that
            // ExecuteNonQuery returns is ignored.
            command.CommandText = this.CreateTableScript().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Fragments are joined in the listed order with no separator added, so any spacing between
    /// them has to live inside the table strings; moving or dropping a line changes the statement.
    /// </summary>
    private StringBuilder CreateTableScript()
    {

        StringBuilder stringBuilder = new StringBuilder(StringTable.edr(-923199287));
        stringBuilder.Append(StringTable.edr(-923199360));
        stringBuilder.Append(StringTable.edr(-923199397));
        stringBuilder.Append(StringTable.edr(-923199470));
        stringBuilder.Append(StringTable.edr(-923199451));
        stringBuilder.Append(StringTable.edr(-923198980));
        stringBuilder.Append(StringTable.edr(-923199049));
        stringBuilder.Append(StringTable.edr(-923199154));
        stringBuilder.Append(StringTable.edr(-923199231));
        stringBuilder.Append(StringTable.edr(-923198760));
        stringBuilder.Append(StringTable.edr(-923198829));
        stringBuilder.Append(StringTable.edr(-923198806));
        stringBuilder.Append(StringTable.edr(-923198851));
        stringBuilder.Append(StringTable.edr(-923198924));
        stringBuilder.Append(StringTable.edr(-923198513));
        stringBuilder.Append(StringTable.edr(-923198586));
        stringBuilder.Append(StringTable.edr(-923198631));
        stringBuilder.Append(StringTable.edr(-923198704));
        stringBuilder.Append(StringTable.edr(-923198677));
        stringBuilder.Append(StringTable.edr(-923196190));
        stringBuilder.Append(StringTable.edr(-923196235));
        return stringBuilder;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public Supplier FindById(long id, SQLiteConnection sqLiteConnection)
    {
        // Stays null when the query returns no row, so a missing id gives null rather than an
        // exception.
        Supplier supplier = null;

        // SelectSupplierScript returns a new builder on each call, so appending the filter here
        // does not change any other query.
        StringBuilder stringBuilder = SelectSupplierScript();
        stringBuilder.Append(StringTable.edr(-923097081));

        using (SQLiteCommand sqLiteCommand = sqLiteConnection.CreateCommand())
        {
            sqLiteCommand.CommandText = stringBuilder.ToString();
            // The parameter name is the same table entry that SetSupplier uses as the id column
            // name, and InsertContact, UpdateContact and DeleteById bind the id under that name as
            // well.
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            SQLiteDataReader sqLiteDataReader = sqLiteCommand.ExecuteReader();

            // Only the first row is read; any further matching rows are ignored.
            if (sqLiteDataReader.Read()) supplier = this.SetSupplier(sqLiteDataReader);
            // The reader is closed by hand before the using block disposes the command.
            sqLiteDataReader.Close();
        }

        return supplier;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public Supplier FindByNumber(string number, SQLiteConnection sqLiteConnection)
    {
        Supplier supplier = null;

        StringBuilder stringBuilder = SelectSupplierScript();
        // Three fragments follow the shared select part to form this lookup's filter.
        stringBuilder.Append(StringTable.edr(-923078141));
        stringBuilder.Append(StringTable.edr(-923096619));
        stringBuilder.Append(StringTable.edr(-923099373));

        using (SQLiteCommand sqLiteCommand = sqLiteConnection.CreateCommand())
        {
            sqLiteCommand.CommandText = stringBuilder.ToString();
            // The number is bound as a parameter instead of being written into the command text.
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923078110), number));
            SQLiteDataReader sqLiteDataReader = sqLiteCommand.ExecuteReader();

            // As in FindById, only the first matching row becomes the result, and null comes back
            // when nothing matches.
            if (sqLiteDataReader.Read()) supplier = this.SetSupplier(sqLiteDataReader);
            sqLiteDataReader.Close();
        }

        return supplier;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Supplier> SearchContacts(int enable, string name, SQLiteConnection sqLiteConnection)
    {
        // Returned empty, never null, when no rows match.
        List<Supplier> suppliers = new List<Supplier>();

        StringBuilder stringBuilder = SelectSupplierScript();
        // This fragment is always appended and its enable parameter always bound; the name
        // fragment is added only when name is non-empty.
        stringBuilder.Append(StringTable.edr(-923096590));
        if (!string.IsNullOrEmpty(name)) stringBuilder.Append(StringTable.edr(-923196340));

        using (SQLiteCommand sqLiteCommand = sqLiteConnection.CreateCommand())
        {
            sqLiteCommand.CommandText = stringBuilder.ToString();
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));
            // Uses the same IsNullOrEmpty test as the append above, so the parameter is bound
            // exactly when its fragment is in the text; the bound value is name with the same
            // table string added before and after it.
            if (!string.IsNullOrEmpty(name)) sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101003), StringTable.edr(-923105297) + name + StringTable.edr(-923105297)));
            SQLiteDataReader sqLiteDataReader = sqLiteCommand.ExecuteReader();

            // Each row becomes a new Supplier, added in the order the reader returns them.
            while (sqLiteDataReader.Read())
            {
                suppliers.Add(this.SetSupplier(sqLiteDataReader));
            }

            sqLiteDataReader.Close();
        }

        return suppliers;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Supplier> GetEnabledContacts(SQLiteConnection sqLiteConnection)
    {
        // Passes 1 for enable and an empty name, so SearchContacts appends only the enable
        // fragment and binds no name parameter.
        return this.SearchContacts(1, string.Empty, sqLiteConnection);
    }

    /// <summary>
    /// Builds only the shared select part; each caller appends its own filter fragments after it.
    /// </summary>
    private StringBuilder SelectSupplierScript()
    {

        StringBuilder stringBuilder = new StringBuilder(StringTable.edr(-923096692));
        stringBuilder.Append(StringTable.edr(-923096660));
        stringBuilder.Append(StringTable.edr(-923096756));
        stringBuilder.Append(StringTable.edr(-923096724));
        stringBuilder.Append(StringTable.edr(-923096820));
        stringBuilder.Append(StringTable.edr(-923196412));
        stringBuilder.Append(StringTable.edr(-923096788));
        stringBuilder.Append(StringTable.edr(-923058522));
        stringBuilder.Append(StringTable.edr(-923196380));
        stringBuilder.Append(StringTable.edr(-923195964));
        stringBuilder.Append(StringTable.edr(-923195932));
        stringBuilder.Append(StringTable.edr(-923196028));
        stringBuilder.Append(StringTable.edr(-923195996));
        stringBuilder.Append(StringTable.edr(-923196092));
        stringBuilder.Append(StringTable.edr(-923196060));
        stringBuilder.Append(StringTable.edr(-923196156));
        stringBuilder.Append(StringTable.edr(-923196124));

        return stringBuilder;
    }

    /// <summary>
    /// Reads columns by name from the reader's current row, so the caller must already have called
    /// Read and got true.
    /// </summary>
    private Supplier SetSupplier(SQLiteDataReader sqLiteDataReader)
    {
        // Id and Enable go through long.Parse and int.Parse, so a null or non-numeric value in
        // either column throws a FormatException; the text columns become an empty string when
        // null, since DBNull.ToString returns an empty string.
        Supplier supplier = new Supplier()
        {
            Uid = sqLiteDataReader[StringTable.edr(-923100597)].ToString(),
            Id = long.Parse(sqLiteDataReader[StringTable.edr(-923099226)].ToString()),
            Enable = int.Parse(sqLiteDataReader[StringTable.edr(-923101048)].ToString()),
            CreatedDate = sqLiteDataReader[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = sqLiteDataReader[StringTable.edr(-923100572)].ToString(),
            Number = sqLiteDataReader[StringTable.edr(-923078110)].ToString(),
            Name = sqLiteDataReader[StringTable.edr(-923100645)].ToString(),
            Pinyin = sqLiteDataReader[StringTable.edr(-923058648)].ToString(),
            Linkman = sqLiteDataReader[StringTable.edr(-923195708)].ToString(),
            Gender = sqLiteDataReader[StringTable.edr(-923195658)].ToString(),
            Tel = sqLiteDataReader[StringTable.edr(-923100666)].ToString(),
            Email = sqLiteDataReader[StringTable.edr(-923075009)].ToString(),
        };

        decimal deliveryFee;
        // Unlike Id and Enable, the decimal columns fall back to zero on bad data, and TryParse
        // uses the current culture; for example a null DeliveryFee reads as an empty string,
        // TryParse fails, and DeliveryFee becomes 0.
        bool parsed = decimal.TryParse(sqLiteDataReader[StringTable.edr(-923195677)].ToString(), out deliveryFee);
        supplier.DeliveryFee = parsed ? deliveryFee : decimal.Zero;

        decimal fixedRebate;
        // The parsed flag is reused and overwritten here, so it reflects only the rebate column.
        parsed = decimal.TryParse(sqLiteDataReader[StringTable.edr(-923195754)].ToString(), out fixedRebate);
        supplier.FixedRebate = parsed ? fixedRebate : decimal.Zero;

        supplier.Address = sqLiteDataReader[StringTable.edr(-923075068)].ToString();
        supplier.Remarks = sqLiteDataReader[StringTable.edr(-923074566)].ToString();

        return supplier;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection sqLiteConnection)
    {
        // The whole query is a single table string; the builder only carries it to the command.
        StringBuilder stringBuilder = new StringBuilder(StringTable.edr(-923195771));

        using (SQLiteCommand sqLiteCommand = sqLiteConnection.CreateCommand())
        {
            sqLiteCommand.CommandText = stringBuilder.ToString();
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            // ExecuteScalar returns the first column of the first row, or null when the query
            // yields no row.
            object obj = sqLiteCommand.ExecuteScalar();

            // False when no row comes back; otherwise the scalar's text is parsed as an int and
            // counts as present only when above zero, so a scalar of 1 gives true and 0 gives
            // false.
            return obj != null && int.Parse(obj.ToString()) > 0;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByNumber(string number, SQLiteConnection sqLiteConnection)
    {
        StringBuilder stringBuilder = new StringBuilder(StringTable.edr(-923195815));

        using (SQLiteCommand sqLiteCommand = sqLiteConnection.CreateCommand())
        {
            sqLiteCommand.CommandText = stringBuilder.ToString();
            // Same check as ExistsById, but keyed by number under the same parameter name that
            // FindByNumber uses.
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923078110), number));
            object obj = sqLiteCommand.ExecuteScalar();

            return obj != null && int.Parse(obj.ToString()) > 0;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertContact(Supplier supplier, SQLiteConnection sqLiteConnection)
    {
        StringBuilder stringBuilder = this.InsertSupplierScript();

        using (SQLiteCommand sqLiteCommand = sqLiteConnection.CreateCommand())
        {
            sqLiteCommand.CommandText = stringBuilder.ToString();
            // Every Supplier field, Uid and CreatedDate included, is bound by name, so the insert
            // sets all sixteen columns that SetSupplier reads back.
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), supplier.Uid));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), supplier.Id));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), supplier.Enable));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), supplier.CreatedDate));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), supplier.UpdatedDate));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923078110), supplier.Number));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), supplier.Name));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923058648), supplier.Pinyin));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923195708), supplier.Linkman));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923195658), supplier.Gender));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100666), supplier.Tel));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923075009), supplier.Email));
            // The two decimals are bound as decimal values, while SetSupplier later reads them
            // back through their text form.
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923195677), supplier.DeliveryFee));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923195754), supplier.FixedRebate));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923075068), supplier.Address));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074566), supplier.Remarks));
            // The affected-row count is ignored, so a failure shows only as an exception from this
            // call.
            sqLiteCommand.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertContacts(List<Supplier> suppliers, SQLiteConnection sqLiteConnection)
    {
        // Runs one command per supplier and opens no transaction, so an exception stops the loop
        // while rows already inserted stay written unless the caller has a transaction open on the
        // connection; an empty list runs nothing.
        foreach (Supplier supplier in suppliers)
        {
            this.InsertContact(supplier, sqLiteConnection);
        }
    }

    private StringBuilder InsertSupplierScript()
    {

        // Fragments are joined in the listed order, and a few table entries appear twice in the
        // sequence.
        StringBuilder stringBuilder = new StringBuilder(StringTable.edr(-923195899));
        stringBuilder.Append(StringTable.edr(-923094209));
        stringBuilder.Append(StringTable.edr(-923091745));
        stringBuilder.Append(StringTable.edr(-923091720));
        stringBuilder.Append(StringTable.edr(-923091819));
        stringBuilder.Append(StringTable.edr(-923091786));
        stringBuilder.Append(StringTable.edr(-923091885));
        stringBuilder.Append(StringTable.edr(-923195867));
        stringBuilder.Append(StringTable.edr(-923243763));
        stringBuilder.Append(StringTable.edr(-923195450));
        stringBuilder.Append(StringTable.edr(-923195421));
        stringBuilder.Append(StringTable.edr(-923195492));
        stringBuilder.Append(StringTable.edr(-923195463));
        stringBuilder.Append(StringTable.edr(-923195558));
        stringBuilder.Append(StringTable.edr(-923195529));
        stringBuilder.Append(StringTable.edr(-923195632));
        stringBuilder.Append(StringTable.edr(-923195635));
        stringBuilder.Append(StringTable.edr(-923195602));
        stringBuilder.Append(StringTable.edr(-923091520));
        stringBuilder.Append(StringTable.edr(-923091488));
        stringBuilder.Append(StringTable.edr(-923094209));
        stringBuilder.Append(StringTable.edr(-923091584));
        stringBuilder.Append(StringTable.edr(-923091523));
        stringBuilder.Append(StringTable.edr(-923091618));
        stringBuilder.Append(StringTable.edr(-923091589));
        stringBuilder.Append(StringTable.edr(-923091692));
        stringBuilder.Append(StringTable.edr(-923197237));
        stringBuilder.Append(StringTable.edr(-923241269));
        stringBuilder.Append(StringTable.edr(-923197212));
        stringBuilder.Append(StringTable.edr(-923197311));
        stringBuilder.Append(StringTable.edr(-923197278));
        stringBuilder.Append(StringTable.edr(-923197345));
        stringBuilder.Append(StringTable.edr(-923197320));
        stringBuilder.Append(StringTable.edr(-923197419));
        stringBuilder.Append(StringTable.edr(-923197386));
        stringBuilder.Append(StringTable.edr(-923196973));
        stringBuilder.Append(StringTable.edr(-923196980));
        stringBuilder.Append(StringTable.edr(-923091520));

        return stringBuilder;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateContact(Supplier supplier, SQLiteConnection sqLiteConnection)
    {
        StringBuilder stringBuilder = this.UpdateSupplierScript();

        using (SQLiteCommand sqLiteCommand = sqLiteConnection.CreateCommand())
        {
            sqLiteCommand.CommandText = stringBuilder.ToString();
            // Binds every field except Uid and CreatedDate, so this update supplies no values for
            // those two.
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), supplier.Enable));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), supplier.UpdatedDate));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923078110), supplier.Number));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), supplier.Name));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923058648), supplier.Pinyin));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923195708), supplier.Linkman));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923195658), supplier.Gender));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100666), supplier.Tel));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923075009), supplier.Email));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923195677), supplier.DeliveryFee));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923195754), supplier.FixedRebate));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923075068), supplier.Address));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074566), supplier.Remarks));
            // Id is bound last, under the same key used by FindById and DeleteById.
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), supplier.Id));
            sqLiteCommand.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateContacts(List<Supplier> suppliers, SQLiteConnection sqLiteConnection)
    {
        // Same per-item loop as InsertContacts, with the same behaviour when one update throws
        // partway through.
        foreach (Supplier supplier in suppliers)
        {
            this.UpdateContact(supplier, sqLiteConnection);
        }
    }

    private StringBuilder UpdateSupplierScript()
    {

        // Built fresh on each call like the other script builders, so the text never carries
        // fragments from an earlier command.
        StringBuilder stringBuilder = new StringBuilder(StringTable.edr(-923196951));
        stringBuilder.Append(StringTable.edr(-923091371));
        stringBuilder.Append(StringTable.edr(-923091403));
        stringBuilder.Append(StringTable.edr(-923196999));
        stringBuilder.Append(StringTable.edr(-923089159));
        stringBuilder.Append(StringTable.edr(-923059769));
        stringBuilder.Append(StringTable.edr(-923197111));
        stringBuilder.Append(StringTable.edr(-923197159));
        stringBuilder.Append(StringTable.edr(-923197143));
        stringBuilder.Append(StringTable.edr(-923196679));
        stringBuilder.Append(StringTable.edr(-923196791));
        stringBuilder.Append(StringTable.edr(-923196839));
        stringBuilder.Append(StringTable.edr(-923196823));
        stringBuilder.Append(StringTable.edr(-923196871));
        stringBuilder.Append(StringTable.edr(-923091195));

        return stringBuilder;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection sqLiteConnection)
    {
        // One table string holds the whole statement; only the enable and id parameters are bound
        // below.
        StringBuilder stringBuilder = new StringBuilder(StringTable.edr(-923196471));

        using (SQLiteCommand sqLiteCommand = sqLiteConnection.CreateCommand())
        {
            sqLiteCommand.CommandText = stringBuilder.ToString();
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            sqLiteCommand.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection sqLiteConnection)
    {
        // The whole statement is a single table string, bound to a single id parameter.
        StringBuilder stringBuilder = new StringBuilder(StringTable.edr(-923196540));

        using (SQLiteCommand sqLiteCommand = sqLiteConnection.CreateCommand())
        {
            sqLiteCommand.CommandText = stringBuilder.ToString();
            sqLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            sqLiteCommand.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> idList, SQLiteConnection sqLiteConnection)
    {
        // One delete command per id with no transaction opened here; an empty list runs nothing.
        foreach (long id in idList)
        {
            this.DeleteById(id, sqLiteConnection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection sqLiteConnection)
    {
        // No parameters are bound, so the stored statement runs exactly as it is.
        StringBuilder stringBuilder = new StringBuilder(StringTable.edr(-923196578));

        using (SQLiteCommand sqLiteCommand = sqLiteConnection.CreateCommand())
        {
            sqLiteCommand.CommandText = stringBuilder.ToString();
            sqLiteCommand.ExecuteNonQuery();
        }
    }
}
