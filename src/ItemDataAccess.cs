/*
 * Stores download items in one SQLite table, Bookmark_sqllite. It creates the table, reads rows
 * into DownloadItem objects, and inserts, updates, disables and deletes them. A single lazily
 * created instance is shared, and every public method is marked Synchronized, so concurrent calls
 * on that instance are serialized. Callers pass an already open connection each time; each method
 * creates and disposes its own command on it but never opens, closes or commits the connection.
 * Every SELECT starts from BuildSelectSql and every row is mapped by ReadItem, so the column list
 * and ReadItem must change together.
 */
using App.Customers;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class ItemDataAccess
{
    /// <summary>
    /// Holds the one shared instance; null until the first GetInstance call.
    /// </summary>
    private static ItemDataAccess instance;

    private ItemDataAccess()
    {
    }

    /// <summary>
    /// Locks on the type, so two threads calling at once cannot both see null and build separate
    /// instances; every later call returns the object made by the first.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ItemDataAccess GetInstance()
    {
        if (ItemDataAccess.instance == null)
        {
            ItemDataAccess.instance = new ItemDataAccess();
        }
        return ItemDataAccess.instance;
    }

    /// <summary>
    /// Can run on every startup: IF NOT EXISTS makes it do nothing when the table is already there,
    /// and it leaves an existing table's columns unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateSchema(SQLiteConnection sqliteConn)
    {
        using (SQLiteCommand sqliteCommand = sqliteConn.CreateCommand())
        {
            sqliteCommand.CommandText = this.BuildCreateSql().ToString();
            sqliteCommand.ExecuteNonQuery();
        }
    }

    private StringBuilder BuildCreateSql()
    {
        // Only uid is declared unique on its own; id is not, so several rows may share one id.
        // FindById then maps just the first row read, while UpdateItem and DeleteById act on all
        // rows with that id.
        StringBuilder stringBuilder = new StringBuilder("CREATE TABLE IF NOT EXISTS [Bookmark_sqllite] (");
        stringBuilder.Append("[uid] VARCHAR(36) NOT NULL PRIMARY KEY, ");
        stringBuilder.Append("[id] BIGINT NOT NULL, ");
        stringBuilder.Append("[enable] INT NOT NULL DEFAULT 0, ");
        stringBuilder.Append("[ct] VARCHAR(36), ");
        stringBuilder.Append("[ut] VARCHAR(36), ");
        stringBuilder.Append("[type] INT NOT NULL default 0, ");
        stringBuilder.Append("[fid] BIGINT NOT NULL default 0, ");
        stringBuilder.Append("[name] NVARCHAR(32), ");
        stringBuilder.Append("[path] NVARCHAR(256), ");
        // InsertItem never writes this column, so new rows start at 0; UpdateItem only changes
        // rows where it is still 0.
        stringBuilder.Append("[downloaded] INT NOT NULL default 0, ");
        stringBuilder.Append("CONSTRAINT uc_uid UNIQUE ([uid], [id]));");
        return stringBuilder;
    }

    /// <summary>
    /// Returns null when no row has this id; when several do, only the first row the reader yields
    /// is mapped.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DownloadItem FindById(long id, SQLiteConnection sqlConn)
    {
        DownloadItem bookmark = null;
        StringBuilder StringBuilder = this.BuildSelectSql();
        StringBuilder.Append(" WHERE [id] = @Id ");
        using (SQLiteCommand sqliteCommand = sqlConn.CreateCommand())
        {
            sqliteCommand.CommandText = StringBuilder.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("id", id));
            SQLiteDataReader sqliteReader = sqliteCommand.ExecuteReader();
            if (sqliteReader.Read())
            {
                bookmark = this.ReadItem(sqliteReader);
            }
            sqliteReader.Close();
        }
        return bookmark;
    }

    /// <summary>
    /// Filters on type and on further clauses appended from StringTable, binds a type and an fid
    /// parameter, and returns the first matching row or null.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DownloadItem FindByTypeAndBid(int type, long bid, SQLiteConnection sqlConn)
    {
        DownloadItem bookmark = null;
        StringBuilder StringBuilder = this.BuildSelectSql();
        StringBuilder.Append(" WHERE [type] = @Type");
        // These three fragments follow the type filter in this order; GetByType reuses the last
        // two and GetFilteredItems the middle one.
        StringBuilder.Append(StringTable.edr(-923202753));
        StringBuilder.Append(StringTable.edr(-923096619));
        StringBuilder.Append(StringTable.edr(-923099373));
        using (SQLiteCommand sqliteCommand = sqlConn.CreateCommand())
        {
            sqliteCommand.CommandText = StringBuilder.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("type", type));
            sqliteCommand.Parameters.Add(new SQLiteParameter("fid", bid));
            SQLiteDataReader sqliteReader = sqliteCommand.ExecuteReader();
            if (sqliteReader.Read())
            {
                bookmark = this.ReadItem(sqliteReader);
            }
            sqliteReader.Close();
        }
        return bookmark;
    }

    /// <summary>
    /// Returns all matching rows, or an empty list rather than null when none match; type is bound
    /// as a long even though the column is INT.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<DownloadItem> GetByType(long type, SQLiteConnection sqlConn)
    {
        List<DownloadItem> bookmarks = new List<DownloadItem>();
        StringBuilder stringBuilder = this.BuildSelectSql();
        stringBuilder.Append(" WHERE [type] = @Type");
        stringBuilder.Append(StringTable.edr(-923096619));
        stringBuilder.Append(StringTable.edr(-923099373));
        using (SQLiteCommand sqliteCommand = sqlConn.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("type", type));
            SQLiteDataReader sqliteReader = sqliteCommand.ExecuteReader();
            while (sqliteReader.Read())
            {
                bookmarks.Add(this.ReadItem(sqliteReader));
            }
            sqliteReader.Close();
        }
        return bookmarks;
    }

    /// <summary>
    /// Works like GetByType with type fixed at 1 in the SQL text itself, so no parameter is bound,
    /// and only one extra fragment is appended.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<DownloadItem> GetFilteredItems(SQLiteConnection sqlConn)
    {
        List<DownloadItem> bookmarks = new List<DownloadItem>();
        StringBuilder StringBuilder = this.BuildSelectSql();
        StringBuilder.Append(" WHERE [type] = 1");
        StringBuilder.Append(StringTable.edr(-923096619));
        using (SQLiteCommand sqliteCommand = sqlConn.CreateCommand())
        {
            sqliteCommand.CommandText = StringBuilder.ToString();
            SQLiteDataReader sqliteReader = sqliteCommand.ExecuteReader();
            while (sqliteReader.Read())
            {
                bookmarks.Add(this.ReadItem(sqliteReader));
            }
            sqliteReader.Close();
        }
        return bookmarks;
    }

    /// <summary>
    /// Runs one UPDATE per item on the caller's connection with no transaction of its own; if one
    /// throws, earlier items stay updated and later ones are skipped, unless the caller rolls back
    /// a transaction it opened.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<DownloadItem> bookmarks, SQLiteConnection sqlConn)
    {
        using (List<DownloadItem>.Enumerator enumerator = bookmarks.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DownloadItem bookmark = enumerator.Current;
                this.UpdateItem(bookmark, sqlConn);
            }
        }
    }

    /// <summary>
    /// Returns every row in the table with no filter; an empty table gives an empty list.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<DownloadItem> GetAllItems(SQLiteConnection sqlConn)
    {
        List<DownloadItem> bookmarks = new List<DownloadItem>();
        StringBuilder stringBuilder = this.BuildSelectSql();
        using (SQLiteCommand sqliteCommand = sqlConn.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            SQLiteDataReader sqliteReader = sqliteCommand.ExecuteReader();
            while (sqliteReader.Read())
            {
                bookmarks.Add(this.ReadItem(sqliteReader));
            }
            sqliteReader.Close();
        }
        return bookmarks;
    }

    /// <summary>
    /// Builds a new builder on each call, so callers can append WHERE clauses without affecting one
    /// another; the selected names are exactly the ones ReadItem looks up.
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        StringBuilder stringBuilder = new StringBuilder("SELECT");
        stringBuilder.Append(" [uid],");
        stringBuilder.Append(" [id],");
        stringBuilder.Append(" [enable],");
        stringBuilder.Append(" [ct],");
        stringBuilder.Append(" [ut],");
        stringBuilder.Append(" [type],");
        stringBuilder.Append(" [fid],");
        stringBuilder.Append(" [name],");
        stringBuilder.Append(" [path],");
        stringBuilder.Append(" [downloaded]");
        stringBuilder.Append(" FROM [Bookmark_sqllite]");
        return stringBuilder;
    }

    /// <summary>
    /// Maps the reader's current row. id, enable and type go through Parse and throw on text that
    /// is not a number, while fid and downloaded fall back to a default instead.
    /// </summary>
    private DownloadItem ReadItem(SQLiteDataReader idr)
    {

        DownloadItem bookmark = new DownloadItem
        {
            Uid = idr["uid"].ToString(),
            Id = long.Parse(idr["id"].ToString()),
            Enable = int.Parse(idr["enable"].ToString()),
            CreatedDate = idr["ct"].ToString(),
            UpdatedDate = idr["ut"].ToString(),
            Btype = int.Parse(idr["type"].ToString())
        };
        int num;
        // fid is BIGINT but is parsed as int: 5 gives BusinessId 5, while 3000000000, which is
        // above int.MaxValue, fails TryParse and gives 0.
        bool flag = int.TryParse(idr["fid"].ToString(), out num);
        bookmark.BusinessId = flag ? num : 0;
        bookmark.Name = idr["name"].ToString();
        bookmark.Path = idr["path"].ToString();
        int num2;
        flag = int.TryParse(idr["downloaded"].ToString(), out num2);
        // Only an exact 1 counts as downloaded; 0, 2 or text that does not parse all give false.
        bookmark.IsDownloaded = (flag && num2 == 1);
        return bookmark;
    }

    /// <summary>
    /// COUNT(*) gives a single number, for example 2 when two rows share the id, and any value
    /// above 0 means true.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection sqlConn)
    {
        StringBuilder stringBuilder = new StringBuilder("SELECT COUNT(*) FROM Bookmark_sqllite WHERE id=@id");
        bool flag;
        using (SQLiteCommand sqliteCommand = sqlConn.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("id", id));
            object scalar = sqliteCommand.ExecuteScalar();
            flag = (scalar != null && int.Parse(scalar.ToString()) > 0);
        }
        return flag;
    }

    /// <summary>
    /// Writes nine columns from the item and leaves downloaded at its default of 0. A uid that is
    /// already present violates the primary key, and the SQLite exception reaches the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertItem(DownloadItem bookmark, SQLiteConnection sqlConn)
    {
        StringBuilder stringBuilder = this.BuildInsertSql();
        using (SQLiteCommand sqliteCommand = sqlConn.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("uid", bookmark.Uid));
            sqliteCommand.Parameters.Add(new SQLiteParameter("id", bookmark.Id));
            sqliteCommand.Parameters.Add(new SQLiteParameter("enable", bookmark.Enable));
            sqliteCommand.Parameters.Add(new SQLiteParameter("ct", bookmark.CreatedDate));
            sqliteCommand.Parameters.Add(new SQLiteParameter("ut", bookmark.UpdatedDate));
            sqliteCommand.Parameters.Add(new SQLiteParameter("type", bookmark.Btype));
            sqliteCommand.Parameters.Add(new SQLiteParameter("fid", bookmark.BusinessId));
            sqliteCommand.Parameters.Add(new SQLiteParameter("name", bookmark.Name));
            sqliteCommand.Parameters.Add(new SQLiteParameter("path", bookmark.Path));
            sqliteCommand.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Inserts the items one at a time in list order; the first failure stops the loop, and items
    /// already inserted remain unless the caller's transaction rolls back.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<DownloadItem> bookmarks, SQLiteConnection sqlConn)
    {
        using (List<DownloadItem>.Enumerator enumerator = bookmarks.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DownloadItem bookmark = enumerator.Current;
                this.InsertItem(bookmark, sqlConn);
            }
        }
    }

    /// <summary>
    /// The column list and the VALUES placeholders are in the same order, and their names match the
    /// parameters InsertItem binds.
    /// </summary>
    private StringBuilder BuildInsertSql()
    {
        StringBuilder stringBuilder = new StringBuilder("INSERT INTO [Bookmark_sqllite] (");
        stringBuilder.Append(" [uid],");
        stringBuilder.Append(" [id],");
        stringBuilder.Append(" [enable],");
        stringBuilder.Append(" [ct],");
        stringBuilder.Append(" [ut],");
        stringBuilder.Append(" [type],");
        stringBuilder.Append(" [fid],");
        stringBuilder.Append(" [name],");
        stringBuilder.Append(" [path])");
        stringBuilder.Append(" VALUES (");
        stringBuilder.Append("@uid, ");
        stringBuilder.Append("@id, ");
        stringBuilder.Append("@enable, ");
        stringBuilder.Append("@ct, ");
        stringBuilder.Append("@ut, ");
        stringBuilder.Append("@type, ");
        stringBuilder.Append("@fid, ");
        stringBuilder.Append("@name, ");
        stringBuilder.Append("@path)");
        return stringBuilder;
    }

    /// <summary>
    /// Overwrites every column except uid, id and downloaded on all not-yet-downloaded rows with
    /// the item's id. When no row qualifies, nothing changes and no error is raised, because the
    /// affected-row count is ignored.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateItem(DownloadItem bookmark, SQLiteConnection sqlConn)
    {
        StringBuilder stringBuilder = this.BuildUpdateSql();
        using (SQLiteCommand sqliteCommand = sqlConn.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            sqliteCommand.Parameters.Add(new SQLiteParameter("enable", bookmark.Enable));
            sqliteCommand.Parameters.Add(new SQLiteParameter("ct", bookmark.CreatedDate));
            sqliteCommand.Parameters.Add(new SQLiteParameter("ut", bookmark.UpdatedDate));
            sqliteCommand.Parameters.Add(new SQLiteParameter("type", bookmark.Btype));
            sqliteCommand.Parameters.Add(new SQLiteParameter("fid", bookmark.BusinessId));
            sqliteCommand.Parameters.Add(new SQLiteParameter("name", bookmark.Name));
            sqliteCommand.Parameters.Add(new SQLiteParameter("path", bookmark.Path));
            // These parameters are added in a different order from the SQL text; binding is by
            // name, so the order has no effect.
            sqliteCommand.Parameters.Add(new SQLiteParameter("id", bookmark.Id));
            sqliteCommand.ExecuteNonQuery();
        }
    }

    private StringBuilder BuildUpdateSql()
    {
        StringBuilder stringBuilder = new StringBuilder("UPDATE [Bookmark_sqllite] SET");
        stringBuilder.Append(" [enable]=@enable,");
        stringBuilder.Append(" [ct]=@ct,");
        stringBuilder.Append(" [ut]=@ut,");
        stringBuilder.Append(" [type]=@type,");
        stringBuilder.Append(" [fid]=@fid,");
        stringBuilder.Append(" [name]=@name,");
        stringBuilder.Append(" [path]=@path ");
        stringBuilder.Append(" WHERE [id] = @id");
        // Rows already marked downloaded are never changed by UpdateItem, and so neither
        // DisableById nor UpdateAll can change them.
        stringBuilder.Append(" AND [downloaded] = 0");
        return stringBuilder;
    }

    /// <summary>
    /// Reads the first row with this id, sets Enable to EntityBase.ENABLE_DISABLED and writes it
    /// back through UpdateItem; an unknown id does nothing. Because UpdateItem matches on id, every
    /// undownloaded row with that id receives the first row's values.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableById(long id, SQLiteConnection sqlConn)
    {
        DownloadItem bookmark = this.FindById(id, sqlConn);
        if (bookmark != null)
        {
            bookmark.Enable = EntityBase.ENABLE_DISABLED;
            this.UpdateItem(bookmark, sqlConn);
        }
    }

    /// <summary>
    /// Handles the ids one at a time, with a read and an update for each; a duplicate id is simply
    /// disabled again.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAllByIds(List<long> ids, SQLiteConnection sqlConn)
    {
        using (List<long>.Enumerator enumerator = ids.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                long id = enumerator.Current;
                this.DisableById(id, sqlConn);
            }
        }
    }

    /// <summary>
    /// Removes every row with this id, downloaded or not; an id with no rows is not an error.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection sqlConn)
    {
        StringBuilder sb = new StringBuilder("DELETE FROM [Bookmark_sqllite] ");
        sb.Append(" WHERE [id] = @id");

        using (SQLiteCommand cmd = sqlConn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter("id", id));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Empties the table but keeps it, so it can be reused without calling CreateSchema again.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection sqlConn)
    {
        StringBuilder stringBuilder = new StringBuilder("DELETE FROM [Bookmark_sqllite]");
        using (SQLiteCommand sqliteCommand = sqlConn.CreateCommand())
        {
            sqliteCommand.CommandText = stringBuilder.ToString();
            sqliteCommand.ExecuteNonQuery();
        }
    }
}
