/*
 * Reads and writes cash-back rule rows in the SQLite table aez through a single lazily created
 * instance. Every public method is marked Synchronized, so calls lock on that instance and run one
 * at a time across threads. The caller supplies the connection and no method here opens, closes or
 * commits it, so transactions belong to the caller. SelectSql, InsertSql and UpdateSql build the
 * statement text, while the public methods bind named parameters whose names must match those
 * placeholders. ReadRecord turns each returned row back into a ProductRecord.
 */
using System.Data.SQLite;
using System.Text;
using System.Collections.Generic;

internal sealed class CashBackRepository
{
    private static CashBackRepository instance;

    private CashBackRepository() { }

    /// <summary>
    /// On a static method Synchronized locks on the type, so two threads cannot each create an
    /// instance.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static CashBackRepository GetInstance()
    {
        if (instance == null)
        {
            instance = new CashBackRepository();
        }
        return instance;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = CreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    private StringBuilder CreateTableSql()
    {
        // IF NOT EXISTS makes repeat calls harmless, but it also means an existing table keeps its
        // old columns if this schema changes.
        StringBuilder sql = new StringBuilder("CREATE  TABLE  IF NOT EXISTS  \"aez\" (");
        sql.Append("\"uid\"  TEXT,");
        // ON CONFLICT REPLACE makes an insert with an existing id delete the old row and write the
        // new one, so Insert acts as an upsert.
        sql.Append("\"id\" INTEGER PRIMARY KEY   ON CONFLICT REPLACE,");
        sql.Append("\"enable\" INTEGER,");
        sql.Append("\"createdDate\" TEXT,");
        sql.Append("\"updatedDate\" TEXT,");
        sql.Append("\"promotion_rule_id\" INTEGER,");
        sql.Append("\"promotion_product_selection_rule_id\" INTEGER,");
        sql.Append("\"require_amount\" DECIMAL," );
        sql.Append("\"back_amount\" DECIMAL)");
        return sql;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public ProductRecord FindById(long id, SQLiteConnection connection)
    {
        ProductRecord record = null;
        StringBuilder sql = SelectSql();
        // SelectSql ends at "FROM aez" with no trailing space, so each appended clause must begin
        // with a space.
        sql.Append(" where  id=@id");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("@id", id));
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                // Only the first row is read; id is the primary key, so at most one row matches.
                record = this.ReadRecord(reader);
            }
            reader.Close();
        }
        return record;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<ProductRecord> FindAllByEnable(int enable, SQLiteConnection connection)
    {
        List<ProductRecord> records = new List<ProductRecord>();
        StringBuilder sql = SelectSql();
        sql.Append(" where  enable=@enable");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("@enable", enable));
            SQLiteDataReader reader = command.ExecuteReader();
            // Every matching row is read, in whatever order SQLite returns them, with no sorting
            // applied.
            while (reader.Read())
            {
                records.Add(this.ReadRecord(reader));
            }
            reader.Close();
        }
        return records;
    }

    private StringBuilder SelectSql()
    {
        StringBuilder sql = new StringBuilder("select");
        sql.Append(" uid,");
        sql.Append(" id,");
        sql.Append(" enable,");
        sql.Append(" createdDate,");
        sql.Append(" updatedDate,");
        sql.Append(" promotion_rule_id,");
        sql.Append(" promotion_product_selection_rule_id,");
        sql.Append(" require_amount,");
        sql.Append(" back_amount");
        sql.Append(" FROM aez");
        return sql;
    }

    /// <summary>
    /// Each column is read as text and parsed; a NULL column gives an empty string, on which
    /// long.Parse, int.Parse or decimal.Parse throws FormatException.
    /// </summary>
    private ProductRecord ReadRecord(SQLiteDataReader reader)
    {
        return new ProductRecord
        {
            Uid = reader["uid"].ToString(),
            Id = long.Parse(reader["id"].ToString()),
            Enable = int.Parse(reader["enable"].ToString()),
            CreatedDate = reader["createdDate"].ToString(),
            UpdatedDate = reader["updatedDate"].ToString(),
            PromotionRuleId = long.Parse(reader["promotion_rule_id"].ToString()),
            PromotionProductSelectionRuleId = long.Parse(reader["promotion_product_selection_rule_id"].ToString()),
            RequireAmount = decimal.Parse(reader["require_amount"].ToString()),
            BackAmount = decimal.Parse(reader["back_amount"].ToString()),
        };
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder("select count(id) from aez");
        sql.Append(" WHERE id = @id");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("@id", id));
            object result = command.ExecuteScalar();
            // count(id) on a primary key yields 0 or 1, so any positive count means the row
            // exists.
            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Insert(ProductRecord record, SQLiteConnection connection)
    {
        StringBuilder sql = InsertSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("@uid", record.Uid));
            command.Parameters.Add(new SQLiteParameter("@id", record.Id));
            command.Parameters.Add(new SQLiteParameter("@enable", record.Enable));
            command.Parameters.Add(new SQLiteParameter("@createdDate", record.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("@updatedDate", record.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("@promotion_rule_id", record.PromotionRuleId));
            command.Parameters.Add(new SQLiteParameter("@promotion_product_selection_rule_id", record.PromotionProductSelectionRuleId));
            command.Parameters.Add(new SQLiteParameter("@require_amount", record.RequireAmount));
            command.Parameters.Add(new SQLiteParameter("@back_amount", record.BackAmount));
            command.ExecuteNonQuery();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void InsertAll(List<ProductRecord> records, SQLiteConnection connection)
    {
        foreach (ProductRecord record in records)
        {
            Insert(record, connection);
        }
    }

    private StringBuilder InsertSql()
    {
        StringBuilder sql = new StringBuilder("insert into aez(");
        sql.Append(" uid,");
        sql.Append(" id,");
        sql.Append(" enable,");
        sql.Append(" createdDate,");
        sql.Append(" updatedDate,");
        sql.Append(" promotion_rule_id,");
        sql.Append(" promotion_product_selection_rule_id,");
        sql.Append(" require_amount,");
        sql.Append(" back_amount");
        sql.Append(")values (");
        sql.Append("@uid,");
        sql.Append("@id,");
        sql.Append("@enable,");
        sql.Append("@createdDate,");
        sql.Append("@updatedDate,");
        sql.Append("@promotion_rule_id,");
        sql.Append("@promotion_product_selection_rule_id,");
        sql.Append("@require_amount,");
        sql.Append("@back_amount)");
        return sql;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Update(ProductRecord record, SQLiteConnection connection)
    {
        // uid is not among the bound parameters, so an update keeps the stored uid; an id with no
        // row changes nothing and raises no error.
        StringBuilder sql = UpdateSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("@enable", record.Enable));
            command.Parameters.Add(new SQLiteParameter("@createdDate", record.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("@updatedDate", record.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("@promotion_rule_id", record.PromotionRuleId));
            command.Parameters.Add(new SQLiteParameter("@promotion_product_selection_rule_id", record.PromotionProductSelectionRuleId));
            command.Parameters.Add(new SQLiteParameter("@require_amount", record.RequireAmount));
            command.Parameters.Add(new SQLiteParameter("@back_amount", record.BackAmount));
            command.Parameters.Add(new SQLiteParameter("@id", record.Id));
            command.ExecuteNonQuery();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateAll(List<ProductRecord> records, SQLiteConnection connection)
    {
        foreach (ProductRecord record in records)
        {
            Update(record, connection);
        }
    }

    private StringBuilder UpdateSql()
    {
        StringBuilder sql = new StringBuilder("update aez set");
        sql.Append(" enable=@enable,");
        sql.Append(" createdDate=@createdDate,");
        sql.Append(" updatedDate=@updatedDate,");
        sql.Append(" promotion_rule_id=@promotion_rule_id,");
        sql.Append(" promotion_product_selection_rule_id=@promotion_product_selection_rule_id,");
        sql.Append(" require_amount=@require_amount,");
        sql.Append(" back_amount=@back_amount");
        sql.Append(" where  id=@id");
        return sql;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void SetEnable(long id, int enable, SQLiteConnection connection)
    {
        // Touches only the enable column of the row with this id.
        StringBuilder sql = new StringBuilder("update aez set enable=@enable where id=@id");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("@enable", enable));
            command.Parameters.Add(new SQLiteParameter("@id", id));
            command.ExecuteNonQuery();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection connection)
    {
        // Deleting an id that does not exist changes no rows and raises no error.
        StringBuilder sql = new StringBuilder("delete from aez where id=@id");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter("@id", id));
            command.ExecuteNonQuery();
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection connection)
    {
        // One statement per id in list order; an empty list does nothing.
        foreach (long id in ids)
        {
            DeleteById(id, connection);
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection connection)
    {
        // Removes every row but keeps the table and its schema, so CreateTable need not run again
        // before new inserts.
        StringBuilder sql = new StringBuilder("delete from aez");
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
    }

}
