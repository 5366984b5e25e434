/*
 * Stores and reads DiscardRecord rows in SQLite through one shared repository object, with all SQL
 * text assembled from StringTable entries. Callers get the instance from GetInstance and pass an
 * already open SQLiteConnection to every call. The repository never opens or closes that
 * connection, and never begins a transaction on it. The three read methods share BuildSelectSql
 * and ReadEntry, while Disable and the bulk methods are built on FindByUid, Insert and Update.
 * Every public member is Synchronized, so calls through the one instance run one at a time.
 */
using System;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;
using S = StringTable;

/// 数据库操作类。
/// 负责数据库查询等操作。
internal sealed class CashDrawerEntryRepository
{
    #region fields
    /// <summary>
    /// Set lazily by GetInstance and never reset, so the process holds at most one repository.
    /// </summary>
    private static CashDrawerEntryRepository instance = null;
    #endregion

    #region constructors
    private CashDrawerEntryRepository()
    {
    }
    #endregion

    #region methods
    /// 创建类的唯一允许实例。
    /// 采用延迟加载模式，即懒汉式。
    /// 添加同步特性实现线程安全。
    /// 类的唯一允许实例
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static CashDrawerEntryRepository GetInstance()
    {
        // Because the static method is Synchronized it locks on the type, so two threads cannot
        // both see null here and each build an instance.
        if (instance == null)
        {
            instance = new CashDrawerEntryRepository();
        }
        return instance;
    }

    /// 创建表结构
    /// 数据库连接
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        // The using block disposes the command; the connection stays open and remains the
        // caller's.
        using (SQLiteCommand createCmd = conn.CreateCommand())
        {
            createCmd.CommandText = BuildCreateTableSql().ToString();
            createCmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Concatenates the table-definition fragments in a fixed order; the pieces form the statement
    /// only together, so reordering or dropping an Append changes it.
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        StringBuilder sb0 = new StringBuilder(S.Get(-923117049));
        sb0.Append(S.Get(-923116580));
        sb0.Append(S.Get(-923095479));
        sb0.Append(S.Get(-923116651));
        sb0.Append(S.Get(-923116718));
        sb0.Append(S.Get(-923116693));
        sb0.Append(S.Get(-923116768));
        sb0.Append(S.Get(-923114247));
        sb0.Append(S.Get(-923114314));
        sb0.Append(S.Get(-923114417));
        sb0.Append(S.Get(-923114492));
        sb0.Append(S.Get(-923114019));
        sb0.Append(S.Get(-923097010));
        sb0.Append(S.Get(-923114086));
        sb0.Append(S.Get(-923114152));
        sb0.Append(S.Get(-923114210));
        return sb0;
    }

