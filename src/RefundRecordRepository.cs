/*
 * Reads and writes PassProductRefundRecord rows in SQLite through one shared instance. Every
 * statement is assembled from StringTable pieces, and each field is bound under the same key that
 * ReadRecord uses as its column name, so the two must stay in step. Callers pass in the connection
 * and own it: nothing here opens it, closes it or starts a transaction. Synchronized methods lock
 * the single instance, so calls from different threads run one at a time.
 */
using System.Text;
internal sealed class RefundRecordRepository
{
    /// <summary>
    /// Created lazily by GetInstance and never reset, so every caller shares this object and
    /// therefore the same lock.
    /// </summary>
    private static RefundRecordRepository instance = null;

    private RefundRecordRepository()
    {
    }

    /// <summary>
    /// Synchronized on a static method locks the type, so two threads cannot both see null and
    /// build two instances.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static RefundRecordRepository GetInstance()
    {
        if (instance == null)
        {
            instance = new RefundRecordRepository();
        }
        return instance;
    }

    /// <summary>
    /// Executes the statement from BuildCreateTableSql as a single non-query on the caller's
    /// connection.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void CreateTable(System.Data.SQLite.SQLiteConnection connection)
    {
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = BuildCreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Joins nineteen StringTable pieces, in order, into one statement. Each call starts a fresh
    /// builder, so changing the result does not affect later calls.
    /// </summary>
    private System.Text.StringBuilder BuildCreateTableSql()
    {
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923125984));
        sql.Append(StringTable.Get(-923127578));
        sql.Append(StringTable.Get(-923127641));
        sql.Append(StringTable.Get(-923127708));
        sql.Append(StringTable.Get(-923127771));
        sql.Append(StringTable.Get(-923127318));
        sql.Append(StringTable.Get(-923127381));
        sql.Append(StringTable.Get(-923127448));
        sql.Append(StringTable.Get(-923127511));
        sql.Append(StringTable.Get(-923127058));
        sql.Append(StringTable.Get(-923127121));
        sql.Append(StringTable.Get(-923127188));
        sql.Append(StringTable.Get(-923127251));
        sql.Append(StringTable.Get(-923126894));
        sql.Append(StringTable.Get(-923126957));
        sql.Append(StringTable.Get(-923127024));
        sql.Append(StringTable.Get(-923124527));
        sql.Append(StringTable.Get(-923129976));
        sql.Append(StringTable.Get(-923129985));
        return sql;
    }

    /// <summary>
    /// Returns null when no row matches. Otherwise it returns the first row read; only that one row
    /// is consumed, even if the statement yields more.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public PassProductRefundRecord FindById(long id, System.Data.SQLite.SQLiteConnection connection)
    {
        PassProductRefundRecord record = null;
        System.Text.StringBuilder sql = BuildSelectSql();
        // BuildSelectSql returns a new builder on each call, so this appended filter does not leak
        // into FindByEnable's query.
        sql.Append(StringTable.Get(-923097081));
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            // The parameter uses the same key as the id column in ReadRecord, so the statement's
            // placeholder must match it.
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923099226), id));
            System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                record = ReadRecord(reader);
            }
            // The reader is not in a using block, so it is closed here by hand.
            reader.Close();
        }
        return record;
    }

    /// <summary>
    /// Collects every matching row into a new list. When nothing matches, the list is empty rather
    /// than null.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public System.Collections.Generic.List<PassProductRefundRecord> FindByEnable(int enable, System.Data.SQLite.SQLiteConnection connection)
    {
        System.Collections.Generic.List<PassProductRefundRecord> records = new System.Collections.Generic.List<PassProductRefundRecord>();
        System.Text.StringBuilder sql = BuildSelectSql();
        sql.Append(StringTable.Get(-923096590));
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923101048), enable));
            System.Data.SQLite.SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                records.Add(ReadRecord(reader));
            }
            reader.Close();
        }
        return records;
    }

    /// <summary>
    /// Thirteen pieces form the shared select head. FindById and FindByEnable each append their own
    /// filter to it.
    /// </summary>
    private System.Text.StringBuilder BuildSelectSql()
    {
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923124554));
        sql.Append(StringTable.Get(-923124671));
        sql.Append(StringTable.Get(-923124720));
        sql.Append(StringTable.Get(-923124701));
        sql.Append(StringTable.Get(-923124238));
        sql.Append(StringTable.Get(-923124323));
        sql.Append(StringTable.Get(-923124308));
        sql.Append(StringTable.Get(-923124353));
        sql.Append(StringTable.Get(-923124466));
        sql.Append(StringTable.Get(-923124007));
        sql.Append(StringTable.Get(-923123992));
        sql.Append(StringTable.Get(-923124037));
        sql.Append(StringTable.Get(-923124150));
        return sql;
    }

    /// <summary>
    /// Maps the current row by the same keys Insert uses as parameter names. Ids and Enable go
    /// through long.Parse or int.Parse, and Price through decimal.Parse, so a NULL in those columns
    /// (empty text) throws out of FindById or FindByEnable. String columns read a NULL as empty
    /// text, not null.
    /// </summary>
    private PassProductRefundRecord ReadRecord(System.Data.SQLite.SQLiteDataReader reader)
    {
        return new PassProductRefundRecord
        {
            Uid = reader[StringTable.Get(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.Get(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.Get(-923101048)].ToString()),
            CreatedDate = reader[StringTable.Get(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.Get(-923100572)].ToString(),
            CustomerPassProductId = long.Parse(reader[StringTable.Get(-923124203)].ToString()),
            PassProductId = long.Parse(reader[StringTable.Get(-923128622)].ToString()),
            CustomerId = long.Parse(reader[StringTable.Get(-923080364)].ToString()),
            RefundDatetime = reader[StringTable.Get(-923124172)].ToString(),
            Description = reader[StringTable.Get(-923124178)].ToString(),
            Price = decimal.Parse(reader[StringTable.Get(-923123748)].ToString()),
            CashierId = long.Parse(reader[StringTable.Get(-923128676)].ToString())
        };
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool Exists(long id, System.Data.SQLite.SQLiteConnection connection)
    {
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923123768));
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923099226), id));
            // ExecuteScalar gives the first column of the first row, or null when no row comes
            // back. Null yields false; a count of 1 yields true and 0 yields false.
            object count = command.ExecuteScalar();
            return (count != null) && (int.Parse(count.ToString()) > 0);
        }
    }

    /// <summary>
    /// Binds all twelve fields, Uid and Id included, so the caller chooses the key values.
    /// BuildInsertSql must name the same twelve placeholders.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Insert(PassProductRefundRecord record, System.Data.SQLite.SQLiteConnection connection)
    {
        System.Text.StringBuilder sql = BuildInsertSql();
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923100597), record.Uid));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923099226), record.Id));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923101048), record.Enable));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923100559), record.CreatedDate));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923100572), record.UpdatedDate));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923124203), record.CustomerPassProductId));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923128622), record.PassProductId));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923080364), record.CustomerId));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923124172), record.RefundDatetime));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923124178), record.Description));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923123748), record.Price));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923128676), record.CashierId));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs one statement per record. If one insert throws, the earlier ones stay written unless
    /// the caller wraps this in a transaction. The lock is re-entrant, so calling the synchronized
    /// Insert from here does not block. An empty list does nothing.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void InsertRange(System.Collections.Generic.List<PassProductRefundRecord> records, System.Data.SQLite.SQLiteConnection connection)
    {
        foreach (PassProductRefundRecord record in records)
        {
            this.Insert(record, connection);
        }
    }

    /// <summary>
    /// Twenty-nine pieces, appended in order, make the insert statement. Its columns and value
    /// placeholders have to line up with the parameters Insert adds.
    /// </summary>
    private System.Text.StringBuilder BuildInsertSql()
    {
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923123792));
        sql.Append(StringTable.Get(-923123903));
        sql.Append(StringTable.Get(-923123946));
        sql.Append(StringTable.Get(-923123936));
        sql.Append(StringTable.Get(-923125518));
        sql.Append(StringTable.Get(-923125604));
        sql.Append(StringTable.Get(-923125586));
        sql.Append(StringTable.Get(-923125640));
        sql.Append(StringTable.Get(-923125750));
        sql.Append(StringTable.Get(-923125292));
        sql.Append(StringTable.Get(-923125274));
        sql.Append(StringTable.Get(-923125328));
        sql.Append(StringTable.Get(-923125438));
        sql.Append(StringTable.Get(-923125396));
        sql.Append(StringTable.Get(-923125442));
        sql.Append(StringTable.Get(-923125041));
        sql.Append(StringTable.Get(-923125092));
        sql.Append(StringTable.Get(-923125074));
        sql.Append(StringTable.Get(-923125128));
        sql.Append(StringTable.Get(-923125238));
        sql.Append(StringTable.Get(-923124780));
        sql.Append(StringTable.Get(-923124762));
        sql.Append(StringTable.Get(-923124816));
        sql.Append(StringTable.Get(-923124926));
        sql.Append(StringTable.Get(-923124884));
        sql.Append(StringTable.Get(-923124930));
        sql.Append(StringTable.Get(-923122488));
        sql.Append(StringTable.Get(-923122534));
        sql.Append(StringTable.Get(-923122524));
        return sql;
    }

    /// <summary>
    /// Binds every field except Uid, with Id added last. The record's Uid is therefore not used,
    /// and which row changes depends on how the BuildUpdateSql statement uses the Id parameter.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Update(PassProductRefundRecord record, System.Data.SQLite.SQLiteConnection connection)
    {
        System.Text.StringBuilder sql = BuildUpdateSql();
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923101048), record.Enable));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923100559), record.CreatedDate));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923100572), record.UpdatedDate));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923124203), record.CustomerPassProductId));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923128622), record.PassProductId));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923080364), record.CustomerId));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923124172), record.RefundDatetime));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923124178), record.Description));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923123748), record.Price));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923128676), record.CashierId));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923099226), record.Id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Follows the same per-record pattern as InsertRange: each update runs alone, and a failure
    /// partway leaves the earlier updates applied.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateRange(System.Collections.Generic.List<PassProductRefundRecord> records, System.Data.SQLite.SQLiteConnection connection)
    {
        foreach (PassProductRefundRecord record in records)
        {
            this.Update(record, connection);
        }
    }

    /// <summary>
    /// Twelve pieces form the update statement. Its placeholders must match the eleven parameters
    /// Update binds.
    /// </summary>
    private System.Text.StringBuilder BuildUpdateSql()
    {
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923122571));
        sql.Append(StringTable.Get(-923122627));
        sql.Append(StringTable.Get(-923122203));
        sql.Append(StringTable.Get(-923122259));
        sql.Append(StringTable.Get(-923122411));
        sql.Append(StringTable.Get(-923121955));
        sql.Append(StringTable.Get(-923122043));
        sql.Append(StringTable.Get(-923122099));
        sql.Append(StringTable.Get(-923122123));
        sql.Append(StringTable.Get(-923121667));
        sql.Append(StringTable.Get(-923121755));
        sql.Append(StringTable.Get(-923121811));
        return sql;
    }

    /// <summary>
    /// Binds only the enable value and the id, so no full record is needed for this call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, System.Data.SQLite.SQLiteConnection connection)
    {
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923123499));
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923101048), enable));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923099226), id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Binds only the id. The affected-row count from ExecuteNonQuery is discarded, so a missing id
    /// is not reported.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteById(long id, System.Data.SQLite.SQLiteConnection connection)
    {
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923123580));
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.Get(-923099226), id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Deletes the ids one at a time through DeleteById, which the re-entrant lock allows. A
    /// duplicate id simply runs a second delete.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteByIds(System.Collections.Generic.List<long> ids, System.Data.SQLite.SQLiteConnection connection)
    {
        foreach(long id in ids)
        {
            DeleteById(id, connection);
        }
    }

    /// <summary>
    /// Executes a single fixed statement with no parameters on the caller's connection.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DropTable(System.Data.SQLite.SQLiteConnection connection)
    {
        System.Text.StringBuilder sql = new System.Text.StringBuilder(StringTable.Get(-923123598));
        using (System.Data.SQLite.SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
    }
}
