/*
 * Stores promotion target rows in a local SQLite table. It creates and drops the table, reads rows
 * by id, by enable flag or all at once, and inserts, updates, re-flags or deletes them. All SQL
 * text and parameter names are assembled from StringTable fragments, and ReadRecord turns each
 * result row into a PromotionTarget. One lazily created instance serves every caller, and each
 * public method holds that instance's lock. The caller supplies and owns the SQLiteConnection,
 * which no method here opens or closes.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class PromotionProductSelectionRuleRepository
{
    /// <summary>
    /// Created on first GetInstance call and never replaced afterwards.
    /// </summary>
    private static PromotionProductSelectionRuleRepository instance;

    private PromotionProductSelectionRuleRepository()
    {
    }

    /// <summary>
    /// A synchronized static method locks on the type, so two threads racing on first use still get
    /// the same instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionProductSelectionRuleRepository GetInstance()
    {
        if (instance == null)
        {
            instance = new PromotionProductSelectionRuleRepository();
        }
        return instance;
    }

    /// <summary>
    /// Runs the statement built by BuildCreateTableSql on the caller's connection; any SQLite error
    /// propagates to the caller.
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
    /// Concatenates the fragments in a fixed order; reordering or dropping one changes the
    /// statement. Each call returns a fresh builder.
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923266624));
        sql.Append(StringTable.Get(-923268903));
        sql.Append(StringTable.Get(-923268985));
        sql.Append(StringTable.Get(-923268960));
        sql.Append(StringTable.Get(-923269010));
        sql.Append(StringTable.Get(-923269109));
        sql.Append(StringTable.Get(-923268623));
        sql.Append(StringTable.Get(-923266674));
        sql.Append(StringTable.Get(-923266700));
        sql.Append(StringTable.Get(-923266782));
        sql.Append(StringTable.Get(-923266328));
        sql.Append(StringTable.Get(-923266474));
        sql.Append(StringTable.Get(-923268763));
        return sql;
    }

    /// <summary>
    /// Appends an id filter to the shared SELECT and binds id under the same parameter name the
    /// other methods use for the id column. Only the first row is read, and null is returned when
    /// no row matches.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionTarget GetById(long id, SQLiteConnection connection)
    {
        PromotionTarget result = null;
        StringBuilder sql = BuildSelectSql();
        sql.Append(StringTable.Get(-923097081));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                result = ReadRecord(reader);
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>
    /// Returns every row whose enable column matches the argument, in reader order. When none match
    /// it returns an empty list, not null.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionTarget> GetByEnable(int enable, SQLiteConnection connection)
    {
        List<PromotionTarget> result = new List<PromotionTarget>();
        StringBuilder sql = BuildSelectSql();
        sql.Append(StringTable.Get(-923096590));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), enable));
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                result.Add(ReadRecord(reader));
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>
    /// Runs the shared SELECT with no filter and no parameters.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionTarget> GetAll(SQLiteConnection connection)
    {
        List<PromotionTarget> result = new List<PromotionTarget>();
        StringBuilder sql = BuildSelectSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                result.Add(ReadRecord(reader));
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>
    /// Shared prefix for all three readers. GetById and GetByEnable append their filter fragment to
    /// it, so its column list must cover every column that ReadRecord looks up.
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923268397));
        sql.Append(StringTable.Get(-923268373));
        sql.Append(StringTable.Get(-923268445));
        sql.Append(StringTable.Get(-923268485));
        sql.Append(StringTable.Get(-923266532));
        sql.Append(StringTable.Get(-923266092));
        sql.Append(StringTable.Get(-923266068));
        sql.Append(StringTable.Get(-923266140));
        sql.Append(StringTable.Get(-923266180));
        sql.Append(StringTable.Get(-923266252));
        return sql;
    }

    /// <summary>
    /// Looks up each column by name and converts it through ToString. Id, Enable,
    /// PromotionProductSelectionRuleId, EntityKey and IncludeType then go through long.Parse or
    /// int.Parse, so a NULL or non-numeric value in those columns throws FormatException. The text
    /// columns come back as their string form.
    /// </summary>
    private PromotionTarget ReadRecord(SQLiteDataReader reader)
    {
        return new PromotionTarget
        {
            Uid = reader[StringTable.Get(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.Get(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.Get(-923101048)].ToString()),
            CreatedDate = reader[StringTable.Get(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.Get(-923100572)].ToString(),
            PromotionProductSelectionRuleId = long.Parse(reader[StringTable.Get(-923222060)].ToString()),
            EntityType = reader[StringTable.Get(-923263796)].ToString(),
            EntityKey = long.Parse(reader[StringTable.Get(-923263774)].ToString()),
            IncludeType = int.Parse(reader[StringTable.Get(-923263853)].ToString())
        };
    }

    /// <summary>
    /// Reads a scalar count for the given id. A null scalar or a count of zero yields false; a
    /// scalar of 1 parses to 1 and returns true.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923263866));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            object count = command.ExecuteScalar();
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }

    /// <summary>
    /// Binds all nine fields, Uid and Id included, by name. These names must match the placeholders
    /// in BuildInsertSql.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(PromotionTarget record, SQLiteConnection connection)
    {
        StringBuilder sql = BuildInsertSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), record.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), record.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), record.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), record.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), record.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923222060), record.PromotionProductSelectionRuleId));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923263796), record.EntityType));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923263774), record.EntityKey));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923263853), record.IncludeType));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs one command per record under the same lock, which is reentrant, so the call into Insert
    /// does not block. No transaction is opened here. If one insert throws, the earlier ones stay
    /// written unless the caller wrapped the connection in a transaction. An empty list does
    /// nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRange(List<PromotionTarget> records, SQLiteConnection connection)
    {
        foreach (PromotionTarget record in records)
        {
            Insert(record, connection);
        }
    }

    /// <summary>
    /// Builds the INSERT from fixed fragments. Their placeholder names must agree with the
    /// parameter names bound in Insert.
    /// </summary>
    private StringBuilder BuildInsertSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923263881));
        sql.Append(StringTable.Get(-923084509));
        sql.Append(StringTable.Get(-923084067));
        sql.Append(StringTable.Get(-923084037));
        sql.Append(StringTable.Get(-923084144));
        sql.Append(StringTable.Get(-923084148));
        sql.Append(StringTable.Get(-923084115));
        sql.Append(StringTable.Get(-923263950));
        sql.Append(StringTable.Get(-923263549));
        sql.Append(StringTable.Get(-923263520));
        sql.Append(StringTable.Get(-923263565));
        sql.Append(StringTable.Get(-923084252));
        sql.Append(StringTable.Get(-923083834));
        sql.Append(StringTable.Get(-923084509));
        sql.Append(StringTable.Get(-923083808));
        sql.Append(StringTable.Get(-923083874));
        sql.Append(StringTable.Get(-923083849));
        sql.Append(StringTable.Get(-923083949));
        sql.Append(StringTable.Get(-923083920));
        sql.Append(StringTable.Get(-923263663));
        sql.Append(StringTable.Get(-923263642));
        sql.Append(StringTable.Get(-923263734));
        sql.Append(StringTable.Get(-923263703));
        sql.Append(StringTable.Get(-923263281));
        return sql;
    }

    /// <summary>
    /// Binds every field except Uid, with Id bound last under the same name GetById uses for its
    /// filter.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(PromotionTarget record, SQLiteConnection connection)
    {
        StringBuilder sql = BuildUpdateSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), record.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), record.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), record.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923222060), record.PromotionProductSelectionRuleId));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923263796), record.EntityType));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923263774), record.EntityKey));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923263853), record.IncludeType));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), record.Id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Updates one record at a time with no transaction of its own. An exception stops the loop and
    /// leaves the earlier updates applied.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateRange(List<PromotionTarget> records, SQLiteConnection connection)
    {
        foreach (PromotionTarget record in records)
        {
            Update(record, connection);
        }
    }

    /// <summary>
    /// Fragment order sets the statement, and its placeholders must match the names bound in
    /// Update.
    /// </summary>
    private StringBuilder BuildUpdateSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923263251));
        sql.Append(StringTable.Get(-923081598));
        sql.Append(StringTable.Get(-923081555));
        sql.Append(StringTable.Get(-923081627));
        sql.Append(StringTable.Get(-923263396));
        sql.Append(StringTable.Get(-923263449));
        sql.Append(StringTable.Get(-923262977));
        sql.Append(StringTable.Get(-923263055));
        sql.Append(StringTable.Get(-923093411));
        return sql;
    }

    /// <summary>
    /// Binds only enable and id. The affected-row count from ExecuteNonQuery is ignored, so callers
    /// cannot tell whether any row matched.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923263110));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Deletes by the shared id parameter name and ignores the affected-row count.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923264814));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Calls DeleteById once per id, re-entering the lock each time. Duplicate ids just repeat the
    /// delete, and a null list throws at the foreach.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection connection)
    {
        foreach (long id in ids)
        {
            DeleteById(id, connection);
        }
    }

    /// <summary>
    /// Runs the drop statement built from a single fragment on the caller's connection.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923264895));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
    }
}
