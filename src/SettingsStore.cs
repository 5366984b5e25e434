/*
 * Stores ValidityPeriod records in the SQLite table aliment_categories, with each model property
 * mapped to one ali_cat_ column. Every data method takes a connection the caller has already
 * opened, so the connection's lifetime and any transaction belong to the caller. The batch methods
 * just loop over the single-row ones on that connection. Private builders produce the SELECT,
 * INSERT and UPDATE text. FindById and SearchPackages add their WHERE clauses to the select text
 * and turn each returned row into a model through ReadModel. GetInstance hands out one instance,
 * and the data methods are synchronized on it.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class SettingsStore
{
    /// <summary>
    /// Holds the only instance, created on the first GetInstance call.
    /// </summary>
    private static SettingsStore _aliCatDb = null;

    //singelton
    private SettingsStore()
    {
    }

    /// <summary>
    /// get singleton
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SettingsStore GetInstance()
    {
        // The method is synchronized on the type, so concurrent first calls still create just one
        // instance.
        if (_aliCatDb == null)
            _aliCatDb = new SettingsStore();
        return _aliCatDb;
    }

    #region METHODS
    /// <summary>
    /// create validity periods table
    /// </summary>
    /// <param name="cnn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection cnn)
    {
        using (SQLiteCommand cmd = cnn.CreateCommand())
        {
            // IF NOT EXISTS lets this run repeatedly; an existing table is left as it is, even if
            // its columns differ from these.
            cmd.CommandText = this.SqlCommandCreate().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    ///  sql create new validity periods table
    /// </summary>
    /// <returns></returns>
    private StringBuilder SqlCommandCreate()
    {
        StringBuilder sbQuery = new StringBuilder("CREATE TABLE IF NOT EXISTS aliment_categories (");
        sbQuery.Append("ali_cat_uid text NOT NULL, ");
        // Insert always binds @id, so the stored id is the model's Id value, not one generated by
        // AUTOINCREMENT.
        sbQuery.Append("ali_cat_id integer  NOT NULL PRIMARY KEY AUTOINCREMENT, ");
        // The 0 defaults here and on ali_cat_duration_in_days keep both integer columns parseable
        // by ReadModel when a row is written without them.
        sbQuery.Append("ali_cat_enable integer DEFAULT 0, ");
        sbQuery.Append("ali_cat_created_date TEXT, ");
        sbQuery.Append("ali_cat_updated_date TEXT, ");
        sbQuery.Append("ali_cat_name TEXT, ");
        sbQuery.Append("ali_cat_duration_in_days integer DEFAULT 0");
        sbQuery.Append(")");
        return sbQuery;
    }

    /// <summary>
    /// read a validity period by id
    /// </summary>
    /// <param name="id"></param>
    /// <param name="cnn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ValidityPeriod FindById(long id, SQLiteConnection cnn)
    {
        ValidityPeriod validityPeriod = null;
        StringBuilder sbQuery = this.SqlSelectCommand();
        // The id is bound as a parameter; if no row matches, the method returns null.
        sbQuery.Append(" WHERE( ali_cat_id =@id )");
        using (SQLiteCommand cmd = cnn.CreateCommand())
        {
            cmd.CommandText = sbQuery.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@id", id));
            SQLiteDataReader rs = cmd.ExecuteReader();
            // Only the first row is read; ali_cat_id is the primary key, so at most one row can
            // match.
            if (rs.Read())
            {
                validityPeriod = this.ReadModel(rs);
            }
            rs.Close();
        }
        return validityPeriod;
    }

    /// <summary>
    ///  read validity period list by enable and search from name
    /// </summary>
    /// <param name="enable"></param>
    /// <param name="search"></param>
    /// <param name="cnn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ValidityPeriod> SearchPackages(int enable, string search, SQLiteConnection cnn)
    {
        List<ValidityPeriod> validityPeriods = new List<ValidityPeriod>();
        StringBuilder sbQuery = this.SqlSelectCommand();
        // Enable is always filtered on. The name filter is appended only for a non-empty search,
        // and the @search parameter below is added under the same test, so the SQL and its
        // parameters stay in step.
        sbQuery.Append(" WHERE( ali_cat_enable =@enable ) ");
        if (!string.IsNullOrEmpty(search))
            sbQuery.Append(" AND ( ali_cat_name like @search )");
        using (SQLiteCommand cmd = cnn.CreateCommand())
        {
            cmd.CommandText = sbQuery.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@enable", enable));
            if (!string.IsNullOrEmpty(search))
                cmd.Parameters.Add(new SQLiteParameter("@search", "%" + search + "%"));
            SQLiteDataReader rs = cmd.ExecuteReader();
            while (rs.Read())
            {
                validityPeriods.Add(this.ReadModel(rs));
            }
            rs.Close();
        }
        return validityPeriods;
    }

    /// <summary>
    /// sql to select validity periods
    /// </summary>
    /// <returns></returns>
    private StringBuilder SqlSelectCommand()
    {
        // ReadModel reads columns by name, so their order here is free, but every name it reads
        // must appear in this list.
        StringBuilder sbQuery = new StringBuilder("SELECT ali_cat_uid");
        sbQuery.Append(", ali_cat_id");
        sbQuery.Append(", ali_cat_enable");
        sbQuery.Append(", ali_cat_created_date");
        sbQuery.Append(", ali_cat_updated_date");
        sbQuery.Append(", ali_cat_name");
        sbQuery.Append(", ali_cat_duration_in_days");
        sbQuery.Append(" FROM aliment_categories");
        return sbQuery;
    }

    /// <summary>
    /// select result to model
    /// </summary>
    /// <param name="rs"></param>
    /// <returns></returns>
    private ValidityPeriod ReadModel(SQLiteDataReader rs)
    {
        // Each value goes through ToString and then Parse. A NULL in an integer column becomes an
        // empty string through DBNull, and Parse then throws a FormatException; NULL text columns
        // simply become empty strings.
        ValidityPeriod validityPeriod = new ValidityPeriod
        {
            Uid = rs["ali_cat_uid"].ToString(),
            Id = long.Parse(rs["ali_cat_id"].ToString()),
            Enable = int.Parse(rs["ali_cat_enable"].ToString()),
            CreatedDate = rs["ali_cat_created_date"].ToString(),
            UpdatedDate = rs["ali_cat_updated_date"].ToString(),
            Name = rs["ali_cat_name"].ToString(),
            DurationInDays = int.Parse(rs["ali_cat_duration_in_days"].ToString())
        };
        return validityPeriod;
    }

    /// <summary>
    /// check if validity period by id is exists in database
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection cnn)
    {
        // COUNT always returns one row, so the scalar is a number; any count above zero means the
        // id exists.
        StringBuilder sbQuery = new StringBuilder("SELECT COUNT(ali_cat_id) FROM aliment_categories WHERE ali_cat_id =@id");
        using (SQLiteCommand cmd = cnn.CreateCommand())
        {
            cmd.CommandText = sbQuery.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@id", id));
            object count = cmd.ExecuteScalar();
            return count != null && (int.Parse(count.ToString()) > 0);
        }
    }

    /// <summary>
    /// create new validity period record in database
    /// </summary>
    /// <param name="validityPeriod"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(ValidityPeriod validityPeriod, SQLiteConnection cnn)
    {
        // Every column, including ali_cat_id, is written from the model, so inserting an id that
        // is already stored breaks the primary key and the command throws.
        StringBuilder sbQuery = this.SqlCommandInsert();

        using (SQLiteCommand cmd = cnn.CreateCommand())
        {
            cmd.CommandText = sbQuery.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@uid", validityPeriod.Uid));
            cmd.Parameters.Add(new SQLiteParameter("@id", validityPeriod.Id));
            cmd.Parameters.Add(new SQLiteParameter("@enable", validityPeriod.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@createdDate", validityPeriod.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@updatedDate", validityPeriod.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@name", validityPeriod.Name));
            cmd.Parameters.Add(new SQLiteParameter("@durationInDays", validityPeriod.DurationInDays));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// create records of a list of validity periods
    /// </summary>
    /// <param name="validityPeriods"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<ValidityPeriod> validityPeriods, SQLiteConnection cnn)
    {
        // Rows are inserted one at a time on the caller's connection. The first failure stops the
        // loop; earlier rows stay unless the caller rolls back its transaction.
        foreach (ValidityPeriod p in validityPeriods)
        {
            this.Insert(p, cnn);
        }
    }

    /// <summary>
    /// sql to insert new validity period data
    /// </summary>
    /// <returns></returns>
    private StringBuilder SqlCommandInsert()
    {
        StringBuilder sbQuery = new StringBuilder("INSERT INTO aliment_categories (");
        sbQuery.Append("ali_cat_uid");
        sbQuery.Append(",ali_cat_id");
        sbQuery.Append(", ali_cat_enable");
        sbQuery.Append(", ali_cat_created_date");
        sbQuery.Append(",ali_cat_updated_date");
        sbQuery.Append(",ali_cat_name");
        sbQuery.Append(",ali_cat_duration_in_days");
        sbQuery.Append(") VALUES (");
        sbQuery.Append(" @uid");
        sbQuery.Append(",@id");
        sbQuery.Append(", @enable");
        sbQuery.Append(", @createdDate");
        sbQuery.Append(",@updatedDate");
        sbQuery.Append(",@name");
        sbQuery.Append(",@durationInDays");
        sbQuery.Append(")");
        return sbQuery;
    }

    /// <summary>
    /// update validity period data in database
    /// </summary>
    /// <param name="validityPeriod"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(ValidityPeriod validityPeriod, SQLiteConnection cnn)
    {
        // Only the row matching validityPeriod.Id changes, and ali_cat_uid and ali_cat_id are
        // never rewritten. Parameters bind by name, so the order below need not follow the SQL.
        StringBuilder sbQuery = this.SqlUpdateCommand();

        using (SQLiteCommand cmd = cnn.CreateCommand())
        {
            cmd.CommandText = sbQuery.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@enable", validityPeriod.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@createdDate", validityPeriod.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@updatedDate", validityPeriod.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@name", validityPeriod.Name));
            cmd.Parameters.Add(new SQLiteParameter("@durationInDays", validityPeriod.DurationInDays));
            cmd.Parameters.Add(new SQLiteParameter("@id", validityPeriod.Id));
            // If the id is not in the table, no row changes and no error is raised.
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// sql to update validity period data in database
    /// </summary>
    /// <returns></returns>
    private StringBuilder SqlUpdateCommand()
    {
        StringBuilder sbQuery = new StringBuilder("UPDATE aliment_categories ");
        sbQuery.Append(" SET ");
        sbQuery.Append("ali_cat_enable =@enable ");
        sbQuery.Append(", ali_cat_created_date =@createdDate");
        sbQuery.Append(", ali_cat_updated_date =@updatedDate");
        sbQuery.Append(", ali_cat_name =@name");
        sbQuery.Append(", ali_cat_duration_in_days =@durationInDays");
        sbQuery.Append(" WHERE ( ali_cat_id =@id )");
        return sbQuery;
    }

    /// <summary>
    /// update list of validity period model data in database
    /// </summary>
    /// <param name="validityPeriods"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(System.Collections.Generic.List<ValidityPeriod> validityPeriods, SQLiteConnection cnn)
    {
        // Same loop as InsertAll, so ids missing from the table are passed over by Update without
        // error.
        foreach (ValidityPeriod p in validityPeriods)
        {
            this.Update(p, cnn);
        }
    }

    /// <summary>
    /// set enable status of validity period by id
    /// </summary>
    /// <param name="id"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SetEnable(long id, int enable, SQLiteConnection cnn)
    {
        // Changes only the enable flag and leaves the name, dates and duration as they are.
        StringBuilder sbQuery = new StringBuilder("UPDATE aliment_categories SET ali_cat_enable= @enable WHERE ali_cat_id=@id");

        using (SQLiteCommand cmd = cnn.CreateCommand())
        {
            cmd.CommandText = sbQuery.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@enable", enable));
            cmd.Parameters.Add(new SQLiteParameter("@id", id));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// remove validity period by id
    /// </summary>
    /// <param name="id"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long id, SQLiteConnection cnn)
    {
        StringBuilder sbQuery = new StringBuilder("DELETE FROM aliment_categories");
        sbQuery.Append(" WHERE ali_cat_id=@id");

        using (SQLiteCommand cmd = cnn.CreateCommand())
        {
            cmd.CommandText = sbQuery.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@id", id));
            // Deleting an id that does not exist affects no row and raises no error.
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// remove validity periods from list id
    /// </summary>
    /// <param name="ids"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(System.Collections.Generic.List<long> ids, SQLiteConnection cnn)
    {
        // Each id gets its own DELETE on the caller's connection; a null list throws before any
        // delete runs.
        foreach (long id in ids)
        {
            this.Delete(id, cnn);
        }
    }

    /// <summary>
    /// remove all data
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTables(SQLiteConnection cnn)
    {
        // Removes every row but keeps the table and its columns, so CreateTables need not run
        // again before new inserts.
        StringBuilder sbQuery = new StringBuilder("DELETE FROM aliment_categories");
        using (SQLiteCommand cmd = cnn.CreateCommand())
        {
            cmd.CommandText = sbQuery.ToString();
            cmd.ExecuteNonQuery();
        }
    }
    #endregion
}
