/*
 * Stores and reads coupon definitions in a local SQLite table through one shared repository object
 * obtained from GetInstance. Each public method takes an open SQLiteConnection from the caller,
 * builds its SQL text from StringTable.edr lookups, binds CouponDefinition2 properties as named
 * parameters and runs one command. Reads start from GetCouponSqlStatement, which returns a fresh
 * select builder that a method may extend with a filter, and each row becomes a CouponDefinition2
 * through GetCoupon. Writes bind the same parameter keys in Insert, Update, UpdateEnable and
 * Delete, and the list methods loop over the single-row ones. Every public method is marked
 * Synchronized, so calls on the shared instance run one at a time; PromotionRuleKey is a separate
 * holder of four long ids.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
///    Repository class for coupon definitions.
/// </summary>
internal sealed class CouponRepository2
{
    /// <summary>
    ///    Instance for singleton pattern.
    /// </summary>
    private static CouponRepository2 instance;

    /// <summary>
    ///    Constructor
    /// </summary>
    private CouponRepository2()
    { }

    /// <summary>
    ///    Get repository instance.
    /// </summary>
    /// <returns>Repository instance</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CouponRepository2 GetInstance()
    {
        // The static method is Synchronized, so it holds the lock on the type while checking and
        // creating. Two threads making the first call at the same time therefore still end up with
        // one instance.
        if (instance == null)
        {
            // Created lazily on the first call and then kept for the life of the process, since
            // the field is static and never reset.
            instance = new CouponRepository2();
        }
        
        // Every later call returns this same object, and each instance method locks on it.
        return instance;
    }

    /// <summary>
    ///    Create table using specified connection.
    /// </summary>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        // The command is created on the caller's connection, which must already be open. The using
        // block disposes the command even if ExecuteNonQuery throws.
        using (SQLiteCommand command = connection.CreateCommand())
        {
            // The DDL text is rebuilt on each call from CreateTableSqlStringBuilder. The method
            // does no check of its own for an existing table, so a second call depends entirely on
            // what that text says.
            command.CommandText = CreateTableSqlStringBuilder().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    ///    Get coupon definition by specified identity.
    /// </summary>
    /// <param name="id">Coupon definition identity</param>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    /// <returns>Coupon definition</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public CouponDefinition2 FindById(long id, SQLiteConnection connection)
    {
        // Stays null when no row matches, so callers must handle a null result rather than an
        // exception.
        CouponDefinition2 coupon = null;

        // GetCouponSqlStatement returns a new builder on every call, so appending a filter here
        // never changes the text used by GetAll or FindByEnable.
        var selectSQLStringBuilder = GetCouponSqlStatement();

        // Appends the filter text to the shared select. That text must reference the parameter
        // name bound just below, or the id will not reach the query.
        selectSQLStringBuilder.Append(StringTable.edr(-923097081));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = selectSQLStringBuilder.ToString();
            // This key is also the Id column read in GetCoupon and the id parameter in Exists,
            // Insert, Update, UpdateEnable and Delete. Changing it in one place means changing it
            // everywhere.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));

            // The reader must be closed before it is released. This happens explicitly below, not
            // through a using block.
            SQLiteDataReader reader = command.ExecuteReader();

            // Only the first row is read. If several rows share the id, the rest are ignored and
            // the first returned row wins.
            if (reader.Read())
            {
                coupon = GetCoupon(reader);
            }

            // Closing the reader here releases the statement before the using block disposes the
            // command.
            reader.Close();
        }

        // Either the mapped coupon or null; with no matching row, GetCoupon is never called.
        return coupon;
    }

    /// <summary>
    ///    Get coupon definitions with the specified enable state.
    /// </summary>
    /// <param name="enable">Enable state</param>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    /// <returns>Coupon definition list</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CouponDefinition2> FindByEnable(int enable, SQLiteConnection connection)
    {
        // A new list is made on each call, so no matching rows gives an empty list, never null.
        List<CouponDefinition2> coupons = new List<CouponDefinition2>();

        // A fresh select builder, extended below with the filter on the enable state.
        var selectSQLStringBuilder = GetCouponSqlStatement();

        // The appended filter must use the parameter name bound on the next statement; that name
        // is the same key Insert and Update use for the Enable column.
        selectSQLStringBuilder.Append(StringTable.edr(-923096590));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = selectSQLStringBuilder.ToString();
            // The int is passed as given; the code does no range check, so any value, not only 0
            // or 1, is sent to the query.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));

            SQLiteDataReader reader = command.ExecuteReader();

            // Every returned row is mapped in reader order; the code itself applies no sorting.
            while (reader.Read())
            {
                coupons.Add(GetCoupon(reader));
            }

            reader.Close();
        }

        return coupons;
    }

    /// <summary>
    ///    Get all coupon definitions.
    /// </summary>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    /// <returns>Coupon definition list</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<CouponDefinition2> GetAll(SQLiteConnection connection)
    {
        // Empty list when the table has no rows.
        List<CouponDefinition2> coupons = new List<CouponDefinition2>();

        // Used without any appended filter, so the query returns whatever the base select covers.
        var selectSQLStringBuilder = GetCouponSqlStatement();

        using (SQLiteCommand command = connection.CreateCommand())
        {
            // No parameters are bound, so the base select text must not contain any placeholders.
            command.CommandText = selectSQLStringBuilder.ToString();

            SQLiteDataReader reader = command.ExecuteReader();

            while (reader.Read())
            {
                coupons.Add(GetCoupon(reader));
            }

            reader.Close();
        }

        return coupons;
    }

    /// <summary>
    ///    Determines whether there is a coupon definition with the specified id.
    /// </summary>
    /// <param name="id">Coupon definition identity</param>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    /// <returns>
    ///     Whether there is a coupon definition
    /// </returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection connection)
    {
        // Builds a standalone query text rather than reusing GetCouponSqlStatement, because only a
        // single scalar value is read back.
        System.Text.StringBuilder selectSQLStringBuilder = new System.Text.StringBuilder(StringTable.edr(-923214534));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = selectSQLStringBuilder.ToString();
            // The same id parameter key as FindById and Delete.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));

            // ExecuteScalar gives the first column of the first row, or null when there are no
            // rows.
            Object result = command.ExecuteScalar();

            // The scalar's text form is parsed as an int, and any value above zero means true. For
            // example, a scalar of 2 gives "2", then 2 > 0, so true. A scalar of 0 gives false,
            // and a null result short-circuits to false before parsing.
            return ((result != null) && (int.Parse(result.ToString()) > 0));
        }
    }

    /// <summary>
    ///    Insert a coupon definition with specified model.
    /// </summary>
    /// <param name="coupon">Coupon definition</param>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(CouponDefinition2 coupon, SQLiteConnection connection)
    {
        // Fresh insert text per call. Its placeholders must match the 24 parameter names bound
        // below.
        var insertSQLStringBuilder = GetInsertCouponStatement();

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = insertSQLStringBuilder.ToString();

            // Only Insert binds Uid; Update does not, so Uid is set once here and Update gives no
            // way to change it.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), coupon.Uid));
            // Id is supplied by the caller, not generated here. Every read and write in this class
            // looks rows up by this value.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), coupon.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), coupon.Enable));
            // Dates and times are bound as the model's strings, and GetCoupon reads them back with
            // ToString. No date parsing or formatting happens in either direction.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), coupon.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), coupon.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), coupon.Name));
            // Int fields such as CouponType and CodeLength must come back as text that int.Parse
            // accepts, because GetCoupon parses them that way.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214770), coupon.CouponType));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214724), coupon.CodeLength));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923040550), coupon.StartDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214830), coupon.EndDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214819), coupon.AvaliableBeginTime));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214792), coupon.AvaliableEndTime));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214383), coupon.AvaliableQuantity));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214386), coupon.AvaliableDays));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214365), coupon.PrintingRequireCustomer));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214461), coupon.PrintingRequireAmount));
            // RequiredAmount and SellingPrice are decimals. GetCoupon parses them back with
            // decimal.Parse under the current culture.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214403), coupon.RequiredAmount));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214505), coupon.CanUseJustInTime));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214478), coupon.Printable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214494), coupon.Salable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214484), coupon.SellingPrice));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214592), coupon.CouponTemplate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923082538), coupon.DefaultImagePath));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923124178), coupon.Description));

            // Writes one row per call. Whatever the database raises, for example on a duplicate
            // key, comes out of here as an exception.
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    ///    Insert coupon definitions with specified list.
    /// </summary>
    /// <param name="coupons">Coupon definition list</param>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<CouponDefinition2> coupons, SQLiteConnection connection)
    {
        // One Insert call, and one command, per item in list order. The first exception stops the
        // loop, so later items are not inserted. An empty list does nothing.
        foreach (var coupon in coupons)
        {
            Insert(coupon, connection);
        }
    }

    /// <summary>
    ///    Update a coupon definition with specified model.
    /// </summary>
    /// <param name="coupon">Coupon definition</param>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(CouponDefinition2 coupon, SQLiteConnection connection)
    {
        // Fresh update text. It must contain a placeholder for each of the 23 names bound below.
        var updateSQLStringBuilder = GetUpdateCouponStatement();

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = updateSQLStringBuilder.ToString();

            // Binds the same keys as Insert, minus Uid. CreatedDate is also rewritten from the
            // model, so the caller must pass the value it wants to keep.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), coupon.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), coupon.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), coupon.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100645), coupon.Name));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214770), coupon.CouponType));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214724), coupon.CodeLength));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923040550), coupon.StartDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214830), coupon.EndDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214819), coupon.AvaliableBeginTime));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214792), coupon.AvaliableEndTime));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214383), coupon.AvaliableQuantity));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214386), coupon.AvaliableDays));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214365), coupon.PrintingRequireCustomer));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214461), coupon.PrintingRequireAmount));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214403), coupon.RequiredAmount));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214505), coupon.CanUseJustInTime));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214478), coupon.Printable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214494), coupon.Salable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214484), coupon.SellingPrice));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923214592), coupon.CouponTemplate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923082538), coupon.DefaultImagePath));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923124178), coupon.Description));
            // Id is bound under the same key FindById and Delete use for their lookup, so the
            // model's Id picks which row the update targets.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), coupon.Id));

            // Gives no sign of how many rows changed, so an Id with no matching row passes without
            // error.
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    ///    Update coupon definitions with specified list.
    /// </summary>
    /// <param name="coupons">Coupon definition list</param>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<CouponDefinition2> coupons, SQLiteConnection connection)
    {
        // Updates one item at a time in list order, and stops at the first exception.
        foreach (var coupon in coupons)
        {
            Update(coupon, connection);
        }
    }

    /// <summary>
    ///    Update the enable state of a coupon definition with specified identity.
    /// </summary>
    /// <param name="id">Coupon definition identity</param>
    /// <param name="enable">Enable state</param>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection connection)
    {
        // The text sets the enable state on one row, identified by id, without touching the other
        // columns that Update rewrites.
        var updatedSqlStringBuilder = new System.Text.StringBuilder(StringTable.edr(-923210734));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = updatedSqlStringBuilder.ToString();
            // The enable key matches the one used in FindByEnable, Insert and Update, and the id
            // key matches the lookups.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    ///    Delete a coupon definition with specified identity.
    /// </summary>
    /// <param name="id">Coupon definition identity</param>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long id, SQLiteConnection connection)
    {
        // The delete text for a single row, keyed by the id bound below.
        var deletedSQLStringBuilder = new System.Text.StringBuilder(StringTable.edr(-923210287));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = deletedSQLStringBuilder.ToString();
            // Uses the same id key as FindById. Deleting an id that does not exist raises nothing
            // here.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    ///    Delete coupon definitions with specified identities.
    /// </summary>
    /// <param name="ids">Coupon definition identity list</param>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> ids, SQLiteConnection connection)
    {
        // Deletes one id at a time in list order. Duplicate ids simply run the delete again, and
        // an empty list does nothing.
        foreach (var id in ids)
        {
            Delete(id, connection);
        }
    }

    /// <summary>
    ///    Drop table using specified connection.
    /// </summary>
    /// <param name="connection">Connection to Sqlite Local Database</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection connection)
    {
        // The drop text runs as given. Whether dropping a missing table fails depends on that
        // text, since there is no check here.
        var dropSQLStringBuilder = new System.Text.StringBuilder(StringTable.edr(-923210349));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = dropSQLStringBuilder.ToString();

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    ///    Create table sql builder.
    /// </summary>
    /// <returns>StringBuilder with Sqlite query to create table coupon definitions</returns>
    private System.Text.StringBuilder CreateTableSqlStringBuilder()
    {
        // Builds the table definition from a sequence of fragments joined in order. Moving or
        // leaving out a fragment changes the DDL, and the columns it creates must match the names
        // GetCoupon reads.
        var sqlStringBuilder = new System.Text.StringBuilder(StringTable.edr(-923219443));
        sqlStringBuilder.Append(StringTable.edr(-923231105));
        sqlStringBuilder.Append(StringTable.edr(-923115672));
        sqlStringBuilder.Append(StringTable.edr(-923218997));
        sqlStringBuilder.Append(StringTable.edr(-923219064));
        sqlStringBuilder.Append(StringTable.edr(-923219127));
        sqlStringBuilder.Append(StringTable.edr(-923219186));
        sqlStringBuilder.Append(StringTable.edr(-923216689));
        sqlStringBuilder.Append(StringTable.edr(-923216756));
        sqlStringBuilder.Append(StringTable.edr(-923216819));
        sqlStringBuilder.Append(StringTable.edr(-923216846));
        sqlStringBuilder.Append(StringTable.edr(-923216397));
        sqlStringBuilder.Append(StringTable.edr(-923216464));
        sqlStringBuilder.Append(StringTable.edr(-923216527));
        sqlStringBuilder.Append(StringTable.edr(-923216586));
        sqlStringBuilder.Append(StringTable.edr(-923216137));
        sqlStringBuilder.Append(StringTable.edr(-923216204));
        sqlStringBuilder.Append(StringTable.edr(-923216267));
        sqlStringBuilder.Append(StringTable.edr(-923216326));
        sqlStringBuilder.Append(StringTable.edr(-923215877));
        sqlStringBuilder.Append(StringTable.edr(-923215944));
        sqlStringBuilder.Append(StringTable.edr(-923216007));
        sqlStringBuilder.Append(StringTable.edr(-923216066));
        sqlStringBuilder.Append(StringTable.edr(-923217665));
        sqlStringBuilder.Append(StringTable.edr(-923217732));
        sqlStringBuilder.Append(StringTable.edr(-923217795));
        sqlStringBuilder.Append(StringTable.edr(-923127024));

        return sqlStringBuilder;
    }

    /// <summary>
    ///    Get coupon definition select Sql.
    /// </summary>
    /// <returns>StringBuilder with Sqlite query to coupon definitions</returns>
    private System.Text.StringBuilder GetCouponSqlStatement()
    {
        // Base select from fragments in order. FindById and FindByEnable append a filter after the
        // last fragment, so the text must end at a point where a filter clause can follow.
        var sqlStringBuilder = new System.Text.StringBuilder(StringTable.edr(-923124554));
        sqlStringBuilder.Append(StringTable.edr(-923124671));
        sqlStringBuilder.Append(StringTable.edr(-923124720));
        sqlStringBuilder.Append(StringTable.edr(-923124701));
        sqlStringBuilder.Append(StringTable.edr(-923124238));
        sqlStringBuilder.Append(StringTable.edr(-923217886));
        sqlStringBuilder.Append(StringTable.edr(-923217459));
        sqlStringBuilder.Append(StringTable.edr(-923217508));
        sqlStringBuilder.Append(StringTable.edr(-923217489));
        sqlStringBuilder.Append(StringTable.edr(-923217538));
        sqlStringBuilder.Append(StringTable.edr(-923217655));
        sqlStringBuilder.Append(StringTable.edr(-923217192));
        sqlStringBuilder.Append(StringTable.edr(-923217173));
        sqlStringBuilder.Append(StringTable.edr(-923217222));
        sqlStringBuilder.Append(StringTable.edr(-923217339));
        sqlStringBuilder.Append(StringTable.edr(-923217388));
        sqlStringBuilder.Append(StringTable.edr(-923217369));
        sqlStringBuilder.Append(StringTable.edr(-923216906));
        sqlStringBuilder.Append(StringTable.edr(-923217023));
        sqlStringBuilder.Append(StringTable.edr(-923217072));
        sqlStringBuilder.Append(StringTable.edr(-923217053));
        sqlStringBuilder.Append(StringTable.edr(-923217102));
        sqlStringBuilder.Append(StringTable.edr(-923214627));
        sqlStringBuilder.Append(StringTable.edr(-923214612));
        sqlStringBuilder.Append(StringTable.edr(-923214657));

        return sqlStringBuilder;
    }

    /// <summary>
    ///    Get coupon definition.
    /// </summary>
    /// <param name="reader">Data reader of connection to data base</param>
    /// <returns>Coupon definition</returns>
    private CouponDefinition2 GetCoupon(SQLiteDataReader reader)
    {
        // Maps one row by column name, converting each value through ToString and then Parse. A
        // row whose numeric column holds text those parsers reject throws FormatException.
        // Decimals are parsed with the current culture, so "12.50" reads as 12.50 only where '.'
        // is the decimal separator. Dates and strings are copied as text.
        return new CouponDefinition2()
        {
            Uid = reader[StringTable.edr(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.edr(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.edr(-923101048)].ToString()),
            CreatedDate = reader[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.edr(-923100572)].ToString(),
            Name = reader[StringTable.edr(-923100645)].ToString(),
            CouponType = int.Parse(reader[StringTable.edr(-923214770)].ToString()),
            CodeLength = int.Parse(reader[StringTable.edr(-923214724)].ToString()),
            StartDate = reader[StringTable.edr(-923040550)].ToString(),
            EndDate = reader[StringTable.edr(-923214830)].ToString(),
            AvaliableBeginTime = reader[StringTable.edr(-923214819)].ToString(),
            AvaliableEndTime = reader[StringTable.edr(-923214792)].ToString(),
            AvaliableQuantity = int.Parse(reader[StringTable.edr(-923214383)].ToString()),
            AvaliableDays = int.Parse(reader[StringTable.edr(-923214386)].ToString()),
            PrintingRequireCustomer = int.Parse(reader[StringTable.edr(-923214365)].ToString()),
            PrintingRequireAmount = int.Parse(reader[StringTable.edr(-923214461)].ToString()),
            RequiredAmount = decimal.Parse(reader[StringTable.edr(-923214403)].ToString()),
            CanUseJustInTime = int.Parse(reader[StringTable.edr(-923214505)].ToString()),
            Printable = int.Parse(reader[StringTable.edr(-923214478)].ToString()),
            Salable = int.Parse(reader[StringTable.edr(-923214494)].ToString()),
            SellingPrice = decimal.Parse(reader[StringTable.edr(-923214484)].ToString()),
            CouponTemplate = reader[StringTable.edr(-923214592)].ToString(),
            DefaultImagePath = reader[StringTable.edr(-923082538)].ToString(),
            Description = reader[StringTable.edr(-923124178)].ToString(),
        };
    }

    /// <summary>
    ///    Get insert coupon definition Sql.
    /// </summary>
    /// <returns>StringBuilder with Sqlite query to insert coupon definitions</returns>
    private System.Text.StringBuilder GetInsertCouponStatement()
    {
        // The insert text built from fragments in order. Its column and placeholder lists must
        // stay aligned with the 24 parameters Insert binds.
        System.Text.StringBuilder sqlStringBuilder = new System.Text.StringBuilder(StringTable.edr(-923214090));
        sqlStringBuilder.Append(StringTable.edr(-923084915));
        sqlStringBuilder.Append(StringTable.edr(-923214177));
        sqlStringBuilder.Append(StringTable.edr(-923214175));
        sqlStringBuilder.Append(StringTable.edr(-923214261));
        sqlStringBuilder.Append(StringTable.edr(-923214227));
        sqlStringBuilder.Append(StringTable.edr(-923214281));
        sqlStringBuilder.Append(StringTable.edr(-923213863));
        sqlStringBuilder.Append(StringTable.edr(-923213853));
        sqlStringBuilder.Append(StringTable.edr(-923213947));
        sqlStringBuilder.Append(StringTable.edr(-923213905));
        sqlStringBuilder.Append(StringTable.edr(-923213967));
        sqlStringBuilder.Append(StringTable.edr(-923214053));
        sqlStringBuilder.Append(StringTable.edr(-923214019));
        sqlStringBuilder.Append(StringTable.edr(-923215673));
        sqlStringBuilder.Append(StringTable.edr(-923215639));
        sqlStringBuilder.Append(StringTable.edr(-923215693));
        sqlStringBuilder.Append(StringTable.edr(-923215787));
        sqlStringBuilder.Append(StringTable.edr(-923215745));
        sqlStringBuilder.Append(StringTable.edr(-923215871));
        sqlStringBuilder.Append(StringTable.edr(-923215829));
        sqlStringBuilder.Append(StringTable.edr(-923215411));
        sqlStringBuilder.Append(StringTable.edr(-923215465));
        sqlStringBuilder.Append(StringTable.edr(-923215431));
        sqlStringBuilder.Append(StringTable.edr(-923215549));
        sqlStringBuilder.Append(StringTable.edr(-923215515));
        sqlStringBuilder.Append(StringTable.edr(-923215601));
        sqlStringBuilder.Append(StringTable.edr(-923215148));
        sqlStringBuilder.Append(StringTable.edr(-923215107));
        sqlStringBuilder.Append(StringTable.edr(-923215225));
        sqlStringBuilder.Append(StringTable.edr(-923215191));
        sqlStringBuilder.Append(StringTable.edr(-923215245));
        sqlStringBuilder.Append(StringTable.edr(-923215339));
        sqlStringBuilder.Append(StringTable.edr(-923215297));
        sqlStringBuilder.Append(StringTable.edr(-923214911));
        sqlStringBuilder.Append(StringTable.edr(-923214869));
        sqlStringBuilder.Append(StringTable.edr(-923214963));
        sqlStringBuilder.Append(StringTable.edr(-923215017));
        sqlStringBuilder.Append(StringTable.edr(-923214983));
        sqlStringBuilder.Append(StringTable.edr(-923215101));
        sqlStringBuilder.Append(StringTable.edr(-923215067));
        sqlStringBuilder.Append(StringTable.edr(-923212593));
        sqlStringBuilder.Append(StringTable.edr(-923212655));
        sqlStringBuilder.Append(StringTable.edr(-923212613));
        sqlStringBuilder.Append(StringTable.edr(-923212707));
        sqlStringBuilder.Append(StringTable.edr(-923212697));
        sqlStringBuilder.Append(StringTable.edr(-923212791));
        sqlStringBuilder.Append(StringTable.edr(-923212333));
        sqlStringBuilder.Append(StringTable.edr(-923212299));
        sqlStringBuilder.Append(StringTable.edr(-923212385));
        sqlStringBuilder.Append(StringTable.edr(-923212383));
        sqlStringBuilder.Append(StringTable.edr(-923212469));
        sqlStringBuilder.Append(StringTable.edr(-923212435));

        return sqlStringBuilder;
    }

    /// <summary>
    ///    Get update coupon definition Sql.
    /// </summary>
    /// <returns>StringBuilder with Sqlite query to update coupon definitions</returns>
    private System.Text.StringBuilder GetUpdateCouponStatement()
    {
        // The update text from fragments in order, covering the 23 parameters Update binds. Uid is
        // not among them, and Id is the row key.
        System.Text.StringBuilder sqlStringBuilder = new System.Text.StringBuilder(StringTable.edr(-923212486));
        sqlStringBuilder.Append(StringTable.edr(-923212061));
        sqlStringBuilder.Append(StringTable.edr(-923212120));
        sqlStringBuilder.Append(StringTable.edr(-923212271));
        sqlStringBuilder.Append(StringTable.edr(-923211810));
        sqlStringBuilder.Append(StringTable.edr(-923211897));
        sqlStringBuilder.Append(StringTable.edr(-923211956));
        sqlStringBuilder.Append(StringTable.edr(-923211979));
        sqlStringBuilder.Append(StringTable.edr(-923213598));
        sqlStringBuilder.Append(StringTable.edr(-923213653));
        sqlStringBuilder.Append(StringTable.edr(-923213808));
        sqlStringBuilder.Append(StringTable.edr(-923213351));
        sqlStringBuilder.Append(StringTable.edr(-923213434));
        sqlStringBuilder.Append(StringTable.edr(-923213489));
        sqlStringBuilder.Append(StringTable.edr(-923213516));
        sqlStringBuilder.Append(StringTable.edr(-923213059));
        sqlStringBuilder.Append(StringTable.edr(-923213142));
        sqlStringBuilder.Append(StringTable.edr(-923213293));
        sqlStringBuilder.Append(StringTable.edr(-923212840));
        sqlStringBuilder.Append(StringTable.edr(-923212927));
        sqlStringBuilder.Append(StringTable.edr(-923212978));
        sqlStringBuilder.Append(StringTable.edr(-923213001));
        sqlStringBuilder.Append(StringTable.edr(-923210500));
        sqlStringBuilder.Append(StringTable.edr(-923210587));

        return sqlStringBuilder;
    }
}

/// <summary>
///    Record promotion rule id versus promotion group id.
/// </summary>
internal sealed class PromotionRuleKey : EntityBase
{
    #region Properties

    /// <summary>
    ///    Gets or sets the promotion rule id.
    /// </summary>
    /// <value>
    ///    The promotion rule id.
    /// </value>
    public long PromotionRuleId { get; set; }

    /// <summary>
    ///    Gets or sets the promotion product redemption group id.
    /// </summary>
    /// <value>
    ///    The promotion product redemption group id.
    /// </value>
    public long PromotionProductRedemptionGroupId { get; set; }

    /// <summary>
    ///    Gets or sets the product identity.
    /// </summary>
    /// <value>
    ///    The product identity.
    /// </value>
    public long ProductId { get; set; }

    /// <summary>
    ///    Gets or sets the promotion option package id.
    /// </summary>
    /// <value>
    ///    The promotion option package id.
    /// </value>
    public long PromotionOptionPackageId { get; set; }

    #endregion
}
