/*
 * Keeps one shared store object that creates, queries, inserts, updates, disables and drops
 * NamedEntity3 rows in SQLite. Callers pass in a usable connection, which the store never opens or
 * closes; each command is created from it and disposed after one statement. All SQL text is
 * assembled from StringTable fragments. FindById, FindByName and ListAll share one select prefix,
 * and ReadEntity turns their rows into entities. Every public instance method is marked
 * Synchronized, so calls on the single instance run one at a time.
 */
using System.Data.SQLite;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;

sealed class CouponStore
{
    /// <summary>
    /// Created lazily by GetInstance. Synchronized on that static method locks on the type, so two
    /// threads making the first call cannot create two instances.
    /// </summary>
    private static CouponStore instance;
    ///私有化构造函数  
    private CouponStore() { }
    ///创建单例  
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CouponStore GetInstance()
    {
        if (instance == null)
        {
            instance = new CouponStore();
        }
        return instance;
    }

    /// <summary>
    /// Synchronized on an instance method locks the instance itself, so this and the other marked
    /// methods exclude one another.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection connection)
    {
        using (var command = connection.CreateCommand())
        {
            command.CommandText = BuildCreateTableSql().ToString();
            // Database errors are not caught here and reach the caller.
            command.ExecuteNonQuery();
        }
    }

    private StringBuilder BuildCreateTableSql()
    {
        // Fragments are joined in order with no separators added, so each fragment must carry its
        // own spacing.
        var sql = new StringBuilder(StringTable.Get(-923115648));
        sql.Append(StringTable.Get(-923115692));
        sql.Append(StringTable.Get(-923115672));
        sql.Append(StringTable.Get(-923115716));
        sql.Append(StringTable.Get(-923117328));
        sql.Append(StringTable.Get(-923117436));
        sql.Append(StringTable.Get(-923117480));
        sql.Append(StringTable.Get(-923117460));
        sql.Append(StringTable.Get(-923117536));
        sql.Append(StringTable.Get(-923117068));

        return sql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public NamedEntity3 FindById(long id, SQLiteConnection connection)
    {
        NamedEntity3 entity = null;
        // BuildSelectSql returns a new builder on each call, so appending the id filter here
        // leaves other queries untouched.
        var sql = BuildSelectSql();
        sql.Append(StringTable.Get(-923097081));
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            var reader = command.ExecuteReader();
            // Only the first matching row is read; when nothing matches, null is returned.
            if (reader.Read())
            {
                entity = ReadEntity(reader);
            }
            reader.Close();
        }

        return entity;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public NamedEntity3 FindByName(string name, SQLiteConnection connection)
    {
        NamedEntity3 entity = null;
        var sql = BuildSelectSql();
        sql.Append(StringTable.Get(-923097026));
        sql.Append(StringTable.Get(-923096619));
        sql.Append(StringTable.Get(-923099373));
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            // The name is bound as a parameter rather than spliced into the text, so quotes in a
            // name need no escaping.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100645), name));
            var reader = command.ExecuteReader();
            if (reader.Read())
            {
                entity = ReadEntity(reader);
            }
            reader.Close();
        }
        return entity;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<NamedEntity3> ListAll(SQLiteConnection connection)
    {
        List<NamedEntity3> entities = new List<NamedEntity3>();
        var sql = BuildSelectSql();
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            var reader = command.ExecuteReader();
            while (reader.Read())
            {
                entities.Add(ReadEntity(reader));
            }
            reader.Close();
        }
        // Holds one entity per row returned; with no rows it is an empty list, not null.
        return entities;

    }

    private StringBuilder BuildSelectSql()
    {
        var sql = new StringBuilder(StringTable.Get(-923096692));
        sql.Append(StringTable.Get(-923096660));
        sql.Append(StringTable.Get(-923096756));
        sql.Append(StringTable.Get(-923096724));
        sql.Append(StringTable.Get(-923096820));
        sql.Append(StringTable.Get(-923117176));
        sql.Append(StringTable.Get(-923117144));
        return sql;
    }

