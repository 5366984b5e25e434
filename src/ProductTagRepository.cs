/*
 * Stores and reads product-to-tag link records in SQLite through a single, lazily created
 * instance. Every public method is marked Synchronized, which locks the instance, or the type for
 * the static GetInstance, so calls through the one instance run one at a time. Nested calls such
 * as DisableById calling FindById and UpdateRecord re-enter the same lock. The SQL text comes from
 * StringTable fragments joined by the Build*Sql helpers. Parameters are bound by names that
 * ReadRecord also uses as column names, and the caller supplies and keeps ownership of the open
 * connection.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;

internal sealed class ProductTagRepository
{
    /// <summary>
    /// Created on the first call to GetInstance and never replaced afterwards.
    /// </summary>
    private static ProductTagRepository instance;

    private ProductTagRepository()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ProductTagRepository GetInstance()
    {
        if (instance == null)
        {
            instance = new ProductTagRepository();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = BuildCreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Each Append continues the text before it, so the fragments form one statement only in
    /// exactly this order.
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923230547));
        sql.Append(StringTable.edr(-923230611));
        sql.Append(StringTable.edr(-923230675));
        sql.Append(StringTable.edr(-923230227));
        sql.Append(StringTable.edr(-923230291));
        sql.Append(StringTable.edr(-923230355));
        sql.Append(StringTable.edr(-923230419));
        sql.Append(StringTable.edr(-923232019));
        sql.Append(StringTable.edr(-923232083));
        sql.Append(StringTable.edr(-923232147));
        sql.Append(StringTable.edr(-923232211));
        return sql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductTagLink FindById(long id, SQLiteConnection connection)
    {
        ProductTagLink link = null;
        StringBuilder sql = BuildSelectSql();
        sql.Append(StringTable.edr(-923097081));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                link = ReadRecord(reader);
            }
            reader.Close();
        }
        return link;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductTagLink FindByProductAndTag(long productId, long productTagId, SQLiteConnection connection)
    {
        ProductTagLink link = null;
        StringBuilder sql = BuildSelectSql();
        sql.Append(StringTable.edr(-923094328));
        sql.Append(StringTable.edr(-923231763));
        sql.Append(StringTable.edr(-923096619));
        sql.Append(StringTable.edr(-923099373));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), productId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923231812), productTagId));
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                link = ReadRecord(reader);
            }
            reader.Close();
        }
        return link;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductTagLink> ListAll(SQLiteConnection connection)
    {
        return ListByProduct(0L, connection);
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductTagLink> ListByProduct(long productId, SQLiteConnection connection)
    {
        List<ProductTagLink> links = new List<ProductTagLink>();
        StringBuilder sql = BuildSelectSql();
        if (productId > 0L)
        {
            sql.Append(StringTable.edr(-923113871));
            sql.Append(StringTable.edr(-923231919));
        }
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            if (productId > 0L)
            {
                command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), productId));
            }
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                links.Add(ReadRecord(reader));
            }
            reader.Close();
        }
        return links;
    }

    private StringBuilder BuildSelectSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923096692));
        sql.Append(StringTable.edr(-923096660));
        sql.Append(StringTable.edr(-923096756));
        sql.Append(StringTable.edr(-923096724));
        sql.Append(StringTable.edr(-923096820));
        sql.Append(StringTable.edr(-923094400));
        sql.Append(StringTable.edr(-923231878));
        sql.Append(StringTable.edr(-923231974));
        return sql;
    }

    /// <summary>
    /// Each column is read by name and passed through ToString. Ids are parsed with long.Parse and
    /// Enable with int.Parse, so a NULL in any of those columns becomes an empty string and the
    /// parse throws.
    /// </summary>
    private ProductTagLink ReadRecord(SQLiteDataReader reader)
    {
        return new ProductTagLink
        {
            Uid = reader[StringTable.edr(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.edr(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.edr(-923101048)].ToString()),
            CreatedDate = reader[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.edr(-923100572)].ToString(),
            ProductId = long.Parse(reader[StringTable.edr(-923094381)].ToString()),
            ProductTagId = long.Parse(reader[StringTable.edr(-923231812)].ToString())
        };
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923231939));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            object count = command.ExecuteScalar();
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRecord(ProductTagLink link, SQLiteConnection connection)
    {
        StringBuilder sql = BuildInsertSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), link.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), link.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), link.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), link.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), link.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), link.ProductId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923231812), link.ProductTagId));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertRecords(List<ProductTagLink> links, SQLiteConnection connection)
    {
        foreach (ProductTagLink link in links)
        {
            InsertRecord(link, connection);
        }
    }

    /// <summary>
    /// The placeholders in these fragments must carry the same names InsertRecord binds, or the
    /// insert fails for lack of a value.
    /// </summary>
    private StringBuilder BuildInsertSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923231491));
        sql.Append(StringTable.edr(-923110165));
        sql.Append(StringTable.edr(-923110217));
        sql.Append(StringTable.edr(-923110308));
        sql.Append(StringTable.edr(-923110299));
        sql.Append(StringTable.edr(-923110350));
        sql.Append(StringTable.edr(-923109925));
        sql.Append(StringTable.edr(-923110058));
        sql.Append(StringTable.edr(-923231607));
        sql.Append(StringTable.edr(-923110099));
        sql.Append(StringTable.edr(-923109639));
        sql.Append(StringTable.edr(-923110165));
        sql.Append(StringTable.edr(-923109755));
        sql.Append(StringTable.edr(-923109806));
        sql.Append(StringTable.edr(-923109765));
        sql.Append(StringTable.edr(-923109888));
        sql.Append(StringTable.edr(-923109847));
        sql.Append(StringTable.edr(-923109468));
        sql.Append(StringTable.edr(-923231658));
        sql.Append(StringTable.edr(-923110099));
        return sql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateRecord(ProductTagLink link, SQLiteConnection connection)
    {
        StringBuilder sql = BuildUpdateSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), link.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), link.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), link.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), link.ProductId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923231812), link.ProductTagId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), link.Id));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateRecords(List<ProductTagLink> links, SQLiteConnection connection)
    {
        foreach (ProductTagLink link in links)
        {
            UpdateRecord(link, connection);
        }
    }

    private StringBuilder BuildUpdateSql()
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923231617));
        sql.Append(StringTable.edr(-923091371));
        sql.Append(StringTable.edr(-923091355));
        sql.Append(StringTable.edr(-923091403));
        sql.Append(StringTable.edr(-923091003));
        sql.Append(StringTable.edr(-923231729));
        sql.Append(StringTable.edr(-923093411));
        return sql;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableById(long id, SQLiteConnection connection)
    {
        ProductTagLink link = FindById(id, connection);
        if (!ReferenceEquals(link, null))
        {
            link.Enable = EntityBase.ENABLE_DISABLED;
            UpdateRecord(link, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableByIds(List<long> ids, SQLiteConnection connection)
    {
        foreach (long id in ids)
        {
            DisableById(id, connection);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void ClearTable(SQLiteConnection connection)
    {
        StringBuilder sql = new StringBuilder(StringTable.edr(-923231265));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = sql.ToString();
            command.ExecuteNonQuery();
        }
    }
}
