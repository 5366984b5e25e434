/*
 * Persists charge rule records in the SQLite table t_shopping_card_charge_rules through one shared
 * store object. Each public method takes a connection from the caller and runs parameterized
 * statements on it, so the caller owns the connection's lifetime and any transaction. Reads share
 * one SELECT column list from SQLForQuery and turn each row into a record through
 * BuildShoppingCardChargeRule. Writes bind record properties to named parameters that must match
 * the placeholders in SQLForInsert and SQLForUpdate. Public methods are marked synchronized, so
 * calls on the shared instance run one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using App.Customers;

sealed class ChargeRuleRecordStore
{
    /// <summary>
    /// Lazily created shared instance; it stays null until the first GetInstance call, and the
    /// private constructor leaves GetInstance as the way to obtain one.
    /// </summary>
    private static ChargeRuleRecordStore _Instance = null;

    private ChargeRuleRecordStore() { }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads calling at once cannot
    /// both see null and each create an instance.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static ChargeRuleRecordStore GetInstance() {
        if (_Instance == null) {
            _Instance = new ChargeRuleRecordStore();
        }
        return _Instance;
    }

    /// <summary>
    /// IF NOT EXISTS makes repeated calls harmless, but a table that already exists keeps its old
    /// columns, so editing the column list here does not change a table already on disk.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection sqliteCon) {
        using (SQLiteCommand command = sqliteCon.CreateCommand()) {
            command.CommandText = this.SQLForCreate().ToString();
            command.ExecuteNonQuery();
        }            
    }

    private StringBuilder SQLForCreate() {
        StringBuilder sqlBuilder = new StringBuilder();
        // uid is the primary key, while _id, which every lookup, update and delete matches on, has
        // no uniqueness constraint in this schema.
        sqlBuilder.Append("CREATE TABLE IF NOT EXISTS t_shopping_card_charge_rules(");
        sqlBuilder.Append("    uid CHAR(36) NOT NULL PRIMARY KEY,");
        sqlBuilder.Append("    _id BIGINT(20),");
        sqlBuilder.Append("    enable INT,");
        // createdDate, updatedDate and expiredDate are NOT NULL text columns and are read back as
        // plain strings with no date parsing.
        sqlBuilder.Append("    createdDate CHAR(20) NOT NULL,");
        sqlBuilder.Append("    updatedDate CHAR(20) NOT NULL,");
        sqlBuilder.Append("    customerCategoryId BIGINT(20),");
        sqlBuilder.Append("    requireAmount DECIMA(15, 2),");
        sqlBuilder.Append("    chargeType INT,");
        sqlBuilder.Append("    chargeShoppingCardRuleId BIGINT(20),");
        sqlBuilder.Append("    expiredDate CHAR(20) NOT NULL,");
        sqlBuilder.Append("    upgradeCustomerCategoryId BIGINT(20),");
        sqlBuilder.Append("    ruleUseTimesForOneCustomer INT");
        sqlBuilder.Append(")");
        return sqlBuilder;
    }

    /// <summary>
    /// Returns only the first matching row, or null when none matches; because _id is not unique, a
    /// later row with the same _id is ignored.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public ChargeRuleRecord FindById(long id, SQLiteConnection sqliteCon) {
        ChargeRuleRecord rule = null;
        StringBuilder sqlBuilder = this.SQLForQuery();
        sqlBuilder.Append(" WHERE t1._id = @_ruleId ");
        using (SQLiteCommand command = sqliteCon.CreateCommand()) {
            command.CommandText = sqlBuilder.ToString();
            command.Parameters.Add(new SQLiteParameter("@_ruleId", id));
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read()) {
                rule = this.BuildShoppingCardChargeRule(reader);
            }
            reader.Close();
        }
        return rule;
    }

    /// <summary>
    /// Both filters must match exactly. The result is an empty list, not null, when no row matches,
    /// and rows come back in SQLite's own order because no ORDER BY is added.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<ChargeRuleRecord> FindByEnableAndCategory(int enable, long customerCategoryId, SQLiteConnection sqliteCon) {
        List<ChargeRuleRecord> rules = new List<ChargeRuleRecord>();
        StringBuilder sqlBuilder = this.SQLForQuery();            
        sqlBuilder.Append(" WHERE t1.enable = @_enable ");
        sqlBuilder.Append(" AND t1.customerCategoryId = @_customerCategoryId");
        using (SQLiteCommand command = sqliteCon.CreateCommand()) {
            command.CommandText = sqlBuilder.ToString();
            command.Parameters.Add(new SQLiteParameter("@_enable", enable));
            command.Parameters.Add(new SQLiteParameter("@_customerCategoryId", customerCategoryId));
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read()) {
                rules.Add(this.BuildShoppingCardChargeRule(reader));
            }
            reader.Close();
        }
        return rules;
    }

    /// <summary>
    /// Each call returns a new builder, so the WHERE clause a caller appends never carries over
    /// into another query. The trailing space after the alias lets callers append " WHERE ..."
    /// directly, and their filters refer to the alias t1.
    /// </summary>
    private StringBuilder SQLForQuery() {
        StringBuilder sqlBuilder = new StringBuilder("SELECT ");
        sqlBuilder.Append("    t1.uid,");
        sqlBuilder.Append("    t1._id,");
        sqlBuilder.Append("    t1.enable,");
        sqlBuilder.Append("    t1.createdDate,");
        sqlBuilder.Append("    t1.updatedDate,");
        sqlBuilder.Append("    t1.customerCategoryId,");
        sqlBuilder.Append("    t1.requireAmount,");
        sqlBuilder.Append("    t1.chargeType,");
        sqlBuilder.Append("    t1.chargeShoppingCardRuleId,");
        sqlBuilder.Append("    t1.expiredDate,");
        sqlBuilder.Append("    t1.upgradeCustomerCategoryId,");
        sqlBuilder.Append("    t1.ruleUseTimesForOneCustomer ");
        sqlBuilder.Append("FROM t_shopping_card_charge_rules t1 ");
        return sqlBuilder;
    }

    /// <summary>
    /// Reads each column by name and converts it through its string form with Parse, so a NULL in
    /// any numeric column (_id, enable, the category and rule ids, requireAmount, chargeType,
    /// ruleUseTimesForOneCustomer) cannot be parsed and throws a FormatException.
    /// </summary>
    private ChargeRuleRecord BuildShoppingCardChargeRule(SQLiteDataReader reader) {
        ChargeRuleRecord rule = new ChargeRuleRecord();
        rule.Uid = reader["uid"].ToString();
        rule.Id = long.Parse(reader["_id"].ToString());
        rule.Enable = int.Parse(reader["enable"].ToString());
        rule.CreatedDate = reader["createdDate"].ToString();
        rule.UpdatedDate = reader["updatedDate"].ToString();
        rule.CustomerCategoryId = long.Parse(reader["customerCategoryId"].ToString());
        rule.RequireAmount = decimal.Parse(reader["requireAmount"].ToString());
        rule.ChargeType = int.Parse(reader["chargeType"].ToString());
        rule.ChargeShoppingCardRuleId = long.Parse(reader["chargeShoppingCardRuleId"].ToString());
        rule.ExpiredDate = reader["expiredDate"].ToString();
        rule.UpgradeCustomerCategoryId = long.Parse(reader["upgradeCustomerCategoryId"].ToString());
        rule.RuleUseTimesForOneCustomer = int.Parse(reader["ruleUseTimesForOneCustomer"].ToString());
        return rule;
    }

    /// <summary>
    /// COUNT always yields one row, so the scalar is the number of rows with this _id. Any count
    /// above zero gives true, including 2 when two rows share the id.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection sqliteCon) {
        StringBuilder sqlBuilder = new StringBuilder("SELECT COUNT(t1._id) FROM t_shopping_card_charge_rules t1 WHERE t1._id = @_ruleId");
        using (SQLiteCommand command = sqliteCon.CreateCommand()) {
            command.CommandText = sqlBuilder.ToString();
            command.Parameters.Add(new SQLiteParameter("@_ruleId", id));
            object result = command.ExecuteScalar();
            return result != null && 0 < int.Parse(result.ToString());
        }
    }

    /// <summary>
    /// Binds one parameter per placeholder in SQLForInsert, and each name must match its
    /// placeholder exactly. A record whose Uid is already stored violates the primary key and makes
    /// ExecuteNonQuery throw.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Insert(ChargeRuleRecord rule, SQLiteConnection sqliteCon) {
        StringBuilder sqlBuilder = this.SQLForInsert();
        using (SQLiteCommand command = sqliteCon.CreateCommand()) {
            command.CommandText = sqlBuilder.ToString();
            command.Parameters.Add(new SQLiteParameter("@_uid", rule.Uid));
            command.Parameters.Add(new SQLiteParameter("@_ruleId", rule.Id));
            command.Parameters.Add(new SQLiteParameter("@_enable", rule.Enable));
            command.Parameters.Add(new SQLiteParameter("@_createdDate", rule.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("@_updatedDate", rule.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("@_customerCategoryId", rule.CustomerCategoryId));
            command.Parameters.Add(new SQLiteParameter("@_requireAmount", rule.RequireAmount));
            command.Parameters.Add(new SQLiteParameter("@_chargeType", rule.ChargeType));
            command.Parameters.Add(new SQLiteParameter("@_chargeShoppingCardRuleId", rule.ChargeShoppingCardRuleId));
            command.Parameters.Add(new SQLiteParameter("@_expiredDate", rule.ExpiredDate));
            command.Parameters.Add(new SQLiteParameter("@_upgradeCustomerCategoryId", rule.UpgradeCustomerCategoryId));
            command.Parameters.Add(new SQLiteParameter("@_ruleUseTimesForOneCustomer", rule.RuleUseTimesForOneCustomer));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Inserts one record at a time with no transaction of its own, so if one insert fails the
    /// earlier rows stay unless the caller rolls back its own transaction. The nested call to the
    /// synchronized Insert does not deadlock, because the monitor lock is reentrant for the thread
    /// that already holds it.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void InsertAll(List<ChargeRuleRecord> rules, SQLiteConnection sqliteCon) {
        foreach (ChargeRuleRecord rule in rules) {
            this.Insert(rule, sqliteCon);
        }
    }

    private StringBuilder SQLForInsert() {
        StringBuilder sqlBuilder = new StringBuilder("INSERT INTO t_shopping_card_charge_rules(");
        sqlBuilder.Append("  uid,");
        sqlBuilder.Append("  _id,");
        sqlBuilder.Append("  enable,");
        sqlBuilder.Append("  createdDate,");
        sqlBuilder.Append("  updatedDate,");
        sqlBuilder.Append("  customerCategoryId,");
        sqlBuilder.Append("  requireAmount,");
        sqlBuilder.Append("  chargeType,");
        sqlBuilder.Append("  chargeShoppingCardRuleId,");
        sqlBuilder.Append("  expiredDate,");
        sqlBuilder.Append("  upgradeCustomerCategoryId,");
        sqlBuilder.Append("  ruleUseTimesForOneCustomer");
        sqlBuilder.Append(") VALUES (");
        sqlBuilder.Append("  @_uid,");
        sqlBuilder.Append("  @_ruleId,");
        sqlBuilder.Append("  @_enable,");
        sqlBuilder.Append("  @_createdDate,");
        sqlBuilder.Append("  @_updatedDate,");
        sqlBuilder.Append("  @_customerCategoryId,");
        sqlBuilder.Append("  @_requireAmount,");
        sqlBuilder.Append("  @_chargeType,");
        sqlBuilder.Append("  @_chargeShoppingCardRuleId,");
        sqlBuilder.Append("  @_expiredDate,");
        sqlBuilder.Append("  @_upgradeCustomerCategoryId,");
        sqlBuilder.Append("  @_ruleUseTimesForOneCustomer");
        sqlBuilder.Append(")");
        return sqlBuilder;
    }

    /// <summary>
    /// Matches by _id only and rewrites every column except uid, so the stored uid is kept even if
    /// the record's Uid differs, and every row sharing that _id is overwritten. When no row
    /// matches, nothing changes and no error is raised.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Update(ChargeRuleRecord rule, SQLiteConnection sqliteCon) {
        StringBuilder sqlBuilder = this.SQLForUpdate();
        using (SQLiteCommand command = sqliteCon.CreateCommand()) {
            command.CommandText = sqlBuilder.ToString();
            command.Parameters.Add(new SQLiteParameter("@_ruleId", rule.Id));
            command.Parameters.Add(new SQLiteParameter("@_enable", rule.Enable));
            command.Parameters.Add(new SQLiteParameter("@_createdDate", rule.CreatedDate));
            command.Parameters.Add(new SQLiteParameter("@_updatedDate", rule.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter("@_customerCategoryId", rule.CustomerCategoryId));
            command.Parameters.Add(new SQLiteParameter("@_requireAmount", rule.RequireAmount));
            command.Parameters.Add(new SQLiteParameter("@_chargeType", rule.ChargeType));
            command.Parameters.Add(new SQLiteParameter("@_chargeShoppingCardRuleId", rule.ChargeShoppingCardRuleId));
            command.Parameters.Add(new SQLiteParameter("@_expiredDate", rule.ExpiredDate));
            command.Parameters.Add(new SQLiteParameter("@_upgradeCustomerCategoryId", rule.UpgradeCustomerCategoryId));
            command.Parameters.Add(new SQLiteParameter("@_ruleUseTimesForOneCustomer", rule.RuleUseTimesForOneCustomer));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Like InsertAll, runs each update separately inside whatever transaction the caller has open.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateAll(List<ChargeRuleRecord> rules, SQLiteConnection sqliteCon) {
        foreach (ChargeRuleRecord rule in rules) {
            this.Update(rule, sqliteCon);
        }
    }

    /// <summary>
    /// createdDate is part of the SET list, so an update also replaces the stored creation date
    /// with the value the record carries.
    /// </summary>
    private StringBuilder SQLForUpdate() {
        StringBuilder sqlBuilder = new StringBuilder("UPDATE t_shopping_card_charge_rules SET ");
        sqlBuilder.Append("  enable = @_enable,");
        sqlBuilder.Append("  createdDate = @_createdDate,");
        sqlBuilder.Append("  updatedDate = @_updatedDate,");
        sqlBuilder.Append("  customerCategoryId = @_customerCategoryId,");
        sqlBuilder.Append("  requireAmount = @_requireAmount,");
        sqlBuilder.Append("  chargeType = @_chargeType,");
        sqlBuilder.Append("  chargeShoppingCardRuleId = @_chargeShoppingCardRuleId,");
        sqlBuilder.Append("  expiredDate = @_expiredDate,");
        sqlBuilder.Append("  upgradeCustomerCategoryId = @_upgradeCustomerCategoryId,");
        sqlBuilder.Append("  ruleUseTimesForOneCustomer = @_ruleUseTimesForOneCustomer ");
        sqlBuilder.Append("WHERE _id = @_ruleId ");
        return sqlBuilder;
    }

    /// <summary>
    /// Changes only the enable column and leaves updatedDate as it was; an id with no row changes
    /// nothing.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void SetEnable(long id, int enable, SQLiteConnection sqliteCon) {
        StringBuilder sqlBuilder = new StringBuilder("UPDATE t_shopping_card_charge_rules SET enable = @_enable WHERE _id = @_ruleId ");
        using (SQLiteCommand command = sqliteCon.CreateCommand()) {
            command.CommandText = sqlBuilder.ToString();
            command.Parameters.Add(new SQLiteParameter("@_enable", enable));
            command.Parameters.Add(new SQLiteParameter("@_ruleId", id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Removes every row with this _id; an id that is not stored deletes nothing and raises no
    /// error.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Delete(long id, SQLiteConnection sqliteCon) {
        StringBuilder sqlBuilder = new StringBuilder("DELETE FROM t_shopping_card_charge_rules WHERE _id = @_ruleId ");
        using (SQLiteCommand command = sqliteCon.CreateCommand()) {
            command.CommandText = sqlBuilder.ToString();
            command.Parameters.Add(new SQLiteParameter("@_ruleId", id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// An empty list runs no statements.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> ids, SQLiteConnection sqliteCon) {
        foreach (long id in ids) {
            this.Delete(id, sqliteCon);
        }
    }

    /// <summary>
    /// Runs a DELETE with no WHERE clause. It removes every row but keeps the table and its schema,
    /// so later inserts need no new CreateTable call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection sqliteCon) {
        StringBuilder sqlBuilder = new StringBuilder("DELETE FROM t_shopping_card_charge_rules ");
        using (SQLiteCommand command = sqliteCon.CreateCommand()) {
            command.CommandText = sqlBuilder.ToString();
            command.ExecuteNonQuery();
        }
    }
}