    private NamedEntity3 ReadEntity(SQLiteDataReader reader)
    {
        // Id and Enable go through long.Parse and int.Parse, so a NULL or non-numeric value
        // throws, and no method here catches it. A NULL in a string column becomes an empty string
        // through DBNull.ToString.
        return new NamedEntity3
        {
            Uid = reader[StringTable.Get(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.Get(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.Get(-923101048)].ToString()),
            CreatedDate = reader[StringTable.Get(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.Get(-923100572)].ToString(),
            Name = reader[StringTable.Get(-923100645)].ToString()
        };
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection connection)
    {
        var sql = new System.Text.StringBuilder(StringTable.Get(-923117240));
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            var result = command.ExecuteScalar();
            // A null scalar counts as not found, and any positive number, such as a count of 2,
            // counts as existing.
            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByName(string name, SQLiteConnection connection)
    {
        var sql = new System.Text.StringBuilder(StringTable.Get(-923117312));
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100645), name));
            var result = command.ExecuteScalar();
            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(NamedEntity3 entity, SQLiteConnection connection)
    {
        // Six values are bound, Uid and Id among them, under the same keys ReadEntity uses to read
        // the columns back.
        var sql = BuildInsertSql();
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), entity.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), entity.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), entity.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), entity.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), entity.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100645), entity.Name));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<NamedEntity3> entities, SQLiteConnection connection)
    {
        // No transaction is opened here. If one insert throws, the earlier inserts have already
        // run and the remaining entities are skipped.
        foreach (var entity in entities)
        {
            this.Insert(entity, connection);
        }
    }

    private StringBuilder BuildInsertSql()
    {
        var sql = new StringBuilder(StringTable.Get(-923116852));
        sql.Append(StringTable.Get(-923096113));
        sql.Append(StringTable.Get(-923096173));
        sql.Append(StringTable.Get(-923096144));
        sql.Append(StringTable.Get(-923096239));
        sql.Append(StringTable.Get(-923096202));
        sql.Append(StringTable.Get(-923096297));
        sql.Append(StringTable.Get(-923116912));
        sql.Append(StringTable.Get(-923093766));
        sql.Append(StringTable.Get(-923093858));
        sql.Append(StringTable.Get(-923096113));
        sql.Append(StringTable.Get(-923093854));
        sql.Append(StringTable.Get(-923093949));
        sql.Append(StringTable.Get(-923093920));
        sql.Append(StringTable.Get(-923094015));
        sql.Append(StringTable.Get(-923093978));
        sql.Append(StringTable.Get(-923116879));
        sql.Append(StringTable.Get(-923093766));
        return sql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(NamedEntity3 entity, SQLiteConnection connection)
    {
        // Five values are bound and Uid is not among them; Id is added last, after the values
        // being written.
        var sql = BuildUpdateSql();
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), entity.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), entity.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), entity.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100645), entity.Name));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), entity.Id));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<NamedEntity3> entities, SQLiteConnection connection)
    {
        foreach (var entity in entities)
        {
            Update(entity, connection);
        }

    }

    private StringBuilder BuildUpdateSql()
    {
        var sql = new StringBuilder(StringTable.Get(-923116970));
        sql.Append(StringTable.Get(-923091371));
        sql.Append(StringTable.Get(-923091355));
        sql.Append(StringTable.Get(-923091403));
        sql.Append(StringTable.Get(-923089159));
        sql.Append(StringTable.Get(-923091195));
        return sql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Disable(long id, SQLiteConnection connection)
    {
        // Looking the row up first makes an unknown id a no-op. For a found row, only Enable
        // changes and the other fields are written back as read. Both calls reenter the instance
        // lock this method already holds.
        var entity = this.FindById(id, connection);
        if (entity != null)
        {
            entity.Enable = EntityBase.ENABLE_DISABLED;
            Update(entity, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<long> ids, SQLiteConnection connection)
    {
        // Each id is handled on its own: an unknown id is skipped, and a duplicate id disables the
        // same row again.
        foreach (var id in ids)
        {
            Disable(id, connection);
        }

    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTables(SQLiteConnection connection)
    {
        // Runs a single statement taken from one StringTable entry; errors reach the caller.
        var sql = new StringBuilder(StringTable.Get(-923116954));
        using (var command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
    }
}
