/*
 * Runs every SQL statement for StockFlowRecord rows through one shared instance, using a
 * SQLiteConnection that the caller passes to each method. Each statement is built by appending, in
 * order, fragments fetched from StringTable.edr. Values travel as named SQLiteParameter objects
 * whose names come from the same table, so one key, such as the one bound to Uid, is reused by
 * reads, inserts, updates and searches alike. Row-returning methods start from GetFindCommonQuery
 * and turn each row into a record through GetEntityFromReader. Public methods are marked
 * Synchronized, so calls on the shared instance run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
using App.Customers;

/// <summary>
/// 入出庫データのCRUD処理の窓口オブジェクトの役目を担う
/// </summary>
internal sealed class StockFlowRepository2
{
    /// <summary>
    /// インスタンスのスタティック変数
    /// </summary>
    private static StockFlowRepository2 _instance;
    /// <summary>
    /// プライベートのデフォルトコンストラクタ
    /// </summary>
    private StockFlowRepository2() { }
    /// <summary>
    /// オブジェクトを作成
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static StockFlowRepository2 GetInstance()
    {
        // GetInstance is a Synchronized static method, so it holds a lock on the type itself; two
        // threads racing here cannot both see null and build two instances.
        if (_instance == null)
        {
            _instance = new StockFlowRepository2();
        }
        // Every later call returns the same object, which matters because the instance methods
        // lock on that object and so serialize against each other.
        return _instance;
    }

    /// <summary>
    /// 入出庫テーブル生成
    /// </summary>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        // The command is disposed when the block ends; the statement carries no parameters, so its
        // text alone decides what gets created.
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = GetCreateStockFlowTableQuery().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 入出庫テーブル生成クエリ文を生成
    /// </summary>
    /// <returns></returns>
    private StringBuilder GetCreateStockFlowTableQuery()
    {
        // Each fragment is appended exactly as returned, with no spaces or separators added here,
        // so every fragment must carry its own spacing and punctuation; reordering, dropping or
        // inserting an Append changes the statement CreateTable runs.
        StringBuilder query = new StringBuilder(StringTable.edr(-923162390));
        query.Append(StringTable.edr(-923162456));
        query.Append(StringTable.edr(-923162514));
        query.Append(StringTable.edr(-923162580));
        query.Append(StringTable.edr(-923162222));
        query.Append(StringTable.edr(-923162288));
        query.Append(StringTable.edr(-923162346));
        query.Append(StringTable.edr(-923161900));
        query.Append(StringTable.edr(-923161958));
        query.Append(StringTable.edr(-923162024));
        query.Append(StringTable.edr(-923162082));
        query.Append(StringTable.edr(-923161636));
        query.Append(StringTable.edr(-923161726));
        query.Append(StringTable.edr(-923161792));
        query.Append(StringTable.edr(-923161850));
        query.Append(StringTable.edr(-923159356));
        query.Append(StringTable.edr(-923159414));
        query.Append(StringTable.edr(-923159480));
        query.Append(StringTable.edr(-923159538));
        query.Append(StringTable.edr(-923159092));
        query.Append(StringTable.edr(-923159118));
        query.Append(StringTable.edr(-923159184));
        query.Append(StringTable.edr(-923159242));
        query.Append(StringTable.edr(-923158796));
        query.Append(StringTable.edr(-923158854));
        query.Append(StringTable.edr(-923158920));
        query.Append(StringTable.edr(-923158978));
        query.Append(StringTable.edr(-923158532));
        query.Append(StringTable.edr(-923211543));
        query.Append(StringTable.edr(-923158622));
        query.Append(StringTable.edr(-923158658));
        query.Append(StringTable.edr(-923158726));
        return query;
    }

    /// <summary>
    /// 主キーIDで検索
    /// </summary>
    /// <param name="id">入出庫ID</param>
    /// <param name="conn"></param>
    /// <returns>存在しない場合は、nullが返される</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockFlowRecord GetById(long id, SQLiteConnection conn)
    {
        // Stays null unless the reader yields a row, which is how a missing id becomes the null
        // return.
        StockFlowRecord result = null;
        StringBuilder query = GetFindCommonQuery();
        // The shared select prefix gets one filter fragment; its placeholder must match the
        // parameter bound below, whose key is the same one GetEntityFromReader reads Id from and
        // Insert binds Id to.
        query.Append(StringTable.edr(-923097081));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = query.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            SQLiteDataReader reader = cmd.ExecuteReader();
            // Only the first row is mapped; any further matching rows are ignored.
            if (reader.Read())
            {
                result = GetEntityFromReader(reader);
            }
            // The reader is closed by hand before the command is disposed at the end of the using
            // block.
            reader.Close();
        }
        return result;
    }
    /// <summary>
    /// UIDで検索
    /// </summary>
    /// <param name="uid">UID</param>
    /// <param name="conn"></param>
    /// <returns>存在しない場合は、nullが返される</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockFlowRecord GetByUid(string uid, SQLiteConnection conn)
    {
        StockFlowRecord result = null;
        StringBuilder query = GetFindCommonQuery();
        // Same shape as GetById, but with the fragment and parameter for the Uid key; DisableByUid
        // relies on this lookup to find the row it rewrites.
        query.Append(StringTable.edr(-923078865));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = query.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));
            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                result = GetEntityFromReader(reader);
            }
            reader.Close();
        }
        return result;
    }
    /// <summary>
    /// 入出庫区分で検索
    /// </summary>
    /// <param name="stockFlowType">入出庫区分</param>
    /// <param name="conn"></param>
    /// <returns>存在しない場合は、nullが返される</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockFlowRecord GetByStockFlowType(int stockFlowType, SQLiteConnection conn)
    {
        StockFlowRecord result = null;
        StringBuilder query = GetFindCommonQuery();
        query.Append(StringTable.edr(-923160330));
        // Adding the int 0 to a string appends the text "0" to the fragment, so the query holds a
        // fixed digit at this point, not a bound value.
        query.Append(StringTable.edr(-923160432) + 0);
        query.Append(StringTable.edr(-923160440));
        query.Append(StringTable.edr(-923160487));
        query.Append(StringTable.edr(-923160478));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = query.ToString();
            // The type is bound under the same key that Insert, Update and GetEntityFromReader use
            // for StockFlowType, and that Search and CountMatching use for the threshold value.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923160573), stockFlowType));
            SQLiteDataReader reader = cmd.ExecuteReader();
            // As in the other single-record lookups, only the first row is mapped; if several rows
            // match, which one comes first depends on the fragments above and on the database.
            if (reader.Read())
            {
                result = GetEntityFromReader(reader);
            }
            reader.Close();
        }
        return result;
    }
    /// <summary>
    /// 入出庫一覧文取得
    /// </summary>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StockFlowRecord> GetAll(SQLiteConnection conn)
    {
        List<StockFlowRecord> result = new List<StockFlowRecord>();
        StringBuilder query = GetFindCommonQuery();
        // The fragment keyed -923113871 is shared with HasRows, Search and CountMatching, and the
        // digit-suffixed fragment after it is shared with HasRows, so editing either table entry
        // changes all of those queries.
        query.Append(StringTable.edr(-923113871));
        query.Append(StringTable.edr(-923160523) + 0);
        query.Append(StringTable.edr(-923113874));
        query.Append(StringTable.edr(-923160531));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = query.ToString();
            SQLiteDataReader reader = cmd.ExecuteReader();
            // Every row is mapped in reader order; when no row matches, the result is an empty
            // list, never null.
            while (reader.Read())
            {
                result.Add(GetEntityFromReader(reader));
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>
    /// 入出庫データ存在チェック
    /// </summary>
    /// <param name="conn"></param>
    /// <returns>true : 存在、false : 未存在</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool HasRows(SQLiteConnection conn)
    {
        bool isExist = false;
        StringBuilder query = GetFindCommonQuery();
        query.Append(StringTable.edr(-923113871));
        query.Append(StringTable.edr(-923160523) + 0);
        // From here the fragments differ from GetAll, so the two statements share a prefix and
        // filter but end differently.
        query.Append(StringTable.edr(-923160122));
        query.Append(StringTable.edr(-923160070));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = query.ToString();
            DbDataReader reader = cmd.ExecuteReader();
            // Only the presence of a first row is checked; no column is read, so
            // GetEntityFromReader and its parse rules play no part here.
            if (reader.Read())
            {
                isExist = true;
            }
            reader.Close();
        }
        return isExist;
    }
    /// <summary>
    /// 入出庫 共通クエリを作成
    /// </summary>
    /// <returns></returns>
    private StringBuilder GetFindCommonQuery()
    {
        // This prefix starts every query in GetById, GetByUid, GetByStockFlowType, GetAll, HasRows
        // and Search, so a change here reaches all of them. GetEntityFromReader expects every
        // column name it reads to come back from it. Each call builds a fresh StringBuilder, so
        // text appended by one caller never carries over into another.
        StringBuilder query = new StringBuilder(StringTable.edr(-923073199));
        query.Append(StringTable.edr(-923073154));
        query.Append(StringTable.edr(-923073273));
        query.Append(StringTable.edr(-923073236));
        query.Append(StringTable.edr(-923072779));
        query.Append(StringTable.edr(-923160169));
        query.Append(StringTable.edr(-923072912));
        query.Append(StringTable.edr(-923160132));
        query.Append(StringTable.edr(-923160251));
        query.Append(StringTable.edr(-923160302));
        query.Append(StringTable.edr(-923160261));
        query.Append(StringTable.edr(-923159872));
        query.Append(StringTable.edr(-923159831));
        query.Append(StringTable.edr(-923159882));
        query.Append(StringTable.edr(-923159969));
        query.Append(StringTable.edr(-923159964));
        query.Append(StringTable.edr(-923160051));
        query.Append(StringTable.edr(-923159590));
        query.Append(StringTable.edr(-923159581));
        query.Append(StringTable.edr(-923159672));
        query.Append(StringTable.edr(-923159727));
        query.Append(StringTable.edr(-923159682));
        query.Append(StringTable.edr(-923159801));
        query.Append(StringTable.edr(-923159764));
        query.Append(StringTable.edr(-923157259));
        query.Append(StringTable.edr(-923157374));
        query.Append(StringTable.edr(-923157333));
        return query;
    }
    /// <summary>
    /// 入出庫エンティティ取得
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    private StockFlowRecord GetEntityFromReader(SQLiteDataReader reader)
    {
        // Columns are looked up by name, not position. The long, int and decimal fields are parsed
        // from the value's ToString text, and DBNull.Value turns into an empty string that these
        // Parse calls reject with FormatException. So among the numeric fields only PaidMoney
        // tolerates NULL, and it becomes decimal.Zero; FromCompany, ToCompany, ConfirmedRemarks
        // and Remarks are also checked and become string.Empty. Other string fields such as Sn or
        // CashierName become an empty string through DBNull's ToString.
        StockFlowRecord stock = new StockFlowRecord()
        {
            Uid = reader[StringTable.edr(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.edr(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.edr(-923101048)].ToString()),
            CreatedDate = reader[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.edr(-923100572)].ToString(),
            Sn = reader[StringTable.edr(-923157392)].ToString(),
            Datetime = reader[StringTable.edr(-923135784)].ToString(),
            StockFlowType = int.Parse(reader[StringTable.edr(-923160573)].ToString()),
            FromUserId = long.Parse(reader[StringTable.edr(-923157383)].ToString()),
            FromCompany = reader[StringTable.edr(-923157396)] == DBNull.Value ? string.Empty : reader[StringTable.edr(-923157396)].ToString(),
            ToUserId = long.Parse(reader[StringTable.edr(-923157501)].ToString()),
            ToCompany = reader[StringTable.edr(-923157456)] == DBNull.Value ? string.Empty : reader[StringTable.edr(-923157456)].ToString(),
            TotalQuantity = decimal.Parse(reader[StringTable.edr(-923025436)].ToString()),
            TotalAmount = decimal.Parse(reader[StringTable.edr(-923025511)].ToString()),
            TotalPaidQuantity = decimal.Parse(reader[StringTable.edr(-923157471)].ToString()),
            PaidMoney = reader[StringTable.edr(-923157025)] == DBNull.Value ? decimal.Zero : decimal.Parse(reader[StringTable.edr(-923157025)].ToString()),
            VarianceConfirmation = int.Parse(reader[StringTable.edr(-923157044)].ToString()),
            NeedConfirm = int.Parse(reader[StringTable.edr(-923157016)].ToString()),
            CashierName = reader[StringTable.edr(-923236113)].ToString(),
            ConfirmedCashierName = reader[StringTable.edr(-923157089)].ToString(),
            ConfirmedRemarks = reader[StringTable.edr(-923157062)] == DBNull.Value ? string.Empty : reader[StringTable.edr(-923157062)].ToString(),
            ConfirmedDatetime = reader[StringTable.edr(-923157076)].ToString(),
            ProductRequestId = long.Parse(reader[StringTable.edr(-923232936)].ToString()),
            Remarks = reader[StringTable.edr(-923074566)] == DBNull.Value ? string.Empty : reader[StringTable.edr(-923074566)].ToString(),
            Status = int.Parse(reader[StringTable.edr(-923253802)].ToString()),
            IsSent = int.Parse(reader[StringTable.edr(-923113649)].ToString())
        };
        return stock;
    }

    /// <summary>
    /// 条件で入出庫検索(ページング)
    /// </summary>
    /// <param name="cond"></param>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<StockFlowRecord> Search(ProductRecord2 cond, SQLiteConnection conn)
    {
        // cond supplies every filter and paging value: GetThreshold, SerialNumber, GetCode,
        // GetBarcode, Offset and PageSize.
        List<StockFlowRecord> result = new List<StockFlowRecord>();
        StringBuilder query = GetFindCommonQuery();
        query.Append(StringTable.edr(-923113871));
        // Each optional filter is added only when its value is set. A threshold of zero or less,
        // or a serial number that is null, empty or whitespace, leaves that fragment out, and the
        // matching parameter below is skipped by the same test.
        if (cond.GetThreshold() > 0)
        {
            query.Append(StringTable.edr(-923157177));
        }
        if (!string.IsNullOrWhiteSpace(cond.SerialNumber))
        {
            query.Append(StringTable.edr(-923157226));
        }
        // These two fragments are always appended, which is why the code and barcode parameters
        // are bound on every call.
        query.Append(StringTable.edr(-923157234));
        query.Append(StringTable.edr(-923157203));
        // Only Search appends these and binds Offset and PageSize, so the page is cut from the
        // rows selected by the same filters that CountMatching counts.
        query.Append(StringTable.edr(-923156750));
        query.Append(StringTable.edr(-923077725));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = query.ToString();
            // These tests repeat the ones used to build the text, so each optional placeholder
            // gets a bound value exactly when it is present. For a cond with threshold 2 and a
            // blank serial number, the threshold fragment and parameter are both added, and the
            // serial fragment and parameter are both left out.
            if (cond.GetThreshold() > 0)
            {
                cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923160573), cond.GetThreshold()));
            }
            if (!string.IsNullOrWhiteSpace(cond.SerialNumber))
            {
                // The serial number is wrapped on both sides by the same table string and bound
                // under the key that Sn uses elsewhere.
                cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157392), StringTable.edr(-923105297) + cond.SerialNumber + StringTable.edr(-923105297)));
            }
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923156757), cond.GetCode()));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923156837), cond.GetBarcode()));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923077820), cond.Offset));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923077771), cond.PageSize));
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                result.Add(GetEntityFromReader(reader));
            }
            reader.Close();
        }
        return result;
    }
    /// <summary>
    /// 入出庫件数取得
    /// </summary>
    /// <param name="cond"></param>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public IntHolder CountMatching(ProductRecord2 cond, SQLiteConnection conn)
    {
        // Keeps IntHolder's initial value unless the reader yields a row.
        IntHolder stockCountRes = new IntHolder();
        // Unlike Search, this does not start from GetFindCommonQuery but from its own prefix, then
        // appends the same filter fragments in the same order. A count and a page built from one
        // cond therefore cover the same rows.
        StringBuilder query = new StringBuilder(StringTable.edr(-923156859));
        query.Append(StringTable.edr(-923113871));
        if (cond.GetThreshold() > 0)
        {
            query.Append(StringTable.edr(-923157177));
        }
        if (!string.IsNullOrWhiteSpace(cond.SerialNumber))
        {
            query.Append(StringTable.edr(-923157226));
        }
        query.Append(StringTable.edr(-923157234));
        query.Append(StringTable.edr(-923157203));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = query.ToString();
            if (cond.GetThreshold() > 0)
            {
                cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923160573), cond.GetThreshold()));
            }
            if (!string.IsNullOrWhiteSpace(cond.SerialNumber))
            {
                cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157392), StringTable.edr(-923105297) + cond.SerialNumber + StringTable.edr(-923105297)));
            }
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923156757), cond.GetCode()));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923156837), cond.GetBarcode()));
            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // The count column is read by name and parsed with int.Parse; a NULL value throws
                // FormatException and a value beyond int range throws OverflowException.
                stockCountRes.SetValue(int.Parse(reader[StringTable.edr(-923075362)].ToString()));
            }
            reader.Close();
        }
        return stockCountRes;
    }
    /// <summary>
    /// UIDで重複チェック
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(string uid, SQLiteConnection conn)
    {
        // The whole statement comes from one table entry, with a single placeholder bound to the
        // Uid key.
        StringBuilder query = new StringBuilder(StringTable.edr(-923156903));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = query.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));
            // ExecuteScalar returns the first column of the first row, or null when there is no
            // row. Null maps to false, and otherwise any number above zero counts as present.
            object result = cmd.ExecuteScalar();
            return result == null ? false : int.Parse(result.ToString()) > 0;
        }
    }
    /// <summary>
    /// 入出庫テーブルに挿入
    /// </summary>
    /// <param name="stock"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(StockFlowRecord stock, SQLiteConnection conn)
    {
        // All 26 record fields are bound by name, the same set GetEntityFromReader fills and
        // Update binds. A field added to or removed from one of these three, or from their query
        // builders, has to be matched in the others.
        StringBuilder query = GetInsertIntoStockFlowQuery();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = query.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), stock.Uid));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), stock.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), stock.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), stock.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), stock.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157392), stock.Sn));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923135784), stock.Datetime));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923160573), stock.StockFlowType));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157383), stock.FromUserId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157396), stock.FromCompany));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157501), stock.ToUserId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157456), stock.ToCompany));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923025436), stock.TotalQuantity));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923025511), stock.TotalAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157471), stock.TotalPaidQuantity));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157025), stock.PaidMoney));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157044), stock.VarianceConfirmation));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157016), stock.NeedConfirm));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923236113), stock.CashierName));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157089), stock.ConfirmedCashierName));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157062), stock.ConfirmedRemarks));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157076), stock.ConfirmedDatetime));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923232936), stock.ProductRequestId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074566), stock.Remarks));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923253802), stock.Status));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923113649), stock.IsSent));
            // Any exception from ExecuteNonQuery propagates to the caller; nothing is caught here.
            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 入出庫テーブルに挿入
    /// </summary>
    /// <param name="stockList"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<StockFlowRecord> stockList, SQLiteConnection conn)
    {
        // This overload inserts each record through Insert, in list order, each as its own
        // statement; the nested Synchronized call re-enters the lock this method already holds. If
        // one insert throws, the loop stops, and the records before it stay inserted.
        foreach (StockFlowRecord stock in stockList) {
            Insert(stock, conn);
        }
    }
    /// <summary>
    /// 入出庫テーブルに挿入クエリ文を生成
    /// </summary>
    /// <returns></returns>
    private StringBuilder GetInsertIntoStockFlowQuery()
    {
        // Two fragment keys, -923095896 and -923095613, are each appended twice, so changing
        // either table entry changes this statement in two places.
        StringBuilder query = new StringBuilder(StringTable.edr(-923156975));
        query.Append(StringTable.edr(-923095896));
        query.Append(StringTable.edr(-923115328));
        query.Append(StringTable.edr(-923115288));
        query.Append(StringTable.edr(-923115344));
        query.Append(StringTable.edr(-923115432));
        query.Append(StringTable.edr(-923115424));
        query.Append(StringTable.edr(-923156935));
        query.Append(StringTable.edr(-923115512));
        query.Append(StringTable.edr(-923156543));
        query.Append(StringTable.edr(-923156503));
        query.Append(StringTable.edr(-923156559));
        query.Append(StringTable.edr(-923156647));
        query.Append(StringTable.edr(-923156639));
        query.Append(StringTable.edr(-923156727));
        query.Append(StringTable.edr(-923158319));
        query.Append(StringTable.edr(-923158279));
        query.Append(StringTable.edr(-923158399));
        query.Append(StringTable.edr(-923158359));
        query.Append(StringTable.edr(-923158415));
        query.Append(StringTable.edr(-923158503));
        query.Append(StringTable.edr(-923158495));
        query.Append(StringTable.edr(-923158071));
        query.Append(StringTable.edr(-923158127));
        query.Append(StringTable.edr(-923232832));
        query.Append(StringTable.edr(-923115016));
        query.Append(StringTable.edr(-923158087));
        query.Append(StringTable.edr(-923115136));
        query.Append(StringTable.edr(-923095613));
        query.Append(StringTable.edr(-923095573));
        query.Append(StringTable.edr(-923095896));
        query.Append(StringTable.edr(-923115096));
        query.Append(StringTable.edr(-923115152));
        query.Append(StringTable.edr(-923115240));
        query.Append(StringTable.edr(-923115232));
        query.Append(StringTable.edr(-923114808));
        query.Append(StringTable.edr(-923158207));
        query.Append(StringTable.edr(-923114864));
        query.Append(StringTable.edr(-923158167));
        query.Append(StringTable.edr(-923158223));
        query.Append(StringTable.edr(-923157799));
        query.Append(StringTable.edr(-923157791));
        query.Append(StringTable.edr(-923157879));
        query.Append(StringTable.edr(-923157935));
        query.Append(StringTable.edr(-923157895));
        query.Append(StringTable.edr(-923158015));
        query.Append(StringTable.edr(-923157975));
        query.Append(StringTable.edr(-923157519));
        query.Append(StringTable.edr(-923157607));
        query.Append(StringTable.edr(-923157599));
        query.Append(StringTable.edr(-923157687));
        query.Append(StringTable.edr(-923157743));
        query.Append(StringTable.edr(-923157703));
        query.Append(StringTable.edr(-923155263));
        query.Append(StringTable.edr(-923114944));
        query.Append(StringTable.edr(-923155223));
        query.Append(StringTable.edr(-923114904));
        query.Append(StringTable.edr(-923095613));
        return query;
    }

    /// <summary>
    /// 入出庫テーブル更新処理
    /// </summary>
    /// <param name="stock"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(StockFlowRecord stock, SQLiteConnection conn)
    {
        // The whole record is written from the object, so every field must already hold the value
        // to keep; DisableByUid, for example, loads the row first and changes only Enable.
        StringBuilder query = GetUpdateStockFlowQuery();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = query.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), stock.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), stock.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), stock.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), stock.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157392), stock.Sn));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923135784), stock.Datetime));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923160573), stock.StockFlowType));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157383), stock.FromUserId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157396), stock.FromCompany));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157501), stock.ToUserId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157456), stock.ToCompany));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923025436), stock.TotalQuantity));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923025511), stock.TotalAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157471), stock.TotalPaidQuantity));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157025), stock.PaidMoney));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157044), stock.VarianceConfirmation));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157016), stock.NeedConfirm));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923236113), stock.CashierName));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157089), stock.ConfirmedCashierName));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157062), stock.ConfirmedRemarks));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923157076), stock.ConfirmedDatetime));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923232936), stock.ProductRequestId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074566), stock.Remarks));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923253802), stock.Status));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923113649), stock.IsSent));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), stock.Uid));
            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 入出庫テーブル更新処理
    /// </summary>
    /// <param name="stockList"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<StockFlowRecord> stockList, SQLiteConnection conn)
    {
        // Each record is updated with its own statement; an exception stops the loop, and records
        // handled earlier in it stay updated.
        foreach (StockFlowRecord stock in stockList)
        {
            Update(stock, conn);
        }
    }
    /// <summary>
    /// 入出庫テーブル更新クエリ文を生成
    /// </summary>
    /// <returns></returns>
    private StringBuilder GetUpdateStockFlowQuery()
    {
        // Each call builds a fresh StringBuilder, so nothing appended during one Update carries
        // into the next.
        StringBuilder query = new StringBuilder(StringTable.edr(-923155279));
        query.Append(StringTable.edr(-923155343));
        query.Append(StringTable.edr(-923155407));
        query.Append(StringTable.edr(-923154959));
        query.Append(StringTable.edr(-923043645));
        query.Append(StringTable.edr(-923155023));
        query.Append(StringTable.edr(-923155087));
        query.Append(StringTable.edr(-923155151));
        query.Append(StringTable.edr(-923154703));
        query.Append(StringTable.edr(-923154767));
        query.Append(StringTable.edr(-923154831));
        query.Append(StringTable.edr(-923154895));
        query.Append(StringTable.edr(-923154447));
        query.Append(StringTable.edr(-923154511));
        query.Append(StringTable.edr(-923154575));
        query.Append(StringTable.edr(-923154639));
        query.Append(StringTable.edr(-923156239));
        query.Append(StringTable.edr(-923156303));
        query.Append(StringTable.edr(-923156367));
        query.Append(StringTable.edr(-923156431));
        query.Append(StringTable.edr(-923155983));
        query.Append(StringTable.edr(-923156047));
        query.Append(StringTable.edr(-923156111));
        query.Append(StringTable.edr(-923156175));
        query.Append(StringTable.edr(-923155727));
        query.Append(StringTable.edr(-923155791));
        query.Append(StringTable.edr(-923112338));
        return query;
    }

    /// <summary>
    /// 入出庫テーブル更新処理(無効化)
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableByUid(string uid, SQLiteConnection conn)
    {
        // Loading the full record first lets Update rewrite every column with its stored value, so
        // Enable is the only field this method changes; UpdatedDate is left as loaded.
        StockFlowRecord stock = GetByUid(uid, conn);
        if (null != stock)
        {
            // The row stays in the table; only its Enable value is set to
            // EntityBase.ENABLE_DISABLED.
            stock.Enable = EntityBase.ENABLE_DISABLED;
            Update(stock, conn);
        }
    }
    /// <summary>
    /// 入出庫テーブル更新処理(無効化)
    /// </summary>
    /// <param name="uidList"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<string> uidList, SQLiteConnection conn)
    {
        // Each uid is handled on its own, so unknown ones are skipped and duplicates just repeat
        // the same update.
        foreach (string uid in uidList)
        {
            DisableByUid(uid, conn);
        }
    }
    /// <summary>
    /// 指定テーブル削除
    /// </summary>
    /// <param name="tableName"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropNamedTable(string tableName, SQLiteConnection conn)
    {
        // The uid is spliced into the SQL, so it is checked against the uid pattern (letters,
        // digits, underscore and hyphen) first; null or any other text makes the call silently do
        // nothing.
        if (tableName == null || !Regex.IsMatch(tableName, "^[A-Za-z0-9_-]+$"))
        {
            return;
        }
        // A name that passes the check, such as stock_old or tmp-1, is placed between two fixed
        // table strings.
        StringBuilder query = new StringBuilder(StringTable.edr(-923155855) + tableName + StringTable.edr(-923106997));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = query.ToString();
            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// 入出庫テーブル削除
    /// </summary>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection conn)
    {
        // Unlike DropNamedTable, the statement is fixed text from one table entry, with no name
        // spliced in and no parameters.
        StringBuilder query = new StringBuilder(StringTable.edr(-923155939));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = query.ToString();
            cmd.ExecuteNonQuery();
        }
    }
}
