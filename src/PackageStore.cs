/*
 * Keeps package option rows in the SQLite table PromotioProductSelectionRules and maps them to
 * PackageOption objects through one shared instance. Every public method takes a connection the
 * caller has already opened, builds its SQL from a StringBuilder helper, binds values as named
 * parameters and runs commands; none of them opens, closes or commits anything itself. The list
 * methods call the single-row method once per element, so each row is its own statement. Public
 * instance methods are marked Synchronized and lock on the one instance, so only one thread uses
 * it at a time. Queries fail with a missing-table error until CreateTable has run on the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

internal sealed class PackageStore
{
    /// <summary>
    /// The one shared instance, created by the first GetInstance call and never replaced.
    /// </summary>
    private static PackageStore instance;

    private PackageStore()
    {
    }

    /// <summary>
    /// Synchronized on a static method locks the type, so two threads making the first call
    /// together still get the same instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PackageStore GetInstance() 
    {
        if (instance == null)
        {
            instance = new PackageStore();
        }

        return instance;
    }

    /// <summary>
    /// IF NOT EXISTS makes repeat calls harmless: an existing table is left as it is, rows
    /// included.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        using (SQLiteCommand cmdCreateTable = connection.CreateCommand())
        {
            cmdCreateTable.CommandText = CreateTableString().ToString();
            cmdCreateTable.ExecuteNonQuery();
        }
    }

    private StringBuilder CreateTableString()
    {
        StringBuilder sb = new StringBuilder("CREATE TABLE IF NOT EXISTS PromotioProductSelectionRules (");
        sb.Append("    Uid VARCHAR NOT NULL,");
        // ID INTEGER PRIMARY KEY makes ID the SQLite rowid alias, so each ID is unique and
        // inserting a duplicate fails.
        sb.Append("    ID INTEGER PRIMARY KEY NOT NULL,");
        sb.Append("    Enable INTEGER NOT NULL,");
        // CreatedDate and UpdatedDate are filled from the item's values on insert and read back
        // through ToString in Convert.
        sb.Append("    CreatedDate DATETIME NOT NULL,");
        sb.Append("    UpdatedDate DATETIME NOT NULL,");
        sb.Append("    PackageName VARCHAR(50) NOT NULL,");
        sb.Append("    OptionQuantity INTEGER NOT NULL");
        sb.Append(");");

        return sb;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public PackageOption FindById(long id,SQLiteConnection connection) 
    {
        // Stays null when no row has the ID, so callers must check for null.
        PackageOption item = null;
        StringBuilder sb = QueryString();
        // The WHERE clause is appended to the shared SELECT text; its leading spaces keep it apart
        // from the table name that ends that text.
        sb.Append("     WHERE ID=@ID");

        using (SQLiteCommand cmdQueryTable = connection.CreateCommand())
        {
            cmdQueryTable.CommandText = sb.ToString();
            cmdQueryTable.Parameters.Add(new SQLiteParameter("@ID", id));

            SQLiteDataReader reader = cmdQueryTable.ExecuteReader();
            // ID is the primary key, so at most one row matches and a single Read is enough.
            if (reader.Read())
            {
                item = Convert(reader);
            }
            reader.Close();
        }

        return item;
    }

    /// <summary>
    /// Returns every row whose Enable equals the given value exactly; a value no row has gives an
    /// empty list, never null.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    // Query All
    public List<PackageOption> FindAllByEnable(int enable,SQLiteConnection connection) 
    {
        List<PackageOption> items = new List<PackageOption>();

        StringBuilder sb = QueryString();
        sb.Append("     WHERE Enable=@Enable");

        using (SQLiteCommand cmdQueryTable = connection.CreateCommand())
        {
            cmdQueryTable.CommandText = sb.ToString();
            cmdQueryTable.Parameters.Add(new SQLiteParameter("@Enable", enable));

            SQLiteDataReader reader = cmdQueryTable.ExecuteReader();
            while (reader.Read())
            {
                items.Add(Convert(reader));
            }
            reader.Close();
        }

        return items;
    }

    /// <summary>
    /// Same as FindAllByEnable without a filter: every row, or an empty list for an empty table.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PackageOption> FindAll(SQLiteConnection connection) 
    {
        List<PackageOption> items = new List<PackageOption>();

        StringBuilder sb = QueryString();

        using (SQLiteCommand cmdQueryTable = connection.CreateCommand())
        {
            cmdQueryTable.CommandText = sb.ToString();

            SQLiteDataReader reader = cmdQueryTable.ExecuteReader();
            while (reader.Read())
            {
                items.Add(Convert(reader));
            }
            reader.Close();
        }

        return items;
    }

    /// <summary>
    /// Shared column list for all three finders; its column names must match the keys read in
    /// Convert, or the lookup by name there fails.
    /// </summary>
    private StringBuilder QueryString()
    {
        StringBuilder sb = new StringBuilder("SELECT ");
        sb.Append("     Uid,");
        sb.Append("     ID,");
        sb.Append("     Enable,");
        sb.Append("     CreatedDate,");
        sb.Append("     UpdatedDate,");
        sb.Append("     PackageName,");
        sb.Append("     OptionQuantity");
        sb.Append(" FROM PromotioProductSelectionRules");

        return sb;
    }

    /// <summary>
    /// Reads the current row by column name and parses numeric columns from their text. For
    /// example, an ID stored as 42 becomes "42" and then 42L.
    /// </summary>
    private PackageOption Convert(System.Data.SQLite.SQLiteDataReader reader)
    {
        return new PackageOption()
        {
            Uid = reader["Uid"].ToString(),
            Id = long.Parse(reader["ID"].ToString()),
            Enable = int.Parse(reader["Enable"].ToString()),
            CreatedDate = reader["CreatedDate"].ToString(),
            UpdatedDate = reader["UpdatedDate"].ToString(),
            PackageName = reader["PackageName"].ToString(),
            OptionQuantity = int.Parse(reader["OptionQuantity"].ToString())
        };
    }

    /// <summary>
    /// count(ID) yields one row, 0 when nothing matches; since ID is unique, a match gives 1 and
    /// the method returns true.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id,SQLiteConnection connection) 
    {
        StringBuilder sb = new StringBuilder("SELECT count(ID) FROM PromotioProductSelectionRules WHERE ID=@ID");

        using (SQLiteCommand cmdQueryTable = connection.CreateCommand())
        {
            cmdQueryTable.CommandText = sb.ToString();
            cmdQueryTable.Parameters.Add(new SQLiteParameter("@ID", id));
            object result = cmdQueryTable.ExecuteScalar();

            // The scalar comes back as an object, so it is turned into text and parsed; a null
            // result counts as not found.
            return (result==null) ? false : int.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// Inserts one row with the caller's own ID; an ID already in the table breaks the primary key
    /// and the command throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    // Insert
    public void Insert(PackageOption item,SQLiteConnection connection) 
    {
        StringBuilder sb = Insertstring();

        using (SQLiteCommand cmdCreateTable = connection.CreateCommand())
        {
            cmdCreateTable.CommandText = sb.ToString();
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@Uid", item.Uid));
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@ID", item.Id));
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@Enable", item.Enable));
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@CreatedDate", item.CreatedDate));
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@UpdatedDate", item.UpdatedDate));
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@PackageName", item.PackageName));
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@OptionQuantity", item.OptionQuantity));
            cmdCreateTable.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Inserts the items in list order and stops at the first failure; rows inserted before it stay
    /// unless the caller rolls back a transaction on the connection. The nested Insert takes the
    /// same lock again, which a Monitor lock allows on the thread that holds it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(List<PackageOption> items, SQLiteConnection connection)
    {
        foreach (PackageOption item in items)
        {
            Insert(item,connection);
        }
    }

    private StringBuilder Insertstring()
    {
        StringBuilder sb = new StringBuilder("INSERT INTO PromotioProductSelectionRules (Uid,ID, Enable, CreatedDate, UpdatedDate, PackageName, OptionQuantity) VALUES");
        sb.Append("	(");
        sb.Append("	  @Uid,");
        sb.Append("	  @ID,");
        sb.Append("	  @Enable,");
        sb.Append("	  @CreatedDate,");
        sb.Append("	  @UpdatedDate,");
        sb.Append("	  @PackageName,");
        sb.Append("	  @OptionQuantity");
        sb.Append(")");

        return sb;
    }

    /// <summary>
    /// Rewrites every column except Uid and ID for the row whose ID matches item.Id, so Uid keeps
    /// the value given at insert. An ID with no row updates nothing and raises no error.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    // Update
    public void Update(PackageOption item, SQLiteConnection connection) 
    {
        StringBuilder sb = UpdateString();

        using (SQLiteCommand cmdCreateTable = connection.CreateCommand())
        {
            cmdCreateTable.CommandText = sb.ToString();
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@Enable", item.Enable));
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@CreatedDate", item.CreatedDate));
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@UpdatedDate", item.UpdatedDate));
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@PackageName", item.PackageName));
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@OptionQuantity", item.OptionQuantity));
            // Parameters are bound by name, so @ID can be added last even though it belongs to the
            // WHERE clause.
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@ID", item.Id));
            cmdCreateTable.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Updates in list order and stops at the first item that throws.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<PackageOption> items, SQLiteConnection connection)
    {
        foreach (PackageOption item in items)
        {
            Update(item,connection);
        }
    }

    private StringBuilder UpdateString()
    {
        StringBuilder sb = new StringBuilder("UPDATE PromotioProductSelectionRules SET ");
        sb.Append("	  Enable =@Enable,");
        sb.Append("	  CreatedDate =@CreatedDate,");
        sb.Append("	  UpdatedDate =@UpdatedDate,");
        sb.Append("	  PackageName =@PackageName,");
        sb.Append("	  OptionQuantity =@OptionQuantity");
        sb.Append(" WHERE");
        sb.Append("	 ID=@ID");

        return sb;
    }

    /// <summary>
    /// Changes only Enable for one row; UpdatedDate is left as it was.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    // Update Single Field
    public void SetEnable(long id,int enable,SQLiteConnection connection) 
    {
        StringBuilder sb = new StringBuilder("UPDATE PromotioProductSelectionRules SET Enable=@Enable WHERE ID=@ID");

        using (SQLiteCommand cmdCreateTable = connection.CreateCommand())
        {
            cmdCreateTable.CommandText = sb.ToString();
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@Enable", enable));
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@ID", id));
            cmdCreateTable.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Deleting an ID that is not present affects no rows and does not throw.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection connection)
    {
        StringBuilder sb = new StringBuilder("DELETE FROM PromotioProductSelectionRules WHERE ID=@ID");

        using (SQLiteCommand cmdCreateTable = connection.CreateCommand())
        {
            cmdCreateTable.CommandText = sb.ToString();
            cmdCreateTable.Parameters.Add(new SQLiteParameter("@ID", id));
            cmdCreateTable.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Deletes one ID per statement in list order; a duplicate ID simply finds nothing the second
    /// time.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteMany(List<long> ids,SQLiteConnection connection) 
    {
        foreach (long id in ids)
        {
            DeleteById(id,connection);
        }
    }

    /// <summary>
    /// Runs a DELETE with no WHERE: every row goes, but the table and its schema remain, so
    /// CreateTable is not needed afterwards.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection connection) 
    {
        StringBuilder sb = new StringBuilder("DELETE FROM PromotioProductSelectionRules");

        using (SQLiteCommand cmdCreateTable = connection.CreateCommand())
        {
            cmdCreateTable.CommandText = sb.ToString();
            cmdCreateTable.ExecuteNonQuery();
        }
    }
}
