/*
 * Reads and writes HangOrder records in one SQLite table through a single shared instance, keyed
 * by the order's Uid. Every operation runs on a connection the caller supplies and neither opens
 * nor closes it, so transactions and connection lifetime stay with the caller. SQL text is
 * assembled from StringTable pieces by private builder methods, and the column and parameter names
 * in those pieces must line up with the names that ReadOrder, Insert and Update use. Public
 * methods are marked Synchronized, so calls on the one instance run one at a time, and the batch
 * methods re-enter their single-row counterparts on the same lock.
 */
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

internal sealed class SettlementStore2
{
    /// <summary>
    /// Private so instances come only from GetInstance.
    /// </summary>
    private SettlementStore2()
    {
    }

    /// <summary>
    /// Synchronized on a static method locks on the type, so two threads calling this at once still
    /// create only one instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SettlementStore2 GetInstance()
    {
        if (instance == null)
        {
            instance = new SettlementStore2();
        }
        return instance;
    }

    /// <summary>
    /// Instance methods marked Synchronized lock on the instance itself, so each also blocks
    /// against every other synchronized call on this store.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        using (SQLiteCommand command = conn.CreateCommand())
        {
            // Executes the statement text built by BuildCreateSql on the caller's connection; any
            // SQLite error is thrown to the caller.
            command.CommandText = this.BuildCreateSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    private System.Text.StringBuilder BuildCreateSql()
    {
        var builder = new StringBuilder(StringTable.Get(-923029490));
        builder.Append(StringTable.Get(-923029054));
        builder.Append(StringTable.Get(-923029098));
        builder.Append(StringTable.Get(-923029078));
        builder.Append(StringTable.Get(-923029122));
        builder.Append(StringTable.Get(-923029198));
        builder.Append(StringTable.Get(-923028794));
        builder.Append(StringTable.Get(-923028838));
        builder.Append(StringTable.Get(-923028818));
        builder.Append(StringTable.Get(-923028894));
        builder.Append(StringTable.Get(-923028938));
        builder.Append(StringTable.Get(-923028534));
        builder.Append(StringTable.Get(-923028578));
        builder.Append(StringTable.Get(-923028654));
        builder.Append(StringTable.Get(-923028634));
        builder.Append(StringTable.Get(-923028678));
        builder.Append(StringTable.Get(-923026226));
        builder.Append(StringTable.Get(-923026302));
        builder.Append(StringTable.Get(-923026346));
        builder.Append(StringTable.Get(-923032287));
        return builder;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public HangOrder FindByUid(string uid, SQLiteConnection connection)
    {
        HangOrder order = null;
        StringBuilder sql = this.BuildSelectSql();
        // Appends the same fragment that DeleteByUid uses; it must reference the uid parameter
        // bound below.
        sql.Append(StringTable.Get(-923078865));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), uid));
            SQLiteDataReader reader = command.ExecuteReader();
            // Only the first row is read; with no row the method returns null.
            if (reader.Read())
            {
                order = this.ReadOrder(reader);
            }
            // Closed explicitly because the reader is not in a using block; the connection stays
            // open for the caller.
            reader.Close();
        }
        return order;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<HangOrder> LoadAll(SQLiteConnection conn)
    {
        List<HangOrder> list = new List<HangOrder>();
        StringBuilder builder = this.BuildSelectSql();
        // A fixed tail is appended with no parameters, and every returned row becomes one
        // HangOrder; an empty table gives an empty list.
        builder.Append(StringTable.Get(-923026326));
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = builder.ToString();
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                list.Add(this.ReadOrder(reader));
            }
            reader.Close();
        }
        return list;
    }

    private System.Text.StringBuilder BuildSelectSql()
    {
        // Returns a new builder on every call, so FindByUid and LoadAll can append different tails
        // without affecting each other; its columns must include every name ReadOrder reads.
        var builder = new StringBuilder(StringTable.Get(-923090072));
        builder.Append(StringTable.Get(-923026432));
        builder.Append(StringTable.Get(-923026396));
        builder.Append(StringTable.Get(-923025976));
        builder.Append(StringTable.Get(-923025940));
        builder.Append(StringTable.Get(-923026000));
        builder.Append(StringTable.Get(-923026092));
        builder.Append(StringTable.Get(-923026056));
        builder.Append(StringTable.Get(-923026148));
        builder.Append(StringTable.Get(-923026144));
        builder.Append(StringTable.Get(-923025724));
        builder.Append(StringTable.Get(-923025688));
        builder.Append(StringTable.Get(-923025780));
        builder.Append(StringTable.Get(-923025840));
        builder.Append(StringTable.Get(-923025804));
        builder.Append(StringTable.Get(-923025896));
        builder.Append(StringTable.Get(-923025860));
        builder.Append(StringTable.Get(-923025472));
        return builder;
    }

    /// <summary>
    /// Turns the current row into a HangOrder; most numeric columns go through TryParse, so a null
    /// or malformed value becomes a default instead of an exception.
    /// </summary>
    private HangOrder ReadOrder(SQLiteDataReader reader)
    {
        // Uid and Datetime are taken as text with no parsing; a DBNull value becomes an empty
        // string.
        HangOrder order = new HangOrder {
            Uid = reader[StringTable.Get(-923100597)].ToString(),
            Datetime = reader[StringTable.Get(-923135784)].ToString()
        };
        decimal quantity;
        // A DBNull column gives an empty string from ToString, which fails TryParse, so the total
        // falls back to zero; text such as "abc" does the same.
        bool flag = decimal.TryParse(reader[StringTable.Get(-923025436)].ToString(), out quantity);
        order.TotalQuantity = flag ? quantity : decimal.Zero;
        decimal originalAmount;
        flag = decimal.TryParse(reader[StringTable.Get(-923025511)].ToString(), out originalAmount);
        order.TotalOriginalAmount = flag ? originalAmount : decimal.Zero;
        long guiderId;
        flag = long.TryParse(reader[StringTable.Get(-923128691)].ToString(), out guiderId);
        string jobNumber = reader[StringTable.Get(-923025524)].ToString();
        // A Guide is always created, even when no guider was stored; an unparseable id becomes
        // EntityBase.ID_NONE.
        order.Guider = new Guide { Id = flag ? guiderId : EntityBase.ID_NONE, JobNumber = jobNumber };
        long customerId;
        flag = long.TryParse(reader[StringTable.Get(-923080364)].ToString(), out customerId);
        // The parsed customer id, or ID_NONE when parsing fails, is reused for the Customer2 built
        // below.
        customerId = flag ? customerId : EntityBase.ID_NONE;
        string customerNumber = reader[StringTable.Get(-923025504)].ToString();
        decimal money;
        flag = decimal.TryParse(reader[StringTable.Get(-923025574)].ToString(), out money);
        money = flag ? money : decimal.Zero;
        decimal point;
        flag = decimal.TryParse(reader[StringTable.Get(-923025585)].ToString(), out point);
        point = flag ? point : decimal.Zero;
        // Customer2 is likewise always built, with ID_NONE and zero money and point as the
        // fallbacks, so the returned order never has a null Customer.
        order.Customer = new Customer2 { Id = customerId, Number = customerNumber, Money = money, Point = point };
        order.MarkNo = reader[StringTable.Get(-923025568)].ToString();
        order.Tables = reader[StringTable.Get(-923025646)].ToString();
        // Unlike the other numbers this uses int.Parse, so an empty or non-numeric people count
        // throws out of ReadOrder and its caller.
        order.PeopleNum = int.Parse(reader[StringTable.Get(-923025633)].ToString());
        order.Named = reader[StringTable.Get(-923025652)].ToString();
        decimal taxFee;
        flag = decimal.TryParse(reader[StringTable.Get(-923025608)].ToString(), out taxFee);
        // Tax and service fees fall back to zero on unparseable text, as the totals do.
        order.TaxFee = flag ? taxFee : decimal.Zero;
        decimal serviceFee;
        flag = decimal.TryParse(reader[StringTable.Get(-923025622)].ToString(), out serviceFee);
        order.ServiceFee = flag ? serviceFee : decimal.Zero;
        // Remarks, like the other text columns, comes back as an empty string when the column is
        // null.
        order.Remarks = reader[StringTable.Get(-923074566)].ToString();
        return order;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public int CountSettlements(SQLiteConnection conn)
    {
        // A single scalar query with no parameters; int.Parse below throws if the result is not
        // integer text.
        StringBuilder builder = new StringBuilder(StringTable.Get(-923027240));
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = builder.ToString();
            // ExecuteScalar gives null when the query returns no row; that case is reported as 0.
            object obj2 = command.ExecuteScalar();
            if (obj2 != null)
            {
                return int.Parse(obj2.ToString());
            }
            return 0;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(string uid, SQLiteConnection connection)
    {
        // Binds uid under the same parameter name as every other uid lookup here.
        StringBuilder builder = new StringBuilder(StringTable.Get(-923027229));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), uid));
            object obj2 = command.ExecuteScalar();
            // True only when the scalar is present and parses to a number above zero.
            return ((obj2 != null) && (int.Parse(obj2.ToString()) > 0));
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(HangOrder order, SQLiteConnection connection)
    {
        // Nothing here checks whether the uid already exists; Exists answers that separately.
        var builder = this.BuildInsertSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), order.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923135784), order.Datetime));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025436), order.TotalQuantity));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025511), order.TotalOriginalAmount));
            // Any guider id at or below EntityBase.ID_NONE, or a missing guider, is stored as
            // ID_NONE, matching the fallback ReadOrder applies when reading back.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923128691), ((order.Guider == null) || (order.Guider.Id <= EntityBase.ID_NONE)) ? EntityBase.ID_NONE : order.Guider.Id));
            // Blank or whitespace job numbers are stored as an empty string.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025524), ((order.Guider == null) || string.IsNullOrWhiteSpace(order.Guider.JobNumber)) ? string.Empty : order.Guider.JobNumber));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923080364), ((order.Customer == null) || (order.Customer.Id <= EntityBase.ID_NONE)) ? EntityBase.ID_NONE : order.Customer.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025504), ((order.Customer == null) || string.IsNullOrWhiteSpace(order.Customer.Number)) ? string.Empty : order.Customer.Number));
            // Without a customer, money and point are stored as zero, the same defaults ReadOrder
            // uses.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025574), (order.Customer == null) ? decimal.Zero : order.Customer.Money));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025585), (order.Customer == null) ? decimal.Zero : order.Customer.Point));
            // These string fields are bound as given, with no null or blank handling.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025568), order.MarkNo));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025646), order.Tables));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025633), order.PeopleNum));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025652), order.Named));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025608), order.TaxFee));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025622), order.ServiceFee));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923074566), order.Remarks));
            // Errors from the statement are not caught here and reach the caller.
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<HangOrder> orders, SQLiteConnection connection)
    {
        foreach (HangOrder order in orders)
        {
            this.Insert(order, connection);
        }
    }

    private System.Text.StringBuilder BuildInsertSql()
    {
        // Its parameter names must match the 17 bound in Insert; adding a column means changing
        // both.
        var builder = new StringBuilder(StringTable.Get(-923027269));
        builder.Append(StringTable.Get(-923095896));
        builder.Append(StringTable.Get(-923095952));
        builder.Append(StringTable.Get(-923027389));
        builder.Append(StringTable.Get(-923027356));
        builder.Append(StringTable.Get(-923027447));
        builder.Append(StringTable.Get(-923026990));
        builder.Append(StringTable.Get(-923026953));
        builder.Append(StringTable.Get(-923027048));
        builder.Append(StringTable.Get(-923027011));
        builder.Append(StringTable.Get(-923027130));
        builder.Append(StringTable.Get(-923027093));
        builder.Append(StringTable.Get(-923027188));
        builder.Append(StringTable.Get(-923026735));
        builder.Append(StringTable.Get(-923026694));
        builder.Append(StringTable.Get(-923026785));
        builder.Append(StringTable.Get(-923026784));
        builder.Append(StringTable.Get(-923026875));
        builder.Append(StringTable.Get(-923026834));
        builder.Append(StringTable.Get(-923095613));
        builder.Append(StringTable.Get(-923095573));
        builder.Append(StringTable.Get(-923095896));
        builder.Append(StringTable.Get(-923026893));
        builder.Append(StringTable.Get(-923026469));
        builder.Append(StringTable.Get(-923026461));
        builder.Append(StringTable.Get(-923026549));
        builder.Append(StringTable.Get(-923026605));
        builder.Append(StringTable.Get(-923026565));
        builder.Append(StringTable.Get(-923026685));
        builder.Append(StringTable.Get(-923026645));
        builder.Append(StringTable.Get(-923024141));
        builder.Append(StringTable.Get(-923024229));
        builder.Append(StringTable.Get(-923024221));
        builder.Append(StringTable.Get(-923024309));
        builder.Append(StringTable.Get(-923024365));
        builder.Append(StringTable.Get(-923024325));
        builder.Append(StringTable.Get(-923023933));
        builder.Append(StringTable.Get(-923023893));
        builder.Append(StringTable.Get(-923023949));
        builder.Append(StringTable.Get(-923114960));
        return builder;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(HangOrder order, SQLiteConnection connection)
    {
        var builder = this.BuildUpdateSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = builder.ToString();
            // Same values and defaults as Insert except that Uid is bound last, as the key of the
            // row to change; its name must match the one used in BuildUpdateSql.
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923135784), order.Datetime));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025436), order.TotalQuantity));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025511), order.TotalOriginalAmount));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923128691), ((order.Guider == null) || (order.Guider.Id <= EntityBase.ID_NONE)) ? EntityBase.ID_NONE : order.Guider.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025524), ((order.Guider == null) || string.IsNullOrWhiteSpace(order.Guider.JobNumber)) ? string.Empty : order.Guider.JobNumber));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923080364), ((order.Customer == null) || (order.Customer.Id <= EntityBase.ID_NONE)) ? EntityBase.ID_NONE : order.Customer.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025504), ((order.Customer == null) || string.IsNullOrWhiteSpace(order.Customer.Number)) ? string.Empty : order.Customer.Number));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025574), (order.Customer == null) ? decimal.Zero : order.Customer.Money));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025585), (order.Customer == null) ? decimal.Zero : order.Customer.Point));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025568), order.MarkNo));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025646), order.Tables));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025633), order.PeopleNum));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025652), order.Named));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025608), order.TaxFee));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923025622), order.ServiceFee));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923074566), order.Remarks));
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), order.Uid));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<HangOrder> orders, SQLiteConnection connection)
    {
        // Each Update re-enters the lock this method already holds; the monitor is reentrant, so
        // this does not deadlock. Orders are written one at a time with no transaction of their
        // own, so a failure leaves earlier rows updated unless the caller's transaction rolls
        // back.
        foreach (HangOrder order in orders)
        {
            this.Update(order, connection);
        }
    }

    private System.Text.StringBuilder BuildUpdateSql()
    {
        // The update text also comes in fixed pieces; its parameter names must match those Update
        // binds.
        var builder = new StringBuilder(StringTable.Get(-923024037));
        builder.Append(StringTable.Get(-923024017));
        builder.Append(StringTable.Get(-923024093));
        builder.Append(StringTable.Get(-923023625));
        builder.Append(StringTable.Get(-923023733));
        builder.Append(StringTable.Get(-923023777));
        builder.Append(StringTable.Get(-923023853));
        builder.Append(StringTable.Get(-923023833));
        builder.Append(StringTable.Get(-923023365));
        builder.Append(StringTable.Get(-923023473));
        builder.Append(StringTable.Get(-923023549));
        builder.Append(StringTable.Get(-923023593));
        builder.Append(StringTable.Get(-923023573));
        builder.Append(StringTable.Get(-923025153));
        builder.Append(StringTable.Get(-923025229));
        builder.Append(StringTable.Get(-923025337));
        builder.Append(StringTable.Get(-923025381));
        builder.Append(StringTable.Get(-923025361));
        return builder;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByUid(string uid, SQLiteConnection connection)
    {
        StringBuilder builder = new StringBuilder(StringTable.Get(-923024925));
        // Shares its condition fragment with FindByUid, so a row that lookup finds is the one
        // removed.
        builder.Append(StringTable.Get(-923078865));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.Get(-923100597), uid));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<string> uids, SQLiteConnection connection)
    {
        // One delete per uid on the same connection; a null list throws before any delete, and a
        // failure mid-list leaves earlier deletes in place unless the caller's transaction rolls
        // them back.
        foreach (string str in uids)
        {
            this.DeleteByUid(str, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearTable(SQLiteConnection conn)
    {
        // Runs the base statement of DeleteByUid with no condition appended and no parameter
        // bound, so it is not limited to one uid.
        StringBuilder builder = new StringBuilder(StringTable.Get(-923024925));
        using (SQLiteCommand command = conn.CreateCommand())
        {
            command.CommandText = builder.ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Created lazily by GetInstance under its type lock and never reset.
    /// </summary>
    private static SettlementStore2 instance;
}
