/*
 * Reads and writes promotion product selector rows in SQLite through one lazily created, shared
 * instance. Each public method is synchronized on it and works on a connection that the caller
 * supplies and opens and that carries any transaction. The private Build methods assemble the SQL
 * text from string-table entries, and parameter and column names come from the same table.
 * ReadRecord maps rows to PromotionProductSelector objects. The batch methods loop over the
 * single-row methods without a transaction of their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

/// <summary>
/// 买一送一活动数据访问类
/// </summary>
internal sealed class SecondHalfPriceGroupRepository
{

    /// <summary>
    /// There are no other fields; all data lives in the database reached through the passed
    /// connection.
    /// </summary>
    private static SecondHalfPriceGroupRepository instance = null;

    SecondHalfPriceGroupRepository()
    {
    }

    /// <summary>
    /// Synchronized on the type, so two concurrent first calls cannot create two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static SecondHalfPriceGroupRepository GetInstance()
    {
        if (instance == null)
        {
            instance = new SecondHalfPriceGroupRepository();
        }

        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        //创建买一送一活动表
        using (SQLiteCommand command = connection.CreateCommand())
        {
            // The command is disposed at the end of the block, and the connection is left open for
            // the caller.
            command.CommandText = BuildCreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    private StringBuilder BuildCreateTableSql()
    {
        // Fragments are appended in sequence, so reordering the calls changes the statement text.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923257742));
        sql.Append(StringTable.edr(-923257823));
        sql.Append(StringTable.edr(-923257452));
        sql.Append(StringTable.edr(-923257423));
        sql.Append(StringTable.edr(-923257500));
        sql.Append(StringTable.edr(-923257599));
        sql.Append(StringTable.edr(-923257100));
        sql.Append(StringTable.edr(-923257173));
        sql.Append(StringTable.edr(-923257314));
        sql.Append(StringTable.edr(-923256883));
        sql.Append(StringTable.edr(-923256928));
        sql.Append(StringTable.edr(-923129985));

        return sql;
    }

    /// <summary>
    /// 根据Id匹配买一送一活动
    /// </summary>
    /// <param name="id"></param>
    /// <param name="connection"></param>
    /// <returns>匹配则返回记录，否则返回null</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionProductSelector FindById(long id, SQLiteConnection connection)
    {
        PromotionProductSelector result = null;

        // Starts from the shared select text and appends the id condition.
        StringBuilder sql = BuildSelectSql();
        sql.Append(StringTable.edr(-923097081));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            // The id value is bound as a parameter, not placed in the SQL text.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));

            SQLiteDataReader reader = command.ExecuteReader();
            // Only the first row is read; when there is no row, the result stays null.
            if (reader.Read())
            {
                result = ReadRecord(reader);
            }
            reader.Close();
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionProductSelector> FindByEnable(int enable, SQLiteConnection connection)
    {
        List<PromotionProductSelector> result = new List<PromotionProductSelector>();

        StringBuilder sql = BuildSelectSql();
        // The enable condition is appended here and its value bound below.
        sql.Append(StringTable.edr(-923096590));
        //必须ENABLE

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));

            SQLiteDataReader reader = command.ExecuteReader();
            // Every returned row is mapped; no rows gives an empty list, not null.
            while (reader.Read())
            {
                result.Add(ReadRecord(reader));
            }
            // The reader is closed before the command is disposed.
            reader.Close();
        }

        return result;
    }

    /// <summary>
    /// Shared by both find methods. ReadRecord reads rows by column name, so each name it uses has
    /// to be selected by this text.
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923257065));
        sql.Append(StringTable.edr(-923258671));
        sql.Append(StringTable.edr(-923258733));
        sql.Append(StringTable.edr(-923258707));
        sql.Append(StringTable.edr(-923258769));
        sql.Append(StringTable.edr(-923258839));
        sql.Append(StringTable.edr(-923258389));
        sql.Append(StringTable.edr(-923258459));
        sql.Append(StringTable.edr(-923258521));

        return sql;
    }

    /// <summary>
    /// Each field is read through ToString. A NULL column arrives as DBNull, whose ToString is
    /// empty, so the Parse calls would throw FormatException for it while string fields become
    /// empty strings.
    /// </summary>
    private PromotionProductSelector ReadRecord(SQLiteDataReader reader)
    {

        PromotionProductSelector record = new PromotionProductSelector();

        record.Uid = reader[StringTable.edr(-923100597)].ToString();
        // Example: a stored id of 42 arrives as the text 42 and parses to 42L.
        record.Id = Int64.Parse(reader[StringTable.edr(-923099226)].ToString());
        record.Enable = Int32.Parse(reader[StringTable.edr(-923101048)].ToString());
        record.CreatedDate = reader[StringTable.edr(-923100559)].ToString();
        record.UpdatedDate = reader[StringTable.edr(-923100572)].ToString();

        record.PromotionRuleId = Int64.Parse(reader[StringTable.edr(-923099389)].ToString());
        record.ProductId = Int64.Parse(reader[StringTable.edr(-923100645)].ToString());
        record.PromotionSecondProductHalfPriceGroupId = Int64.Parse(reader[StringTable.edr(-923100666)].ToString());

        return record;
    }


    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection connection)
    {

        // The statement takes the id as its only parameter.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923258591));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            Object count = command.ExecuteScalar();

            // A null scalar counts as not existing. Example: a count of 0 gives false, and 1 or
            // more gives true.
            return (count != null) && Int32.Parse(count.ToString()) > 0;

        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(PromotionProductSelector record, SQLiteConnection connection)
    {
        // All eight fields, Uid and Id included, are bound as parameters.
        StringBuilder sql = BuildInsertSql();

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), record.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), record.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), record.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), record.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), record.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923020085), record.PromotionRuleId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), record.ProductId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923258224), record.PromotionSecondProductHalfPriceGroupId));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<PromotionProductSelector> records, SQLiteConnection connection)
    {
        // With no transaction here, an exception leaves the earlier inserts in place unless the
        // caller rolls back its own transaction; a null list throws at the foreach.
        foreach (PromotionProductSelector item in records)
        {
            this.Insert(item, connection);
        }
    }

    /// <summary>
    /// Some entries are appended twice, and the full sequence forms the statement, so none can be
    /// dropped as duplicates.
    /// </summary>
    private StringBuilder BuildInsertSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923258201));
        sql.Append(StringTable.edr(-923084509));
        sql.Append(StringTable.edr(-923084067));
        sql.Append(StringTable.edr(-923084037));
        sql.Append(StringTable.edr(-923084144));
        sql.Append(StringTable.edr(-923084148));
        sql.Append(StringTable.edr(-923084115));
        sql.Append(StringTable.edr(-923258241));
        sql.Append(StringTable.edr(-923258367));
        sql.Append(StringTable.edr(-923258328));
        sql.Append(StringTable.edr(-923084252));
        sql.Append(StringTable.edr(-923083834));
        sql.Append(StringTable.edr(-923084509));
        sql.Append(StringTable.edr(-923083808));
        sql.Append(StringTable.edr(-923083874));
        sql.Append(StringTable.edr(-923083849));
        sql.Append(StringTable.edr(-923083949));
        sql.Append(StringTable.edr(-923083920));
        sql.Append(StringTable.edr(-923223916));
        sql.Append(StringTable.edr(-923206628));
        sql.Append(StringTable.edr(-923257886));
        sql.Append(StringTable.edr(-923084252));
        return sql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(PromotionProductSelector record, SQLiteConnection connection)
    {
        // Every field except Uid is bound, Id among them.
        StringBuilder sql = BuildUpdateSql();

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), record.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), record.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), record.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923020085), record.PromotionRuleId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), record.ProductId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923258224), record.PromotionSecondProductHalfPriceGroupId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), record.Id));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<PromotionProductSelector> records, SQLiteConnection connection)
    {
        // Same per-row behaviour as InsertAll, with no transaction of its own.
        foreach (PromotionProductSelector item in records)
        {
            Update(item, connection);
        }
    }

    private StringBuilder BuildUpdateSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923257926));
        sql.Append(StringTable.edr(-923081598));
        sql.Append(StringTable.edr(-923081555));
        sql.Append(StringTable.edr(-923081627));
        sql.Append(StringTable.edr(-923257989));
        sql.Append(StringTable.edr(-923258050));
        sql.Append(StringTable.edr(-923255562));
        sql.Append(StringTable.edr(-923093411));

        return sql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection connection)
    {

        // Only the enable value and the id are bound.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923255742));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long id, SQLiteConnection connection)
    {

        StringBuilder sql = new StringBuilder(StringTable.edr(-923255756));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> ids, SQLiteConnection connection)
    {
        // Runs one statement per id on the caller's connection, and inside the caller's
        // transaction if there is one.
        foreach (long item in ids)
        {
            this.Delete(item, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection connection)
    {

        // The statement takes no parameters and comes whole from a single table entry.
        StringBuilder sql = new StringBuilder(StringTable.edr(-923255323));

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
    }
}
