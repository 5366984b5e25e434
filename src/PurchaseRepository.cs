/*
 * Keeps one shared instance that runs SQLite statements against a connection the caller passes in,
 * to create, query, insert, update, flag and delete rows of one table and to drop it. Each private
 * builder method assembles statement text from StringTable fragments. The public method binds
 * values as named parameters and runs that text through a command it disposes. ReadEntity turns
 * each result row into a PassPurchaseInfo, and each batch method loops over its single-row method.
 * Every public instance method is Synchronized on the one shared instance, so calls from different
 * threads run one at a time.
 */
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

/// <summary>
/// 购买记录表 SQLite数据库操作类
/// </summary>
internal sealed class PurchaseRepository
{
    /// <summary>
    /// Created lazily by GetInstance and never reset, so every caller shares this one object and
    /// the one monitor its Synchronized methods lock.
    /// </summary>
    private static PurchaseRepository _instance = null;
    /// <summary>
    /// Private, so GetInstance is the only way to obtain an instance.
    /// </summary>
    private PurchaseRepository() { }

    /// <summary>
    /// 获取实例化对象
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PurchaseRepository GetInstance()
    {
        // The null check and the creation both run under the type-wide lock of this static
        // Synchronized method, so two threads cannot both see null and build two instances.
        if (_instance == null)
        {
            _instance = new PurchaseRepository();
        }
        return _instance;
    }

