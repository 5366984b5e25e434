/*
 * Opens connections to the local SQLite sale database and creates its tables. OpenConnection
 * returns null when the database file is missing, and otherwise an unopened connection to either
 * the main or the backup database, which the caller must open and dispose. CreateTables issues one
 * batch of CREATE TABLE IF NOT EXISTS statements on a connection the caller has already opened.
 */
using System.IO;
using System.Reflection;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using log4net;

internal sealed class DatabaseSetup
{
    public DatabaseSetup()
    {
    }
    /// <summary>
    /// log4net logger named after the declaring type, resolved once when the class is initialised.
    /// </summary>
    protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// 获取连接
    /// </summary>
    /// <param name="getMaster">是否获取主数据库，缺省备份 ， </param>
    /// <returns>null表示不需要进行sqlite的读写</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SQLiteConnection OpenConnection(bool getMaster)
    {
        // Synchronized on a static method locks on the type, so concurrent callers build
        // connections one at a time. Only the file's existence is checked here; nothing is opened,
        // so a failing connection string surfaces only when the caller calls Open.
        string path = Path.Combine(StringTable.edr(-923178588), "sale.mdb");
        if (!System.IO.File.Exists(path))
        {
            // A missing file is not created here; callers must handle null.
            return null;
        }
        SQLiteConnection conn;
        if (getMaster)
        {
            conn = new SQLiteConnection(StringTable.edr(-923178660));  // 主数据连接
        }
        else
        {
            // The backup connection string has the value from DatabaseManager.GetDatabasePassword
            // appended; the main string takes none.
            conn = new SQLiteConnection(StringTable.edr(-923178626) + DatabaseManager.GetDatabasePassword()); // 备用数据库
        }
        return conn;
    }
    public static void Reset()
    {

    }
    /// <summary>
    /// 创建数据表
    /// </summary>
    internal static void CreateTables(SQLiteConnection conn)
    {
        // All five tables go into one semicolon-separated batch run by a single ExecuteNonQuery.
        // IF NOT EXISTS lets this run on every start without error, but a table that already
        // exists keeps its old columns.
        StringBuilder strBui = new StringBuilder("CREATE TABLE IF NOT EXISTS [Staff0] (");
        //用户编码，用户名 ，密码，上级，是否管理员（0 1），客户ID，客户名，系统备用
        strBui.Append("[sNumber] NVARCHAR(50), ");
        strBui.Append("[sName] NVARCHAR(50), ");
        strBui.Append("[sPassword] NVARCHAR(50), ");
        strBui.Append("[higher] NVARCHAR(50) null, ");
        strBui.Append("[isAdmin] bigint default 0, ");
        strBui.Append("[unit] bigint, ");
        strBui.Append("[unitName] NVARCHAR(50), ");
        strBui.Append("[Other] NVARCHAR(200) null, ");
        strBui.Append(" PRIMARY KEY(sNumber))");

        strBui.Append(";CREATE TABLE IF NOT EXISTS [Brand0]( ");
        strBui.Append("[brCode] NVARCHAR(50), ");
        strBui.Append("[brHead] NVARCHAR(50), ");
        strBui.Append("[brName] NVARCHAR(50), ");
        strBui.Append("[brOther] NVARCHAR(200) null, ");
        strBui.Append(" PRIMARY KEY(brCode))");

        strBui.Append(";CREATE TABLE IF NOT EXISTS [Commodity0]( ");
        strBui.Append("[cCode] NVARCHAR(50), [cName] NVARCHAR(50), ");
        strBui.Append("[cSellUn] NVARCHAR(50), [cType] int , ");
        strBui.Append("[cDirLoad] boolean NULL DEFAULT 0,");
        strBui.Append("[cPriceMTime] NVARCHAR(50) NULL, ");
        strBui.Append("[cBrand] NVARCHAR(50) null, ");
        strBui.Append("[cBuyPrice] numeric DEFAULT 0, ");
        strBui.Append("[cSellPrice] numeric DEFAULT 0, ");
        strBui.Append("[cInitStock] numeric DEFAULT 0, ");
        strBui.Append("[cMinPriState] int, [cDiffPrice] int, ");
        strBui.Append("[cMultiPrice] int, [cFirstPrice] int, ");
        strBui.Append("[cMemPrice] int, [cMiniStock] int, [cOther] NVARCHAR(200) null, ");
        strBui.Append(" PRIMARY KEY(cCode))");

        strBui.Append(";CREATE TABLE IF NOT EXISTS [SysCat0]( ");
        strBui.Append("[ssCode] NVARCHAR(50), [ssName] NVARCHAR(50), ");
        strBui.Append("[sAmount] NUMBERIC , ");
        strBui.Append("[sStaff] bigint , ");
        strBui.Append("[sTime] NVARCHAR(50) NULL, ");
        strBui.Append("[on_Commit] boolean DEFAULT 0, ");
        strBui.Append("[sOrder] boolean DEFAULT 0,");
        strBui.Append("[sCondition] boolean DEFAULT 0,");
        strBui.Append(" PRIMARY KEY(ssCode))");

        // FlowListR0 has a composite key, so there is one row per husid, ostaff, gsid and MainCode
        // combination, and inserting a duplicate combination fails.
        strBui.Append(";CREATE TABLE IF NOT EXISTS [FlowListR0]( ");
        //机构id,员工id,商品id，记录id,日期,-类型0进货，1销售， 进货价，销售价, 主表ID
        strBui.Append("[husid] numeric ,[ostaff] numeric , [gsid] numeric, [MainCode] NVARCHAR(50),[rsTime] NVARCHAR(50),");
        strBui.Append("[rsType] numeric ,[rrPrice] numeric ,[rsPrice] numeric,[csCode] NVARCHAR(50) , PRIMARY KEY(`husid`,`ostaff` ,`gsid`,`MainCode`))");

        // conn must already be open; the command is disposed on leaving the method, the connection
        // is not.
        using var cmd = conn.CreateCommand();
        cmd.CommandText = strBui.ToString();
        cmd.ExecuteNonQuery();
    }

    internal static void CloseConnection(SQLiteConnection conn)
    {
    }

    internal static void ApplyMigration(int localDbVersion, SQLiteConnection conn)
    {
    }
}
