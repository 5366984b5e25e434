/*
 * Reads and writes inventory discard line items in a SQLite table through one shared instance
 * obtained from GetInstance. Every public method takes a connection the caller has already opened,
 * and none opens or closes it. Each public method is marked Synchronized, so calls on the shared
 * instance run one at a time. The SQL text is built by joining StringTable fragments in private
 * builders: getOneSQL supplies the select that the lookups extend, and getOneModel turns each row
 * into an InventoryDiscard. The batch methods loop over the single-row ones, and Disable reads a
 * row through FindByUid and writes it back through Update with only Enable changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class DiscardItemDao
{
    /// <summary>
    /// Created on the first call to GetInstance and kept afterwards; the private constructor leaves
    /// GetInstance as the only way to obtain an instance.
    /// </summary>
    private static DiscardItemDao instance;
    private DiscardItemDao()
    {
    }

    /// <summary>
    /// On a static method, Synchronized locks on the type, so two threads racing on the first call
    /// still create only one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static DiscardItemDao GetInstance()
    {
        if (instance == null)
        {
            instance = new DiscardItemDao();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateSchema(SQLiteConnection Conn)
    {
            // The whole create statement from getCreateTable runs as a single command on the
            // caller's connection.
            using (SQLiteCommand cmd = Conn.CreateCommand())
            {
                cmd.CommandText = getCreateTable().ToString();
                cmd.ExecuteNonQuery();
            }
    }

    private StringBuilder getCreateTable()
    {
        // The fragments are joined in the order written, so moving an Append call changes the
        // statement text.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923111966));
        sql.Append(StringTable.edr(-923112027));
        sql.Append(StringTable.edr(-923112084));
        sql.Append(StringTable.edr(-923111721));
        sql.Append(StringTable.edr(-923111778));
        sql.Append(StringTable.edr(-923111871));
        sql.Append(StringTable.edr(-923111928));
        sql.Append(StringTable.edr(-923111437));
        sql.Append(StringTable.edr(-923111494));
        sql.Append(StringTable.edr(-923111555));
        sql.Append(StringTable.edr(-923111644));
        sql.Append(StringTable.edr(-923113233));
        sql.Append(StringTable.edr(-923113386));
        sql.Append(StringTable.edr(-923113447));
        sql.Append(StringTable.edr(-923113019));
        sql.Append(StringTable.edr(-923113039));
        return sql;
    }


    //查询
    [MethodImpl(MethodImplOptions.Synchronized)]
    public InventoryDiscard FindByUid(string uid, SQLiteConnection Conn)
    {
        // Stays null when no row matches, which is why Disable tests for null rather than catching
        // an error.
        InventoryDiscard model = null;
        // getOneSQL returns a new builder on each call, so appending the uid condition here leaves
        // the text used by the list methods unchanged.
        StringBuilder sql = getOneSQL();
        sql.Append(StringTable.edr(-923078865));
        using (SQLiteCommand cmd = Conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            // The uid is bound as a parameter, not spliced into the SQL, under the same key that
            // getOneModel reads for Uid.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));
            SQLiteDataReader rdr = cmd.ExecuteReader();
            // Only the first row is read; if several rows match, the rest are ignored.
            if (rdr.Read())
            {
                model = getOneModel(rdr);
            }
            rdr.Close();
        }
        return model;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<InventoryDiscard> ListByUid(string discardInventoryUid, SQLiteConnection Conn)
    {
        // Returned empty, never null, when no row matches.
        List<InventoryDiscard> list = new List<InventoryDiscard>();
        StringBuilder sql = getOneSQL();
        // The first and last of these three fragments are shared with ListByDiscardInventoryId;
        // only the middle one differs between the two lists.
        sql.Append(StringTable.edr(-923113091));
        sql.Append(StringTable.edr(-923113186));
        sql.Append(StringTable.edr(-923112742));
        using (SQLiteCommand cmd = Conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112720), discardInventoryUid));
            SQLiteDataReader rdr = cmd.ExecuteReader();
            while (rdr.Read())
            {
                list.Add(getOneModel(rdr));
            }
            rdr.Close();
        }
        return list;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<InventoryDiscard> ListByDiscardInventoryId(long discardInventoryId, SQLiteConnection Conn)
    {
        List<InventoryDiscard> list = new List<InventoryDiscard>();
        StringBuilder sql = getOneSQL();
        sql.Append(StringTable.edr(-923113091));
        sql.Append(StringTable.edr(-923112724));
        sql.Append(StringTable.edr(-923112742));
        using (SQLiteCommand cmd = Conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            // Bound as a long, while getOneModel reads the column back as text and parses it with
            // long.Parse.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112790), discardInventoryId));
            SQLiteDataReader rdr = cmd.ExecuteReader();
            while (rdr.Read())
            {
                list.Add(getOneModel(rdr));
            }
            rdr.Close();
        }
        return list;
    }

    private StringBuilder getOneSQL()
    {
        // Builds a fresh select with no filter so that callers can append their own condition.
        // Every column name that getOneModel indexes must appear in this select, or the reader's
        // indexer fails for that row.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923123422));
        sql.Append(StringTable.edr(-923122994));
        sql.Append(StringTable.edr(-923123046));
        sql.Append(StringTable.edr(-923123034));
        sql.Append(StringTable.edr(-923123086));
        sql.Append(StringTable.edr(-923112895));
        sql.Append(StringTable.edr(-923112851));
        sql.Append(StringTable.edr(-923112903));
        sql.Append(StringTable.edr(-923112507));
        sql.Append(StringTable.edr(-923112559));
        sql.Append(StringTable.edr(-923112515));
        return sql;
    }


    private InventoryDiscard getOneModel(SQLiteDataReader rdr)
    {

        // Every value passes through ToString and is parsed back, so a NULL in any numeric column
        // becomes an empty string and the Parse call throws FormatException. Text columns simply
        // read NULL as an empty string. Product and ProductUnitExchange are built from their
        // stored ids alone. An ID_NONE written by Insert therefore comes back as a
        // ProductUnitConversion carrying that id, not as null.
        return new InventoryDiscard()
        {
            Uid = rdr[StringTable.edr(-923100597)].ToString(),
            Id = long.Parse(rdr[StringTable.edr(-923099226)].ToString()),
            Enable = int.Parse(rdr[StringTable.edr(-923101048)].ToString()),
            CreatedDate = rdr[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = rdr[StringTable.edr(-923100572)].ToString(),
            DiscardInventoryUid = rdr[StringTable.edr(-923112720)].ToString(),
            DiscardInventoryId = long.Parse(rdr[StringTable.edr(-923112790)].ToString()),
            Product = new Product2(long.Parse(rdr[StringTable.edr(-923094381)].ToString())),
            ProductUnitExchange = new ProductUnitConversion(long.Parse(rdr[StringTable.edr(-923112631)].ToString())),
            Quantity = decimal.Parse(rdr[StringTable.edr(-923112600)].ToString())
        };
    }

    //检查
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(string uid, SQLiteConnection Conn)
    {
        // The count statement is one fragment, with the uid bound as a parameter.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923112677));
        using (SQLiteCommand cmd = Conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));
            object rdr = cmd.ExecuteScalar();
            // ExecuteScalar returns null when the query yields no row; otherwise the value is
            // parsed as an int, so a count of 2 gives true and a count of 0 gives false.
            return rdr != null && int.Parse(rdr.ToString()) > 0;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(InventoryDiscard rm, SQLiteConnection Conn)
    {
        // One insert statement is run per call, with all ten fields of rm bound by name.
        StringBuilder sql = getIORInsertSQL();
        using (SQLiteCommand cmd = Conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), rm.Uid));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), rm.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), rm.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), rm.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), rm.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112720), rm.DiscardInventoryUid));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112790), rm.DiscardInventoryId));
            // rm.Product must not be null, since its Id is read without a check.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), rm.Product.Id));
            // A missing unit exchange is stored as EntityBase.ID_NONE rather than NULL, which
            // keeps the column parseable by long.Parse in getOneModel.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112631), rm.ProductUnitExchange == null ? EntityBase.ID_NONE : rm.ProductUnitExchange.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112600), rm.Quantity));
            cmd.ExecuteNonQuery();
        }
    }


    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<InventoryDiscard> models, SQLiteConnection Conn)
    {
        // Each item runs as its own statement and no transaction is opened here, so if one Insert
        // throws, the earlier items stay written unless the caller wraps the call in a
        // transaction. Synchronized locks are reentrant, so calling the synchronized Insert from
        // inside this method does not block.
        foreach (InventoryDiscard rm in models)
        {
            Insert(rm, Conn);
        }
    }

    //增加
    private StringBuilder getIORInsertSQL()
    {
        // Every parameter name that Insert binds has to appear in the text assembled here, and the
        // fragment order fixes the statement text.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923110177));
        sql.Append(StringTable.edr(-923110165));
        sql.Append(StringTable.edr(-923110217));
        sql.Append(StringTable.edr(-923110308));
        sql.Append(StringTable.edr(-923110299));
        sql.Append(StringTable.edr(-923110350));
        sql.Append(StringTable.edr(-923109925));
        sql.Append(StringTable.edr(-923109920));
        sql.Append(StringTable.edr(-923110007));
        sql.Append(StringTable.edr(-923110058));
        sql.Append(StringTable.edr(-923110017));
        sql.Append(StringTable.edr(-923110140));
        sql.Append(StringTable.edr(-923110099));
        sql.Append(StringTable.edr(-923109639));
        sql.Append(StringTable.edr(-923110165));
        sql.Append(StringTable.edr(-923109755));
        sql.Append(StringTable.edr(-923109806));
        sql.Append(StringTable.edr(-923109765));
        sql.Append(StringTable.edr(-923109888));
        sql.Append(StringTable.edr(-923109847));
        sql.Append(StringTable.edr(-923109386));
        sql.Append(StringTable.edr(-923109473));
        sql.Append(StringTable.edr(-923109468));
        sql.Append(StringTable.edr(-923109555));
        sql.Append(StringTable.edr(-923109606));
        sql.Append(StringTable.edr(-923109597));
        return sql;
    }
    //修改
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(InventoryDiscard rm, SQLiteConnection Conn)
    {
        // Binds the same ten fields that Insert binds, so the values written come from the whole
        // of rm.
        StringBuilder sql = getUpdateSQL();
        using (SQLiteCommand cmd = Conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), rm.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), rm.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), rm.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), rm.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112720), rm.DiscardInventoryUid));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112790), rm.DiscardInventoryId));
            // As in Insert, Product must not be null, and a null ProductUnitExchange is written as
            // ID_NONE.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), rm.Product.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112631), rm.ProductUnitExchange == null ? EntityBase.ID_NONE : rm.ProductUnitExchange.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923112600), rm.Quantity));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), rm.Uid));
            cmd.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<InventoryDiscard> models, SQLiteConnection Conn)
    {
        // Like InsertAll, this runs one statement per item without its own transaction, so a
        // failure partway through leaves the earlier updates applied.
        foreach (InventoryDiscard rm in models)
        {
            Update(rm, Conn);
        }
    }

    private StringBuilder getUpdateSQL()
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923111217));
        sql.Append(StringTable.edr(-923111241));
        sql.Append(StringTable.edr(-923111297));
        sql.Append(StringTable.edr(-923122203));
        sql.Append(StringTable.edr(-923122259));
        sql.Append(StringTable.edr(-923111385));
        sql.Append(StringTable.edr(-923110929));
        sql.Append(StringTable.edr(-923111081));
        sql.Append(StringTable.edr(-923111137));
        sql.Append(StringTable.edr(-923110713));
        sql.Append(StringTable.edr(-923112338));
        return sql;
    }


    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Disable(string uid, SQLiteConnection Conn)
    {
        // A soft delete: the row is kept and only Enable is changed. CreatedDate and UpdatedDate
        // are written back exactly as they were read.
        InventoryDiscard model = FindByUid(uid, Conn);
        // An unknown uid is ignored without error.
        if (model != null)
        {
            model.Enable = EntityBase.ENABLE_DISABLED;
            Update(model, Conn);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<string> uids, SQLiteConnection Conn)
    {
        // Each uid costs a lookup and an update, and uids that are not found are skipped.
        foreach (string uid in uids)
        {
            Disable(uid, Conn);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection Conn)
    {
        // A fixed statement with no table name supplied by the caller.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923110769));
        using (SQLiteCommand cmd = Conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropNamedTable(string tableName, SQLiteConnection Conn)
    {
        // A name containing any of these quote, bracket, semicolon or space characters makes the
        // method return without running anything. For example, "old items" contains a space, so
        // nothing is dropped and no error is raised. A null name passes this check and is
        // concatenated as an empty string.
        if (tableName != null && tableName.IndexOfAny(new char[] { '\'', '"', '`', '[', ']', ';', ' ' }) >= 0)
        {
            return;
        }
        // Starts from the same fragment that DropTable uses, then places the name between two more
        // fragments.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923110769));
        sql.Append(StringTable.edr(-923110822) + tableName + StringTable.edr(-923106997));
        using (SQLiteCommand cmd = Conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.ExecuteNonQuery();
        }
    }
}
