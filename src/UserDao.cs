/*
 * Runs the SQL for the Employee table on a SQLite connection supplied by the caller: table
 * creation, lookups, searches, counts, inserts, updates, enable changes and deletes. One shared
 * instance comes from GetInstance, and every public method is Synchronized, so calls on it run one
 * at a time. Nothing here opens, closes or commits; connection lifetime and any transaction belong
 * to the caller. Reads share one SELECT from _BuildSelectSQL that joins Role for the role name,
 * and each row becomes an Operator through _GetModelFromReader.
 */
using System.Data.SQLite;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;

internal sealed class UserDao
{
    private static UserDao m_instance;
    private UserDao() { }

    /// <summary>
    /// Locks the type, so concurrent first calls still create only one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    static public UserDao GetInstance()
    {
        if (m_instance == null) m_instance = new UserDao();
        return m_instance;
    }

    /// <summary>
    /// 创建Employee数据表
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            // The connection must already be open; the statement text comes entirely from
            // StringTable.
            cmd.CommandText = _BuildCreateTableSQL().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    private StringBuilder _BuildCreateTableSQL()
    {
        // Keys for StringTable fragments, appended in array order with no separator, so each
        // fragment carries its own spacing, and reordering or dropping a key changes the
        // statement.
        int[] parts =
        {
            -923102351, -923102455, -923099967, -923100007, -923100079, -923100055,
            -923100127, -923099655, -923099727, -923099831, -923099903, -923099431,
            -923099503, -923099479, -923099551, -923099591, -923099151
        };
        StringBuilder strSql = new StringBuilder();
        foreach (int part in parts)
        {
            strSql.Append(StringTable.Get(part));
        }
        return strSql;
    }

