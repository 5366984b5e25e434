/*
 * Stores named settings as Name/Value string pairs in the SQLite table ___sys_config, reached
 * through the one instance that GetInstance hands out. Every method takes a connection from the
 * caller, who opens it, owns it and decides on any transaction. Each call builds its SQL in a
 * StringBuilder and runs it on a fresh command that is disposed at the end. CreateSchema has to
 * run before the read and write methods, because they all assume the table exists. The
 * synchronized instance methods lock on the instance, so calls through the singleton that use them
 * run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 系统配置
/// </summary>
internal sealed class KeyValueDao
{
    /// <summary>
    /// The constructor is private, so only this class can create an instance, and GetInstance is
    /// the only place that does.
    /// </summary>
    private static KeyValueDao _instance;

    private KeyValueDao()
    {
    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads racing on first use cannot
    /// both see null and create separate instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static KeyValueDao GetInstance()
    {
        if (_instance == null)
        {
            _instance = new KeyValueDao();
        }
        return _instance;
    }
    
    /// <summary>
    /// 初始化系统配置表, 建立表
    /// </summary>
    /// <param name="___conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateSchema(SQLiteConnection ___conn)
    {
        // CREATE TABLE IF NOT EXISTS makes this repeatable: a second call on an existing table
        // does nothing and keeps its rows.
        using (SQLiteCommand ___create_cate_cmd = ___conn.CreateCommand())
        {
            ___create_cate_cmd.CommandText = (CreateCreateSystemConfigTableString().ToString());
            ___create_cate_cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 创建系统表DDL
    /// </summary>
    /// <returns> ddl string </returns>
    private StringBuilder CreateCreateSystemConfigTableString()
    {
        // Name is the primary key, so the table holds at most one row per name, and inserting a
        // name that is already present fails.
        StringBuilder __sql = new StringBuilder(@" 
            CREATE TABLE IF NOT EXISTS ___sys_config (
                Name NVARCHAR(64) PRIMARY KEY  NOT NULL,
                Value NVARCHAR(1024)                        
            );

            ");
        return __sql;
    }

    /// <summary>
    /// 初始化系统辅助表, 建立表
    /// </summary>
    /// <param name="___conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection ___conn)
    {
        // Creates ___sys_assit, which adds a required Numb column and a Memo column; no method in
        // this class reads or writes that table.
        using (SQLiteCommand ___create_cate_cmd = ___conn.CreateCommand())
        {
            ___create_cate_cmd.CommandText = (CreateCreateSystemAssitTableString().ToString());
            ___create_cate_cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 创建系统辅助表DDL
    /// </summary>
    /// <returns> ddl string </returns>
    private StringBuilder CreateCreateSystemAssitTableString()
    {
        StringBuilder __sql = new StringBuilder(@" 
            CREATE TABLE IF NOT EXISTS ___sys_assit (
                Name NVARCHAR(64) PRIMARY KEY  NOT NULL,
                Value NVARCHAR(1024),
                Numb INT NOT NULL,
                Memo NVARCHAR(128)                        
            );

            ");

        return __sql;
    }

    /// <summary>
    /// 获取某个配置
    /// </summary>
    /// <param name="name"></param>
    /// <param name="__conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public OptionItem FindByName(string name, SQLiteConnection __conn)
    {            
        // Stays null when no row matches; since Name is the primary key, at most one row can
        // match, so a single Read is enough.
        OptionItem ret = null;
        StringBuilder __sql = GetGetAllSysConfigString();
        // The name is bound as a parameter rather than spliced into the SQL text, so quotes in it
        // need no escaping.
        __sql.Append(" WHERE Name = @Name ");

        using (SQLiteCommand __cmd = __conn.CreateCommand())
        {
            __cmd.CommandText = __sql.ToString();
            __cmd.Parameters.Add(new SQLiteParameter("@Name", name));
            SQLiteDataReader reader = __cmd.ExecuteReader();
            if (reader.Read())
            {
                ret = ExtractSystemConfigFromSqliteDataReader(reader);
            }
            reader.Close();
        }
        return ret;
    }

    /// <summary>
    /// 获取所有配置
    /// </summary>
    /// <param name="__conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<OptionItem> GetAll(SQLiteConnection __conn)
    {
        List<OptionItem> ret = new List<OptionItem>();            
        StringBuilder __sql = GetGetAllSysConfigString();
        // Appends a clause from the string table to the base SELECT; FindAllByName appends the
        // same clause after its filter.
        __sql.Append(StringTable.edr(-923012743));

        using (SQLiteCommand __cmd = __conn.CreateCommand())
        {
            __cmd.CommandText = __sql.ToString();
            SQLiteDataReader reader = __cmd.ExecuteReader();
            while (reader.Read())
            {
                // Each row becomes a new OptionItem; an empty table gives an empty list rather
                // than null.
                ret.Add(ExtractSystemConfigFromSqliteDataReader(reader));
            }
            reader.Close();
        }
        return ret;
    }

    /// <summary>
    /// 获取所有配置
    /// </summary>
    /// <param name="key">按键, 系统本地配置的值 (快捷键的名称是功能, 值是按键)</param>
    /// <param name="__conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<OptionItem> FindAllByName(string key, SQLiteConnection __conn)
    {
        List<OptionItem> ret = new List<OptionItem>();
        StringBuilder __sql = GetGetAllSysConfigString();
        // The hotkey window stores Name = the function and Value = its key, and the callers look
        // a pressed key up, so the key is matched against Value exactly.
        __sql.Append(" WHERE Value = @Value ");
        // Same string-table clause as in GetAll, placed after the WHERE filter.
        __sql.Append(StringTable.edr(-923012743));

        using (SQLiteCommand __cmd = __conn.CreateCommand())
        {
            __cmd.CommandText = __sql.ToString();
            // Value is not unique, so several names can share one key; the method returns every
            // match, possibly none.
            __cmd.Parameters.Add(new SQLiteParameter("@Value", key));
            SQLiteDataReader reader = __cmd.ExecuteReader();
            while (reader.Read())
            {
                ret.Add(ExtractSystemConfigFromSqliteDataReader(reader));
            }
            reader.Close();
        }
        return ret;
    }

    /// <summary>
    /// 获取底座
    /// </summary>
    /// <returns></returns>
    private StringBuilder GetGetAllSysConfigString()
    {
        // Builds a new builder on each call, so each caller can append its own WHERE or trailing
        // clause without affecting other queries.
        StringBuilder __sql = new StringBuilder(" SELECT ");
        __sql.Append(" Name , Value ");
        __sql.Append(" FROM ___sys_config ");

        return __sql;
    }

    /// <summary>
    /// 读取一条配置
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    private OptionItem ExtractSystemConfigFromSqliteDataReader(SQLiteDataReader reader)
    {
        // Only Name and Value are selected, so these are the only fields filled.
        return new OptionItem
        {
            Name = reader["Name"].ToString(),
            Value = reader["Value"].ToString()
        };
    }

    /// <summary>
    /// 判断是否存在某个配置
    /// </summary>
    /// <param name="name"></param>
    /// <param name="__conn"></param>
    /// <returns></returns>
    public bool Exists(string name, SQLiteConnection __conn)
    {
        // With Name as the primary key, the count is 0 or 1.
        StringBuilder __sql = new StringBuilder(" SELECT COUNT(1) RECORD_COUNT  FROM ___sys_config WHERE Name = @Name ");
        using (SQLiteCommand __cmd = __conn.CreateCommand())
        {
            __cmd.CommandText = __sql.ToString();
            __cmd.Parameters.Add(new SQLiteParameter("@Name", name));
            object __result = __cmd.ExecuteScalar();
            // The scalar is read through its text and parsed as an int, so whatever numeric type
            // the provider returns, the check compares a plain int with zero.
            return __result != null && int.Parse(__result.ToString()) > 0;
        }
    }

    /// <summary>
    /// 创建系统配置
    /// </summary>
    /// <param name="_sysConfig"></param>
    /// <param name="__conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveItem(OptionItem _sysConfig, SQLiteConnection __conn)
    {
        // Insert only: a Name already in the table violates the primary key and the insert throws.
        // Existing settings go through UpdateItem, and Exists can choose between the two.
        StringBuilder __sql = GetCreateSysConfigString();
        using (SQLiteCommand __cmd = __conn.CreateCommand())
        {
            __cmd.CommandText = __sql.ToString();
            __cmd.Parameters.Add(new SQLiteParameter("@Name", _sysConfig.Name));
            __cmd.Parameters.Add(new SQLiteParameter("@Value", _sysConfig.Value));
            __cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 创建系统配置
    /// </summary>
    /// <param name="__sysConfigList"></param>
    /// <param name="__conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SaveItems(List<OptionItem> __sysConfigList, SQLiteConnection __conn)
    {
        // The SQL text is built once and shared. Each item gets its own command, so its parameter
        // list starts empty instead of piling up @Name and @Value from earlier items.
        StringBuilder __sql = GetCreateSysConfigString();
        foreach (OptionItem _sysConfig in __sysConfigList) {
            using (SQLiteCommand __cmd = __conn.CreateCommand())
            {
                __cmd.CommandText = __sql.ToString();
                __cmd.Parameters.Add(new SQLiteParameter("@Name", _sysConfig.Name));
                __cmd.Parameters.Add(new SQLiteParameter("@Value", _sysConfig.Value));
                // Each insert runs on its own; unless the caller has a transaction open on the
                // connection, a failure partway leaves the earlier items saved.
                __cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// 获取插入sql
    /// </summary>
    /// <returns></returns>
    private StringBuilder GetCreateSysConfigString()
    {
        StringBuilder __sql = new StringBuilder(" INSERT INTO ___sys_config( ");
        __sql.Append(" Name, ");
        __sql.Append(" Value ) ");
        __sql.Append(" VALUES( ");
        __sql.Append(" @Name, ");
        __sql.Append(" @Value ) ");
        return __sql;
    }

    /// <summary>
    /// 更新系统配置
    /// </summary>
    /// <param name="_sysConfig"></param>
    /// <param name="__conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateItem(OptionItem _sysConfig, SQLiteConnection __conn)
    {
        // Only Value changes; a Name that is not present updates zero rows, raises no error and
        // creates nothing.
        StringBuilder __sql = GetUpdateSysConfigString();
        using (SQLiteCommand __cmd = __conn.CreateCommand())
        {
            __cmd.CommandText = __sql.ToString();
            // Parameters are bound by name, so adding @Value before @Name does not matter.
            __cmd.Parameters.Add(new SQLiteParameter("@Value", _sysConfig.Value));
            __cmd.Parameters.Add(new SQLiteParameter("@Name", _sysConfig.Name));
            __cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 更新系统配置
    /// </summary>
    /// <param name="__sysConfigList"></param>
    /// <param name="__conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateItems(List<OptionItem> __sysConfigList, SQLiteConnection __conn)
    {
        StringBuilder __sql = GetUpdateSysConfigString();
        // Same per-item fresh command as in SaveItems; names not in the table update nothing and
        // are passed over without error.
        foreach (OptionItem _sysConfig in __sysConfigList) {                
            using (SQLiteCommand __cmd = __conn.CreateCommand())
            {
                __cmd.CommandText = __sql.ToString();
                __cmd.Parameters.Add(new SQLiteParameter("@Value", _sysConfig.Value));
                __cmd.Parameters.Add(new SQLiteParameter("@Name", _sysConfig.Name));
                __cmd.ExecuteNonQuery();
            }
        }
    }

    private StringBuilder GetUpdateSysConfigString()
    {
        // Because Name is the primary key, the WHERE on Name limits each update to a single row.
        StringBuilder __sql = new StringBuilder(" UPDATE ___sys_config SET ");
        __sql.Append(" Value =@Value");            
        __sql.Append(" WHERE Name = @Name ");

        return __sql;
    }

    /// <summary>
    /// 删除系统配置
    /// </summary>
    /// <param name="name"></param>
    /// <param name="_conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByName(String name, SQLiteConnection _conn)
    {
        // Deleting a name that is not present is not an error; zero rows are affected.
        StringBuilder __sql = new StringBuilder(" DELETE FROM ___sys_config ");
        __sql.Append(" WHERE Name = @Name ");
        using (SQLiteCommand __cmd = _conn.CreateCommand())
        {
            __cmd.CommandText = __sql.ToString();
            __cmd.Parameters.Add(new SQLiteParameter("@Name", name));
            __cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 删除系统配置
    /// </summary>
    /// <param name="__names"></param>
    /// <param name="__conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByNames(List<String> __names, SQLiteConnection __conn)
    {
        StringBuilder __sql = new StringBuilder(" DELETE FROM ___sys_config ");
        __sql.Append(" WHERE Name = @Name ");
        // An empty list runs no statements, and each name is deleted by its own command.
        foreach (String name in __names) {
            using (SQLiteCommand __cmd = __conn.CreateCommand())
            {
                __cmd.CommandText = __sql.ToString();
                __cmd.Parameters.Add(new SQLiteParameter("@Name", name));
                __cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// 删除系统配置
    /// </summary>
    /// <param name="__conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearAll(SQLiteConnection __conn)
    {
        // No WHERE clause: every row in ___sys_config is removed, while the table itself and
        // ___sys_assit are kept.
        StringBuilder __sql = new StringBuilder(" DELETE FROM ___sys_config ");            
        using (SQLiteCommand __cmd = __conn.CreateCommand())
        {
            __cmd.CommandText = __sql.ToString();
            __cmd.ExecuteNonQuery();
        }
    }
}