    /// <summary>
    /// 创建表
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        // This class never opens, closes or disposes the connection; the caller must pass one that
        // is already open and keeps ownership of it.
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            // The builder is rebuilt on every call, so no statement text is shared or carried over
            // between calls.
            cmd.CommandText = BuildCreateTableSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 创建表
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        // Fragments are joined in call order with nothing inserted between them, so any spacing or
        // separators have to be inside the StringTable entries; reordering or dropping an Append
        // changes the statement.
        StringBuilder sqlCmd = new StringBuilder(StringTable.edr(-923123709));
        sqlCmd.Append(StringTable.edr(-923133400));
        sqlCmd.Append(StringTable.edr(-923132955));
        sqlCmd.Append(StringTable.edr(-923133018));
        sqlCmd.Append(StringTable.edr(-923133085));
        sqlCmd.Append(StringTable.edr(-923133124));
        sqlCmd.Append(StringTable.edr(-923130631));
        sqlCmd.Append(StringTable.edr(-923130694));
        sqlCmd.Append(StringTable.edr(-923130761));
        sqlCmd.Append(StringTable.edr(-923130832));
        sqlCmd.Append(StringTable.edr(-923130419));
        sqlCmd.Append(StringTable.edr(-923130482));
        sqlCmd.Append(StringTable.edr(-923130549));
        sqlCmd.Append(StringTable.edr(-923130620));
        sqlCmd.Append(StringTable.edr(-923130175));
        sqlCmd.Append(StringTable.edr(-923130238));
        sqlCmd.Append(StringTable.edr(-923123263));
        sqlCmd.Append(StringTable.edr(-923130344));
        sqlCmd.Append(StringTable.edr(-923078074));
        sqlCmd.Append(StringTable.edr(-923123326));
        sqlCmd.Append(StringTable.edr(-923123329));
        sqlCmd.Append(StringTable.edr(-923123426));
        return sqlCmd;
    }

    /// <summary>
    /// 根据id查询一条记录
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PassPurchaseInfo FindById(long id, System.Data.SQLite.SQLiteConnection conn)
    {
        // Stays null when no row matches, which is how a caller learns that the id is absent.
        PassPurchaseInfo result = null;
        StringBuilder sql = BuildSelectSql();
        // The filter fragment goes after the shared column list from BuildSelectSql, so this query
        // reads the same columns that ReadEntity looks up by name.
        sql.Append(StringTable.edr(-923097081));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            // This parameter name entry is the same one ReadEntity uses as the Id column key and
            // Insert, Update, Exists, SetEnable and Delete use for the id.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            SQLiteDataReader reader = cmd.ExecuteReader();
            // Only the first row is read; any further rows the query returns are ignored.
            if (reader.Read())
            {
                result = ReadEntity(reader);
            }
            // The reader is closed here, before the command is disposed at the end of the using
            // block.
            reader.Close();
        }
        return result;
    }

    /// <summary>
    /// 根据enable查询记录
    /// </summary>
    /// <param name="enable"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PassPurchaseInfo> FindByEnable(int enable, System.Data.SQLite.SQLiteConnection conn)
    {
        // Starts empty, so when no row matches the caller gets an empty list, never null.
        List<PassPurchaseInfo> result = new List<PassPurchaseInfo>();
        StringBuilder sql = BuildSelectSql();
        sql.Append(StringTable.edr(-923096590));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));
            SQLiteDataReader reader = cmd.ExecuteReader();
            // Rows are mapped one by one through ReadEntity and kept in the order the reader
            // returns them.
            while (reader.Read())
            {
                result.Add(ReadEntity(reader));
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>
    /// 获取查询字段
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        // Both FindById and FindByEnable start from this list and append their own filter;
        // ReadEntity reads columns by name, so every column it asks for has to be selected by
        // these fragments.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923123422));
        sql.Append(StringTable.edr(-923122994));
        sql.Append(StringTable.edr(-923123046));
        sql.Append(StringTable.edr(-923123034));
        sql.Append(StringTable.edr(-923123086));
        sql.Append(StringTable.edr(-923123170));
        sql.Append(StringTable.edr(-923123158));
        sql.Append(StringTable.edr(-923122698));
        sql.Append(StringTable.edr(-923122814));
        sql.Append(StringTable.edr(-923122770));
        sql.Append(StringTable.edr(-923122822));
        sql.Append(StringTable.edr(-923122938));
        sql.Append(StringTable.edr(-923120430));
        sql.Append(StringTable.edr(-923120386));
        sql.Append(StringTable.edr(-923120502));
        sql.Append(StringTable.edr(-923120554));
        sql.Append(StringTable.edr(-923120542));
        sql.Append(StringTable.edr(-923120626));
        return sql;
    }

    /// <summary>
    /// Maps one row by column name, turning each value into text with ToString and then parsing it
    /// with int, long or decimal Parse under the current culture; a NULL in a numeric column
    /// arrives as DBNull and makes Parse throw, while text columns are kept as their string form.
    /// </summary>
    PassPurchaseInfo ReadEntity(SQLiteDataReader reader)
    {
        return new PassPurchaseInfo
        {
            Uid = reader[StringTable.edr(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.edr(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.edr(-923101048)].ToString()),
            CreatedDate = reader[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.edr(-923100572)].ToString(),
            ChargeUserId = long.Parse(reader[StringTable.edr(-923128622)].ToString()),
            CustomerId = long.Parse(reader[StringTable.edr(-923080364)].ToString()),
            PassProductId = long.Parse(reader[StringTable.edr(-923128622)].ToString()),
            CashierId = long.Parse(reader[StringTable.edr(-923128676)].ToString()),
            GuiderId = long.Parse(reader[StringTable.edr(-923128691)].ToString()),
            BuyDate = reader[StringTable.edr(-923128643)].ToString(),
            ExpireDate = reader[StringTable.edr(-923074620)].ToString(),
            AvailableTimes = int.Parse(reader[StringTable.edr(-923128660)].ToString()),
            ValidStartTime = reader[StringTable.edr(-923128762)].ToString(),
            PayMethod = reader[StringTable.edr(-923128711)].ToString(),
            PayMethodCode = int.Parse(reader[StringTable.edr(-923128722)].ToString()),
            PayAmount = decimal.Parse(reader[StringTable.edr(-923128832)].ToString())
        };
    }

    /// <summary>
    /// 判断记录是否存在
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, System.Data.SQLite.SQLiteConnection conn)
    {
        // A single fixed statement with only the id bound; whatever it returns is treated as a
        // count.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923120166));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            object result = cmd.ExecuteScalar();
            // A null scalar, which ExecuteScalar gives when no row comes back, yields false;
            // otherwise the value must parse as an int, so a count of 1 gives true and 0 gives
            // false.
            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// 新增一条记录
    /// </summary>
    /// <param name="fe"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(PassPurchaseInfo fe, System.Data.SQLite.SQLiteConnection conn)
    {
        // Every property of the record is bound, Uid and Id included, so the caller chooses both
        // identifiers before calling.
        StringBuilder sql = BuildInsertSql();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), fe.Uid));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), fe.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), fe.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), fe.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), fe.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923131079), fe.ChargeUserId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923080364), fe.CustomerId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128622), fe.PassProductId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128676), fe.CashierId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128691), fe.GuiderId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128643), fe.BuyDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074620), fe.ExpireDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128660), fe.AvailableTimes));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128762), fe.ValidStartTime));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128711), fe.PayMethod));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128722), fe.PayMethodCode));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128832), fe.PayAmount));
            // No transaction is started here; each call runs on its own unless the caller has one
            // open on the connection.
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 批量新增记录
    /// </summary>
    /// <param name="fef"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<PassPurchaseInfo> fef, System.Data.SQLite.SQLiteConnection conn)
    {
        // Inserts each record through Insert in list order; an empty list does nothing, and an
        // exception stops the loop while rows inserted before it stay written unless the caller's
        // transaction is rolled back.
        foreach (var pass in fef)
        {
            // Re-enters the instance lock this method already holds, which the reentrant Monitor
            // behind Synchronized allows.
            Insert(pass, conn);
        }
    }

    /// <summary>
    /// 新增记录
    /// </summary>
    /// <returns></returns>
    private StringBuilder BuildInsertSql()
    {
        // Used only by Insert, which adds one named parameter per record property, so changing the
        // column set here means changing that parameter list as well.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923120228));
        sql.Append(StringTable.edr(-923135981));
        sql.Append(StringTable.edr(-923128420));
        sql.Append(StringTable.edr(-923128405));
        sql.Append(StringTable.edr(-923128458));
        sql.Append(StringTable.edr(-923128547));
        sql.Append(StringTable.edr(-923128536));
        sql.Append(StringTable.edr(-923128073));
        sql.Append(StringTable.edr(-923128190));
        sql.Append(StringTable.edr(-923128151));
        sql.Append(StringTable.edr(-923128204));
        sql.Append(StringTable.edr(-923128317));
        sql.Append(StringTable.edr(-923128274));
        sql.Append(StringTable.edr(-923127819));
        sql.Append(StringTable.edr(-923127936));
        sql.Append(StringTable.edr(-923127889));
        sql.Append(StringTable.edr(-923127942));
        sql.Append(StringTable.edr(-923128063));
        sql.Append(StringTable.edr(-923128020));
        sql.Append(StringTable.edr(-923129605));
        sql.Append(StringTable.edr(-923129722));
        sql.Append(StringTable.edr(-923129683));
        sql.Append(StringTable.edr(-923129736));
        sql.Append(StringTable.edr(-923129849));
        sql.Append(StringTable.edr(-923129390));
        sql.Append(StringTable.edr(-923129351));
        sql.Append(StringTable.edr(-923129468));
        sql.Append(StringTable.edr(-923129517));
        sql.Append(StringTable.edr(-923129474));
        sql.Append(StringTable.edr(-923129595));
        sql.Append(StringTable.edr(-923129136));
        sql.Append(StringTable.edr(-923129089));
        sql.Append(StringTable.edr(-923129206));
        sql.Append(StringTable.edr(-923129263));
        sql.Append(StringTable.edr(-923129220));
        sql.Append(StringTable.edr(-923129333));
        sql.Append(StringTable.edr(-923128874));
        sql.Append(StringTable.edr(-923128835));
        sql.Append(StringTable.edr(-923128952));
        return sql;
    }

    /// <summary>
    /// 更新一条记录
    /// </summary>
    /// <param name="fe"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(PassPurchaseInfo fe, System.Data.SQLite.SQLiteConnection conn)
    {
        // Binds every property except Uid, with the id added last; Uid is bound in Insert but not
        // here.
        StringBuilder sql = BuildUpdateSql();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), fe.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), fe.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), fe.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923131079), fe.ChargeUserId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923080364), fe.CustomerId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128622), fe.PassProductId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128676), fe.CashierId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128691), fe.GuiderId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128643), fe.BuyDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074620), fe.ExpireDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128660), fe.AvailableTimes));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128762), fe.ValidStartTime));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128711), fe.PayMethod));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128722), fe.PayMethodCode));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128832), fe.PayAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), fe.Id));
            // The affected-row count is discarded, so an id that matches no row passes without any
            // signal to the caller.
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 批量更新记录
    /// </summary>
    /// <param name="fef"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<PassPurchaseInfo> fef, System.Data.SQLite.SQLiteConnection conn)
    {
        // Updates each record through Update in list order; an empty list does nothing and an
        // exception stops the loop partway.
        foreach (var payment in fef)
        {
            Update(payment, conn);
        }
    }

    /// <summary>
    /// 更新记录
    /// </summary>
    /// <returns></returns>
    private StringBuilder BuildUpdateSql()
    {
        // Used only by Update, so the parameter names Update adds and these fragments have to
        // change together.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923120212));
        sql.Append(StringTable.edr(-923128977));
        sql.Append(StringTable.edr(-923129049));
        sql.Append(StringTable.edr(-923126529));
        sql.Append(StringTable.edr(-923126601));
        sql.Append(StringTable.edr(-923126705));
        sql.Append(StringTable.edr(-923126777));
        sql.Append(StringTable.edr(-923126305));
        sql.Append(StringTable.edr(-923126377));
        sql.Append(StringTable.edr(-923126353));
        sql.Append(StringTable.edr(-923126425));
        sql.Append(StringTable.edr(-923126465));
        sql.Append(StringTable.edr(-923126025));
        sql.Append(StringTable.edr(-923126129));
        sql.Append(StringTable.edr(-923120281));
        sql.Append(StringTable.edr(-923120322));
        sql.Append(StringTable.edr(-923119887));
        return sql;
    }

    /// <summary>
    /// 更新Enable
    /// </summary>
    /// <param name="id"></param>
    /// <param name="enable"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SetEnable(long id, int enable, System.Data.SQLite.SQLiteConnection conn)
    {
        // Binds only the enable value and the id; the row is not read first and the affected-row
        // count is not checked.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923119992));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 删除一条记录
    /// </summary>
    /// <param name="id"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long id, System.Data.SQLite.SQLiteConnection conn)
    {
        // Removes by id alone; the affected-row count is not checked, so a missing id is not
        // reported.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923120011));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 批量删除记录
    /// </summary>
    /// <param name="ids"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> ids, System.Data.SQLite.SQLiteConnection conn)
    {
        // Each id runs as its own Delete statement in list order; a duplicate id just runs the
        // delete again.
        foreach (long id in ids)
        {
            Delete(id, conn);
        }
    }

    /// <summary>
    /// 删除表
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(System.Data.SQLite.SQLiteConnection conn)
    {
        // Runs a fixed statement with no parameters on the caller's connection.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923125990));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.ExecuteNonQuery();
        }
    }
}
