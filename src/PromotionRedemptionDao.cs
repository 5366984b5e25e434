/*
 * Stores PromotionRuleKey records in one SQLite table through a single shared instance. Every SQL
 * fragment and every parameter or column name is fetched from StringTable by numeric key. Read
 * methods start from BuildSelectSql, may append one filter fragment, and map each row through
 * ReadRecord; write methods pair a built statement with parameters taken from the record. The
 * caller owns the SQLiteConnection: nothing here opens it, closes it or starts a transaction, so
 * the batch methods are only all-or-nothing when the caller wraps them in one. Public methods are
 * Synchronized, so calls on the shared instance run one at a time.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
internal sealed class PromotionRedemptionDao
{
    // ------------------------------------------------------------------------------
    // Singleton and Construction
    // ------------------------------------------------------------------------------
    private static PromotionRedemptionDao instance;

    private PromotionRedemptionDao()
    {
    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads racing on the first call
    /// cannot both see null and build two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionRedemptionDao GetInstance()
    {
        if (instance == null)
        {
            instance = new PromotionRedemptionDao();
        }
        return instance;
    }
    /// <summary>
    /// Synchronized on an instance method locks on the instance itself. Because that lock is
    /// reentrant, InsertAll, UpdateAll and DeleteAll can call Insert, Update and Delete without
    /// blocking themselves.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = BuildCreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Concatenates the create-table text from fixed fragments in the order appended; reordering or
    /// dropping an Append changes the SQL sent to the database.
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923206665));
        sql.Append(StringTable.Get(-923206749));
        sql.Append(StringTable.Get(-923206801));
        sql.Append(StringTable.Get(-923206904));
        sql.Append(StringTable.Get(-923269900));
        sql.Append(StringTable.Get(-923269999));
        sql.Append(StringTable.Get(-923270051));
        sql.Append(StringTable.Get(-923270135));
        sql.Append(StringTable.Get(-923269643));
        sql.Append(StringTable.Get(-923269727));
        sql.Append(StringTable.Get(-923269779));
        sql.Append(StringTable.Get(-923269415));
        sql.Append(StringTable.Get(-923269499));
        return sql;
    }
    /// <summary>
    /// Returns the first row matching id, or null when the reader has no row; any rows past the
    /// first are not read.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionRuleKey FindById(long id, SQLiteConnection connection)
    {
        PromotionRuleKey result = null;
        StringBuilder sql = BuildSelectSql();
        // The filter fragment is appended straight onto the select text, so it must read as a
        // continuation of BuildSelectSql's output.
        sql.Append(StringTable.Get(-923097081));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            // The same StringTable key names this parameter and, in ReadRecord, the column read
            // back, so one string serves both roles.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), (object)id));
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                result = this.ReadRecord(reader);
            }
            reader.Close();
        }
        return result;
    }
    /// <summary>
    /// Collects every matching row into a new list; no match gives an empty list, never null.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionRuleKey> FindByEnable(int enable, SQLiteConnection connection)
    {
        List<PromotionRuleKey> result = new List<PromotionRuleKey>();
        StringBuilder sql = BuildSelectSql();
        sql.Append(StringTable.Get(-923096590));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), (object)enable));
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                result.Add(this.ReadRecord(reader));
            }
            reader.Close();
        }
        return result;
    }
    /// <summary>
    /// Works like FindByEnable but appends no filter, so every row in the table is mapped.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionRuleKey> FindAll(SQLiteConnection connection)
    {
        List<PromotionRuleKey> result = new List<PromotionRuleKey>();
        StringBuilder sql = BuildSelectSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                result.Add(this.ReadRecord(reader));
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>
    /// Returns a fresh StringBuilder rather than a string, so FindById and FindByEnable can append
    /// their filter fragment before calling ToString.
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923269519));
        sql.Append(StringTable.Get(-923269617));
        sql.Append(StringTable.Get(-923269179));
        sql.Append(StringTable.Get(-923269245));
        sql.Append(StringTable.Get(-923269287));
        sql.Append(StringTable.Get(-923269353));
        sql.Append(StringTable.Get(-923269331));
        sql.Append(StringTable.Get(-923270933));
        sql.Append(StringTable.Get(-923271007));
        sql.Append(StringTable.Get(-923271041));
        return sql;
    }
    /// <summary>
    /// Maps the current row by reading each column by name and calling ToString on it. The numeric
    /// fields are then parsed, so a NULL or non-numeric value in Id, Enable or any of the four
    /// other id columns makes long.Parse or int.Parse throw, and the whole Find call fails. Uid and
    /// the two date fields are kept as the strings read.
    /// </summary>
    private PromotionRuleKey ReadRecord(SQLiteDataReader reader)
    {
        return new PromotionRuleKey()
        {
            Uid = reader[StringTable.Get(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.Get(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.Get(-923101048)].ToString()),
            CreatedDate = reader[StringTable.Get(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.Get(-923100572)].ToString(),
            PromotionRuleId = long.Parse(reader[StringTable.Get(-923020085)].ToString()),
            PromotionProductRedemptionGroupId = long.Parse(reader[StringTable.Get(-923271115)].ToString()),
            ProductId = long.Parse(reader[StringTable.Get(-923094381)].ToString()),
            PromotionOptionPackageId = long.Parse(reader[StringTable.Get(-923220102)].ToString()),
        };
    }
    /// <summary>
    /// Runs one fixed statement bound to id and reads ExecuteScalar, which gives null when there is
    /// no result row. The result counts as present only when its text parses to an int above zero,
    /// so 1 gives true and 0 gives false. A non-integer scalar makes int.Parse throw.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923270719));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), (object)id));
            object count = command.ExecuteScalar();
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }
    /// <summary>
    /// Binds all nine fields of the record, Uid and Id included, under the same names ReadRecord
    /// reads them by.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(PromotionRuleKey record, SQLiteConnection connection)
    {
        StringBuilder sql = BuildInsertSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), (object)record.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), (object)record.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), (object)record.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), (object)record.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), (object)record.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923020085), (object)record.PromotionRuleId));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923271115), (object)record.PromotionProductRedemptionGroupId));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923094381), (object)record.ProductId));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923220102), (object)record.PromotionOptionPackageId));
            command.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// Inserts the records one at a time on the given connection. An exception stops the loop and
    /// leaves the earlier records inserted unless the caller's transaction is rolled back.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<PromotionRuleKey> records, SQLiteConnection connection)
    {
        foreach (PromotionRuleKey record in records)
        {
            this.Insert(record, connection);
        }
    }

    /// <summary>
    /// Built from fixed fragments appended in order, like the other Build methods.
    /// </summary>
    private StringBuilder BuildInsertSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923270771));
        sql.Append(StringTable.Get(-923270841));
        sql.Append(StringTable.Get(-923270887));
        sql.Append(StringTable.Get(-923270868));
        sql.Append(StringTable.Get(-923270429));
        sql.Append(StringTable.Get(-923270474));
        sql.Append(StringTable.Get(-923270587));
        sql.Append(StringTable.Get(-923270632));
        sql.Append(StringTable.Get(-923270609));
        sql.Append(StringTable.Get(-923270174));
        sql.Append(StringTable.Get(-923270223));
        sql.Append(StringTable.Get(-923270332));
        sql.Append(StringTable.Get(-923270370));
        sql.Append(StringTable.Get(-923267888));
        sql.Append(StringTable.Get(-923267865));
        sql.Append(StringTable.Get(-923267910));
        sql.Append(StringTable.Get(-923268023));
        sql.Append(StringTable.Get(-923268068));
        sql.Append(StringTable.Get(-923267629));
        sql.Append(StringTable.Get(-923267610));
        sql.Append(StringTable.Get(-923267659));
        sql.Append(StringTable.Get(-923267768));
        sql.Append(StringTable.Get(-923267809));
        return sql;
    }
    /// <summary>
    /// Binds eight fields, with Id added last alongside the column values. Uid is not bound, so
    /// this command carries no value for it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(PromotionRuleKey record, SQLiteConnection connection)
    {
        StringBuilder sql = BuildUpdateSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), (object)record.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), (object)record.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), (object)record.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923020085), (object)record.PromotionRuleId));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923271115), (object)record.PromotionProductRedemptionGroupId));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923094381), (object)record.ProductId));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923220102), (object)record.PromotionOptionPackageId));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), (object)record.Id));
            command.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// Updates the records one at a time; as with InsertAll, a failure stops the loop partway
    /// through the list.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<PromotionRuleKey> records, SQLiteConnection connection)
    {
        foreach (PromotionRuleKey record in records)
        {
            Update(record, connection);
        }
    }

    private StringBuilder BuildUpdateSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923267375));
        sql.Append(StringTable.Get(-923081598));
        sql.Append(StringTable.Get(-923081555));
        sql.Append(StringTable.Get(-923081627));
        sql.Append(StringTable.Get(-923223609));
        sql.Append(StringTable.Get(-923267440));
        sql.Append(StringTable.Get(-923206243));
        sql.Append(StringTable.Get(-923267469));
        sql.Append(StringTable.Get(-923093411));
        return sql;
    }
    /// <summary>
    /// Binds only the enable value and id, so no other field of the row is sent.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SetEnable(long id, int enable, SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923267550));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), (object)enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), (object)id));
            command.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// Removes by id with one statement. The affected-row count from ExecuteNonQuery is ignored, so
    /// an id with no row raises nothing here.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long id, SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923267183));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), (object)id));
            command.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// Deletes the ids in list order. A null list throws before any delete, and an empty list does
    /// nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> ids, SQLiteConnection connection)
    {
        foreach (long id in ids)
        {
            Delete(id, connection);
        }
    }
    /// <summary>
    /// Runs one fixed statement from StringTable with no parameters on the caller's connection.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923267261));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
    }
}