    /// <summary>
    /// 根据Id检索Employee数据表的一行记录
    /// </summary>
    /// <param name="id">员工Id</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Operator GetUserById(long id, SQLiteConnection connection)
    {
        Operator ret = null;
        StringBuilder strSql = _BuildSelectSQL();
        // Added after the base WHERE 1=1; the id is bound as a parameter, not spliced into the
        // text.
        strSql.Append(@" AND A.Id = @Id ");

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Id", id));

            SQLiteDataReader reader = cmd.ExecuteReader();
            // Only the first row is read; an id with no row returns null.
            if (reader.Read())
            {
                ret = _GetModelFromReader(reader);
            }
            reader.Close();
        }
        return ret;
    }

    /// <summary>
    /// 根据工号检索Employee数据表的一行记录
    /// </summary>
    /// <param name="no">工号</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Operator GetUserByJobNumber(string no, SQLiteConnection connection)
    {
        Operator ret = null;
        StringBuilder strSql = _BuildSelectSQL();
        strSql.Append(@" AND A.JobNumber = @JobNumber ");
        // An extra StringTable fragment goes between the job-number filter and the limit; Limit
        // 0,1 (offset 0, one row) returns at most one employee even when several share a job
        // number, and no match returns null.
        strSql.Append(StringTable.Get(-923099276));
        strSql.Append(@" Limit 0,1");

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@JobNumber", no));

            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                ret = _GetModelFromReader(reader);
            }
            reader.Close();
        }
        return ret;
    }

    /// <summary>
    /// 按启用状态和查询条件查询Employee数据表中的行
    /// </summary>
    /// <param name="enable">启用状态</param>
    /// <param name="condition">查询条件</param>
    /// <returns>员工对象集合</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Operator> SearchUsers(int enable, string condition, SQLiteConnection connection)
    {
        List<Operator> ret = new List<Operator>();
        StringBuilder strSql = _BuildSelectSQL();
        // enable is compared as given; no value stands for all states.
        strSql.Append(@" AND A.Enable = @Enable");

        // The fragment and its @condition parameter are added under the same test, so an empty or
        // null condition adds neither and the SQL and parameters stay matched.
        if (!string.IsNullOrEmpty(condition))
        {
            strSql.Append(StringTable.Get(-923100975));
        }

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();

            cmd.Parameters.Add(new SQLiteParameter("@Enable", enable));
            if (!string.IsNullOrEmpty(condition))
            {
                // Wrapped in % wildcards, so "li" is bound as "%li%".
                cmd.Parameters.Add(new SQLiteParameter("@condition", "%" + condition + "%"));
            }
            SQLiteDataReader reader = cmd.ExecuteReader();

            // One Operator per matching row; no match gives an empty list, never null.
            while (reader.Read())
            {
                Operator employee = _GetModelFromReader(reader);
                ret.Add(employee);
            }
            reader.Close();
        }

        return ret;
    }

    /// <summary>
    /// 查询Employee数据表中的所有行
    /// </summary>
    /// <returns>员工对象集合</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<Operator> GetAllUsers(SQLiteConnection connection)
    {
        List<Operator> ret = new List<Operator>();
        // Only the base WHERE 1=1 applies, so every employee is returned, including those whose
        // RoleId matches no Role row.
        StringBuilder strSql = _BuildSelectSQL();

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();

            SQLiteDataReader reader = cmd.ExecuteReader();

            while (reader.Read())
            {
                Operator employee = _GetModelFromReader(reader);
                ret.Add(employee);
            }
            reader.Close();
        }

        return ret;
    }

    /// <summary>
    /// 统计Employee数据表的行数
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public int CountUsers(SQLiteConnection connection)
    {
        // The scalar is turned into text and parsed as int, so a non-numeric or null result
        // throws.
        StringBuilder strSql = new StringBuilder(StringTable.Get(-923101017));
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();
            return int.Parse(cmd.ExecuteScalar().ToString());
        }
    }

    private StringBuilder _BuildSelectSQL()
    {
        // _GetModelFromReader reads these columns by name, so renaming one here means changing it
        // there; RoleName aliases B.Name so it does not clash with the employee's own Name.
        StringBuilder strSql = new StringBuilder(@"SELECT A.Uid,A.Id,A.Enable,A.CreatedDate,A.UpdatedDate,");
        strSql.Append(@"A.JobNumber,A.Password,A.Name,A.Tel,A.RoleId,A.HasFrontendAuth,A.HasBackendAuth,");
        strSql.Append(@"B.Name as RoleName");
        // LEFT JOIN keeps employees with no matching Role row; their RoleName is NULL and comes
        // out as an empty string.
        strSql.Append(@" FROM Employee A LEFT JOIN Role B ON A.RoleId=B.Id");
        // WHERE 1=1 lets callers append every filter the same way, as " AND ..." clauses.
        strSql.Append(@" WHERE 1=1");
        return strSql;
    }
    private Operator _GetModelFromReader(SQLiteDataReader reader)
    {
        // Id and Enable use Parse and throw on empty or non-numeric text; text columns go through
        // ToString, so a NULL becomes an empty string.
        Operator employee = new Operator()
        {
            Uid = reader["Uid"].ToString(),
            Id = long.Parse(reader["Id"].ToString()),
            Enable = int.Parse(reader["Enable"].ToString()),
            CreatedDate = reader["CreatedDate"].ToString(),
            UpdatedDate = reader["UpdatedDate"].ToString(),
            JobNumber = reader["JobNumber"].ToString(),
            Password = reader["Password"].ToString(),
            Name = reader["Name"].ToString(),
            Tel = reader["Tel"].ToString(),
        };

        int roleId;
        // TryParse here, so a NULL or non-numeric RoleId falls back to EntityBase.ID_NONE instead
        // of throwing.
        bool isOK = int.TryParse(reader["RoleId"].ToString(), out roleId);
        employee.RoleId = isOK ? roleId : EntityBase.ID_NONE;

        int fralush;
        isOK = int.TryParse(reader["HasFrontendAuth"].ToString(), out fralush);
        // Only a stored value of exactly 1 gives true; 0, 2, NULL or text give false, matching the
        // 1 or 0 that InsertUser and UpdateUser write.
        employee.HasFrontendAuth = (isOK && fralush == 1);

        int balush;
        isOK = int.TryParse(reader["HasBackendAuth"].ToString(), out balush);
        employee.HasBackendAuth = (isOK && balush == 1);

        employee.RoleName = reader["RoleName"].ToString();

        return employee;
    }

    /// <summary>
    /// 根据Id检查Employee数据表的一行记录是否存在
    /// </summary>
    /// <param name="id">员工Id</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsUserById(long id, SQLiteConnection connection)
    {
        StringBuilder strSql = new StringBuilder(@"SELECT count(*) FROM Employee WHERE Id = @Id");

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Id", id));

            object ret = cmd.ExecuteScalar();
            // count(*) yields one row, so the result is true when at least one employee has this
            // Id.
            return (ret != null && int.Parse(ret.ToString()) > 0);
        }
    }

    /// <summary>
    /// 按工号查询是否存在
    /// </summary>
    /// <param name="no">工号</param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsJobNumber(string no, SQLiteConnection connection)
    {
        StringBuilder strSql = new StringBuilder(@"SELECT count(*) FROM Employee WHERE JobNumber = @JobNumber");

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@JobNumber", no));

            object ret = cmd.ExecuteScalar();
            // Equality match on JobNumber; duplicates still give true.
            return (ret != null && int.Parse(ret.ToString()) > 0);
        }
    }

    /// <summary>
    /// 保存实体到数据表
    /// </summary>
    /// <param name="employee">员工实体</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertUser(Operator employee, SQLiteConnection connection)
    {
        // Uid and Id come from the entity, not the database, so the caller supplies both; the
        // dates are written as given.
        StringBuilder strSql = _BuildInsertSQL();

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Uid", employee.Uid));
            cmd.Parameters.Add(new SQLiteParameter("@Id", employee.Id));
            cmd.Parameters.Add(new SQLiteParameter("@Enable", employee.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@CreatedDate", employee.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@UpdatedDate", employee.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@JobNumber", employee.JobNumber));
            cmd.Parameters.Add(new SQLiteParameter("@Password", employee.Password));
            cmd.Parameters.Add(new SQLiteParameter("@Name", employee.Name));
            cmd.Parameters.Add(new SQLiteParameter("@Tel", employee.Tel));
            cmd.Parameters.Add(new SQLiteParameter("@RoleId", employee.RoleId));
            // Booleans are stored as 1 or 0, the codes _GetModelFromReader turns back into true
            // and false.
            cmd.Parameters.Add(new SQLiteParameter("@HasFrontendAuth", employee.HasFrontendAuth ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("@HasBackendAuth", employee.HasBackendAuth ? 1 : 0));

            cmd.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertUsers(List<Operator> employees, SQLiteConnection connection)
    {
        // One INSERT per employee with no transaction of its own; if one throws, the rows before
        // it are already written.
        foreach (var row in employees)
        {
            InsertUser(row, connection);
        }
    }

    private StringBuilder _BuildInsertSQL()
    {
        StringBuilder strSql = new StringBuilder();
        strSql.Append("INSERT INTO Employee(");
        strSql.Append("Uid,Id,Enable,CreatedDate,UpdatedDate,");
        strSql.Append("JobNumber,Password,Name,Tel,RoleId,HasFrontendAuth,HasBackendAuth)");

        strSql.Append(" Values(");
        strSql.Append("@Uid,@Id,@Enable,@CreatedDate,@UpdatedDate,");
        strSql.Append("@JobNumber,@Password,@Name,@Tel,@RoleId,@HasFrontendAuth,@HasBackendAuth");
        strSql.Append(")");

        return strSql;
    }

    /// <summary>
    /// 更新Employee数据表行
    /// </summary>
    /// <param name="employee">员工实体</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateUser(Operator employee, SQLiteConnection connection)
    {
        // Uid and CreatedDate are not in the SET list, so an update leaves them as inserted.
        StringBuilder strSql = _BuildUpdateSQL();
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();

            // Parameters bind by name, so the order they are added in does not matter.
            cmd.Parameters.Add(new SQLiteParameter("@Enable", employee.Enable));
            cmd.Parameters.Add(new SQLiteParameter("@UpdatedDate", employee.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter("@JobNumber", employee.JobNumber));
            cmd.Parameters.Add(new SQLiteParameter("@Password", employee.Password));
            cmd.Parameters.Add(new SQLiteParameter("@Name", employee.Name));
            cmd.Parameters.Add(new SQLiteParameter("@Tel", employee.Tel));
            cmd.Parameters.Add(new SQLiteParameter("@RoleId", employee.RoleId));
            cmd.Parameters.Add(new SQLiteParameter("@HasFrontendAuth", employee.HasFrontendAuth ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("@HasBackendAuth", employee.HasBackendAuth ? 1 : 0));
            cmd.Parameters.Add(new SQLiteParameter("@Id", employee.Id));

            cmd.ExecuteNonQuery();
            cmd.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateUsers(List<Operator> employees, SQLiteConnection connection)
    {
        foreach (var row in employees)
        {
            // Each call also copies the new name into CaseProductExecutor.
            UpdateUser(row, connection);
        }
    }

    private StringBuilder _BuildUpdateSQL()
    {
        StringBuilder strSql = new StringBuilder(@"UPDATE Employee");
        strSql.Append(@" SET Enable = @Enable");
        strSql.Append(@",UpdatedDate = @UpdatedDate");
        strSql.Append(@",JobNumber = @JobNumber");
        strSql.Append(@",Password = @Password");
        strSql.Append(@",Name = @Name");
        strSql.Append(@",Tel = @Tel");
        strSql.Append(@",RoleId = @RoleId");
        strSql.Append(@",HasFrontendAuth = @HasFrontendAuth");
        strSql.Append(@",HasBackendAuth = @HasBackendAuth");
        strSql.Append(@" WHERE Id = @Id");
        // A second statement in the same command copies the new name to this employee's
        // CaseProductExecutor rows, reusing @Name and @Id so that stored name follows Employee.
        strSql.Append(@";update CaseProductExecutor set EmployeeName = @Name where EmployeeId=@Id;");
        return strSql;
    }

    /// <summary>
    /// 设置员工的启用状态
    /// </summary>
    /// <param name="id">员工Id</param>
    /// <param name="enable">启用状态</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SetUserEnabled(long id, int enable, SQLiteConnection connection)
    {
        // Changes only Enable; UpdatedDate and the copied name in CaseProductExecutor stay as they
        // are.
        StringBuilder strSql = _BuildInvalidSQL();

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Enable", enable));
            cmd.Parameters.Add(new SQLiteParameter("@Id", id));
            cmd.ExecuteNonQuery();
        }
    }

    private StringBuilder _BuildInvalidSQL()
    {
        StringBuilder strSql = new StringBuilder(@"UPDATE Employee SET Enable = @Enable WHERE Id = @Id");
        return strSql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteUser(long id, SQLiteConnection connection)
    {
        // Physical delete of one row; an id with no row changes nothing and raises no error.
        StringBuilder strSql = _BuildDeleteSQL();

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@Id", id));

            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 按Id批量进行物理删除
    /// </summary>
    /// <param name="ids"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteUsers(List<long> ids, SQLiteConnection connection)
    {
        // One DELETE per id; an empty list does nothing and a repeated id just deletes nothing the
        // second time.
        foreach (long id in ids)
        {
            DeleteUser(id, connection);
        }
    }

    private StringBuilder _BuildDeleteSQL()
    {
        StringBuilder strSql = new StringBuilder("DELETE FROM Employee WHERE Id = @Id");
        return strSql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearUsers(SQLiteConnection connection)
    {
        // Removes every Employee row but keeps the table.
        StringBuilder strSql = _BuildDeleteAllSQL();

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();
            cmd.ExecuteNonQuery();
        }
    }

    private StringBuilder _BuildDeleteAllSQL()
    {
        StringBuilder strSql = new StringBuilder("DELETE FROM Employee");
        return strSql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteUsersByRole(long roleId, SQLiteConnection connection)
    {
        // One statement removes every employee with this RoleId; rows whose RoleId is NULL never
        // match.
        StringBuilder strSql = new StringBuilder("DELETE FROM Employee WHERE RoleId = @RoleId");

        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = strSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@RoleId", roleId));
            cmd.ExecuteNonQuery();
        }
    }
}
