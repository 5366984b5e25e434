/*
 * Stores redemption rules in a SQLite table through one shared store object, and every public
 * method works on an open connection the caller passes in. SQL text is assembled by appending
 * string-table fragments: BuildSelectSql is the shared prefix that FindById and FindByEnable
 * extend with a filter fragment. The parameter names bound in Insert, Update, SetEnable and the
 * lookups come from the same string-table entries that ReadRule uses as column names. Batch
 * methods call their single-row counterpart once per item, each as its own command, and open no
 * transaction themselves. All public methods are Synchronized, so calls on the store run one at a
 * time.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class PromotionRedemptionStore {
    private static PromotionRedemptionStore instance;

    private PromotionRedemptionStore() {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionRedemptionStore GetInstance() {
        if (instance == null) {
            instance = new PromotionRedemptionStore();
        }
        return instance;
    }

    /// <summary>
    /// Runs the assembled create statement once on the given connection; whether it fails on an
    /// existing table depends on that text, not on any check here.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn) {
        using (SQLiteCommand cmd = conn.CreateCommand()) {
            cmd.CommandText = BuildCreateTableSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// The order of the appends is the order of the statement text, so a fragment added or moved
    /// here changes the table definition.
    /// </summary>
    private StringBuilder BuildCreateTableSql() {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923205954));
        sql.Append(StringTable.Get(-923208457));
        sql.Append(StringTable.Get(-923208543));
        sql.Append(StringTable.Get(-923208638));
        sql.Append(StringTable.Get(-923208692));
        sql.Append(StringTable.Get(-923208663));
        sql.Append(StringTable.Get(-923208293));
        sql.Append(StringTable.Get(-923208379));
        sql.Append(StringTable.Get(-923206122));
        sql.Append(StringTable.Get(-923205696));
        sql.Append(StringTable.Get(-923205710));
        sql.Append(StringTable.Get(-923208109));
        return sql;
    }

    /// <summary>
    /// Returns null when no row matches; if several rows match, only the first one read is mapped.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public RedemptionRule FindById(long id, SQLiteConnection conn) {
        RedemptionRule rule = null;
        StringBuilder sql = BuildSelectSql();
        // The filter fragment goes after the full select prefix, and the id is bound under the
        // same name ReadRule uses for the id column.
        sql.Append(StringTable.Get(-923097081));
        using (SQLiteCommand cmd = conn.CreateCommand()) {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read()) {
                rule = ReadRule(reader);
            }
            reader.Close();
        }
        return rule;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<RedemptionRule> FindByEnable(int enable, SQLiteConnection conn) {
        List<RedemptionRule> rules = new List<RedemptionRule>();
        StringBuilder sql = BuildSelectSql();
        sql.Append(StringTable.Get(-923096590));
        using (SQLiteCommand cmd = conn.CreateCommand()) {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), enable));
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read()) {
                rules.Add(ReadRule(reader));
            }
            reader.Close();
        }
        return rules;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<RedemptionRule> FindAll(SQLiteConnection conn) {
        List<RedemptionRule> rules = new List<RedemptionRule>();
        StringBuilder sql = BuildSelectSql();
        using (SQLiteCommand cmd = conn.CreateCommand()) {
            cmd.CommandText = sql.ToString();
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read()) {
                rules.Add(ReadRule(reader));
            }
            reader.Close();
        }
        return rules;
    }

    private StringBuilder BuildSelectSql() {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923096692));
        sql.Append(StringTable.Get(-923096660));
        sql.Append(StringTable.Get(-923096756));
        sql.Append(StringTable.Get(-923096724));
        sql.Append(StringTable.Get(-923096820));
        sql.Append(StringTable.Get(-923022882));
        sql.Append(StringTable.Get(-923205764));
        sql.Append(StringTable.Get(-923205884));
        sql.Append(StringTable.Get(-923205844));
        return sql;
    }

    /// <summary>
    /// Each column is read by name, turned to a string and parsed, so a column whose text is not a
    /// valid number makes long.Parse, int.Parse or decimal.Parse throw and the whole lookup fails.
    /// Uid and the two dates are kept as plain strings.
    /// </summary>
    private RedemptionRule ReadRule(SQLiteDataReader reader) {
        return new RedemptionRule() {
            Uid = reader[StringTable.Get(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.Get(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.Get(-923101048)].ToString()),
            CreatedDate = reader[StringTable.Get(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.Get(-923100572)].ToString(),
            PromotionRuleId = long.Parse(reader[StringTable.Get(-923020085)].ToString()),
            RequireTotalAmount = decimal.Parse(reader[StringTable.Get(-923207454)].ToString()),
            RedemptionPrice = decimal.Parse(reader[StringTable.Get(-923207527)].ToString())
        };
    }

    /// <summary>
    /// ExecuteScalar returns null when the statement yields no row; that case and a count of zero
    /// both give false.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection conn) {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923207504));
        using (SQLiteCommand cmd = conn.CreateCommand()) {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            object result = cmd.ExecuteScalar();
            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// Binds all eight fields, including Uid and Id, so the caller chooses the row's identity. The
    /// column order is fixed by BuildInsertSql, while parameters are matched by name.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(RedemptionRule rule, SQLiteConnection conn) {
        StringBuilder sql = BuildInsertSql();
        using (SQLiteCommand cmd = conn.CreateCommand()) {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), rule.Uid));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), rule.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), rule.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), rule.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), rule.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923020085), rule.PromotionRuleId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923207454), rule.RequireTotalAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923207527), rule.RedemptionPrice));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Each rule is inserted by a separate command with no transaction opened here, so an exception
    /// part way through leaves the earlier rows written. Synchronized locks are re-entrant, so the
    /// nested Insert calls do not block on the lock this method already holds.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<RedemptionRule> rules, SQLiteConnection conn) {
        foreach (RedemptionRule rule in rules) {
            Insert(rule, conn);
        }
    }

    /// <summary>
    /// Some fragment entries appear more than once, so editing one of them changes every place it
    /// is used.
    /// </summary>
    private StringBuilder BuildInsertSql() {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923207582));
        sql.Append(StringTable.Get(-923084509));
        sql.Append(StringTable.Get(-923084067));
        sql.Append(StringTable.Get(-923084037));
        sql.Append(StringTable.Get(-923084144));
        sql.Append(StringTable.Get(-923084148));
        sql.Append(StringTable.Get(-923084115));
        sql.Append(StringTable.Get(-923222148));
        sql.Append(StringTable.Get(-923207622));
        sql.Append(StringTable.Get(-923207207));
        sql.Append(StringTable.Get(-923084252));
        sql.Append(StringTable.Get(-923083834));
        sql.Append(StringTable.Get(-923084509));
        sql.Append(StringTable.Get(-923083808));
        sql.Append(StringTable.Get(-923083874));
        sql.Append(StringTable.Get(-923083849));
        sql.Append(StringTable.Get(-923083949));
        sql.Append(StringTable.Get(-923083920));
        sql.Append(StringTable.Get(-923223916));
        sql.Append(StringTable.Get(-923207172));
        sql.Append(StringTable.Get(-923207287));
        sql.Append(StringTable.Get(-923084252));
        return sql;
    }

    /// <summary>
    /// Binds every field except Uid, and binds Id last as the value that selects the row.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(RedemptionRule rule, SQLiteConnection conn) {
        StringBuilder sql = BuildUpdateSql();
        using (SQLiteCommand cmd = conn.CreateCommand()) {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), rule.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100559), rule.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100572), rule.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923020085), rule.PromotionRuleId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923207454), rule.RequireTotalAmount));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923207527), rule.RedemptionPrice));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), rule.Id));
            cmd.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<RedemptionRule> rules, SQLiteConnection conn) {
        foreach (RedemptionRule rule in rules) {
            Update(rule, conn);
        }
    }

    private StringBuilder BuildUpdateSql() {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923207334));
        sql.Append(StringTable.Get(-923081598));
        sql.Append(StringTable.Get(-923081555));
        sql.Append(StringTable.Get(-923081627));
        sql.Append(StringTable.Get(-923223609));
        sql.Append(StringTable.Get(-923207398));
        sql.Append(StringTable.Get(-923206946));
        sql.Append(StringTable.Get(-923093411));
        return sql;
    }

    /// <summary>
    /// Binds only the enable value and the id; no other field of the rule is passed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SetEnable(long id, int enable, SQLiteConnection conn) {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923207013));
        using (SQLiteCommand cmd = conn.CreateCommand()) {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923101048), enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            cmd.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection conn) {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923207092));
        using (SQLiteCommand cmd = conn.CreateCommand()) {
            cmd.CommandText = sql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.Get(-923099226), id));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// An empty list runs no statement; each id is deleted by its own command.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection conn) {
        foreach (long id in ids) {
            DeleteById(id, conn);
        }
    }

    /// <summary>
    /// Runs its statement with no parameters, so it is not limited by id or flag.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection conn) {
        StringBuilder sql = new StringBuilder(StringTable.Get(-923207108));
        using (SQLiteCommand cmd = conn.CreateCommand()) {
            cmd.CommandText = sql.ToString();
            cmd.ExecuteNonQuery();
        }
    }
}
