/*
 * Maps PrintSetting objects to and from the SQLite table print_config. Every public method takes a
 * connection that the caller has already opened and owns; nothing here opens or closes a
 * connection or wraps calls in a transaction. The one shared instance comes from GetInstance, and
 * all public instance methods are marked Synchronized, so calls on that instance run one at a
 * time. Three private builders assemble the SQL text, and their column lists must stay aligned
 * with GetPrintSetting and with the parameter names that Insert and Update use. The batch methods
 * simply loop over the single-row ones.
 */
using System.Data.SQLite;
using System.Text;
using App.Customers;

///  <summary>
///  打印配置缓存
///  </summary>
internal sealed class PrintConfigRepository
{
    /// <summary>
    /// Lazily created singleton; GetInstance is Synchronized, which locks on the type so that two
    /// threads cannot each create an instance.
    /// </summary>
    private static PrintConfigRepository s_instance;

    /// <summary>
    /// Private, so GetInstance is the only way to obtain an instance.
    /// </summary>
    private PrintConfigRepository()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static PrintConfigRepository GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = new PrintConfigRepository();
        }
        return s_instance;
    }

    #region 打印配置表创建
    ///  <summary>
    ///  创建打印配置表
    ///  </summary>
    ///  <param name="conn"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        // IF NOT EXISTS makes repeated calls harmless when the table exists, but an existing
        // table's columns are not compared with this definition.
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = this.GetTableCreateSQL().ToString();
            command.ExecuteNonQuery();
        }
    }

    ///  <summary>
    ///  获取打印配置表创建SQL
    ///  </summary>
    ///  <returns></returns>
    private StringBuilder GetTableCreateSQL()
    {
        // Only uid is a primary key; id and name have no uniqueness constraint, so the Find
        // methods return the first matching row and Update by id changes every row that shares
        // that id.
        StringBuilder builder = new StringBuilder(" CREATE TABLE IF NOT EXISTS print_config(");
        builder.Append(@" uid                TEXT     PRIMARY KEY,");
        builder.Append(@" id                 INTEGER  NOT NULL,");
        builder.Append(@" enable             int      NOT NULL,");
        builder.Append(@" created_date       DATETIME NOT NULL,");
        builder.Append(@" updated_date       DATETIME NOT NULL,");
        builder.Append(@" name               TEXT     NOT NULL,");
        builder.Append(@" print_type         int      NOT NULL");
        builder.Append(@");");
        return builder;
    }
    #endregion

    #region 打印配置
    ///  <summary>
    ///  获取指定Id的打印配置
    ///  </summary>
    ///  <param name="id"></param>
    ///  <param name="conn"></param>
    ///  <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public PrintSetting FindById(long id, SQLiteConnection conn)
    {
        PrintSetting value = null;
        StringBuilder builder = this.GetSelectSQL();
        // The id is bound as a parameter rather than concatenated into the SQL text.
        builder.Append(" WHERE id=@id");
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.Parameters.Add(new SQLiteParameter("id", id));
            // Only the first row is read, and the result stays null when no row matches.
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                value = this.GetPrintSetting(reader);
            }
            reader.Close();
        }
        return value;
    }

    ///  <summary>
    ///  获取指定名称的打印配置
    ///  </summary>
    ///  <param name="name"></param>
    ///  <param name="conn"></param>
    ///  <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public PrintSetting FindByName(string name, SQLiteConnection conn)
    {
        PrintSetting value = null;
        StringBuilder builder = this.GetSelectSQL();
        builder.Append(" WHERE name=@name");
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = builder.ToString();
            // The name match uses SQLite's default = comparison for TEXT, which is case-sensitive.
            command.Parameters.Add(new SQLiteParameter("name", name));
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                value = this.GetPrintSetting(reader);
            }
            reader.Close();
        }
        return value;
    }

    ///  <summary>
    ///  获取打印配置集合
    ///  </summary>
    ///  <param name="conn"></param>
    ///  <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public System.Collections.Generic.List<PrintSetting> FindAll(SQLiteConnection conn)
    {
        // An empty table gives an empty list, not null.
        System.Collections.Generic.List<PrintSetting> values = new System.Collections.Generic.List<PrintSetting>();
        StringBuilder builder = this.GetSelectSQL();
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = builder.ToString();
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                values.Add(this.GetPrintSetting(reader));
            }
            reader.Close();
        }
        return values;
    }

    ///  <summary>
    ///  获取打印配置查询SQL
    ///  </summary>
    ///  <returns></returns>
    private StringBuilder GetSelectSQL()
    {
        // All three Find methods share this column list; GetPrintSetting reads the columns by
        // these names, so renaming a column here means renaming it there as well.
        StringBuilder builder = new StringBuilder("SELECT uid");
        builder.Append(",id");
        builder.Append(",enable");
        builder.Append(",created_date");
        builder.Append(",updated_date");
        builder.Append(",name");
        builder.Append(",print_type");
        builder.Append(" FROM print_config");
        return builder;
    }

    ///  <summary>
    ///  将SQLiteDataReader转换成PrintSetting对象
    ///  </summary>
    ///  <param name="reader"></param>
    ///  <returns></returns>
    private PrintSetting GetPrintSetting(SQLiteDataReader reader)
    {
        // Each value goes through its string form: id, enable and print_type must hold integer
        // text or Parse throws, and the NOT NULL columns keep NULLs out of a table built from
        // GetTableCreateSQL. The dates stay as text.
        return new PrintSetting()
        {
            Uid = reader["uid"].ToString(),
            Id = long.Parse(reader["id"].ToString()),
            Enable = int.Parse(reader["enable"].ToString()),
            CreatedDate = reader["created_date"].ToString(),
            UpdatedDate = reader["updated_date"].ToString(),
            Name = reader["name"].ToString(),
            PrintType = int.Parse(reader["print_type"].ToString())
        };
    }

    ///  <summary>
    ///  判断指定Id的打印配置是否存在
    ///  </summary>
    ///  <param name="id"></param>
    ///  <param name="conn"></param>
    ///  <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection conn)
    {
        // COUNT(*) always returns one row, and any count above zero, including duplicate ids,
        // gives true.
        StringBuilder builder = new StringBuilder(" SELECT COUNT(*) FROM print_config WHERE id=@id");
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.Parameters.Add(new SQLiteParameter("id", id));
            object value = command.ExecuteScalar();
            return (value != null && int.Parse(value.ToString()) > 0);
        }
    }

    ///  <summary>
    ///  判断指定名称的打印配置是否存在
    ///  </summary>
    ///  <param name="name"></param>
    ///  <param name="conn"></param>
    ///  <returns></returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool ExistsByName(string name, SQLiteConnection conn)
    {
        // Uses the same counting rule as ExistsById, matched on name instead of id.
        StringBuilder builder = new StringBuilder(" SELECT COUNT(*) FROM print_config WHERE name=@name");
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.Parameters.Add(new SQLiteParameter("name", name));
            object value = command.ExecuteScalar();
            return (value != null && int.Parse(value.ToString()) > 0);
        }
    }

    ///  <summary>
    ///  保存打印配置
    ///  </summary>
    ///  <param name="entity"></param>
    ///  <param name="conn"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Insert(PrintSetting entity, SQLiteConnection conn)
    {
        // Fails with a constraint error if entity.Uid is already stored, because uid is the
        // primary key; the parameter names must match the placeholders in GetInsertSQL.
        StringBuilder builder = this.GetInsertSQL();
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.Parameters.Add(new SQLiteParameter("uid", entity.Uid));
            command.Parameters.Add(new SQLiteParameter("id", entity.Id));
            command.Parameters.Add(new SQLiteParameter("enable", entity.Enable));
            command.Parameters.Add(new SQLiteParameter("created_date", entity.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("updated_date", entity.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("name", entity.Name));
            command.Parameters.Add(new SQLiteParameter("print_type", entity.PrintType));
            command.ExecuteNonQuery();
        }
    }

    ///  <summary>
    ///  批量保存打印配置
    ///  </summary>
    ///  <param name="lstEntity"></param>
    ///  <param name="conn"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Insert(System.Collections.Generic.List<PrintSetting> lstEntity, SQLiteConnection conn)
    {
        // Rows are inserted one at a time with no transaction, so when one fails the earlier rows
        // stay and the later ones are not attempted.
        foreach (PrintSetting entity in lstEntity)
        {
            this.Insert(entity, conn);
        }
    }

    ///  <summary>
    ///  获取打印配置插入SQL
    ///  </summary>
    ///  <returns></returns>
    private StringBuilder GetInsertSQL()
    {
        // Seven columns and seven placeholders in the same order; adding a column means extending
        // both lists and the parameters in Insert.
        StringBuilder builder = new StringBuilder(" INSERT INTO print_config");
        builder.Append("(");
        builder.Append("uid,");
        builder.Append("id,");
        builder.Append("enable,");
        builder.Append("created_date,");
        builder.Append("updated_date,");
        builder.Append("name,");
        builder.Append("print_type");
        builder.Append(")");
        builder.Append(" VALUES ");
        builder.Append("(");
        builder.Append("@uid,");
        builder.Append("@id,");
        builder.Append("@enable,");
        builder.Append("@created_date,");
        builder.Append("@updated_date,");
        builder.Append("@name,");
        builder.Append("@print_type");
        builder.Append(")");
        return builder;
    }

    ///  <summary>
    ///  更新打印配置
    ///  </summary>
    ///  <param name="entity"></param>
    ///  <param name="conn"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Update(PrintSetting entity, SQLiteConnection conn)
    {
        // The row is matched by id alone and uid is never changed; an id with no row updates
        // nothing and raises no error.
        StringBuilder builder = this.GetUpdateSQL();
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.Parameters.Add(new SQLiteParameter("enable", entity.Enable));
            command.Parameters.Add(new SQLiteParameter("created_date", entity.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("updated_date", entity.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("name", entity.Name));
            command.Parameters.Add(new SQLiteParameter("print_type", entity.PrintType));
            command.Parameters.Add(new SQLiteParameter("id", entity.Id));
            command.ExecuteNonQuery();
        }
    }

    ///  <summary>
    ///  批量更新打印配置
    ///  </summary>
    ///  <param name="lstEntity"></param>
    ///  <param name="conn"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateAll(System.Collections.Generic.List<PrintSetting> lstEntity, SQLiteConnection conn)
    {
        // Same loop without a transaction as the batch Insert: a failure stops at that entity and
        // leaves the earlier updates applied.
        foreach (PrintSetting entity in lstEntity)
        {
            Update(entity, conn);
        }
    }

    ///  <summary>
    ///  获取打印配置更新SQL
    ///  </summary>
    ///  <returns></returns>
    private StringBuilder GetUpdateSQL()
    {
        // Rewrites every column except uid and id, including created_date, so callers must pass
        // the original creation date to keep it.
        StringBuilder builder = new StringBuilder(" UPDATE print_config SET");
        builder.Append(" enable=@enable,");
        builder.Append(" created_date=@created_date,");
        builder.Append(" updated_date=@updated_date,");
        builder.Append(" name=@name,");
        builder.Append(" print_type=@print_type");
        builder.Append(" WHERE id=@id");
        return builder;
    }

    ///  <summary>
    ///  禁用指定Id的打印配置
    ///  </summary>
    ///  <param name="id"></param>
    ///  <param name="conn"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Disable(long id, SQLiteConnection conn)
    {
        // Read, modify and write: the first row with this id is loaded, only Enable becomes
        // ENABLE_DISABLED, and the update writes those values to every row sharing the id. A
        // missing id is ignored.
        PrintSetting entity = this.FindById(id, conn);
        if (entity != null)
        {
            entity.Enable = EntityBase.ENABLE_DISABLED;
            Update(entity, conn);
        }
    }

    ///  <summary>
    ///  批量禁用打印配置
    ///  </summary>
    ///  <param name="ids"></param>
    ///  <param name="conn"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DisableAll(System.Collections.Generic.List<long> ids, SQLiteConnection conn)
    {
        // Each id is disabled in turn, and ids with no row are skipped by Disable.
        foreach (long id in ids)
        {
            Disable(id, conn);
        }
    }

    ///  <summary>
    ///  删除打印配置表
    ///  </summary>
    ///  <param name="conn"></param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection conn)
    {
        // Removes the table and all its rows, and IF EXISTS avoids an error when the table is
        // absent; CreateTable must run again before the other methods can work.
        StringBuilder builder = new StringBuilder(" DROP TABLE IF EXISTS print_config");
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.ExecuteNonQuery();
        }
    }
    #endregion
}
