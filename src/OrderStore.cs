/*
 * Stores sale tickets in a local SQLite table named w_ordered_goods and reads them back through
 * one shared instance, and every public instance method locks on that instance. Callers pass an
 * open SQLiteConnection to each method, and CreateTables must run on it first so the table exists.
 * Writes use one of two column lists: an INSERT OR REPLACE keyed on uid, or an UPDATE matched by
 * uid. All single-row and list reads share one SELECT column list and one row mapper that builds a
 * SaleTicket from each row. Aggregate queries return counts and rounded sums for a date range or a
 * paging filter. Delete paths remove rows, and disable paths rewrite them with a disabled enable
 * value.
 */
using App.Customers;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// Sealed with a private constructor, so GetInstance is the only way to get the object. Orders live
/// in the database; the only field is the instance reference.
/// </summary>
sealed class OrderStore {

    /// <summary>
    /// Set once by GetInstance and never reset, so it holds the same object for the life of the
    /// process.
    /// </summary>
    private static OrderStore INSTANCE;

    /// <summary>
    /// Private, so no code outside the class can create a second instance and bypass the shared
    /// lock.
    /// </summary>
    private OrderStore() {
    }

    /// <summary>
    /// Synchronized on a static method locks on the OrderStore type. Two threads calling at once
    /// therefore cannot both see null and each build their own instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static OrderStore GetInstance() {
        // The first call creates the instance, and every later call returns that same object.
        if (INSTANCE == null) {
            INSTANCE = new OrderStore();
        }
        return INSTANCE;
    }

    #region 初始化数据库

    /// <summary>
    /// Sends the CREATE TABLE and CREATE INDEX statements from CreateTableSQL as a single command
    /// text, which the SQLite provider runs one after the other. Both statements use IF NOT EXISTS,
    /// so calling this on every start leaves an existing table and its rows untouched.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection SQLiteConn) {
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = CreateTableSQL().ToString();
            comm.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Builds the DDL for w_ordered_goods. Its column names must stay in step with GetFieldsSQL,
    /// UpdateFieldsSQL, UpdateFieldsSQL2 and GenModel; a new column needs an entry in each, or it
    /// is never written or read. Because IF NOT EXISTS skips an existing table, adding a column
    /// here does not alter a table that was created earlier.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private StringBuilder CreateTableSQL() {
        StringBuilder SQL = new StringBuilder(@"CREATE TABLE IF NOT EXISTS ""w_ordered_goods"" (");
        // uid is the primary key. Every single-row read, update and reverse mark matches on it,
        // and InsertOrder replaces any row that already has the same uid.
        SQL.Append(@"""uid"" VARCHAR(50) NOT NULL,");
        SQL.Append(@"""id"" INTEGER NOT NULL DEFAULT 0,");
        // enable defaults to 2. The listing and aggregate queries compare it with
        // EntityBase.ENABLE_ENABLED, and DisableOrder writes EntityBase.ENABLE_DISABLED into it.
        SQL.Append(@"""enable"" SMALLINT NOT NULL  DEFAULT 2,");
        SQL.Append(@"""createdDate"" DATETIME NOT NULL  DEFAULT CURRENT_TIMESTAMP,");
        SQL.Append(@"""updatedDate"" DATETIME NOT NULL  DEFAULT CURRENT_TIMESTAMP,");
        SQL.Append(@"""sn"" VARCHAR(36) NULL,");
        SQL.Append(@"""datetime"" DATETIME NULL,");
        // Quantity and money columns are DECIMAL with two places and default to zero. GenModel
        // parses each with decimal.TryParse and falls back to zero.
        SQL.Append(@"""totalQuantity"" DECIMAL(10,2) NOT NULL DEFAULT '0.00',");
        SQL.Append(@"""totalOriginalAmount"" DECIMAL(14,2) NOT NULL DEFAULT '0.00',");
        SQL.Append(@"""totalAmount"" DECIMAL(14,2) NOT NULL DEFAULT '0.00',");
        SQL.Append(@"""totalProfit"" DECIMAL(10,2) NOT NULL DEFAULT '0.00',");
        SQL.Append(@"""totalDiscount"" DECIMAL(10,2) NOT NULL DEFAULT '0.00',");
        SQL.Append(@"""wholeDiscount"" DECIMAL(10,2) NOT NULL DEFAULT '0.00',");
        // Person ids default to 0 and their job numbers are nullable text. InsertOrder always
        // supplies both, so these defaults only matter for rows written by other means.
        SQL.Append(@"""cashierId"" INTEGER NULL  DEFAULT '0',");
        SQL.Append(@"""cashierJobNumber"" VARCHAR(36) NULL,");
        SQL.Append(@"""guiderId"" INTEGER NULL  DEFAULT '0',");
        SQL.Append(@"""guiderJobNumber"" VARCHAR(36) NULL,");
        SQL.Append(@"""customerId"" INTEGER NULL  DEFAULT '0',");
        SQL.Append(@"""customerNumber"" VARCHAR(36) NULL  DEFAULT '0',");
        SQL.Append(@"""customerMoney"" DECIMAL(10,2) NULL  DEFAULT '0.00',");
        SQL.Append(@"""customerPoint"" DECIMAL(10,2) NULL  DEFAULT '0.00',");
        // Flag columns such as isReversed, isLock and isSent default to 2. This class always
        // writes them as 1 or 0, and GenModel treats only a value read as 1 as true.
        SQL.Append(@"""isReversed"" BOOLEAN NOT NULL DEFAULT '2',");
        // reverseTime is declared as text rather than DATETIME, and it is stored and read back as
        // whatever string the ticket carries.
        SQL.Append(@"""reverseTime"" VARCHAR(20) NULL,");
        SQL.Append(@"""reverseRemark"" VARCHAR(120) NULL,");
        SQL.Append(@"""reverseCashierId"" INTEGER NULL  DEFAULT '0',");
        SQL.Append(@"""reverseCashierJobNumber"" VARCHAR(36) NULL,");
        // deliveryId, webOrderNo, markNo and couponCode default to NULL. GenModel maps a NULL
        // deliveryId to 0 and NULL text to an empty string.
        SQL.Append(@"""deliveryId"" BIGINT NULL  DEFAULT NULL,");
        SQL.Append(@"""webOrderNo"" VARCHAR(36) NULL  DEFAULT NULL,");
        SQL.Append(@"""markNo"" VARCHAR(36) NULL  DEFAULT NULL,");
        SQL.Append(@"""alreadyCalculatePointToMoney"" DECIMAL(10,2) NULL  DEFAULT '0.00',");
        SQL.Append(@"""customerRewardPoint"" DECIMAL(10,2) NULL  DEFAULT '0.00',");
        SQL.Append(@"""appliedMoneyFromCustomerPoint"" DECIMAL(10,2) NULL  DEFAULT '0.00',");
        SQL.Append(@"""tables"" VARCHAR(40) NULL  DEFAULT NULL,");
        SQL.Append(@"""peopleNum"" SMALLINT NULL  DEFAULT '0',");
        SQL.Append(@"""taxFee"" DECIMAL(10,2) NULL  DEFAULT '0.00',");
        SQL.Append(@"""serviceFee"" DECIMAL(10,2) NULL  DEFAULT '0.00',");
        SQL.Append(@"""spendOutStore"" TINYINT NULL  DEFAULT '2',");
        SQL.Append(@"""promotionCouponId"" BIGINT NULL  DEFAULT '0',");
        SQL.Append(@"""couponCode"" VARCHAR(36) NULL  DEFAULT NULL,");
        SQL.Append(@"""isWholeSale"" BOOLEAN NULL  DEFAULT '2',");
        SQL.Append(@"""isRefund"" BOOLEAN NULL  DEFAULT '2',");
        SQL.Append(@"""remarks"" VARCHAR(60) NULL,");
        SQL.Append(@"""isLock"" BOOLEAN NOT NULL  DEFAULT '2',");
        SQL.Append(@"""isSent"" BOOLEAN NOT NULL  DEFAULT '2',");
        SQL.Append(@"""reveredIsSent"" BOOLEAN NOT NULL  DEFAULT '2',");
        SQL.Append(@"PRIMARY KEY (""uid"")");
        SQL.Append(@");");
        // The index covers the same uid column as the primary key. It is created in the same
        // command text, right after the table.
        SQL.Append(@"CREATE UNIQUE INDEX IF NOT EXISTS ""ordered_goods_uindex"" ON ""w_ordered_goods"" (""uid"" ASC);");
        return SQL;
    }

    #endregion

    #region 订货单

    #region 查询

    /// <summary>
    /// 根据Uid查询此订单在本地是否存在
    /// </summary>
    /// <param name="uid"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public SaleTicket GetOrder(string uid, SQLiteConnection SQLiteConn) {
        // Stays null when no row has this uid. DisableOrder relies on that null to skip unknown
        // uids.
        SaleTicket orderedGoods = null;
        StringBuilder SQL = GetFieldsSQL();
        // The ? placeholder is filled by the first parameter added below, because positional
        // placeholders take values in the order the parameters are added.
        SQL.Append(@"WHERE `o`.`uid` = ?");
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            comm.Parameters.Add(new SQLiteParameter("@uid", uid));
            // Only the first row is read. Since uid is the primary key, at most one row can match.
            SQLiteDataReader reader = comm.ExecuteReader();
            if (reader.Read()) {
                orderedGoods = GenModel(reader);
            }
            // The reader is closed before the command is disposed by the using block, which
            // releases the statement on the shared connection.
            reader.Close();
        }
        return orderedGoods;
    }

    /// <summary>
    /// 查询所有的指定单据信息
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<SaleTicket> GetAllOrders(SQLiteConnection SQLiteConn) {
        // Returns every row, enabled or disabled, newest datetime first. An empty table gives an
        // empty list, never null.
        List<SaleTicket> list = new List<SaleTicket>();
        StringBuilder SQL = GetFieldsSQL();
        // The leading space separates this clause from the FROM alias, which GetFieldsSQL ends
        // without trailing whitespace.
        SQL.Append(@" ORDER BY `o`.`datetime` DESC");
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            SQLiteDataReader reader = comm.ExecuteReader();
            while (reader.Read()) {
                list.Add(GenModel(reader));
            }
            reader.Close();
        }
        return list;
    }

    /// <summary>
    /// 查询所有的指定单据信息
    /// </summary>
    /// <returns></returns>
    /// <param name="startDate">起始日期</param>
    /// <param name="endDate">截止日期</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<SaleTicket> SearchOrders(string startDate, string endDate, string jobNumber, SQLiteConnection SQLiteConn) {
        // Lists only enabled rows. jobNumber and the date range are each optional, and the same
        // conditions decide both which ? placeholders enter the SQL and which parameters are
        // added, so those two checks must stay identical or values land in the wrong placeholders.
        List<SaleTicket> list = new List<SaleTicket>();
        StringBuilder SQL = GetFieldsSQL();
        SQL.Append(@" ");
        SQL.Append(@"WHERE `o`.`enable` = " + EntityBase.ENABLE_ENABLED);
        // A blank or whitespace jobNumber skips the cashier filter. Otherwise the filter becomes a
        // substring match, e.g. 07 matches job numbers A07 and 0712.
        if (!string.IsNullOrWhiteSpace(jobNumber)) {
            SQL.Append(@" AND `o`.`cashierJobNumber` LIKE ?");
        }
        // The range applies only when both ends are non-blank and endDate does not sort before
        // startDate by string.CompareTo. For example, start "b" with end "a" drops the date filter
        // and returns all enabled rows for the job number. BETWEEN includes both ends.
        if (!string.IsNullOrWhiteSpace(startDate) && !string.IsNullOrWhiteSpace(endDate) && endDate.CompareTo(startDate) >= 0) {
            SQL.Append(@" AND `o`.`datetime` BETWEEN ?");
            SQL.Append(@" AND ? ");
        }
        SQL.Append(@" ORDER BY `o`.`datetime` DESC");
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            if (!string.IsNullOrWhiteSpace(jobNumber)) {
                // The % wildcards on both sides let LIKE match anywhere in cashierJobNumber.
                // SQLite's LIKE ignores case for ASCII letters.
                comm.Parameters.Add(new SQLiteParameter("@jobNumber", "%" + jobNumber + "%"));
            }
            if (!string.IsNullOrWhiteSpace(startDate) && !string.IsNullOrWhiteSpace(endDate) && endDate.CompareTo(startDate) >= 0) {
                // Added after the job number, matching the order of the placeholders above: job
                // number first, then start and end.
                comm.Parameters.Add(new SQLiteParameter("@startDate", startDate));
                comm.Parameters.Add(new SQLiteParameter("@endDate", endDate));
            }
            SQLiteDataReader reader = comm.ExecuteReader();
            while (reader.Read()) {
                list.Add(GenModel(reader));
            }
            reader.Close();
        }
        return list;
    }

    /// <summary>
    /// 查询所有的指定单据信息
    /// </summary>
    /// <returns></returns>
    /// <param name="userId">UserId：下单人</param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<SaleTicket> FindOrdersByIdAndLockState(long userId, bool isLock, SQLiteConnection SQLiteConn) {
        // Lists enabled rows whose cashierId equals userId and whose isLock matches the flag,
        // newest first. isLock is bound as 1 or 0, the same values InsertOrder writes, so a row
        // still holding the stored default of 2 matches neither true nor false.
        List<SaleTicket> list = new List<SaleTicket>();
        StringBuilder SQL = GetFieldsSQL();
        SQL.Append(@" WHERE `o`.`enable` = " + EntityBase.ENABLE_ENABLED);
        SQL.Append(@" AND `o`.`cashierId` = ?");
        SQL.Append(@" AND `o`.`isLock` = ?");
        SQL.Append(@" ORDER BY `o`.`datetime` DESC");
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            comm.Parameters.Add(new SQLiteParameter("@cashierId", userId));
            // The parameters are added in placeholder order: cashier id first, then the lock flag.
            comm.Parameters.Add(new SQLiteParameter("@isLock", isLock ? 1 : 0));
            SQLiteDataReader reader = comm.ExecuteReader();
            while (reader.Read()) {
                list.Add(GenModel(reader));
            }
            reader.Close();
        }
        return list;
    }

    /// <summary>
    /// The outer group_concat aggregates everything into exactly one row, so the list holds at most
    /// one element: the tables values of all enabled rows joined with commas. group_concat skips
    /// NULL values; when no enabled row has a tables value, the result is NULL and the list stays
    /// empty. For example, enabled rows with tables A1 and B2 give one string such as A1,B2.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<string> GetAllOrderUids(SQLiteConnection SQLiteConn) {
        List<string> list = new List<string>();
        StringBuilder SQL = new StringBuilder(@"SELECT group_concat(`o`.`tables`) FROM ");
        SQL.Append(@"(SELECT `o`.`tables` FROM `w_ordered_goods` AS `o` ");
        SQL.Append(@"WHERE `o`.`enable` = " + EntityBase.ENABLE_ENABLED);
        SQL.Append(@" ORDER BY `o`.`datetime` DESC) AS `o`");
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            SQLiteDataReader reader = comm.ExecuteReader();
            while (reader.Read()) {
                // A NULL aggregate is skipped rather than added, so callers see an empty list
                // instead of an empty string.
                if (!reader.IsDBNull(0)) {
                    list.Add(reader.GetString(0));
                }
            }
            reader.Close();
        }
        return list;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public OrderTotals GetOrderTotals(string startDate, string endDate, SQLiteConnection SQLiteConn) {
        OrderTotals model = new OrderTotals();
        StringBuilder SQL = new StringBuilder(@"SELECT ");
        SQL.Append(@"COUNT(*) AS `count`, ");
        SQL.Append(@"ROUND(SUM(`o`.`totalAmount`), 2) AS `totalAmount`, ");
        // reversedTotalAmount sums totalAmount only for rows with isReversed = 1, and those
        // amounts are also part of totalAmount. For example, orders of 10.00 and 5.00, with the
        // second reversed, give totalAmount 15.00 and reversedTotalAmount 5.00.
        SQL.Append(@"ROUND(SUM(CASE WHEN `o`.`isReversed` = 1 THEN `o`.`totalAmount` ELSE 0 END), 2) AS `reversedTotalAmount`, ");
        SQL.Append(@"ROUND(SUM(`o`.`totalProfit`), 2) AS `totalProfit` ");
        SQL.Append(@"FROM `w_ordered_goods` AS `o` ");
        SQL.Append(@" ");
        SQL.Append(@"WHERE `o`.`enable` = " + EntityBase.ENABLE_ENABLED);
        SQL.Append(@" AND `o`.`datetime` BETWEEN ? AND ?");
        SQL.Append(@";");
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            comm.Parameters.Add(new SQLiteParameter("@startDate", startDate));
            comm.Parameters.Add(new SQLiteParameter("@endDate", endDate));
            SQLiteDataReader reader = comm.ExecuteReader();
            // COUNT and SUM with no GROUP BY return exactly one row even for an empty range, so
            // Read succeeds and the model is always filled.
            if (reader.Read()) {
                // The count always holds a number. The sums are NULL when nothing matches and read
                // as empty text, so TryParse fails and they fall back to zero.
                model.SetTradesOfAll(int.Parse(reader["count"].ToString()));
                decimal totalAmount, reversedTotalAmount, totalProfit;
                model.SetTotalAmountOfAll(decimal.TryParse(reader["totalAmount"].ToString(), out totalAmount) ? totalAmount : decimal.Zero);
                model.TotalAmountOfReversed = decimal.TryParse(reader["reversedTotalAmount"].ToString(), out reversedTotalAmount) ? reversedTotalAmount : decimal.Zero;
                model.SetTotalProfit(decimal.TryParse(reader["totalProfit"].ToString(), out totalProfit) ? totalProfit : decimal.Zero);
            }
            reader.Close();
        }
        return model;
    }

    /// <summary>
    /// Returns one page of rows. A non-blank SerialNumber replaces every other filter with an sn
    /// match; otherwise the date range and the optional filters apply. Several PagingQuery members
    /// carry order fields here: GetKeyword and GetSortField are the start and end dates,
    /// GetRecordId is a cashier id, GetPageSize is a customer id and GetPageIndex is the isReversed
    /// value.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<SaleTicket> QueryOrders(PagingQuery condition, SQLiteConnection SQLiteConn) {
        var orderedGoodsList = new List<SaleTicket>();
        StringBuilder SQL = GetFieldsSQL();
        SQL.Append(@" ");
        if (!string.IsNullOrWhiteSpace(condition.SerialNumber)) {
            SQL.Append(@"WHERE `o`.`sn` = ?");
        } else {
            SQL.Append(@"WHERE `o`.`datetime` BETWEEN ? AND ?");
            // With a positive RecordId, PageIndex 1 filters on the reversing cashier and any other
            // value filters on the selling cashier. PageIndex is also bound as isReversed. For
            // example, RecordId 5 with PageIndex 0 gives cashierId = 5 AND isReversed = 0, and
            // RecordId 5 with PageIndex 1 gives reverseCashierId = 5 AND isReversed = 1.
            if (condition.GetRecordId() > 0) {
                if (condition.GetPageIndex() == 1) {
                    SQL.Append(@" AND `o`.`reverseCashierId` = ?");
                } else {
                    SQL.Append(@" AND `o`.`cashierId` = ?");
                }
            }
            // A positive GetPageSize adds a customerId filter with that value; zero or a negative
            // value leaves customers unfiltered.
            if (condition.GetPageSize() > 0) {
                SQL.Append(@" AND `o`.`customerId` = ?");
            }
            // In the date path isReversed is always filtered, so one call returns either reversed
            // or unreversed orders, never both.
            SQL.Append(@" AND `o`.`isReversed` = ?");
            // Without GetIsEnabled, disabled rows are included as well.
            if (condition.GetIsEnabled()) {
                SQL.Append(@" AND `o`.`enable` = " + EntityBase.ENABLE_ENABLED);
            }
            if (condition.GetIsSelected()) {
                SQL.Append(@" AND `o`.`isSent` = 1");
            }
            if (condition.GetIsVisible()) {
                // In SQL, NULL != '' is not true, so this filter drops rows whose remarks are NULL
                // as well as those that are empty.
                SQL.Append(@" AND `o`.`remarks` != ''");
            }
        }
        // SQLite reads LIMIT a, b as offset a and count b, so Offset 20 with PageSize 10 returns
        // the 21st to 30th rows of the sorted result. enable DESC orders rows that share a
        // datetime. This clause is appended in both paths, so a serial-number lookup is paged too.
        SQL.Append(@" ORDER BY `o`.`datetime` DESC, `o`.`enable` DESC LIMIT ?, ?");
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            // Parameters must be added in the same order, and under the same conditions, as the ?
            // placeholders above: sn or the date pair, then the optional cashier and customer ids,
            // then isReversed, and finally offset and page size.
            if (!string.IsNullOrWhiteSpace(condition.SerialNumber)) {
                comm.Parameters.Add(new SQLiteParameter("@sn", condition.SerialNumber));
            } else {
                comm.Parameters.Add(new SQLiteParameter("@startDate", condition.GetKeyword()));
                comm.Parameters.Add(new SQLiteParameter("@endDate", condition.GetSortField()));
                if (condition.GetRecordId() > 0) {
                    if (condition.GetPageIndex() == 1) {
                        comm.Parameters.Add(new SQLiteParameter("@reverseCashierId", condition.GetRecordId()));
                    } else {
                        comm.Parameters.Add(new SQLiteParameter("@cashierId", condition.GetRecordId()));
                    }
                }
                if (condition.GetPageSize() > 0) {
                    comm.Parameters.Add(new SQLiteParameter("@customerId", condition.GetPageSize()));
                }
                // The same GetPageIndex value that chose the cashier column above is bound here as
                // the isReversed value.
                comm.Parameters.Add(new SQLiteParameter("@isReversed", condition.GetPageIndex()));
            }
            // Offset and PageSize are properties separate from the GetPageSize value used as the
            // customer id above.
            comm.Parameters.Add(new SQLiteParameter("@offset", condition.Offset));
            comm.Parameters.Add(new SQLiteParameter("@pageSize", condition.PageSize));
            SQLiteDataReader reader = comm.ExecuteReader();
            while (reader.Read()) {
                orderedGoodsList.Add(GenModel(reader));
            }
            reader.Close();
        }
        return orderedGoodsList;
    }

    /// <summary>
    /// Counts and sums the rows selected by the same filter rules as QueryOrders, but over every
    /// match, with no ORDER BY or LIMIT. The WHERE building and the parameter additions repeat
    /// those in QueryOrders, so both must change together for these totals to agree with the listed
    /// pages.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public StockTotals2 QueryDailyStats(PagingQuery condition, SQLiteConnection SQLiteConn) {
        StockTotals2 totals = new StockTotals2();
        StringBuilder SQL = new StringBuilder(@"SELECT COUNT(*) AS `count`, ");
        SQL.Append(@"ROUND(SUM(`o`.`totalAmount`), 2) AS `amount`, ");
        SQL.Append(@"ROUND(SUM(`o`.`totalQuantity`), 2) AS `quantity`, ");
        SQL.Append(@"ROUND(SUM(`o`.`totalDiscount`), 2) AS `discount` ");
        // The trailing space appended next keeps the WHERE clause apart from the table alias.
        SQL.Append(@"FROM `w_ordered_goods` AS `o`");
        SQL.Append(@" ");
        if (!string.IsNullOrWhiteSpace(condition.SerialNumber)) {
            SQL.Append(@"WHERE `o`.`sn` = ?");
        } else {
            SQL.Append(@"WHERE `o`.`datetime` BETWEEN ? AND ?");
            if (condition.GetRecordId() > 0) {
                if (condition.GetPageIndex() == 1) {
                    SQL.Append(@" AND `o`.`reverseCashierId` = ?");
                } else {
                    SQL.Append(@" AND `o`.`cashierId` = ?");
                }
            }
            if (condition.GetPageSize() > 0) {
                SQL.Append(@" AND `o`.`customerId` = ?");
            }
            SQL.Append(@" AND `o`.`isReversed` = ?");
            if (condition.GetIsEnabled()) {
                SQL.Append(@" AND `o`.`enable` = " + EntityBase.ENABLE_ENABLED);
            }
            if (condition.GetIsSelected()) {
                SQL.Append(@" AND `o`.`isSent` = 1");
            }
            if (condition.GetIsVisible()) {
                SQL.Append(@" AND `o`.`remarks` != ''");
            }
        }
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            if (!string.IsNullOrWhiteSpace(condition.SerialNumber)) {
                comm.Parameters.Add(new SQLiteParameter("@sn", condition.SerialNumber));
            } else {
                comm.Parameters.Add(new SQLiteParameter("@startDate", condition.GetKeyword()));
                comm.Parameters.Add(new SQLiteParameter("@endDate", condition.GetSortField()));
                if (condition.GetRecordId() > 0) {
                    if (condition.GetPageIndex() == 1) {
                        comm.Parameters.Add(new SQLiteParameter("@reverseCashierId", condition.GetRecordId()));
                    } else {
                        comm.Parameters.Add(new SQLiteParameter("@cashierId", condition.GetRecordId()));
                    }
                }
                if (condition.GetPageSize() > 0) {
                    comm.Parameters.Add(new SQLiteParameter("@customerId", condition.GetPageSize()));
                }
                // As in QueryOrders, the page index doubles as the isReversed value and is always
                // the last parameter in the date path.
                comm.Parameters.Add(new SQLiteParameter("@isReversed", condition.GetPageIndex()));
            }
            SQLiteDataReader reader = comm.ExecuteReader();
            // With no matching rows, COUNT is 0 and the sums are NULL; those read as empty text
            // and fall back to zero below.
            if (reader.Read()) {
                totals.SetCount(int.Parse(reader["count"].ToString()));
                decimal amount;
                bool isParsed = decimal.TryParse(reader["amount"].ToString(), out amount);
                totals.SetAmount(isParsed ? amount : decimal.Zero);
                decimal quantity;
                isParsed = decimal.TryParse(reader["quantity"].ToString(), out quantity);
                // The summed quantity column is passed to SetPaidQuantity.
                totals.SetPaidQuantity(isParsed ? quantity : decimal.Zero);
                decimal discount;
                isParsed = decimal.TryParse(reader["discount"].ToString(), out discount);
                totals.SetDiscount(isParsed ? discount : decimal.Zero);
            }
            reader.Close();
        }
        return totals;
    }

    /// <summary>
    /// Counts rows with the given uid and returns true for one or more. Since uid is the primary
    /// key, the count is 0 or 1. Disabled rows count as existing, and no columns are mapped.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool OrderExists(string uid, SQLiteConnection SQLiteConn) {
        StringBuilder SQL = new StringBuilder(@"SELECT COUNT(*) FROM `w_ordered_goods` WHERE `uid` = ?");
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            comm.Parameters.Add(new SQLiteParameter("@uid", uid));
            var count = comm.ExecuteScalar();
            // COUNT(*) always returns a row, so the null check only guards against ExecuteScalar's
            // no-result case.
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }
    #endregion

    #region 插入或更新

    /// <summary>
    /// Writes every column from the ticket with INSERT OR REPLACE, so it upserts on uid. A new uid
    /// adds a row; an existing uid has its row deleted and reinserted, with every value taken from
    /// the ticket and none from column defaults. The SQL uses named @ placeholders, so the order of
    /// the Add calls does not matter, but every name in UpdateFieldsSQL needs a parameter.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertOrder(SaleTicket orderGoods, SQLiteConnection SQLiteConn) {
        StringBuilder SQL = UpdateFieldsSQL();
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            comm.Parameters.Add(new SQLiteParameter("@uid", orderGoods.Uid));
            comm.Parameters.Add(new SQLiteParameter("@id", orderGoods.Id));
            comm.Parameters.Add(new SQLiteParameter("@enable", orderGoods.Enable));
            comm.Parameters.Add(new SQLiteParameter("@createdDate", orderGoods.CreatedDate));
            comm.Parameters.Add(new SQLiteParameter("@updatedDate", orderGoods.UpdatedDate));
            comm.Parameters.Add(new SQLiteParameter("@sn", orderGoods.Sn));
            comm.Parameters.Add(new SQLiteParameter("@datetime", orderGoods.Datetime));
            comm.Parameters.Add(new SQLiteParameter("@totalQuantity", orderGoods.TotalQuantity));
            comm.Parameters.Add(new SQLiteParameter("@totalOriginalAmount", orderGoods.TotalOriginalAmount));
            comm.Parameters.Add(new SQLiteParameter("@totalAmount", orderGoods.TotalAmount));
            comm.Parameters.Add(new SQLiteParameter("@totalProfit", orderGoods.TotalProfit));
            comm.Parameters.Add(new SQLiteParameter("@totalDiscount", orderGoods.TotalDiscount));
            comm.Parameters.Add(new SQLiteParameter("@wholeDiscount", orderGoods.WholeDiscount));
            // A missing person, or an id at or below EntityBase.ID_NONE, is stored as ID_NONE, and
            // a blank job number is stored as an empty string. The same rule applies to guider,
            // customer and reversing cashier below.
            comm.Parameters.Add(new SQLiteParameter("@cashierId", orderGoods.Cashier == null || orderGoods.Cashier.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : orderGoods.Cashier.Id));
            comm.Parameters.Add(new SQLiteParameter("@cashierJobNumber", orderGoods.Cashier == null || string.IsNullOrWhiteSpace(orderGoods.Cashier.JobNumber) ? string.Empty : orderGoods.Cashier.JobNumber));
            comm.Parameters.Add(new SQLiteParameter("@guiderId", orderGoods.Guider == null || orderGoods.Guider.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : orderGoods.Guider.Id));
            comm.Parameters.Add(new SQLiteParameter("@guiderJobNumber", orderGoods.Guider == null || string.IsNullOrWhiteSpace(orderGoods.Guider.JobNumber) ? string.Empty : orderGoods.Guider.JobNumber));
            comm.Parameters.Add(new SQLiteParameter("@customerId", orderGoods.Customer == null || orderGoods.Customer.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : orderGoods.Customer.Id));
            comm.Parameters.Add(new SQLiteParameter("@customerNumber", orderGoods.Customer == null || string.IsNullOrWhiteSpace(orderGoods.Customer.Number) ? string.Empty : orderGoods.Customer.Number));
            // With no customer attached, money and points are stored as zero.
            comm.Parameters.Add(new SQLiteParameter("@customerMoney", orderGoods.Customer == null ? decimal.Zero : orderGoods.Customer.Money));
            comm.Parameters.Add(new SQLiteParameter("@customerPoint", orderGoods.Customer == null ? decimal.Zero : orderGoods.Customer.Point));
            // Boolean flags are stored as 1 or 0, the values GenModel and
            // FindOrdersByIdAndLockState read back.
            comm.Parameters.Add(new SQLiteParameter("@isReversed", orderGoods.IsReversed ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@reverseTime", orderGoods.ReverseTime));
            comm.Parameters.Add(new SQLiteParameter("@reverseRemark", orderGoods.ReverseRemark));
            comm.Parameters.Add(new SQLiteParameter("@reverseCashierId", orderGoods.ReverseCashier == null || orderGoods.ReverseCashier.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : orderGoods.ReverseCashier.Id));
            comm.Parameters.Add(new SQLiteParameter("@reverseCashierJobNumber", orderGoods.ReverseCashier == null || string.IsNullOrWhiteSpace(orderGoods.ReverseCashier.JobNumber) ? string.Empty : orderGoods.ReverseCashier.JobNumber));
            comm.Parameters.Add(new SQLiteParameter("@deliveryId", orderGoods.DeliveryId));
            comm.Parameters.Add(new SQLiteParameter("@webOrderNo", orderGoods.WebOrderNo));
            comm.Parameters.Add(new SQLiteParameter("@markNo", orderGoods.MarkNo));
            comm.Parameters.Add(new SQLiteParameter("@alreadyCalculatePointToMoney", orderGoods.AlreadyCalculatePointToMoney));
            comm.Parameters.Add(new SQLiteParameter("@customerRewardPoint", orderGoods.CustomerRewardPoint));
            comm.Parameters.Add(new SQLiteParameter("@appliedMoneyFromCustomerPoint", orderGoods.AppliedMoneyFromCustomerPoint));
            comm.Parameters.Add(new SQLiteParameter("@tables", orderGoods.Tables));
            comm.Parameters.Add(new SQLiteParameter("@peopleNum", orderGoods.PeopleNum));
            comm.Parameters.Add(new SQLiteParameter("@taxFee", orderGoods.TaxFee));
            comm.Parameters.Add(new SQLiteParameter("@serviceFee", orderGoods.ServiceFee));
            comm.Parameters.Add(new SQLiteParameter("@spendOutStore", orderGoods.SpendOutStore));
            comm.Parameters.Add(new SQLiteParameter("@promotionCouponId", orderGoods.PromotionCouponId));
            comm.Parameters.Add(new SQLiteParameter("@couponCode", orderGoods.CouponCode));
            comm.Parameters.Add(new SQLiteParameter("@isWholeSale", orderGoods.IsWholeSale ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@isRefund", orderGoods.IsRefund ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@remarks", orderGoods.Remarks));
            comm.Parameters.Add(new SQLiteParameter("@isLock", orderGoods.IsLock ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@isSent", orderGoods.IsSent ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@reveredIsSent", orderGoods.ReveredIsSent ? 1 : 0));
            // Runs as a single statement. Because of the REPLACE, a uid already present is
            // rewritten in place of raising a key error.
            comm.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Writes each ticket through InsertOrder, so each one is upserted with all of its current
    /// fields. The enable value written is whatever each ticket holds, because this method never
    /// changes it. An empty list writes nothing.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableOrders(List<SaleTicket> orderGoodsList, SQLiteConnection SQLiteConn) {
        foreach (var orderGoods in orderGoodsList) {
            InsertOrder(orderGoods, SQLiteConn);
        }
    }

    /// <summary>
    /// Builds the INSERT OR REPLACE statement with one named placeholder per column. The column
    /// list and the VALUES list are matched by position, so they must keep the same order.
    /// </summary>
    private StringBuilder UpdateFieldsSQL() {
        StringBuilder SQL = new StringBuilder(@"INSERT OR REPLACE INTO `w_ordered_goods` ");
        SQL.Append(@"(");
        SQL.Append(@"`uid`, ");
        SQL.Append(@"`id`, ");
        SQL.Append(@"`enable`, ");
        SQL.Append(@"`createdDate`, ");
        SQL.Append(@"`updatedDate`, ");
        SQL.Append(@"`sn`, ");
        SQL.Append(@"`datetime`, ");
        SQL.Append(@"`totalQuantity`, ");
        SQL.Append(@"`totalOriginalAmount`, ");
        SQL.Append(@"`totalAmount`, ");
        SQL.Append(@"`totalProfit`, ");
        SQL.Append(@"`totalDiscount`, ");
        SQL.Append(@"`wholeDiscount`, ");
        SQL.Append(@"`cashierId`, ");
        SQL.Append(@"`cashierJobNumber`, ");
        SQL.Append(@"`guiderId`, ");
        SQL.Append(@"`guiderJobNumber`, ");
        SQL.Append(@"`customerId`, ");
        SQL.Append(@"`customerNumber`, ");
        SQL.Append(@"`customerMoney`, ");
        SQL.Append(@"`customerPoint`, ");
        SQL.Append(@"`isReversed`, ");
        SQL.Append(@"`reverseTime`, ");
        SQL.Append(@"`reverseRemark`, ");
        SQL.Append(@"`reverseCashierId`, ");
        SQL.Append(@"`reverseCashierJobNumber`, ");
        SQL.Append(@"`deliveryId`, ");
        SQL.Append(@"`webOrderNo`, ");
        SQL.Append(@"`markNo`, ");
        SQL.Append(@"`alreadyCalculatePointToMoney`, ");
        SQL.Append(@"`customerRewardPoint`, ");
        SQL.Append(@"`appliedMoneyFromCustomerPoint`, ");
        SQL.Append(@"`tables`, ");
        SQL.Append(@"`peopleNum`, ");
        SQL.Append(@"`taxFee`, ");
        SQL.Append(@"`serviceFee`, ");
        SQL.Append(@"`spendOutStore`, ");
        SQL.Append(@"`promotionCouponId`, ");
        SQL.Append(@"`couponCode`, ");
        SQL.Append(@"`isWholeSale`, ");
        SQL.Append(@"`isRefund`, ");
        SQL.Append(@"`remarks`, ");
        SQL.Append(@"`isLock`, ");
        SQL.Append(@"`isSent`, ");
        SQL.Append(@"`reveredIsSent`");
        SQL.Append(@") VALUES (");
        SQL.Append(@"@uid, ");
        SQL.Append(@"@id, ");
        SQL.Append(@"@enable, ");
        SQL.Append(@"@createdDate, ");
        SQL.Append(@"@updatedDate, ");
        SQL.Append(@"@sn, ");
        SQL.Append(@"@datetime, ");
        SQL.Append(@"@totalQuantity, ");
        SQL.Append(@"@totalOriginalAmount, ");
        SQL.Append(@"@totalAmount, ");
        SQL.Append(@"@totalProfit, ");
        SQL.Append(@"@totalDiscount, ");
        SQL.Append(@"@wholeDiscount, ");
        SQL.Append(@"@cashierId, ");
        SQL.Append(@"@cashierJobNumber, ");
        SQL.Append(@"@guiderId, ");
        SQL.Append(@"@guiderJobNumber, ");
        SQL.Append(@"@customerId, ");
        SQL.Append(@"@customerNumber, ");
        SQL.Append(@"@customerMoney, ");
        SQL.Append(@"@customerPoint, ");
        SQL.Append(@"@isReversed, ");
        SQL.Append(@"@reverseTime, ");
        SQL.Append(@"@reverseRemark, ");
        SQL.Append(@"@reverseCashierId, ");
        SQL.Append(@"@reverseCashierJobNumber, ");
        SQL.Append(@"@deliveryId, ");
        SQL.Append(@"@webOrderNo, ");
        SQL.Append(@"@markNo, ");
        SQL.Append(@"@alreadyCalculatePointToMoney, ");
        SQL.Append(@"@customerRewardPoint, ");
        SQL.Append(@"@appliedMoneyFromCustomerPoint, ");
        SQL.Append(@"@tables, ");
        SQL.Append(@"@peopleNum, ");
        SQL.Append(@"@taxFee, ");
        SQL.Append(@"@serviceFee, ");
        SQL.Append(@"@spendOutStore, ");
        SQL.Append(@"@promotionCouponId, ");
        SQL.Append(@"@couponCode, ");
        SQL.Append(@"@isWholeSale, ");
        SQL.Append(@"@isRefund, ");
        SQL.Append(@"@remarks, ");
        SQL.Append(@"@isLock, ");
        SQL.Append(@"@isSent, ");
        SQL.Append(@"@reveredIsSent");
        SQL.Append(@");");
        return SQL;
    }
    #endregion

    #region 修改

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateOrder(SaleTicket orderGoods, SQLiteConnection SQLiteConn) {
        StringBuilder SQL = UpdateFieldsSQL2();
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            comm.Parameters.Add(new SQLiteParameter("@id", orderGoods.Id));
            comm.Parameters.Add(new SQLiteParameter("@enable", orderGoods.Enable));
            comm.Parameters.Add(new SQLiteParameter("@createdDate", orderGoods.CreatedDate));
            comm.Parameters.Add(new SQLiteParameter("@updatedDate", orderGoods.UpdatedDate));
            comm.Parameters.Add(new SQLiteParameter("@sn", orderGoods.Sn));
            comm.Parameters.Add(new SQLiteParameter("@datetime", orderGoods.Datetime));
            comm.Parameters.Add(new SQLiteParameter("@totalQuantity", orderGoods.TotalQuantity));
            comm.Parameters.Add(new SQLiteParameter("@totalOriginalAmount", orderGoods.TotalOriginalAmount));
            comm.Parameters.Add(new SQLiteParameter("@totalAmount", orderGoods.TotalAmount));
            comm.Parameters.Add(new SQLiteParameter("@totalProfit", orderGoods.TotalProfit));
            comm.Parameters.Add(new SQLiteParameter("@totalDiscount", orderGoods.TotalDiscount));
            comm.Parameters.Add(new SQLiteParameter("@wholeDiscount", orderGoods.WholeDiscount));
            comm.Parameters.Add(new SQLiteParameter("@cashierId", orderGoods.Cashier == null || orderGoods.Cashier.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : orderGoods.Cashier.Id));
            comm.Parameters.Add(new SQLiteParameter("@cashierJobNumber", orderGoods.Cashier == null || string.IsNullOrWhiteSpace(orderGoods.Cashier.JobNumber) ? string.Empty : orderGoods.Cashier.JobNumber));
            comm.Parameters.Add(new SQLiteParameter("@guiderId", orderGoods.Guider == null || orderGoods.Guider.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : orderGoods.Guider.Id));
            comm.Parameters.Add(new SQLiteParameter("@guiderJobNumber", orderGoods.Guider == null || string.IsNullOrWhiteSpace(orderGoods.Guider.JobNumber) ? string.Empty : orderGoods.Guider.JobNumber));
            comm.Parameters.Add(new SQLiteParameter("@customerId", orderGoods.Customer == null || orderGoods.Customer.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : orderGoods.Customer.Id));
            comm.Parameters.Add(new SQLiteParameter("@customerNumber", orderGoods.Customer == null || string.IsNullOrWhiteSpace(orderGoods.Customer.Number) ? string.Empty : orderGoods.Customer.Number));
            comm.Parameters.Add(new SQLiteParameter("@customerMoney", orderGoods.Customer == null ? decimal.Zero : orderGoods.Customer.Money));
            comm.Parameters.Add(new SQLiteParameter("@customerPoint", orderGoods.Customer == null ? decimal.Zero : orderGoods.Customer.Point));
            comm.Parameters.Add(new SQLiteParameter("@isReversed", orderGoods.IsReversed ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@reverseTime", orderGoods.ReverseTime));
            comm.Parameters.Add(new SQLiteParameter("@reverseRemark", orderGoods.ReverseRemark));
            comm.Parameters.Add(new SQLiteParameter("@reverseCashierId", orderGoods.ReverseCashier == null || orderGoods.ReverseCashier.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : orderGoods.ReverseCashier.Id));
            comm.Parameters.Add(new SQLiteParameter("@reverseCashierJobNumber", orderGoods.ReverseCashier == null || string.IsNullOrWhiteSpace(orderGoods.ReverseCashier.JobNumber) ? string.Empty : orderGoods.ReverseCashier.JobNumber));
            comm.Parameters.Add(new SQLiteParameter("@deliveryId", orderGoods.DeliveryId));
            comm.Parameters.Add(new SQLiteParameter("@webOrderNo", orderGoods.WebOrderNo));
            comm.Parameters.Add(new SQLiteParameter("@markNo", orderGoods.MarkNo));
            comm.Parameters.Add(new SQLiteParameter("@alreadyCalculatePointToMoney", orderGoods.AlreadyCalculatePointToMoney));
            comm.Parameters.Add(new SQLiteParameter("@customerRewardPoint", orderGoods.CustomerRewardPoint));
            comm.Parameters.Add(new SQLiteParameter("@appliedMoneyFromCustomerPoint", orderGoods.AppliedMoneyFromCustomerPoint));
            comm.Parameters.Add(new SQLiteParameter("@tables", orderGoods.Tables));
            comm.Parameters.Add(new SQLiteParameter("@peopleNum", orderGoods.PeopleNum));
            comm.Parameters.Add(new SQLiteParameter("@taxFee", orderGoods.TaxFee));
            comm.Parameters.Add(new SQLiteParameter("@serviceFee", orderGoods.ServiceFee));
            comm.Parameters.Add(new SQLiteParameter("@spendOutStore", orderGoods.SpendOutStore));
            comm.Parameters.Add(new SQLiteParameter("@promotionCouponId", orderGoods.PromotionCouponId));
            comm.Parameters.Add(new SQLiteParameter("@couponCode", orderGoods.CouponCode));
            comm.Parameters.Add(new SQLiteParameter("@isWholeSale", orderGoods.IsWholeSale ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@isRefund", orderGoods.IsRefund ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@remarks", orderGoods.Remarks));
            comm.Parameters.Add(new SQLiteParameter("@isLock", orderGoods.IsLock ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@isSent", orderGoods.IsSent ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@reveredIsSent", orderGoods.ReveredIsSent ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@uid", orderGoods.Uid));
            comm.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Runs UpdateOrder for each ticket in list order. The monitor is reentrant, so the nested
    /// synchronized call on the same instance does not block.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateOrders(List<SaleTicket> orderGoodsList, SQLiteConnection SQLiteConn) {
        foreach (var orderGoods in orderGoodsList) {
            UpdateOrder(orderGoods, SQLiteConn);
        }
    }

    /// <summary>
    /// Loads the row, sets its enable value to EntityBase.ENABLE_DISABLED and writes every column
    /// back with UpdateOrder. Because the round trip passes through GenModel, NULL text columns
    /// come back as empty strings and NULL numbers as zero, and are rewritten with those values. An
    /// unknown uid is ignored.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableOrder(string uid, SQLiteConnection SQLiteConn) {
        SaleTicket orderGoods = GetOrder(uid, SQLiteConn);
        if (orderGoods != null) {
            orderGoods.Enable = EntityBase.ENABLE_DISABLED;
            UpdateOrder(orderGoods, SQLiteConn);
        }
    }

    /// <summary>
    /// Disables each uid in turn. A duplicate uid is disabled again with no further effect, and
    /// unknown uids are skipped.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableOrders(List<string> uidList, SQLiteConnection SQLiteConn) {
        foreach (var uid in uidList) {
            DisableOrder(uid, SQLiteConn);
        }
    }

    /// <summary>
    /// Deletes every row, enabled or not, and leaves the table and its index in place.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearOrders(SQLiteConnection SQLiteConn) {
        StringBuilder SQL = new StringBuilder(@"DELETE FROM `w_ordered_goods`");
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            comm.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Deletes every row whose cashierId equals id, not a single order. id is a long, so the
    /// concatenated text is just its digits. With id equal to EntityBase.ID_NONE it removes the
    /// rows that were stored without a cashier, because InsertOrder writes ID_NONE for those.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteOrder(long id, SQLiteConnection SQLiteConn) {
        StringBuilder SQL = new StringBuilder(@"DELETE FROM `w_ordered_goods`");
        SQL.Append(@" ");
        SQL.Append(@"WHERE `cashierId` = " + id);
        SQL.Append(@"");
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            comm.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Builds an UPDATE that sets every column except uid from named placeholders and matches the
    /// row by uid. Each name here needs a matching parameter in UpdateOrder.
    /// </summary>
    private StringBuilder UpdateFieldsSQL2() {
        StringBuilder SQL = new StringBuilder(@"UPDATE `w_ordered_goods` SET `id` = @id, ");
        SQL.Append(@"`enable` = @enable, ");
        SQL.Append(@"`createdDate` = @createdDate, ");
        SQL.Append(@"`updatedDate` = @updatedDate, ");
        SQL.Append(@"`sn` = @sn, ");
        SQL.Append(@"`datetime` = @datetime, ");
        SQL.Append(@"`totalQuantity` = @totalQuantity, ");
        SQL.Append(@"`totalOriginalAmount` = @totalOriginalAmount, ");
        SQL.Append(@"`totalAmount` = @totalAmount, ");
        SQL.Append(@"`totalProfit` = @totalProfit, ");
        SQL.Append(@"`totalDiscount` = @totalDiscount, ");
        SQL.Append(@"`wholeDiscount` = @wholeDiscount, ");
        SQL.Append(@"`cashierId` = @cashierId, ");
        SQL.Append(@"`cashierJobNumber` = @cashierJobNumber, ");
        SQL.Append(@"`guiderId` = @guiderId, ");
        SQL.Append(@"`guiderJobNumber` = @guiderJobNumber, ");
        SQL.Append(@"`customerId` = @customerId, ");
        SQL.Append(@"`customerNumber` = @customerNumber, ");
        SQL.Append(@"`customerMoney` = @customerMoney, ");
        SQL.Append(@"`customerPoint` = @customerPoint, ");
        SQL.Append(@"`isReversed` = @isReversed, ");
        SQL.Append(@"`reverseTime` = @reverseTime, ");
        SQL.Append(@"`reverseRemark` = @reverseRemark, ");
        SQL.Append(@"`reverseCashierId` = @reverseCashierId, ");
        SQL.Append(@"`reverseCashierJobNumber` = @reverseCashierJobNumber, ");
        SQL.Append(@"`deliveryId` = @deliveryId, ");
        SQL.Append(@"`webOrderNo` = @webOrderNo, ");
        SQL.Append(@"`markNo` = @markNo, ");
        SQL.Append(@"`alreadyCalculatePointToMoney` = @alreadyCalculatePointToMoney, ");
        SQL.Append(@"`customerRewardPoint` = @customerRewardPoint, ");
        SQL.Append(@"`appliedMoneyFromCustomerPoint` = @appliedMoneyFromCustomerPoint, ");
        SQL.Append(@"`tables` = @tables, ");
        SQL.Append(@"`peopleNum` = @peopleNum, ");
        SQL.Append(@"`taxFee` = @taxFee, ");
        SQL.Append(@"`serviceFee` = @serviceFee, ");
        SQL.Append(@"`spendOutStore` = @spendOutStore, ");
        SQL.Append(@"`promotionCouponId` = @promotionCouponId, ");
        SQL.Append(@"`couponCode` = @couponCode, ");
        SQL.Append(@"`isWholeSale` = @isWholeSale, ");
        SQL.Append(@"`isRefund` = @isRefund, ");
        SQL.Append(@"`remarks` = @remarks, ");
        SQL.Append(@"`isLock` = @isLock, ");
        SQL.Append(@"`isSent` = @isSent, ");
        SQL.Append(@"`reveredIsSent` = @reveredIsSent ");
        SQL.Append(@"WHERE `uid` = @uid");
        return SQL;
    }

    /// <summary>
    /// 更新退货记录时的部分字段
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void MarkOrderReversed(SaleTicket orderedGoods, SQLiteConnection SQLiteConn) {
        // Sets isReversed to 1 and changes only updatedDate and the reversal fields of the row
        // with the ticket's uid, leaving amounts and all other columns as stored. The statement
        // uses positional ? placeholders, so the parameters below are filled in the order they are
        // added and must keep this sequence, with uid last.
        StringBuilder SQL = new StringBuilder(@"UPDATE `w_ordered_goods` SET ");
        SQL.Append(@"`isReversed` = 1, ");
        SQL.Append(@"`updatedDate` = ?, ");
        SQL.Append(@"`reverseTime` = ?, ");
        SQL.Append(@"`reverseRemark` = ?, ");
        SQL.Append(@"`reverseCashierId` = ?, ");
        SQL.Append(@"`reverseCashierJobNumber` = ?, ");
        SQL.Append(@"`reveredIsSent` = ? ");
        SQL.Append(@"WHERE `uid` = ?");
        using (var comm = SQLiteConn.CreateCommand()) {
            comm.CommandText = SQL.ToString();
            comm.Parameters.Add(new SQLiteParameter("@updatedDate", orderedGoods.UpdatedDate));
            comm.Parameters.Add(new SQLiteParameter("@reverseTime", orderedGoods.ReverseTime));
            comm.Parameters.Add(new SQLiteParameter("@reverseRemark", orderedGoods.ReverseRemark));
            // A missing reversing cashier is stored as ID_NONE with an empty job number, the same
            // rule InsertOrder uses.
            comm.Parameters.Add(new SQLiteParameter("@reverseCashierId", orderedGoods.ReverseCashier == null || orderedGoods.ReverseCashier.Id <= EntityBase.ID_NONE ? EntityBase.ID_NONE : orderedGoods.ReverseCashier.Id));
            comm.Parameters.Add(new SQLiteParameter("@reverseCashierJobNumber", orderedGoods.ReverseCashier == null || string.IsNullOrWhiteSpace(orderedGoods.ReverseCashier.JobNumber) ? string.Empty : orderedGoods.ReverseCashier.JobNumber));
            comm.Parameters.Add(new SQLiteParameter("@reveredIsSent", orderedGoods.ReveredIsSent ? 1 : 0));
            comm.Parameters.Add(new SQLiteParameter("@uid", orderedGoods.Uid));
            comm.ExecuteNonQuery();
        }
    }
    #endregion

    /// <summary>
    /// 查询订单数据
    /// </summary>
    /// <returns></returns>
    private StringBuilder GetFieldsSQL() {
        // Starts a SELECT of every column from w_ordered_goods, aliased as o. Callers append their
        // own WHERE, ORDER BY or LIMIT. GenModel reads each column by name, so this list and
        // GenModel must name the same columns.
        StringBuilder SQL = new StringBuilder(@"SELECT `o`.`uid`, `o`.`id`, `o`.`enable`, `o`.`createdDate`, `o`.`updatedDate`, ");
        SQL.Append(@"`o`.`sn`, `o`.`datetime`, ");
        SQL.Append(@"`o`.`totalQuantity`, `o`.`totalOriginalAmount`, `o`.`totalAmount`, `o`.`totalProfit`, `o`.`totalDiscount`, `o`.`wholeDiscount`, `o`.`cashierId`, `o`.`cashierJobNumber`, `o`.`guiderId`, `o`.`guiderJobNumber`, `o`.`customerId`, `o`.`customerNumber`, `o`.`customerMoney`, `o`.`customerPoint`, ");
        SQL.Append(@"`o`.`isReversed`, `o`.`reverseTime`, `o`.`reverseRemark`, `o`.`reverseCashierId`, `o`.`reverseCashierJobNumber`, `o`.`deliveryId`, `o`.`webOrderNo`, `o`.`markNo`, `o`.`alreadyCalculatePointToMoney`, `o`.`customerRewardPoint`, `o`.`appliedMoneyFromCustomerPoint`, ");
        SQL.Append(@"`o`.`tables`, `o`.`peopleNum`, `o`.`taxFee`, `o`.`serviceFee`, `o`.`spendOutStore`, ");
        SQL.Append(@"`o`.`promotionCouponId`, `o`.`couponCode`, `o`.`isWholeSale`, `o`.`isRefund`, `o`.`remarks`, `o`.`isLock`, `o`.`isSent`, `o`.`reveredIsSent` ");
        SQL.Append(@"FROM `w_ordered_goods` AS `o`");
        return SQL;
    }

    /// <summary>
    /// The provider hands a BOOLEAN column back as a bool; it is read as the 1 or 0 stored.
    /// </summary>
    private static string FlagText(object value) {
        // Any other value goes through ToString, so 1 gives "1" and DBNull gives an empty string,
        // which int.TryParse rejects and the caller reads as false.
        return value is bool ? ((bool)value ? "1" : "0") : value.ToString();
    }

    /// <summary>
    /// Maps the reader's current row to a new SaleTicket. DBNull.ToString() returns an empty
    /// string, so every NULL column reaches the parsers as empty text: text fields become empty
    /// strings, numbers fall back to zero or EntityBase.ID_NONE, and flags read as false. Cashier,
    /// Guider, Customer and ReverseCashier are always new objects, never null, even when their ids
    /// are ID_NONE.
    /// </summary>
    private SaleTicket GenModel(SQLiteDataReader reader) {
        SaleTicket model = new SaleTicket();
        model.Uid = reader["uid"].ToString();
        // id and enable use Parse rather than TryParse. Both columns are NOT NULL with numeric
        // defaults, and a non-numeric value here would throw a FormatException.
        model.Id = long.Parse(reader["id"].ToString());
        model.Enable = int.Parse(reader["enable"].ToString());
        model.CreatedDate = reader["createdDate"].ToString();
        model.UpdatedDate = reader["updatedDate"].ToString();
        model.Sn = reader["sn"].ToString();
        model.Datetime = reader["datetime"].ToString();
        decimal totalQuantity, totalOriginalAmount, totalAmount, totalProfit, totalDiscount, wholeDiscount, alreadyCalculatePointToMoney, tmpMoney, tmpPoint;
        bool isParsed;
        // Each amount falls back to zero when its column is NULL or not a decimal; for example, an
        // empty totalProfit gives 0.
        isParsed = decimal.TryParse(reader["totalQuantity"].ToString(), out totalQuantity);
        model.TotalQuantity = isParsed ? totalQuantity : decimal.Zero;
        isParsed = decimal.TryParse(reader["totalOriginalAmount"].ToString(), out totalOriginalAmount);
        model.TotalOriginalAmount = isParsed ? totalOriginalAmount : decimal.Zero;
        isParsed = decimal.TryParse(reader["totalAmount"].ToString(), out totalAmount);
        model.TotalAmount = isParsed ? totalAmount : decimal.Zero;
        isParsed = decimal.TryParse(reader["totalProfit"].ToString(), out totalProfit);
        model.TotalProfit = isParsed ? totalProfit : decimal.Zero;
        isParsed = decimal.TryParse(reader["totalDiscount"].ToString(), out totalDiscount);
        model.TotalDiscount = isParsed ? totalDiscount : decimal.Zero;
        isParsed = decimal.TryParse(reader["wholeDiscount"].ToString(), out wholeDiscount);
        model.WholeDiscount = isParsed ? wholeDiscount : decimal.Zero;
        long cashierId;
        isParsed = long.TryParse(reader["cashierId"].ToString(), out cashierId);
        String cashierJobNumber = reader["cashierJobNumber"].ToString();
        // A cashier is always attached, and a NULL or non-numeric cashierId becomes
        // EntityBase.ID_NONE.
        model.Cashier = new Operator() {
            Id = isParsed ? cashierId : EntityBase.ID_NONE,
            JobNumber = cashierJobNumber
        };
        long guiderId;
        isParsed = long.TryParse(reader["guiderId"].ToString(), out guiderId);
        String guiderJobNumber = reader["guiderJobNumber"].ToString();
        model.Guider = new Guide() {
            Id = isParsed ? guiderId : EntityBase.ID_NONE,
            JobNumber = guiderJobNumber
        };
        long customerId;
        isParsed = long.TryParse(reader["customerId"].ToString(), out customerId);
        // The customer id follows the same fallback, and money and points fall back to zero before
        // the Customer2 object is built.
        customerId = isParsed ? customerId : EntityBase.ID_NONE;
        var customerNumber = reader["customerNumber"].ToString();
        isParsed = decimal.TryParse(reader["customerMoney"].ToString(), out tmpMoney);
        tmpMoney = isParsed ? tmpMoney : decimal.Zero;
        isParsed = decimal.TryParse(reader["customerPoint"].ToString(), out tmpPoint);
        tmpPoint = isParsed ? tmpPoint : decimal.Zero;
        model.Customer = new Customer2() {
            Id = customerId,
            Number = customerNumber,
            Money = tmpMoney,
            Point = tmpPoint
        };
        int isReversed;
        // FlagText turns a bool into 1 or 0 so that int.TryParse can read it. Only a value read as
        // 1 sets the flag, and NULL reads as false. The same pattern repeats for the other flags
        // below.
        isParsed = int.TryParse(FlagText(reader["isReversed"]), out isReversed);
        model.IsReversed = isParsed && isReversed == 1;
        model.ReverseTime = reader["reverseTime"].ToString();
        model.ReverseRemark = reader["reverseRemark"].ToString();
        long reverseCashierId;
        isParsed = long.TryParse(reader["reverseCashierId"].ToString(), out reverseCashierId);
        var reverseCashierJobNumber = reader["reverseCashierJobNumber"].ToString();
        model.ReverseCashier = new Operator() {
            Id = isParsed ? reverseCashierId : EntityBase.ID_NONE,
            JobNumber = reverseCashierJobNumber
        };
        long deliveryId;
        isParsed = long.TryParse(reader["deliveryId"].ToString(), out deliveryId);
        // A NULL deliveryId becomes 0 rather than ID_NONE.
        model.DeliveryId = isParsed ? deliveryId : 0L;
        var webOrderNo = reader["webOrderNo"].ToString();
        model.WebOrderNo = webOrderNo;
        var markNo = reader["markNo"].ToString();
        model.MarkNo = markNo;
        isParsed = decimal.TryParse(reader["alreadyCalculatePointToMoney"].ToString(), out alreadyCalculatePointToMoney);
        model.AlreadyCalculatePointToMoney = isParsed ? alreadyCalculatePointToMoney : decimal.Zero;
        decimal customerRewardPoint, appliedMoneyFromCustomerPoint;
        isParsed = decimal.TryParse(reader["customerRewardPoint"].ToString(), out customerRewardPoint);
        // isParsed is not checked here, but TryParse sets its out value to zero on failure, so a
        // NULL customerRewardPoint still yields 0. The same holds for
        // appliedMoneyFromCustomerPoint.
        model.CustomerRewardPoint = customerRewardPoint;
        isParsed = decimal.TryParse(reader["appliedMoneyFromCustomerPoint"].ToString(), out appliedMoneyFromCustomerPoint);
        model.AppliedMoneyFromCustomerPoint = appliedMoneyFromCustomerPoint;
        var tables = reader["tables"].ToString();
        model.Tables = tables;
        int peopleNum;
        isParsed = int.TryParse(reader["peopleNum"].ToString(), out peopleNum);
        // A NULL or non-numeric peopleNum becomes 0.
        model.PeopleNum = isParsed ? peopleNum : 0;
        decimal taxFee;
        isParsed = decimal.TryParse(reader["taxFee"].ToString(), out taxFee);
        model.TaxFee = isParsed ? taxFee : decimal.Zero;
        decimal serviceFee;
        isParsed = decimal.TryParse(reader["serviceFee"].ToString(), out serviceFee);
        model.ServiceFee = isParsed ? serviceFee : decimal.Zero;
        int spendOutStore;
        // As with the reward points, a failed parse leaves spendOutStore and, two lines later,
        // promotionCouponId at zero even though isParsed is ignored.
        isParsed = int.TryParse(reader["spendOutStore"].ToString(), out spendOutStore);
        model.SpendOutStore = spendOutStore;
        long promotionCouponId;
        isParsed = long.TryParse(reader["promotionCouponId"].ToString(), out promotionCouponId);
        model.PromotionCouponId = promotionCouponId;
        // couponCode and remarks stay text; a NULL value becomes an empty string.
        model.CouponCode = reader["couponCode"].ToString();
        int isWholeSale;
        isParsed = int.TryParse(FlagText(reader["isWholeSale"]), out isWholeSale);
        model.IsWholeSale = isParsed && isWholeSale == 1;
        int isRefund;
        isParsed = int.TryParse(FlagText(reader["isRefund"]), out isRefund);
        model.IsRefund = isParsed && isRefund == 1;
        model.Remarks = reader["remarks"].ToString();
        int isLock;
        isParsed = int.TryParse(FlagText(reader["isLock"]), out isLock);
        model.IsLock = isParsed && isLock == 1;
        int isSent;
        isParsed = int.TryParse(FlagText(reader["isSent"]), out isSent);
        model.IsSent = isParsed && isSent == 1;
        int reveredIsSent;
        isParsed = int.TryParse(FlagText(reader["reveredIsSent"]), out reveredIsSent);
        model.ReveredIsSent = isParsed && reveredIsSent == 1;
        return model;
    }
    #endregion
}
