/*
 * Reads and writes PromotionGiftModel records over a SQLite connection that the caller supplies
 * and has already opened. Private Build*Sql helpers assemble each statement's text from
 * StringTable fragments. Parameter names and column names come from the same lookups, so each
 * field's parameter name and its reader column name share one key. ReadModel turns result rows
 * into models for FindById, FindByEnable and FindAll, while Insert, Update, UpdateEnable and
 * Delete bind values as named parameters. The class is a lazily created singleton and every public
 * method is Synchronized, so calls on the shared instance run one at a time; no method here opens
 * a transaction of its own.
 */
using System.Runtime.CompilerServices;
using System.Text;
using System.Collections.Generic;
using System.Data.SQLite;

internal sealed class PromotionRuleDao
{
    /// <summary>
    /// Holds the single shared instance; it stays null until the first GetInstance call creates it.
    /// </summary>
    private static PromotionRuleDao instance;

    /// <summary>
    /// Private, so GetInstance is the only way to obtain an object.
    /// </summary>
    private PromotionRuleDao()
    {

    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads calling at once cannot
    /// both see null and each build an instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionRuleDao GetInstance()
    {
        if (PromotionRuleDao.instance == null)
        {
            PromotionRuleDao.instance = new PromotionRuleDao();
        }
        return PromotionRuleDao.instance;
    }

    /// <summary>
    /// Runs the assembled statement on the caller's connection, which must already be open; the
    /// using block disposes the command even if execution throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection sQLiteConnection)
    {
        using (var sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = this.BuildCreateTableSql().ToString();
            sQLiteCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Concatenates twelve StringTable fragments, and the order of the Append calls is the order of
    /// the statement text, so reordering them changes the SQL.
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        StringBuilder stringBuilder = new StringBuilder(StringTable.Get(-923210313));
        stringBuilder.Append(StringTable.Get(-923210379));
        stringBuilder.Append(StringTable.Get(-923210437));
        stringBuilder.Append(StringTable.Get(-923209991));
        stringBuilder.Append(StringTable.Get(-923210049));
        stringBuilder.Append(StringTable.Get(-923210115));
        stringBuilder.Append(StringTable.Get(-923210205));
        stringBuilder.Append(StringTable.Get(-923209759));
        stringBuilder.Append(StringTable.Get(-923209817));
        stringBuilder.Append(StringTable.Get(-923209883));
        stringBuilder.Append(StringTable.Get(-923209941));
        stringBuilder.Append(StringTable.Get(-923211543));
        return stringBuilder;
    }

    /// <summary>
    /// Returns the model for the first row the query yields, or null when there is none; any
    /// further rows are ignored.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionGiftModel FindById(long id, SQLiteConnection sQLiteConnection)
    {
        PromotionGiftModel result = null;
        StringBuilder stringBuilder = BuildSelectSql();
        // Appends a filter fragment to the shared SELECT text; the parameter bound below uses the
        // same key that ReadModel reads as the Id column.
        stringBuilder.Append(StringTable.Get(-923097081));
        using (var sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = stringBuilder.ToString();
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            // The reader is closed explicitly once reading ends, before the using block disposes
            // the command.
            var sQLiteDataReader = sQLiteCommand.ExecuteReader();
            if (sQLiteDataReader.Read())
            {
                result = this.ReadModel(sQLiteDataReader);
            }
            sQLiteDataReader.Close();
        }
        return result;
    }

    /// <summary>
    /// Collects every row returned for the given enable value; with no rows the result is an empty
    /// list, never null.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionGiftModel> FindByEnable(int enable, SQLiteConnection sQLiteConnection)
    {
        var list = new List<PromotionGiftModel>();
        var stringBuilder = BuildSelectSql();
        stringBuilder.Append(StringTable.Get(-923096590));
        using (var sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = stringBuilder.ToString();
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), enable));
            var sQLiteDataReader = sQLiteCommand.ExecuteReader();
            while (sQLiteDataReader.Read())
            {
                list.Add(this.ReadModel(sQLiteDataReader));
            }
            sQLiteDataReader.Close();
        }
        return list;
    }

    /// <summary>
    /// Works like FindByEnable but adds no filter fragment or parameter, so it maps every row the
    /// base SELECT returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionGiftModel> FindAll(SQLiteConnection sQLiteConnection)
    {
        var list = new List<PromotionGiftModel>();
        var stringBuilder = BuildSelectSql();
        using (var sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = stringBuilder.ToString();
            var sQLiteDataReader = sQLiteCommand.ExecuteReader();
            while (sQLiteDataReader.Read())
            {
                list.Add(this.ReadModel(sQLiteDataReader));
            }
            sQLiteDataReader.Close();
        }

        return list;
    }

    /// <summary>
    /// Shared SELECT prefix for all three finders; FindById and FindByEnable append their filter
    /// fragments directly after its last piece.
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        var stringBuilder = new StringBuilder(StringTable.Get(-923123422));
        stringBuilder.Append(StringTable.Get(-923122994));
        stringBuilder.Append(StringTable.Get(-923123046));
        stringBuilder.Append(StringTable.Get(-923123034));
        stringBuilder.Append(StringTable.Get(-923123086));
        stringBuilder.Append(StringTable.Get(-923211601));
        stringBuilder.Append(StringTable.Get(-923211653));
        stringBuilder.Append(StringTable.Get(-923211769));
        stringBuilder.Append(StringTable.Get(-923211309));
        return stringBuilder;
    }

    /// <summary>
    /// Maps the current row by column name, not by ordinal. Numeric fields go through ToString and
    /// then Parse, so a stored 42 becomes "42" and then 42. A NULL column is DBNull, whose ToString
    /// is empty, so long.Parse or int.Parse throws FormatException. Text fields take ToString
    /// directly, so a NULL text column becomes an empty string.
    /// </summary>
    private PromotionGiftModel ReadModel(SQLiteDataReader sQLiteDataReader)
    {
        return new PromotionGiftModel
        {
            Uid = sQLiteDataReader[StringTable.Get(-923100597)].ToString(),
            Id = long.Parse(sQLiteDataReader[StringTable.Get(-923099226)].ToString()),
            Enable = int.Parse(sQLiteDataReader[StringTable.Get(-923101048)].ToString()),
            CreatedDate = sQLiteDataReader[StringTable.Get(-923100559)].ToString(),
            UpdatedDate = sQLiteDataReader[StringTable.Get(-923100572)].ToString(),
            PromotionRuleId = long.Parse(sQLiteDataReader[StringTable.Get(-923020085)].ToString()),
            BasketProductsAndCount = sQLiteDataReader[StringTable.Get(-923211265)].ToString(),
            GiftProductsAndCount = sQLiteDataReader[StringTable.Get(-923211361)].ToString()
        };
    }

    /// <summary>
    /// Uses a complete statement from one StringTable entry instead of the SELECT builder. A null
    /// scalar gives false; otherwise the scalar's text is parsed as an int, so "0" gives false and
    /// "3" gives true. A non-integer scalar makes int.Parse throw.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection sQLiteConnection)
    {
        var stringBuilder = new StringBuilder(StringTable.Get(-923211335));
        using (var sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = stringBuilder.ToString();
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            var obj = sQLiteCommand.ExecuteScalar();
            return obj != null && int.Parse(obj.ToString()) > 0;
        }
    }

    /// <summary>
    /// Binds all eight model fields, Uid included, as named parameters under the same keys that
    /// ReadModel reads.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(PromotionGiftModel item, SQLiteConnection sQLiteConnection)
    {
        var stringBuilder = BuildInsertSql();
        using (var sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = stringBuilder.ToString();
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), item.Uid));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), item.Id));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), item.Enable));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), item.CreatedDate));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), item.UpdatedDate));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923020085), item.PromotionRuleId));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923211265), item.BasketProductsAndCount));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923211361), item.GiftProductsAndCount));
            sQLiteCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Inserts items in list order, each with its own command. If one throws, the items before it
    /// have already executed and the rest are skipped. Calling the Synchronized Insert re-enters
    /// the lock this method already holds, which Monitor allows.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<PromotionGiftModel> items, SQLiteConnection sQLiteConnection)
    {
        foreach (PromotionGiftModel item in items)
        {
            this.Insert(item, sQLiteConnection);
        }
    }

    /// <summary>
    /// Concatenates twenty-two fragments in order. Keys -923084509 and -923084252 each appear
    /// twice, so changing either entry changes two places in the statement.
    /// </summary>
    private StringBuilder BuildInsertSql()
    {
        var stringBuilder = new StringBuilder(StringTable.Get(-923211401));
        stringBuilder.Append(StringTable.Get(-923084509));
        stringBuilder.Append(StringTable.Get(-923084067));
        stringBuilder.Append(StringTable.Get(-923084037));
        stringBuilder.Append(StringTable.Get(-923084144));
        stringBuilder.Append(StringTable.Get(-923084148));
        stringBuilder.Append(StringTable.Get(-923084115));
        stringBuilder.Append(StringTable.Get(-923222148));
        stringBuilder.Append(StringTable.Get(-923211490));
        stringBuilder.Append(StringTable.Get(-923211484));
        stringBuilder.Append(StringTable.Get(-923084252));
        stringBuilder.Append(StringTable.Get(-923083834));
        stringBuilder.Append(StringTable.Get(-923084509));
        stringBuilder.Append(StringTable.Get(-923083808));
        stringBuilder.Append(StringTable.Get(-923083874));
        stringBuilder.Append(StringTable.Get(-923083849));
        stringBuilder.Append(StringTable.Get(-923083949));
        stringBuilder.Append(StringTable.Get(-923083920));
        stringBuilder.Append(StringTable.Get(-923223916));
        stringBuilder.Append(StringTable.Get(-923211059));
        stringBuilder.Append(StringTable.Get(-923211115));
        stringBuilder.Append(StringTable.Get(-923084252));
        return stringBuilder;
    }

    /// <summary>
    /// Binds every field except Uid, so the item's Uid has no effect on this call; the id parameter
    /// uses the same key as FindById and Delete.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(PromotionGiftModel item, SQLiteConnection sQLiteConnection)
    {
        var stringBuilder = BuildUpdateSql();
        using (var sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = stringBuilder.ToString();
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), item.Enable));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), item.CreatedDate));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), item.UpdatedDate));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923020085), item.PromotionRuleId));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923211265), item.BasketProductsAndCount));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923211361), item.GiftProductsAndCount));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), item.Id));
            sQLiteCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Updates items in list order; a failure stops the loop, and the earlier updates have already
    /// executed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<PromotionGiftModel> items, SQLiteConnection sQLiteConnection)
    {
        foreach (PromotionGiftModel item in items)
        {
            this.Update(item, sQLiteConnection);
        }
    }

    /// <summary>
    /// Eight fragments form this statement, kept separate from the insert text.
    /// </summary>
    private StringBuilder BuildUpdateSql()
    {
        var stringBuilder = new StringBuilder(StringTable.Get(-923211101));
        stringBuilder.Append(StringTable.Get(-923081598));
        stringBuilder.Append(StringTable.Get(-923081555));
        stringBuilder.Append(StringTable.Get(-923081627));
        stringBuilder.Append(StringTable.Get(-923223609));
        stringBuilder.Append(StringTable.Get(-923211152));
        stringBuilder.Append(StringTable.Get(-923211204));
        stringBuilder.Append(StringTable.Get(-923093411));
        return stringBuilder;
    }

    /// <summary>
    /// Changes only the enable value for one id, binding two parameters instead of a whole model.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection sQLiteConnection)
    {
        var stringBuilder = new StringBuilder(StringTable.Get(-923210779));
        using (var sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = stringBuilder.ToString();
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), enable));
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            sQLiteCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Binds the id to one complete StringTable statement and discards the row count
    /// ExecuteNonQuery returns, so the caller cannot tell whether any row matched.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long id, SQLiteConnection sQLiteConnection)
    {
        var stringBuilder = new StringBuilder(StringTable.Get(-923210838));
        using (var sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = stringBuilder.ToString();
            sQLiteCommand.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            sQLiteCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Deletes ids one at a time in list order; a null list throws before any delete runs, and a
    /// duplicate id simply runs the statement again.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> promotionIds, SQLiteConnection sQLiteConnection)
    {
        foreach (var promotionId in promotionIds)
        {
            this.Delete(promotionId, sQLiteConnection);
        }
    }

    /// <summary>
    /// Like CreateTable, this binds no parameters and discards the row count.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection sQLiteConnection)
    {
        var stringBuilder = new StringBuilder(StringTable.Get(-923210906));
        using (var sQLiteCommand = sQLiteConnection.CreateCommand())
        {
            sQLiteCommand.CommandText = stringBuilder.ToString();
            sQLiteCommand.ExecuteNonQuery();
        }
    }
}