    /// 根据标识查询记录
    /// 标识
    /// 数据库连接
    /// 记录
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DiscardRecord FindByUid(string uid, SQLiteConnection conn)
    {
        // Stays null when no row matches, which is what Disable tests for.
        DiscardRecord a0 = null;
        StringBuilder r1 = BuildSelectSql();
        // Appends this method's own clause to the shared select; the uid reaches the statement
        // only through the parameter bound below, under the same key ReadEntry uses for the uid
        // column.
        r1.Append(S.Get(-923078865));
        using (SQLiteCommand ptc3 = conn.CreateCommand())
        {
            ptc3.CommandText = r1.ToString();
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923100597), uid));
            SQLiteDataReader r = ptc3.ExecuteReader();
            // Only the first row becomes a record; any further matches are ignored.
            if (r.Read())
            {
                a0 = this.ReadEntry(r);
            }
            r.Close();
        }
        return a0;
    }

    /// 获取记录信息
    /// 数据库连接
    /// 记录
    [MethodImpl(MethodImplOptions.Synchronized)]
    public DiscardRecord FindLatest(SQLiteConnection conn)
    {
        DiscardRecord a0 = null;
        StringBuilder r1 = BuildSelectSql();
        // These four fragments complete the query; whichever row the finished statement returns
        // first is the one mapped, and null is returned when there is none.
        r1.Append(S.Get(-923113764));
        r1.Append(S.Get(-923113756));
        r1.Append(S.Get(-923113844));
        r1.Append(S.Get(-923113900));
        using (SQLiteCommand ptc3 = conn.CreateCommand())
        {
            ptc3.CommandText = r1.ToString();

            SQLiteDataReader r = ptc3.ExecuteReader();
            if (r.Read())
            {
                a0 = this.ReadEntry(r);
            }
            r.Close();
        }
        return a0;
    }


    /// 查询记录
    /// 数据库连接
    /// 记录列表
    [MethodImpl(MethodImplOptions.Synchronized)]
    public System.Collections.Generic.List<DiscardRecord> FindAll(SQLiteConnection conn)
    {
        // Returned as is when no rows come back, so callers get an empty list rather than null.
        System.Collections.Generic.List<DiscardRecord> r0 = new System.Collections.Generic.List<DiscardRecord>();
        StringBuilder r1 = BuildSelectSql();
        r1.Append(S.Get(-923113871));
        r1.Append(S.Get(-923113874));
        r1.Append(S.Get(-923113981));
        using (SQLiteCommand ptc3 = conn.CreateCommand())
        {
            ptc3.CommandText = r1.ToString();
            SQLiteDataReader r = ptc3.ExecuteReader();
            while (r.Read())
            {
                r0.Add(this.ReadEntry(r));
            }
            r.Close();
        }
        return r0;
    }

    /// <summary>
    /// Builds the select prefix shared by FindByUid, FindLatest and FindAll as a fresh
    /// StringBuilder each time, so each caller can append its own clauses without affecting the
    /// others.
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        StringBuilder sb0 = new StringBuilder(S.Get(-923096692));
        sb0.Append(S.Get(-923096660));
        sb0.Append(S.Get(-923096756));
        sb0.Append(S.Get(-923096724));
        sb0.Append(S.Get(-923096820));
        sb0.Append(S.Get(-923113931));
        sb0.Append(S.Get(-923113515));
        sb0.Append(S.Get(-923113483));
        sb0.Append(S.Get(-923113579));
        sb0.Append(S.Get(-923113547));
        return sb0;
    }


    /// <summary>
    /// Maps the current row by column name, going through ToString for every column. NULL text
    /// columns become empty strings, since DBNull.ToString returns an empty string. A NULL or
    /// non-numeric Id, Enable or IsSent makes Parse throw FormatException.
    /// </summary>
    private DiscardRecord ReadEntry(SQLiteDataReader r)
    {
        DiscardRecord a0 = new DiscardRecord();
        a0.Uid = r[S.Get(-923100597)].ToString();
        a0.Id = long.Parse(r[S.Get(-923099226)].ToString());
        a0.Enable = int.Parse(r[S.Get(-923101048)].ToString());
        a0.CreatedDate = r[S.Get(-923100559)].ToString();
        a0.UpdatedDate = r[S.Get(-923100572)].ToString();
        a0.Datetime = r[S.Get(-923135784)].ToString();
        a0.CashierNumber = r[S.Get(-923113638)].ToString();
        a0.Remarks = r[S.Get(-923074566)].ToString();
        a0.IsSent = int.Parse(r[S.Get(-923113649)].ToString());
        return a0;
    }

    /// 根据标识查询记录是否存在
    /// 标识
    /// 数据库连接
    /// 存在或不存在
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(string uid, SQLiteConnection conn)
    {
        // The whole statement comes from one table entry, with the uid bound as a parameter below.
        StringBuilder r1 = new StringBuilder(S.Get(-923113607));
        using (SQLiteCommand ptc3 = conn.CreateCommand())
        {
            ptc3.CommandText = r1.ToString();
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923100597), uid));

            object o = ptc3.ExecuteScalar();
            // True only when the scalar is non-null and parses to an integer above zero; a result
            // of 0 gives false and 2 gives true.
            return o != null && int.Parse(o.ToString()) > 0;
        }
    }

    /// 保存记录信息
    /// 记录
    /// 数据库连接
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(DiscardRecord setting, SQLiteConnection conn)
    {
        // Parameters are named by the same keys ReadEntry uses as column names, so the nine fields
        // round-trip through one set of string-table keys.
        StringBuilder r1 = BuildInsertSql();
        using (SQLiteCommand ptc3 = conn.CreateCommand())
        {
            ptc3.CommandText = r1.ToString();
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923100597), setting.Uid));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923099226), setting.Id));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923101048), setting.Enable));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923100559), setting.CreatedDate));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923100572), setting.UpdatedDate));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923135784), setting.Datetime));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923113638), setting.CashierNumber));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923074566), setting.Remarks));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923113649), setting.IsSent));
            ptc3.ExecuteNonQuery();
        }
    }

    /// 批量插入记录数据
    /// 记录列表
    /// 数据库连接
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(System.Collections.Generic.List<DiscardRecord> lists, SQLiteConnection conn)
    {
        // Each record goes through Insert with its own command and no transaction here, so if one
        // insert throws, earlier ones stay written unless the caller began a transaction. Insert's
        // lock is re-entered by the same thread, so the nested call does not block.
        foreach (DiscardRecord setting in lists)
        {
            this.Insert(setting, conn);
        }
    }

    private StringBuilder BuildInsertSql()
    {
        StringBuilder sb0 = new StringBuilder(S.Get(-923113672));
        sb0.Append(S.Get(-923095896));
        sb0.Append(S.Get(-923115328));
        sb0.Append(S.Get(-923115288));
        sb0.Append(S.Get(-923115344));
        sb0.Append(S.Get(-923115432));
        sb0.Append(S.Get(-923115424));
        sb0.Append(S.Get(-923115512));
        sb0.Append(S.Get(-923115056));
        sb0.Append(S.Get(-923115016));
        sb0.Append(S.Get(-923115136));
        sb0.Append(S.Get(-923095613));
        sb0.Append(S.Get(-923095573));
        sb0.Append(S.Get(-923095896));
        sb0.Append(S.Get(-923115096));
        sb0.Append(S.Get(-923115152));
        sb0.Append(S.Get(-923115240));
        sb0.Append(S.Get(-923115232));
        sb0.Append(S.Get(-923114808));
        sb0.Append(S.Get(-923114864));
        sb0.Append(S.Get(-923114824));
        sb0.Append(S.Get(-923114944));
        sb0.Append(S.Get(-923114904));
        sb0.Append(S.Get(-923114960));
        return sb0;
    }

    /// 更新记录信息
    /// 记录
    /// 数据库连接
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(DiscardRecord setting, SQLiteConnection conn)
    {
        // ExecuteNonQuery's row count is discarded, so an update whose Uid matches nothing passes
        // without notice.
        StringBuilder r1 = BuildUpdateSql();
        using (SQLiteCommand ptc3 = conn.CreateCommand())
        {
            ptc3.CommandText = r1.ToString();
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923099226), setting.Id));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923101048), setting.Enable));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923100559), setting.CreatedDate));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923100572), setting.UpdatedDate));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923135784), setting.Datetime));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923113638), setting.CashierNumber));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923074566), setting.Remarks));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923113649), setting.IsSent));
            ptc3.Parameters.Add(new SQLiteParameter(S.Get(-923100597), setting.Uid));

            ptc3.ExecuteNonQuery();
        }
    }

    /// 批量更新记录数据
    /// 记录列表
    /// 数据库连接
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(System.Collections.Generic.List<DiscardRecord> lists, SQLiteConnection conn)
    {
        // As with InsertAll, one Update runs per record without a transaction, and a failure stops
        // the loop with earlier updates applied.
        foreach (DiscardRecord setting in lists)
        {
            Update(setting, conn);
        }
    }

    private StringBuilder BuildUpdateSql()
    {
        StringBuilder sb0 = new StringBuilder(S.Get(-923114536));
        sb0.Append(S.Get(-923114516));
        sb0.Append(S.Get(-923114592));
        sb0.Append(S.Get(-923114636));
        sb0.Append(S.Get(-923114744));
        sb0.Append(S.Get(-923112228));
        sb0.Append(S.Get(-923112304));
        sb0.Append(S.Get(-923112284));
        sb0.Append(S.Get(-923112373));
        sb0.Append(S.Get(-923112338));
        return sb0;
    }

    /// 禁用记录
    /// 标识
    /// 数据库连接
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Disable(string uid, SQLiteConnection conn)
    {
        // Reads the stored record first so Update writes back every field unchanged except Enable;
        // UpdatedDate is not touched. An unknown uid finds nothing, and no write happens.
        DiscardRecord a0 = this.FindByUid(uid, conn);
        if (a0 != null)
        {
            a0.Enable = EntityBase.ENABLE_DISABLED;
            Update(a0, conn);
        }
    }

    /// 禁用记录
    /// 标识列表
    /// 数据库连接
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(System.Collections.Generic.List<string> lists, SQLiteConnection conn)
    {
        // Uids that are not found are skipped silently, and a duplicate simply disables the same
        // record again.
        foreach (string uid in lists)
        {
            this.Disable(uid, conn);
        }
    }

    /// 物理删除记录
    /// 标识
    /// 数据库连接
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(string uid, SQLiteConnection conn)
    {
        // The uid is spliced into the statement text rather than bound, so each single quote is
        // doubled first, the SQL way to write a quote inside a quoted literal: a'b becomes a''b. A
        // null uid concatenates as empty text.
        string safeUid = uid == null ? null : uid.Replace("'", "''");
        StringBuilder sb0 = new StringBuilder(S.Get(-923112443) + safeUid + S.Get(-923106997));
        using (SQLiteCommand ptc3 = conn.CreateCommand())
        {
            ptc3.CommandText = sb0.ToString();
            ptc3.ExecuteNonQuery();
        }
    }

    /// 物理删除记录
    /// 数据库连接
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection conn)
    {
        // A single statement from the string table, run on the caller's connection and inside a
        // transaction only if the caller began one.
        StringBuilder sb0 = new StringBuilder(S.Get(-923111976));

        using (SQLiteCommand ptc3 = conn.CreateCommand())
        {
            ptc3.CommandText = sb0.ToString();
            ptc3.ExecuteNonQuery();
        }
    }
    #endregion
}
