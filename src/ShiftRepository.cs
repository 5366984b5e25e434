/*
 * Stores shift handover records in a SQLite table and converts rows to HandoverViewModel2 objects
 * and back. All SQL text, column names and parameter names come from StringTable.edr by numeric
 * key. The same key names a column when ReadShift reads a row and names a parameter when Insert or
 * Update binds a value, so each key must stay in step across those methods. Queries start from
 * BuildSelectSql, append condition fragments, and hand each row to ReadShift. The class is a
 * lazily created singleton whose public methods are synchronized on that one instance, so calls
 * run one at a time. The caller supplies the open connection and keeps ownership of it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 交班单
/// </summary>
sealed class ShiftRepository
{
    /// <summary>
    /// Set once by GetInstance and never cleared, so every caller shares the same object and
    /// therefore the same lock that the synchronized instance methods take.
    /// </summary>
    private static ShiftRepository instance = null;

    /// <summary>
    /// Private, so GetInstance is the only way to obtain an object.
    /// </summary>
    private ShiftRepository()
    {
    }

    /// <summary>
    /// 实例化【ShiftRepository】对象实例。
    /// </summary>
    /// <returns>【ShiftRepository】的对象实例。</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ShiftRepository GetInstance()
    {
        // This check-then-create avoids making two objects only because the synchronized attribute
        // on this static method holds a lock on the type for the whole call.
        if (instance == null)
        {
            instance = new ShiftRepository();
        }

        return instance;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection conn)
    {
        // The command is disposed when the block ends, but the connection stays open for the
        // caller.
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = this.BuildCreateTableSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Builds the table definition as one statement by joining fragments in a fixed order. The
    /// order of the Append calls is the order of the SQL text, so a column can only be added by
    /// inserting its fragment at the right place.
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        StringBuilder sql = new StringBuilder();
        sql.Append(StringTable.edr(-923040789));
        sql.Append(StringTable.edr(-923040861));
        sql.Append(StringTable.edr(-923040901));
        sql.Append(StringTable.edr(-923040973));
        sql.Append(StringTable.edr(-923038517));
        sql.Append(StringTable.edr(-923038589));
        sql.Append(StringTable.edr(-923038629));
        sql.Append(StringTable.edr(-923038701));
        sql.Append(StringTable.edr(-923038677));
        sql.Append(StringTable.edr(-923038237));
        sql.Append(StringTable.edr(-923038277));
        sql.Append(StringTable.edr(-923038349));
        sql.Append(StringTable.edr(-923038453));
        sql.Append(StringTable.edr(-923038013));
        sql.Append(StringTable.edr(-923038053));
        sql.Append(StringTable.edr(-923038125));
        sql.Append(StringTable.edr(-923038101));
        sql.Append(StringTable.edr(-923038173));
        sql.Append(StringTable.edr(-923037701));
        sql.Append(StringTable.edr(-923037773));
        sql.Append(StringTable.edr(-923037877));
        sql.Append(StringTable.edr(-923037949));
        sql.Append(StringTable.edr(-923039525));
        sql.Append(StringTable.edr(-923039597));
        sql.Append(StringTable.edr(-923039573));
        sql.Append(StringTable.edr(-923039645));
        sql.Append(StringTable.edr(-923039685));
        sql.Append(StringTable.edr(-923039245));
        sql.Append(StringTable.edr(-923039349));
        sql.Append(StringTable.edr(-923039421));
        sql.Append(StringTable.edr(-923099151));
        return sql;
    }

    /// <summary>
    /// 获取指定的交班单
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public HandoverViewModel2 FindByUid(string uid, SQLiteConnection conn)
    {
        HandoverViewModel2 ret = null;

        // A fresh builder from BuildSelectSql gets one condition fragment appended. The uid is
        // bound as a parameter under the same key ReadShift uses for the Uid column, so it is
        // never spliced into the SQL text.
        StringBuilder sql = this.BuildSelectSql();
        sql.Append(StringTable.edr(-923078865));

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));
            SQLiteDataReader reader = cmd.ExecuteReader();
            // Only the first row is read. If no row matches, the method returns null, and
            // DisableByUid relies on that to skip unknown uids.
            if (reader.Read())
            {
                ret = this.ReadShift(reader);
            }
            reader.Close();
        }

        return ret;
    }

    /// <summary>
    /// 获取所有未提交的交班单列表
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<string> GetUids(SQLiteConnection conn)
    {
        List<string> ret = new List<string>();

        // Unlike the other queries, this one does not start from BuildSelectSql. It selects a
        // column that is read as text from position 0.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923039461));
        sql.Append(StringTable.edr(-923039429));
        // Adding the integer 1 to the string appends the digit "1" to the fragment text. FindById
        // appends 0 to the same fragment, so the two queries differ in that digit and in the
        // fragment that follows it.
        sql.Append(StringTable.edr(-923039017) + 1);
        sql.Append(StringTable.edr(-923039032));

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();

            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // GetString(0) expects the first selected column to hold text. One uid is added
                // per row, and no rows give an empty list rather than null.
                ret.Add(reader.GetString(0));
            }

            reader.Close();
        }

        return ret;
    }

    /// <summary>
    /// 获取最近的一条交班记录
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public HandoverViewModel2 FindById(long cashierId, SQLiteConnection conn)
    {
        HandoverViewModel2 ret = null;

        StringBuilder sql = this.BuildSelectSql();
        sql.Append(StringTable.edr(-923039429));
        // Same fragment as in GetUids, followed here by the digit 0 and then by the cashier
        // condition fragment that QueryShifts also uses.
        sql.Append(StringTable.edr(-923039017) + 0);
        sql.Append(StringTable.edr(-923039005));

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            // The cashier id is bound under the key that ReadShift uses for Cashier.Id.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128676), cashierId));
            SQLiteDataReader reader = cmd.ExecuteReader();
            // Only the first returned row becomes the result. Which row comes first depends on the
            // SQL fragments, and no match gives null.
            if (reader.Read())
            {
                ret = this.ReadShift(reader);
            }
            reader.Close();
        }

        return ret;
    }

    /// <summary>
    /// 获取交班记录
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<HandoverViewModel2> QueryShifts(SQLiteConnection conn, long? cashierId, bool? isUsing)
    {
        List<HandoverViewModel2> ret = new List<HandoverViewModel2>();

        StringBuilder sql = this.BuildSelectSql();
        // The base fragments are always appended, the second one followed by the digit 1. The
        // optional fragments below come after them in a fixed order, cashier first and flag
        // second.
        sql.Append(StringTable.edr(-923113871));
        sql.Append(StringTable.edr(-923039100) + 1);
        // A filter fragment is appended only when its argument has a value. Its parameter is bound
        // below under the same test, so text and parameters stay paired. With both arguments null,
        // no optional fragment and no parameter is added.
        if (cashierId.HasValue)
        {
            sql.Append(StringTable.edr(-923039005));
        }
        if (isUsing.HasValue)
        {
            sql.Append(StringTable.edr(-923039041));
        }

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();

            if (cashierId.HasValue)
            {
                cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128676), cashierId));
            }
            if (isUsing.HasValue)
            {
                // The flag is bound as 1 or 0 rather than as a bool. For example, isUsing = true
                // binds 1.
                cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923113649), isUsing.Value ? 1 : 0));
            }
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                ret.Add(this.ReadShift(reader));
            }

            reader.Close();
        }

        return ret;
    }

    /// <summary>
    /// 获取当前员工交班单
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public Counter GetSummary(HeaderFooterModel cashier, SQLiteConnection conn)
    {
        // If the query returns no row, this freshly built Counter is returned without SetValue
        // ever being called.
        Counter ret = new Counter();

        StringBuilder sql = new StringBuilder(StringTable.edr(-923039138));
        sql.Append(StringTable.edr(-923113871));
        sql.Append(StringTable.edr(-923039124));

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            // GetHeader and GetFooter of the cashier model supply the two bound values.
            // GetListByCriteria binds the same two keys and appends the same condition fragment.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923038754), cashier.GetHeader()));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923038734), cashier.GetFooter()));
            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // The named column is read as text and parsed with int.Parse. Non-integer text,
                // including a NULL read as empty text, throws FormatException instead of
                // defaulting to zero. For example, a value of 12 calls SetValue(12).
                ret.SetValue(int.Parse(reader[StringTable.edr(-923075362)].ToString()));
            }
            reader.Close();
        }

        return ret;
    }

    /// <summary>
    /// 获取指定时间段上班记录
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<HandoverViewModel2> GetListByCriteria(HeaderFooterModel cashier, SQLiteConnection conn)
    {
        List<HandoverViewModel2> ret = new List<HandoverViewModel2>();

        // Starts from the full select list, adds the same condition fragment as GetSummary, and
        // then adds a fragment that uses the two paging parameters bound below.
        StringBuilder sql = this.BuildSelectSql();
        sql.Append(StringTable.edr(-923038752));
        sql.Append(StringTable.edr(-923039124));
        sql.Append(StringTable.edr(-923077725));

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923038754), cashier.GetHeader()));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923038734), cashier.GetFooter()));
            // Offset and PageSize come from the cashier model and are bound as parameters for the
            // paging fragment appended above.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923077820), cashier.Offset));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923077771), cashier.PageSize));
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                ret.Add(this.ReadShift(reader));
            }

            reader.Close();
        }

        return ret;
    }

    /// <summary>
    /// Returns a new builder on each call, so callers can append their own conditions without
    /// affecting other queries. The selected columns must include every name ReadShift looks up.
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        StringBuilder sql = new StringBuilder();
        sql.Append(StringTable.edr(-923038824));
        sql.Append(StringTable.edr(-923038808));
        sql.Append(StringTable.edr(-923038856));
        sql.Append(StringTable.edr(-923038968));
        sql.Append(StringTable.edr(-923036456));
        sql.Append(StringTable.edr(-923036440));
        sql.Append(StringTable.edr(-923036488));
        sql.Append(StringTable.edr(-923036600));
        sql.Append(StringTable.edr(-923036648));
        sql.Append(StringTable.edr(-923036632));
        sql.Append(StringTable.edr(-923036168));
        sql.Append(StringTable.edr(-923036280));
        sql.Append(StringTable.edr(-923036328));
        sql.Append(StringTable.edr(-923036312));
        sql.Append(StringTable.edr(-923036360));
        sql.Append(StringTable.edr(-923035960));
        sql.Append(StringTable.edr(-923036008));
        sql.Append(StringTable.edr(-923035992));
        sql.Append(StringTable.edr(-923036040));
        sql.Append(StringTable.edr(-923036152));
        sql.Append(StringTable.edr(-923035688));
        sql.Append(StringTable.edr(-923035672));
        sql.Append(StringTable.edr(-923035720));
        sql.Append(StringTable.edr(-923035832));
        sql.Append(StringTable.edr(-923035880));
        sql.Append(StringTable.edr(-923035864));
        sql.Append(StringTable.edr(-923037448));
        sql.Append(StringTable.edr(-923037560));
        sql.Append(StringTable.edr(-923037608));
        return sql;
    }

    /// <summary>
    /// Fills a new model from the reader's current row. It does not advance the reader, so callers
    /// must call Read first and check its result.
    /// </summary>
    private HandoverViewModel2 ReadShift(SQLiteDataReader reader)
    {
        HandoverViewModel2 ret = new HandoverViewModel2();
        // Uid is taken as text as it stands. Id and Enable are parsed strictly, so empty or
        // non-numeric text throws, whereas the counts and amounts below fall back to zero.
        ret.Uid = reader[StringTable.edr(-923100597)].ToString();
        ret.Id = long.Parse(reader[StringTable.edr(-923099226)].ToString());
        ret.Enable = int.Parse(reader[StringTable.edr(-923101048)].ToString());
        // Dates are kept as the stored text, with no parsing or validation.
        ret.CreatedDate = reader[StringTable.edr(-923100559)].ToString();
        ret.UpdatedDate = reader[StringTable.edr(-923100572)].ToString();

        // A new Operator is created for each row, and only its Id and JobNumber are filled from
        // the row.
        ret.Cashier = new Operator();
        ret.Cashier.Id = long.Parse(reader[StringTable.edr(-923128676)].ToString());
        ret.Cashier.JobNumber = reader[StringTable.edr(-923113638)].ToString();

        // The start and end times are also kept as plain text.
        ret.StartDatetime = reader[StringTable.edr(-923037592)].ToString();
        ret.EndDatetime = reader[StringTable.edr(-923037667)].ToString();

        int tmpInt;
        bool parseSuccess;
        // Each count uses TryParse, so NULL (read as empty text) or non-numeric text becomes 0.
        // For example, "7" gives 7 and "" gives 0.
        parseSuccess = int.TryParse(reader[StringTable.edr(-923037648)].ToString(), out tmpInt);
        ret.OddNum = (parseSuccess ? tmpInt : 0);
        parseSuccess = int.TryParse(reader[StringTable.edr(-923037662)].ToString(), out tmpInt);
        ret.NetOddNum = (parseSuccess ? tmpInt : 0);
        parseSuccess = int.TryParse(reader[StringTable.edr(-923037232)].ToString(), out tmpInt);
        ret.BackOddNum = (parseSuccess ? tmpInt : 0);

        decimal tmpDecimal;
        // Amounts are parsed as decimal using the current culture's number format. Any text that
        // fails to parse becomes 0M instead of raising an error.
        parseSuccess = decimal.TryParse(reader[StringTable.edr(-923037241)].ToString(), out tmpDecimal);
        ret.SaleAmount = (parseSuccess ? tmpDecimal : 0M);
        parseSuccess = decimal.TryParse(reader[StringTable.edr(-923037195)].ToString(), out tmpDecimal);
        ret.BackAmount = (parseSuccess ? tmpDecimal : 0M);
        parseSuccess = decimal.TryParse(reader[StringTable.edr(-923037205)].ToString(), out tmpDecimal);
        ret.TaxAmount = (parseSuccess ? tmpDecimal : 0M);
        parseSuccess = decimal.TryParse(reader[StringTable.edr(-923037288)].ToString(), out tmpDecimal);
        ret.ServiceAmount = (parseSuccess ? tmpDecimal : 0M);
        parseSuccess = decimal.TryParse(reader[StringTable.edr(-923037299)].ToString(), out tmpDecimal);
        ret.CreditAmount = (parseSuccess ? tmpDecimal : 0M);
        parseSuccess = decimal.TryParse(reader[StringTable.edr(-923037279)].ToString(), out tmpDecimal);
        ret.RealCash = (parseSuccess ? tmpDecimal : 0M);
        parseSuccess = decimal.TryParse(reader[StringTable.edr(-923037359)].ToString(), out tmpDecimal);
        ret.RevolvingAmount = (parseSuccess ? tmpDecimal : 0M);
        parseSuccess = decimal.TryParse(reader[StringTable.edr(-923037368)].ToString(), out tmpDecimal);
        ret.ChargeAmount = (parseSuccess ? tmpDecimal : 0M);
        parseSuccess = decimal.TryParse(reader[StringTable.edr(-923037316)].ToString(), out tmpDecimal);
        ret.GiftAmount = (parseSuccess ? tmpDecimal : 0M);
        // The flag is true only when the text parses to exactly 1. "0", "2" or an empty value all
        // give false.
        parseSuccess = int.TryParse(reader[StringTable.edr(-923037422)].ToString(), out tmpInt);
        ret.IsBlindHandover = (parseSuccess && tmpInt == 1);

        string tmpString;
        tmpString = reader[StringTable.edr(-923037430)].ToString();
        // These columns hold JSON text. Each is deserialized to an array and wrapped in a new
        // ObservableCollection, matching the lists that Insert and Update serialize.
        ret.HandoverPromotionSummaries = new ObservableCollection<NoOpHolder>(JsonExtensions.FromJson<NoOpHolder[]>(tmpString));

        tmpString = reader[StringTable.edr(-923037403)].ToString();
        ret.CashierTicketPayments = new ObservableCollection<HandoverSummary>(JsonExtensions.FromJson<HandoverSummary[]>(tmpString));

        tmpString = reader[StringTable.edr(-923036984)].ToString();
        ret.RechargePayments = new ObservableCollection<HandoverSummary>(JsonExtensions.FromJson<HandoverSummary[]>(tmpString));

        tmpString = reader[StringTable.edr(-923036955)].ToString();
        ret.BuyPassProductPayments = new ObservableCollection<HandoverSummary>(JsonExtensions.FromJson<HandoverSummary[]>(tmpString));
        // Action falls back to 0 when its text does not parse. IsSent follows the same exactly-1
        // rule as IsBlindHandover.
        parseSuccess = int.TryParse(reader[StringTable.edr(-923037042)].ToString(), out tmpInt);
        ret.Action = (parseSuccess ? tmpInt : 0);
        parseSuccess = int.TryParse(reader[StringTable.edr(-923113649)].ToString(), out tmpInt);
        ret.IsSent = (parseSuccess && tmpInt == 1);

        return ret;
    }


    /// <summary>
    /// 检查信息是否存在
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByUid(string uid, SQLiteConnection conn)
    {
        // A single fixed statement whose only bound value is the uid. Its one result is read with
        // ExecuteScalar.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923036997));

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));

            Object obj = cmd.ExecuteScalar();
            // A null scalar gives false. Otherwise its text is parsed as an int and any value
            // above zero counts as existing, so 1 or 3 give true and 0 gives false.
            return (obj != null && int.Parse(obj.ToString()) > 0);
        }
    }

    /// <summary>
    /// 保存
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(HandoverViewModel2 info, SQLiteConnection conn)
    {
        // The statement text comes from BuildInsertSql and the values are bound by name below.
        // Each parameter key has to match a name used in that text.
        StringBuilder sql = this.BuildInsertSql();

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();

            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), info.Uid));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), info.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), info.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), info.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), info.UpdatedDate));
            // info.Cashier must be non-null, because its Id and JobNumber are read directly.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128676), info.Cashier.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923113638), info.Cashier.JobNumber));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037592), info.StartDatetime));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037667), info.EndDatetime));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037648), info.OddNum));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037662), info.NetOddNum));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037232), info.BackOddNum));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037241), info.SaleAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037195), info.BackAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037205), info.TaxAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037288), info.ServiceAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037299), info.CreditAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037279), info.RealCash));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037359), info.RevolvingAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037368), info.ChargeAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037316), info.GiftAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037422), info.IsBlindHandover));

            string value;
            // Each collection is copied to a List and serialized to JSON text before binding.
            // ToList throws ArgumentNullException on a null collection, so all four collections
            // must be set, even if empty.
            value = JsonExtensions.ToJson<List<NoOpHolder>>(info.HandoverPromotionSummaries.ToList<NoOpHolder>());
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037430), value));
            value = JsonExtensions.ToJson<List<HandoverSummary>>(info.CashierTicketPayments.ToList<HandoverSummary>());
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037403), value));
            value = JsonExtensions.ToJson<List<HandoverSummary>>(info.RechargePayments.ToList<HandoverSummary>());
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923036984), value));
            value = JsonExtensions.ToJson<List<HandoverSummary>>(info.BuyPassProductPayments.ToList<HandoverSummary>());
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923036955), value));

            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037042), info.Action));
            // IsSent is stored as 1 or 0, which matches the exactly-1 test in ReadShift.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923113649), info.IsSent ? 1 : 0));

            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 保存多个
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(List<HandoverViewModel2> list, SQLiteConnection conn)
    {
        // Rows are inserted one by one on the given connection, and this method opens no
        // transaction. If one insert throws, the rows before it stay written unless the caller
        // wrapped the call in a transaction. An empty list does nothing.
        foreach (HandoverViewModel2 info in list)
        {
            this.Insert(info, conn);
        }
    }

    private StringBuilder BuildInsertSql()
    {
        // Fragments are appended in the exact order of the SQL text. The fragment keyed -923037183
        // appears twice, as the second and the thirty-third piece, and both uses are part of the
        // statement.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923037107));
        sql.Append(StringTable.edr(-923037183));
        sql.Append(StringTable.edr(-923036715));
        sql.Append(StringTable.edr(-923036694));
        sql.Append(StringTable.edr(-923036741));
        sql.Append(StringTable.edr(-923036856));
        sql.Append(StringTable.edr(-923036903));
        sql.Append(StringTable.edr(-923036882));
        sql.Append(StringTable.edr(-923034369));
        sql.Append(StringTable.edr(-923034484));
        sql.Append(StringTable.edr(-923034531));
        sql.Append(StringTable.edr(-923034606));
        sql.Append(StringTable.edr(-923034589));
        sql.Append(StringTable.edr(-923034128));
        sql.Append(StringTable.edr(-923034239));
        sql.Append(StringTable.edr(-923034282));
        sql.Append(StringTable.edr(-923034265));
        sql.Append(StringTable.edr(-923034316));
        sql.Append(StringTable.edr(-923033915));
        sql.Append(StringTable.edr(-923033958));
        sql.Append(StringTable.edr(-923033941));
        sql.Append(StringTable.edr(-923033992));
        sql.Append(StringTable.edr(-923034103));
        sql.Append(StringTable.edr(-923033634));
        sql.Append(StringTable.edr(-923033617));
        sql.Append(StringTable.edr(-923033668));
        sql.Append(StringTable.edr(-923033779));
        sql.Append(StringTable.edr(-923033854));
        sql.Append(StringTable.edr(-923035437));
        sql.Append(StringTable.edr(-923035424));
        sql.Append(StringTable.edr(-923117068));
        sql.Append(StringTable.edr(-923035471));
        sql.Append(StringTable.edr(-923037183));
        sql.Append(StringTable.edr(-923035579));
        sql.Append(StringTable.edr(-923035622));
        sql.Append(StringTable.edr(-923035605));
        sql.Append(StringTable.edr(-923035144));
        sql.Append(StringTable.edr(-923035255));
        sql.Append(StringTable.edr(-923035298));
        sql.Append(StringTable.edr(-923035281));
        sql.Append(StringTable.edr(-923035332));
        sql.Append(StringTable.edr(-923034931));
        sql.Append(StringTable.edr(-923035006));
        sql.Append(StringTable.edr(-923035053));
        sql.Append(StringTable.edr(-923035040));
        sql.Append(StringTable.edr(-923035087));
        sql.Append(StringTable.edr(-923034682));
        sql.Append(StringTable.edr(-923034729));
        sql.Append(StringTable.edr(-923034716));
        sql.Append(StringTable.edr(-923034763));
        sql.Append(StringTable.edr(-923034870));
        sql.Append(StringTable.edr(-923032357));
        sql.Append(StringTable.edr(-923032344));
        sql.Append(StringTable.edr(-923032391));
        sql.Append(StringTable.edr(-923032498));
        sql.Append(StringTable.edr(-923032545));
        sql.Append(StringTable.edr(-923032532));
        sql.Append(StringTable.edr(-923032067));
        sql.Append(StringTable.edr(-923032142));
        sql.Append(StringTable.edr(-923032253));
        sql.Append(StringTable.edr(-923032304));
        sql.Append(StringTable.edr(-923032287));
        return sql;
    }

    /// <summary>
    /// 更新
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(HandoverViewModel2 info, SQLiteConnection conn)
    {
        // Binds a value for every field that ReadShift reads, so callers pass a fully loaded
        // model. DisableByUid does this by reading the record first and changing only Enable.
        StringBuilder sql = this.BuildUpdateSql();

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();

            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), info.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), info.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), info.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), info.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923128676), info.Cashier.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923113638), info.Cashier.JobNumber));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037592), info.StartDatetime));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037667), info.EndDatetime));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037648), info.OddNum));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037662), info.NetOddNum));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037232), info.BackOddNum));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037241), info.SaleAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037195), info.BackAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037205), info.TaxAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037288), info.ServiceAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037299), info.CreditAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037279), info.RealCash));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037359), info.RevolvingAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037368), info.ChargeAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037316), info.GiftAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037422), info.IsBlindHandover));

            string value;
            value = JsonExtensions.ToJson<List<NoOpHolder>>(info.HandoverPromotionSummaries.ToList<NoOpHolder>());
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037430), value));
            value = JsonExtensions.ToJson<List<HandoverSummary>>(info.CashierTicketPayments.ToList<HandoverSummary>());
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037403), value));
            value = JsonExtensions.ToJson<List<HandoverSummary>>(info.RechargePayments.ToList<HandoverSummary>());
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923036984), value));
            value = JsonExtensions.ToJson<List<HandoverSummary>>(info.BuyPassProductPayments.ToList<HandoverSummary>());
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923036955), value));

            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923037042), info.Action));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923113649), info.IsSent));

            // The uid is bound after all the field values, using the same key as in FindByUid and
            // Insert.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), info.Uid));

            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateRange(List<HandoverViewModel2> list, SQLiteConnection conn)
    {
        // Applies Update to each item in list order on the caller's connection. Like the list form
        // of Insert, it opens no transaction, so a failure leaves earlier updates applied.
        foreach (HandoverViewModel2 info in list)
        {
            this.Update(info, conn);
        }
    }

    private StringBuilder BuildUpdateSql()
    {
        // Builds the update statement from fixed fragments in order. The parameter keys bound in
        // Update must match the names in this text.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923031819));
        sql.Append(StringTable.edr(-923031911));
        sql.Append(StringTable.edr(-923031882));
        sql.Append(StringTable.edr(-923088740));
        sql.Append(StringTable.edr(-923088727));
        sql.Append(StringTable.edr(-923031977));
        sql.Append(StringTable.edr(-923031940));
        sql.Append(StringTable.edr(-923032051));
        sql.Append(StringTable.edr(-923031614));
        sql.Append(StringTable.edr(-923031569));
        sql.Append(StringTable.edr(-923031630));
        sql.Append(StringTable.edr(-923031719));
        sql.Append(StringTable.edr(-923031702));
        sql.Append(StringTable.edr(-923031759));
        sql.Append(StringTable.edr(-923033380));
        sql.Append(StringTable.edr(-923033371));
        sql.Append(StringTable.edr(-923033414));
        sql.Append(StringTable.edr(-923033531));
        sql.Append(StringTable.edr(-923033492));
        sql.Append(StringTable.edr(-923033567));
        sql.Append(StringTable.edr(-923033104));
        sql.Append(StringTable.edr(-923033185));
        sql.Append(StringTable.edr(-923033258));
        sql.Append(StringTable.edr(-923033317));
        sql.Append(StringTable.edr(-923032892));
        sql.Append(StringTable.edr(-923032955));
        sql.Append(StringTable.edr(-923032966));
        sql.Append(StringTable.edr(-923112373));
        sql.Append(StringTable.edr(-923112338));
        return sql;
    }

    /// <summary>
    /// 注销
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableByUid(string uid, SQLiteConnection conn)
    {
        // Reads the whole record first, so Update rewrites it with only Enable changed. An unknown
        // uid leaves the table untouched and raises no error.
        HandoverViewModel2 info = this.FindByUid(uid, conn);
        if (info != null)
        {
            // The row stays in the table with its Enable value changed, whereas DeleteByUid runs a
            // separate statement and never reads the record.
            info.Enable = EntityBase.ENABLE_DISABLED;
            this.Update(info, conn);
        }
    }

    /// <summary>
    /// 注销
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableRange(List<string> uids, SQLiteConnection conn)
    {
        // Each uid costs one select and, if found, one update. A duplicate uid repeats the same
        // disable, and unknown uids are skipped.
        foreach (string uid in uids)
        {
            this.DisableByUid(uid, conn);
        }
    }

    /// <summary>
    /// 删除
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByUid(string uid, SQLiteConnection conn)
    {
        // Executes a single statement with the uid bound. A uid that matches no row is not
        // reported, because the affected-row count is not checked.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923033061));

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 删除所有记录
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection conn)
    {
        // Runs one fixed statement with no parameters, and the row count returned by
        // ExecuteNonQuery is discarded.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923033041));

        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql.ToString();
            cmd.ExecuteNonQuery();
        }
    }
}
