/// <summary>
/// Maps ShoppingCardUsage objects to SQLite rows: it builds SQL text from string-table fragments,
/// binds values as named parameters and parses rows it reads back into objects. One lazily created
/// instance serves all callers, and each public instance method is marked Synchronized, so calls on
/// it run one at a time. The caller owns the connection: each method runs on the connection it is
/// given and never opens, closes or begins a transaction on it, so the atomicity of batch calls
/// depends on the caller. The same string-table key names a value both when it is bound and when it
/// is read back.
/// </summary>
internal sealed class ShoppingCardUserDao
{
    /// <summary>
    /// Null until the first GetInstance call creates it.
    /// </summary>
    private static ShoppingCardUserDao instance;
	private ShoppingCardUserDao()
	{
	}
    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads can't both see null here
    /// and create two instances.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public static ShoppingCardUserDao GetInstance()
	{
        if (ShoppingCardUserDao.instance == null)
        {
            // Created on first use, not when the type loads.
            ShoppingCardUserDao.instance = new ShoppingCardUserDao();
        }
        return ShoppingCardUserDao.instance;
    }
    /// <summary>
    /// Executes the text from BuildCreateTableSql as one non-query; any SQLite error propagates to
    /// the caller.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void CreateTable(System.Data.SQLite.SQLiteConnection connection)
	{
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = this.BuildCreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
	}
	private System.Text.StringBuilder BuildCreateTableSql()
	{
        // Appends the fragments in a fixed order; the statement is only their concatenation, so
        // adding, removing or reordering an entry changes the SQL.
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923166705));
        sql.Append(StringTable.Get(-923166221));
        sql.Append(StringTable.Get(-923166281));
        sql.Append(StringTable.Get(-923166341));
        sql.Append(StringTable.Get(-923166401));
        sql.Append(StringTable.Get(-923248574));
        sql.Append(StringTable.Get(-923248634));
        sql.Append(StringTable.Get(-923248182));
        sql.Append(StringTable.Get(-923165981));
        sql.Append(StringTable.Get(-923166041));
        sql.Append(StringTable.Get(-923166101));
        sql.Append(StringTable.Get(-923166161));
        sql.Append(StringTable.Get(-923165805));
        sql.Append(StringTable.Get(-923165865));
        sql.Append(StringTable.Get(-923165925));
        sql.Append(StringTable.Get(-923247854));
        sql.Append(StringTable.Get(-923163425));
        sql.Append(StringTable.Get(-923163517));
        sql.Append(StringTable.Get(-923247854));
        return sql;
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public App.Customers.ShoppingCardUsage FindById(long id, System.Data.SQLite.SQLiteConnection connection)
	{
        // Stays null when no row matches, so an unknown id gives the caller null rather than an
        // exception.
        App.Customers.ShoppingCardUsage usage = null;
        System.Text.StringBuilder sql = this.BuildSelectSql();
        // Appends a trailing fragment to a fresh copy of the select text; its parameter name has
        // to match the one bound below.
        sql.Append(StringTable.Get(-923099255));
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923099226), id));
            // The reader is closed explicitly before the using block disposes the command.
            System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader();
            // Only the first row is read; any further matching rows are ignored.
            if (reader.Read())
            {
                usage = this.ReadUsage(reader);
            }
            reader.Close();
        }
        return usage;
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public System.Collections.Generic.List<App.Customers.ShoppingCardUsage> FindByEnableAndCustomer(int enable, long customerId, System.Data.SQLite.SQLiteConnection connection)
	{
        // An empty list, not null, is returned when nothing matches.
        System.Collections.Generic.List<App.Customers.ShoppingCardUsage> usages = new System.Collections.Generic.List<App.Customers.ShoppingCardUsage>();
        System.Text.StringBuilder sql = this.BuildSelectSql();
        // The enable value and the customer id are bound below by name, so the appended fragment's
        // parameter names have to match these two.
        sql.Append(StringTable.Get(-923130092));
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923101048), enable));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923080364), customerId));
            System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                usages.Add(this.ReadUsage(reader));
            }
            reader.Close();
        }
        return usages;
	}
	/// <summary>
	/// Returns a new builder on each call, so FindById and FindByEnableAndCustomer can append their
	/// own endings without changing each other's text.
	/// </summary>
	private System.Text.StringBuilder BuildSelectSql()
	{
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923131691));
        sql.Append(StringTable.Get(-923131673));
        sql.Append(StringTable.Get(-923131727));
        sql.Append(StringTable.Get(-923131837));
        sql.Append(StringTable.Get(-923131795));
        sql.Append(StringTable.Get(-923163577));
        sql.Append(StringTable.Get(-923168417));
        sql.Append(StringTable.Get(-923131447));
        sql.Append(StringTable.Get(-923163631));
        sql.Append(StringTable.Get(-923163613));
        sql.Append(StringTable.Get(-923131369));
        sql.Append(StringTable.Get(-923163187));
        sql.Append(StringTable.Get(-923163233));
        sql.Append(StringTable.Get(-923163223));
        sql.Append(StringTable.Get(-923163269));
        return sql;
	}
	/// <summary>
	/// Builds a usage from the current row by column name. Each value goes through ToString and
	/// then a Parse call, so a NULL column, which reads as DBNull and becomes an empty string,
	/// makes long.Parse, int.Parse or decimal.Parse throw FormatException. The rule is rebuilt as a
	/// new ValidityPeriod with only Id and Name set, and its Id is parsed as int, so a stored value
	/// above int.MaxValue throws OverflowException.
	/// </summary>
	private App.Customers.ShoppingCardUsage ReadUsage(System.Data.SQLite.SQLiteDataReader reader)
	{
        return new App.Customers.ShoppingCardUsage()
        {
            Uid = reader[StringTable.Get(-923100597)].ToString(), 
            Id = long.Parse(reader[StringTable.Get(-923099226)].ToString()), 
            Enable = int.Parse(reader[StringTable.Get(-923101048)].ToString()), 
            CreatedDate = reader[StringTable.Get(-923100559)].ToString(), 
            UpdatedDate = reader[StringTable.Get(-923100572)].ToString(), 
            ShoppingCardRuleUserId = long.Parse(reader[StringTable.Get(-923163359)].ToString()), 
            ShoppingCardRule = new ValidityPeriod()
            {
                Id = int.Parse(reader[StringTable.Get(-923168349)].ToString()), 
                Name = reader[StringTable.Get(-923100645)].ToString()
            }, 
            CustomerId = long.Parse(reader[StringTable.Get(-923080364)].ToString()), 
            Balance = decimal.Parse(reader[StringTable.Get(-923162938)].ToString()), 
            PurchaseDateTime = reader[StringTable.Get(-923162896)].ToString(), 
            ValidStartTime = reader[StringTable.Get(-923128762)].ToString(), 
            ExpireDateTime = reader[StringTable.Get(-923162903)].ToString()
        };
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public bool Exists(long id, System.Data.SQLite.SQLiteConnection connection)
	{
        // The scalar is parsed as an int and any value above zero counts as existing; a null
        // result, which comes from a query that returns no row, counts as absent.
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923163008));
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            // Uses the same id parameter name as FindById and Delete.
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923099226), id));
            object count = command.ExecuteScalar();
            return count != null && int.Parse(count.ToString()) > 0;
        }
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void Insert(App.Customers.ShoppingCardUsage usage, System.Data.SQLite.SQLiteConnection connection)
	{
        // Binds twelve values by name, Uid and Id included, and runs one insert; with named
        // parameters the order of the Add calls doesn't matter.
        System.Text.StringBuilder sql = this.BuildInsertSql();
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923100597), usage.Uid));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923099226), usage.Id));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923101048), usage.Enable));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923100559), usage.CreatedDate));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923100572), usage.UpdatedDate));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923163359), usage.ShoppingCardRuleUserId));
            // Reads the rule's Id, so a usage whose ShoppingCardRule is null throws
            // NullReferenceException before anything is written.
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923168349), usage.ShoppingCardRule.Id));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923080364), usage.CustomerId));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923162938), usage.Balance));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923162896), usage.PurchaseDateTime));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923128762), usage.ValidStartTime));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923162903), usage.ExpireDateTime));
            command.ExecuteNonQuery();
        }
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void InsertAll(System.Collections.Generic.List<App.Customers.ShoppingCardUsage> usages, System.Data.SQLite.SQLiteConnection connection)
	{
        // Inserts one by one on the same connection, and each nested Insert takes the same monitor
        // again, which the lock allows on the same thread. There is no transaction here, so if the
        // third of five usages fails, the first two stay written unless the caller rolls back, and
        // the last two are skipped.
        foreach (App.Customers.ShoppingCardUsage usage in usages)
        {
            this.Insert(usage, connection);
        }
	}
	private System.Text.StringBuilder BuildInsertSql()
	{
        // Like the other builders, returns a fresh builder so each Insert gets its own text.
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923163047));
        sql.Append(StringTable.Get(-923135981));
        sql.Append(StringTable.Get(-923128420));
        sql.Append(StringTable.Get(-923128405));
        sql.Append(StringTable.Get(-923128458));
        sql.Append(StringTable.Get(-923128547));
        sql.Append(StringTable.Get(-923128536));
        sql.Append(StringTable.Get(-923163036));
        sql.Append(StringTable.Get(-923168231));
        sql.Append(StringTable.Get(-923128190));
        sql.Append(StringTable.Get(-923163085));
        sql.Append(StringTable.Get(-923162658));
        sql.Append(StringTable.Get(-923127889));
        sql.Append(StringTable.Get(-923162651));
        sql.Append(StringTable.Get(-923129605));
        sql.Append(StringTable.Get(-923162704));
        sql.Append(StringTable.Get(-923135981));
        sql.Append(StringTable.Get(-923129683));
        sql.Append(StringTable.Get(-923129736));
        sql.Append(StringTable.Get(-923129849));
        sql.Append(StringTable.Get(-923129390));
        sql.Append(StringTable.Get(-923129351));
        sql.Append(StringTable.Get(-923162785));
        sql.Append(StringTable.Get(-923167757));
        sql.Append(StringTable.Get(-923129517));
        sql.Append(StringTable.Get(-923162774));
        sql.Append(StringTable.Get(-923162831));
        sql.Append(StringTable.Get(-923129220));
        sql.Append(StringTable.Get(-923164452));
        sql.Append(StringTable.Get(-923128952));
        return sql;
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void Update(App.Customers.ShoppingCardUsage usage, System.Data.SQLite.SQLiteConnection connection)
	{
        // Binds the same values as Insert except Uid, which is not passed at all. A null
        // ShoppingCardRule throws here as it does in Insert.
        System.Text.StringBuilder sql = this.BuildUpdateSql();
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923101048), usage.Enable));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923100559), usage.CreatedDate));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923100572), usage.UpdatedDate));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923163359), usage.ShoppingCardRuleUserId));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923168349), usage.ShoppingCardRule.Id));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923080364), usage.CustomerId));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923162938), usage.Balance));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923162896), usage.PurchaseDateTime));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923128762), usage.ValidStartTime));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923162903), usage.ExpireDateTime));
            // Id is added last; with named parameters the position of this call doesn't matter.
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923099226), usage.Id));
            command.ExecuteNonQuery();
        }
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void UpdateAll(System.Collections.Generic.List<App.Customers.ShoppingCardUsage> usages, System.Data.SQLite.SQLiteConnection connection)
	{
        // Updates in list order on one connection; as in InsertAll, an exception stops the loop,
        // and earlier updates stay unless the caller's transaction is rolled back.
        foreach (App.Customers.ShoppingCardUsage usage in usages)
        {
            this.Update(usage, connection);
        }
	}
	private System.Text.StringBuilder BuildUpdateSql()
	{
        // Returns a fresh builder on each call, so Update never reuses text from an earlier call.
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923164437));
        sql.Append(StringTable.Get(-923164591));
        sql.Append(StringTable.Get(-923164641));
        sql.Append(StringTable.Get(-923164219));
        sql.Append(StringTable.Get(-923164237));
        sql.Append(StringTable.Get(-923164295));
        sql.Append(StringTable.Get(-923164377));
        sql.Append(StringTable.Get(-923163923));
        sql.Append(StringTable.Get(-923164069));
        sql.Append(StringTable.Get(-923164159));
        sql.Append(StringTable.Get(-923163697));
        sql.Append(StringTable.Get(-923163723));
        return sql;
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void SetEnable(long id, int enable, System.Data.SQLite.SQLiteConnection connection)
	{
        // Binds only two values, the enable value and the id, so it needs no full usage object.
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923163805));
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923101048), enable));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923099226), id));
            command.ExecuteNonQuery();
        }
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void Delete(long id, System.Data.SQLite.SQLiteConnection connection)
	{
        // Removes by id only; an id with no row is not reported, because the affected-row count
        // from ExecuteNonQuery is ignored.
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923163869));
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923099226), id));
            command.ExecuteNonQuery();
        }
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void DeleteAll(System.Collections.Generic.List<long> ids, System.Data.SQLite.SQLiteConnection connection)
	{
        // Deletes each id in turn; an empty list does nothing, and a null list throws
        // NullReferenceException from the foreach.
        foreach (long id in ids)
        {
            this.Delete(id, connection);
        }
	}
    [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void ClearTable(System.Data.SQLite.SQLiteConnection connection)
	{
        // Runs one statement with no parameters on the given connection, and any error propagates
        // to the caller.
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923161346));
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
	}
}
