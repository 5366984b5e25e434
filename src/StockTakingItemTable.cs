/*
 * Stores stock-taking line records in SQLite through one shared instance. Callers pass an already
 * usable connection to each method, and the method builds its SQL text from StringTable pieces,
 * binds values as named parameters and runs one command. Reads start from SelectQueryString, add a
 * method-specific tail, and map each row with createItem. Insert and Update bind the same named
 * values that createItem reads back. The batch and disable methods reuse FindByUid, Insert and
 * Update for each element, and every public instance method locks on the one instance, so calls
 * from different threads run one at a time.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using App.Customers;

/// <summary>
/// SQLiteの棚卸明細テーブルのデータを管理します
/// </summary>
internal sealed class StockTakingItemTable
{
    /// <summary>
    /// Holds the instance that GetInstance creates on first use; it stays null until that first
    /// call.
    /// </summary>
    private static StockTakingItemTable instance;

    /// <summary>
    /// シングルトンクラスのためコンストラクタをprivateで作成
    /// </summary>
    private StockTakingItemTable()
    {
    }

    /// <summary>
    /// 1回目のアクセス時にシングルトンインスタンスを生成
    /// それ以降は1回目に生成したインスタンスを返す
    /// </summary>
    /// <returns>シングルトンインスタンス</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StockTakingItemTable GetInstance()
    {
        // Synchronized on a static method locks on the type, so two threads making the first call
        // together still create only one instance.
        if (instance == null)
        {
            instance = new StockTakingItemTable();
        }
        return instance;
    }

    /// <summary>
    /// テーブル作成
    /// </summary>
    /// <param name="connection">SQLite データベース</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        // Only the command is disposed at the end of the block, so the connection stays with the
        // caller; any SQL error from ExecuteNonQuery propagates unhandled.
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = createTableQueryString().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// テーブル作成SQL生成
    /// </summary>
    /// <returns>テーブル作成SQL</returns>
    private StringBuilder createTableQueryString()
    {
        // The statement is the concatenation of these StringTable pieces in exactly this order, so
        // reordering or dropping a line changes the SQL text sent to SQLite.
        StringBuilder builder = new StringBuilder(StringTable.edr(-923142591));
        builder.Append(StringTable.edr(-923142651));
        builder.Append(StringTable.edr(-923142199));
        builder.Append(StringTable.edr(-923142259));
        builder.Append(StringTable.edr(-923142287));
        builder.Append(StringTable.edr(-923142347));
        builder.Append(StringTable.edr(-923143943));
        builder.Append(StringTable.edr(-923144003));
        builder.Append(StringTable.edr(-923144095));
        builder.Append(StringTable.edr(-923144155));
        builder.Append(StringTable.edr(-923143703));
        builder.Append(StringTable.edr(-923143763));
        builder.Append(StringTable.edr(-923143919));
        builder.Append(StringTable.edr(-923143467));
        builder.Append(StringTable.edr(-923143527));
        builder.Append(StringTable.edr(-923143587));
        builder.Append(StringTable.edr(-923143679));
        builder.Append(StringTable.edr(-923143227));
        builder.Append(StringTable.edr(-923143287));
        builder.Append(StringTable.edr(-923143347));
        builder.Append(StringTable.edr(-923143375));
        builder.Append(StringTable.edr(-923140875));
        builder.Append(StringTable.edr(-923140935));
        builder.Append(StringTable.edr(-923140995));
        builder.Append(StringTable.edr(-923141087));
        builder.Append(StringTable.edr(-923247854));
        builder.Append(StringTable.edr(-923140635));
        builder.Append(StringTable.edr(-923154352));
        builder.Append(StringTable.edr(-923154412));

        return builder;
    }

    /// <summary>
    /// UIDでレコードを取得する。
    /// </summary>
    /// <param name="uid">UID</param>
    /// <param name="connection">SQLite データベース</param>
    /// <returns>棚卸明細（存在しない場合はnull）</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockTakingItem FindByUid(string uid, SQLiteConnection connection)
    {
        // Stays null when the query returns no row, which is how DisableByUid tells that a record
        // is missing.
        StockTakingItem item = null;
        // SelectQueryString returns a new builder on each call, so appending the filter here does
        // not alter the text used by the other queries.
        StringBuilder builder = SelectQueryString();
        builder.Append(StringTable.edr(-923078865));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = builder.ToString();
            // The same key names the UID parameter here, names the UID column read in createItem,
            // and names the UID value bound in Insert and Update.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));

            SQLiteDataReader dataReader = command.ExecuteReader();
            // Only the first row is mapped; any further rows the query returns are ignored.
            if (dataReader.Read())
            {
                item = createItem(dataReader);
            }
            // The reader is closed before the command is disposed at the end of the using block.
            dataReader.Close();
        }

        return item;
    }

    /// <summary>
    /// 棚卸UIDでレコード一覧を取得する。
    /// </summary>
    /// <param name="stockTakingUid">棚卸UID</param>
    /// <param name="connection">SQLite データベース</param>
    /// <returns>棚卸明細一覧</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StockTakingItem> ListByStockTakingUid(string stockTakingUid, SQLiteConnection connection)
    {
        // Starts empty and is returned unchanged when nothing matches, so callers get an empty
        // list rather than null.
        List<StockTakingItem> items = new List<StockTakingItem>();
        StringBuilder builder = SelectQueryString();
        // The first and third pieces appended here are also used by ListByStockTakingId; only the
        // middle piece and the bound parameter differ between the two methods.
        builder.Append(StringTable.edr(-923113091));
        builder.Append(StringTable.edr(-923140695));
        builder.Append(StringTable.edr(-923153942));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923140737), stockTakingUid));

            SQLiteDataReader dataReader = command.ExecuteReader();
            // Rows are added in the order the reader returns them, which the statement text built
            // above decides.
            while (dataReader.Read())
            {
                items.Add(createItem(dataReader));
            }
            dataReader.Close();
        }

        return items;
    }

    /// <summary>
    /// 棚卸IDでレコード一覧を取得する。
    /// </summary>
    /// <param name="stockTakingId">棚卸ID</param>
    /// <param name="connection">SQLite データベース</param>
    /// <returns>棚卸明細一覧</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StockTakingItem> ListByStockTakingId(long stockTakingId, SQLiteConnection connection)
    {
        List<StockTakingItem> items = new List<StockTakingItem>();
        StringBuilder builder = SelectQueryString();
        // Same outer pieces as in ListByStockTakingUid, but with a different middle piece and a
        // long value bound instead of a string.
        builder.Append(StringTable.edr(-923113091));
        builder.Append(StringTable.edr(-923140842));
        builder.Append(StringTable.edr(-923153942));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = builder.ToString();
            // This key is also the one createItem reads StockTakingId from and the one Insert and
            // Update bind StockTakingId under.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923140826), stockTakingId));

            SQLiteDataReader dataReader = command.ExecuteReader();
            while (dataReader.Read())
            {
                items.Add(createItem(dataReader));
            }
            dataReader.Close();
        }

        return items;
    }

    /// <summary>
    /// SELECTクエリ生成
    /// </summary>
    /// <returns>SELECTクエリ</returns>
    private StringBuilder SelectQueryString()
    {
        // The statement built here must return every column that createItem reads by name, because
        // the SQLiteDataReader name indexer throws when a column is absent.
        StringBuilder builder = new StringBuilder(StringTable.edr(-923261659));
        builder.Append(StringTable.edr(-923261193));
        builder.Append(StringTable.edr(-923261311));
        builder.Append(StringTable.edr(-923261357));
        builder.Append(StringTable.edr(-923261315));
        builder.Append(StringTable.edr(-923140392));
        builder.Append(StringTable.edr(-923140374));
        builder.Append(StringTable.edr(-923140428));
        builder.Append(StringTable.edr(-923140538));
        builder.Append(StringTable.edr(-923140592));
        builder.Append(StringTable.edr(-923140574));
        builder.Append(StringTable.edr(-923140148));
        builder.Append(StringTable.edr(-923140194));
        builder.Append(StringTable.edr(-923140184));
        builder.Append(StringTable.edr(-923140230));
        builder.Append(StringTable.edr(-923140348));
        builder.Append(StringTable.edr(-923141930));
        builder.Append(StringTable.edr(-923141920));
        builder.Append(StringTable.edr(-923141966));
        builder.Append(StringTable.edr(-923142052));
        builder.Append(StringTable.edr(-923142034));
        builder.Append(StringTable.edr(-923142088));
        builder.Append(StringTable.edr(-923141686));
        builder.Append(StringTable.edr(-923141740));

        return builder;
    }

    /// <summary>
    /// Readerを棚卸明細に変換して返却
    /// </summary>
    /// <param name="dataReader">SQLiteのデータリーダ</param>
    /// <returns>棚卸明細</returns>
    private StockTakingItem createItem(SQLiteDataReader dataReader)
    {
        // Each value is fetched by column name and converted through ToString and then Parse. Any
        // column read into a long, int or decimal must therefore hold a value: a NULL comes back
        // as DBNull, its ToString is empty, and Parse throws FormatException.
        StockTakingItem item = new StockTakingItem();
        item.Uid = dataReader[StringTable.edr(-923100597)].ToString();
        item.Id = long.Parse(dataReader[StringTable.edr(-923099226)].ToString());
        item.Enable = int.Parse(dataReader[StringTable.edr(-923101048)].ToString());
        item.CreatedDate = dataReader[StringTable.edr(-923100559)].ToString();
        item.UpdatedDate = dataReader[StringTable.edr(-923100572)].ToString();
        item.StockTakingUid = dataReader[StringTable.edr(-923140737)].ToString();
        item.StockTakingId = long.Parse(dataReader[StringTable.edr(-923140826)].ToString());
        item.ItemIndex = int.Parse(dataReader[StringTable.edr(-923141722)].ToString());
        item.ProductId = long.Parse(dataReader[StringTable.edr(-923094381)].ToString());
        item.Barcode = dataReader[StringTable.edr(-923022826)].ToString();
        item.ProductName = dataReader[StringTable.edr(-923022848)].ToString();
        item.BaseUnitId = long.Parse(dataReader[StringTable.edr(-923044183)].ToString());
        item.BaseUnitName = dataReader[StringTable.edr(-923044172)].ToString();
        // Stock quantities and the profit-and-loss amount are parsed as decimal, matching the
        // decimal properties that Insert and Update bind.
        item.BaseUnitStock = decimal.Parse(dataReader[StringTable.edr(-923141801)].ToString());
        item.TakingUnitId = long.Parse(dataReader[StringTable.edr(-923141815)].ToString());
        item.TakingUnitName = dataReader[StringTable.edr(-923141790)].ToString();
        item.TakingStock = decimal.Parse(dataReader[StringTable.edr(-923141867)].ToString());
        item.BaseUnitTakingStock = decimal.Parse(dataReader[StringTable.edr(-923141880)].ToString());
        item.DifferentStock = decimal.Parse(dataReader[StringTable.edr(-923141851)].ToString());
        item.ProfitAndLossAmount = decimal.Parse(dataReader[StringTable.edr(-923141409)].ToString());
        item.SubmitTime = dataReader[StringTable.edr(-923141384)].ToString();
        item.CashierNumber = dataReader[StringTable.edr(-923113638)].ToString();
        // Only a stored value of exactly 1 maps to true; 0 or any other integer maps to false.
        // Insert and Update store true as 1, so a record saved with IsZeroSubmit true reads back
        // as true.
        item.IsZeroSubmit = int.Parse(dataReader[StringTable.edr(-923141394)].ToString()) == 1;

        return item;
    }

    /// <summary>
    /// UIDのレコードが存在するか確認する。
    /// </summary>
    /// <param name="uid">UID</param>
    /// <param name="connection">SQLite データベース</param>
    /// <returns>存在する場合true</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string uid, SQLiteConnection connection)
    {
        // The whole statement is one StringTable piece and takes a single UID parameter, bound
        // under the same key FindByUid uses.
        StringBuilder builder = new StringBuilder(StringTable.edr(-923141501));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));

            // ExecuteScalar gives the first column of the first row, or null when there is no row;
            // the value is turned into text and parsed, so a count of 3 gives true and 0 gives
            // false.
            object count = command.ExecuteScalar();
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }

    /// <summary>
    /// レコードを挿入する。
    /// </summary>
    /// <param name="item">棚卸明細</param>
    /// <param name="connection">SQLite データベース</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(StockTakingItem item, SQLiteConnection connection)
    {
        // Binds all twenty-three record values under the same keys that createItem reads, so each
        // property written here has a matching column read back.
        StringBuilder builder = InsertQueryString();

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = builder.ToString();

            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), item.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), item.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), item.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), item.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), item.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923140737), item.StockTakingUid));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923140826), item.StockTakingId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141722), item.ItemIndex));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), item.ProductId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022826), item.Barcode));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022848), item.ProductName));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923044183), item.BaseUnitId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923044172), item.BaseUnitName));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141801), item.BaseUnitStock));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141815), item.TakingUnitId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141790), item.TakingUnitName));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141867), item.TakingStock));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141880), item.BaseUnitTakingStock));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141851), item.DifferentStock));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141409), item.ProfitAndLossAmount));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141384), item.SubmitTime));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923113638), item.CashierNumber));
            // The boolean is stored as 1 or 0, the form createItem expects when it compares the
            // stored value with 1.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141394), item.IsZeroSubmit ? 1 : 0));

            // Runs without a transaction of its own, so grouping several inserts into one unit is
            // up to whoever manages the connection.
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 複数のレコードを挿入する。
    /// </summary>
    /// <param name="items">棚卸明細一覧</param>
    /// <param name="connection">SQLite データベース</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<StockTakingItem> items, SQLiteConnection connection)
    {
        // Inserts each record in list order through Insert with no transaction here. If one insert
        // throws, the loop stops, and this method does not roll back the records written before
        // it. The monitor is reentrant, so the nested Synchronized call does not block.
        foreach (StockTakingItem item in items)
        {
            this.Insert(item, connection);
        }
    }

    /// <summary>
    /// INSERTクエリ生成
    /// </summary>
    /// <returns>INSERTクエリ</returns>
    private StringBuilder InsertQueryString()
    {
        // The pieces go in a fixed order, and the piece at the second position is appended again
        // partway through, so its text occurs twice in the statement.
        StringBuilder builder = new StringBuilder(StringTable.edr(-923141566));
        builder.Append(StringTable.edr(-923082752));
        builder.Append(StringTable.edr(-923141532));
        builder.Append(StringTable.edr(-923141618));
        builder.Append(StringTable.edr(-923141168));
        builder.Append(StringTable.edr(-923141126));
        builder.Append(StringTable.edr(-923141220));
        builder.Append(StringTable.edr(-923141210));
        builder.Append(StringTable.edr(-923141304));
        builder.Append(StringTable.edr(-923141358));
        builder.Append(StringTable.edr(-923141324));
        builder.Append(StringTable.edr(-923204386));
        builder.Append(StringTable.edr(-923204384));
        builder.Append(StringTable.edr(-923204470));
        builder.Append(StringTable.edr(-923204436));
        builder.Append(StringTable.edr(-923204490));
        builder.Append(StringTable.edr(-923204584));
        builder.Append(StringTable.edr(-923204574));
        builder.Append(StringTable.edr(-923204156));
        builder.Append(StringTable.edr(-923204114));
        builder.Append(StringTable.edr(-923204176));
        builder.Append(StringTable.edr(-923204262));
        builder.Append(StringTable.edr(-923204228));
        builder.Append(StringTable.edr(-923204346));
        builder.Append(StringTable.edr(-923204312));
        builder.Append(StringTable.edr(-923082015));
        builder.Append(StringTable.edr(-923082101));
        builder.Append(StringTable.edr(-923082752));
        builder.Append(StringTable.edr(-923203854));
        builder.Append(StringTable.edr(-923203948));
        builder.Append(StringTable.edr(-923203906));
        builder.Append(StringTable.edr(-923204032));
        builder.Append(StringTable.edr(-923203990));
        builder.Append(StringTable.edr(-923204084));
        builder.Append(StringTable.edr(-923203626));
        builder.Append(StringTable.edr(-923203592));
        builder.Append(StringTable.edr(-923203710));
        builder.Append(StringTable.edr(-923203676));
        builder.Append(StringTable.edr(-923203762));
        builder.Append(StringTable.edr(-923203824));
        builder.Append(StringTable.edr(-923203782));
        builder.Append(StringTable.edr(-923205412));
        builder.Append(StringTable.edr(-923205402));
        builder.Append(StringTable.edr(-923205496));
        builder.Append(StringTable.edr(-923205550));
        builder.Append(StringTable.edr(-923205516));
        builder.Append(StringTable.edr(-923205602));
        builder.Append(StringTable.edr(-923205600));
        builder.Append(StringTable.edr(-923205174));
        builder.Append(StringTable.edr(-923205140));
        builder.Append(StringTable.edr(-923205194));
        builder.Append(StringTable.edr(-923081880));

        return builder;
    }

    /// <summary>
    /// レコードを更新する。
    /// </summary>
    /// <param name="item">棚卸明細</param>
    /// <param name="connection">SQLite データベース</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(StockTakingItem item, SQLiteConnection connection)
    {
        // Binds the same twenty-three keys and values as Insert, with the UID moved to the end of
        // the list.
        StringBuilder builder = UpdateQueryString();

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = builder.ToString();

            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), item.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), item.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), item.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), item.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923140737), item.StockTakingUid));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923140826), item.StockTakingId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141722), item.ItemIndex));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), item.ProductId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022826), item.Barcode));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923022848), item.ProductName));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923044183), item.BaseUnitId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923044172), item.BaseUnitName));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141801), item.BaseUnitStock));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141815), item.TakingUnitId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141790), item.TakingUnitName));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141867), item.TakingStock));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141880), item.BaseUnitTakingStock));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141851), item.DifferentStock));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141409), item.ProfitAndLossAmount));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141384), item.SubmitTime));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923113638), item.CashierNumber));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923141394), item.IsZeroSubmit ? 1 : 0));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), item.Uid));

            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 複数のレコードを更新する。
    /// </summary>
    /// <param name="items">棚卸明細一覧</param>
    /// <param name="connection">SQLite データベース</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<StockTakingItem> items, SQLiteConnection connection)
    {
        // Updates each record in list order with no transaction here, stopping at the first
        // exception; this method does not undo the earlier updates.
        foreach (StockTakingItem item in items)
        {
            Update(item, connection);
        }
    }

    /// <summary>
    /// UPDATEクエリ生成
    /// </summary>
    /// <returns>UPDATEクエリ</returns>
    private StringBuilder UpdateQueryString()
    {
        StringBuilder builder = new StringBuilder(StringTable.edr(-923205288));
        builder.Append(StringTable.edr(-923205372));
        builder.Append(StringTable.edr(-923204880));
        builder.Append(StringTable.edr(-923204932));
        builder.Append(StringTable.edr(-923205016));
        builder.Append(StringTable.edr(-923204652));
        builder.Append(StringTable.edr(-923204736));
        builder.Append(StringTable.edr(-923204788));
        builder.Append(StringTable.edr(-923204808));
        builder.Append(StringTable.edr(-923202332));
        builder.Append(StringTable.edr(-923202480));
        builder.Append(StringTable.edr(-923202532));
        builder.Append(StringTable.edr(-923202104));
        builder.Append(StringTable.edr(-923202124));
        builder.Append(StringTable.edr(-923202208));
        builder.Append(StringTable.edr(-923202260));
        builder.Append(StringTable.edr(-923201896));
        builder.Append(StringTable.edr(-923201980));
        builder.Append(StringTable.edr(-923202000));
        builder.Append(StringTable.edr(-923201540));
        builder.Append(StringTable.edr(-923201624));
        builder.Append(StringTable.edr(-923201772));
        builder.Append(StringTable.edr(-923203392));
        builder.Append(StringTable.edr(-923203444));

        return builder;
    }

    /// <summary>
    /// UIDのレコードを無効にする。
    /// </summary>
    /// <param name="uid">UID</param>
    /// <param name="connection">SQLite データベース</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableByUid(string uid, SQLiteConnection connection)
    {
        // Reads the whole record and writes it back with only Enable changed, so every other
        // column is rewritten with the values just read. A UID with no record is skipped silently.
        StockTakingItem item = this.FindByUid(uid, connection);
        if (item != null)
        {
            // The row is kept and flagged with the EntityBase disabled value rather than removed.
            item.Enable = EntityBase.ENABLE_DISABLED;
            Update(item, connection);
        }
    }

    /// <summary>
    /// 複数のUIDのレコードを無効にする。
    /// </summary>
    /// <param name="uids">UID一覧</param>
    /// <param name="connection">SQLite データベース</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<string> uids, SQLiteConnection connection)
    {
        // Each UID gets its own read and update in turn; a UID with no matching record is skipped
        // without error.
        foreach (string uid in uids)
        {
            DisableByUid(uid, connection);
        }
    }

    /// <summary>
    /// テーブルを削除する。
    /// </summary>
    /// <param name="connection">SQLite データベース</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection connection)
    {
        // The whole drop statement is one StringTable piece; DropTableNamed starts from this same
        // piece and appends a name to it.
        StringBuilder builder = new StringBuilder(StringTable.edr(-923203464));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 名前を指定してテーブルを削除する。
    /// </summary>
    /// <param name="name">テーブル名</param>
    /// <param name="connection">SQLite データベース</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTableNamed(string name, SQLiteConnection connection)
    {
        // A non-empty name that fails the pattern of ASCII letters, digits, underscore and hyphen
        // makes the method return without running SQL; for example "stock_1" passes and "stock 1"
        // does not. The name is concatenated into the SQL text rather than bound as a parameter,
        // so this pattern is what limits which characters reach the statement.
        if (!string.IsNullOrEmpty(name) && !Regex.IsMatch(name, "^[A-Za-z0-9_\\-]+$"))
        {
            return;
        }

        StringBuilder builder = new StringBuilder(StringTable.edr(-923203464));
        // The name sits between two StringTable pieces, after the same leading piece that
        // DropTable uses.
        builder.Append(StringTable.edr(-923203582) + name + StringTable.edr(-923106997));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.ExecuteNonQuery();
        }
    }
}
