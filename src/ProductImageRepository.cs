/*
 * Reads and writes product image rows in SQLite through one shared repository instance obtained
 * from GetInstance. Every public method is synchronized on that instance, so calls from different
 * threads run one at a time. The caller supplies the open connection and keeps ownership of it.
 * Queries start from the common select text, may append extra fragments, bind parameters, and turn
 * each row into a ProductImage with BuilderProductImage. Batch and disable operations are loops
 * over the single-row calls, and no transaction is opened here.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using App.Customers;

internal sealed class ProductImageRepository
{

    /// <summary>
    /// Lazily created sole instance, written only inside the type-locked GetInstance.
    /// </summary>
    private static ProductImageRepository _me;

    private ProductImageRepository()
    {
    }

    /// <summary>
    /// On a static method, Synchronized locks the type, so two threads racing on first use cannot
    /// both see null and build two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ProductImageRepository GetInstance()
    {
        if (_me == null) _me = new ProductImageRepository();
        return _me;
    }

    /// <summary>
    /// Runs the assembled table-definition text as a non-query; nothing is returned and any SQLite
    /// error propagates to the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = CreateTableSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// The statement is the fragments concatenated in this fixed order, so adding, removing or
    /// reordering an Append changes the SQL; a fresh builder is returned on each call.
    /// </summary>
    private StringBuilder CreateTableSql()
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(-923237987));
        sb.Append(StringTable.edr(-923115692));
        sb.Append(StringTable.edr(-923115672));
        sb.Append(StringTable.edr(-923115716));
        sb.Append(StringTable.edr(-923117328));
        sb.Append(StringTable.edr(-923117436));
        sb.Append(StringTable.edr(-923117480));
        sb.Append(StringTable.edr(-923117460));
        sb.Append(StringTable.edr(-923238063));
        sb.Append(StringTable.edr(-923238043));
        sb.Append(StringTable.edr(-923238087));
        sb.Append(StringTable.edr(-923237683));
        sb.Append(StringTable.edr(-923117068));
        return sb;
    }

    /// <summary>
    /// Returns the first matching row, or null when none matches; the parameter name bound here
    /// must match the placeholder in the appended fragment.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductImage GetById(long id, SQLiteConnection conn)
    {
        ProductImage result = null;
        // CreateSelectSql hands out a new builder on every call, so appending the filter here does
        // not affect other queries.
        StringBuilder findbyPrimaryKeySql = CreateSelectSql();
        findbyPrimaryKeySql.Append(StringTable.edr(-923097081));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = findbyPrimaryKeySql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            SQLiteDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                result = BuilderProductImage(reader);
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>
    /// Returns every row the query yields, or an empty list when there are none; it differs from
    /// GetAllRecords only by the two fragments appended after the shared select text.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductImage> GetAll(SQLiteConnection conn)
    {
        List<ProductImage> result = new List<ProductImage>();
        StringBuilder findallSql = CreateSelectSql();
        findallSql.Append(StringTable.edr(-923237759));
        findallSql.Append(StringTable.edr(-923237727));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = findallSql.ToString();
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                result.Add(BuilderProductImage(reader));
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>
    /// Collects all images of one product; an unknown productId gives an empty list, never null.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductImage> GetByProductId(long productId, SQLiteConnection conn)
    {
        List<ProductImage> result = new List<ProductImage>();
        StringBuilder findByProductIdSql = CreateSelectSql();
        findByProductIdSql.Append(StringTable.edr(-923237794));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = findByProductIdSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), productId));
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                result.Add(BuilderProductImage(reader));
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>
    /// Runs the shared select text with nothing appended.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductImage> GetAllRecords(SQLiteConnection conn)
    {
        List<ProductImage> result = new List<ProductImage>();
        StringBuilder findallSql = CreateSelectSql();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = findallSql.ToString();
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                result.Add(BuilderProductImage(reader));
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>
    /// The placeholder is appended as a literal and the parameter is bound under the same literal
    /// name, so changing one requires changing the other.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByProductId(long productId, SQLiteConnection conn)
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(-923237872));
        sb.Append("@productId");
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter("@productId", productId));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Common select prefix for GetById, GetAll, GetByProductId and GetAllRecords; callers append
    /// to the returned builder, which is why a new one is built each time.
    /// </summary>
    private StringBuilder CreateSelectSql()
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(-923096692));
        sb.Append(StringTable.edr(-923096660));
        sb.Append(StringTable.edr(-923096756));
        sb.Append(StringTable.edr(-923096724));
        sb.Append(StringTable.edr(-923096820));
        sb.Append(StringTable.edr(-923094400));
        sb.Append(StringTable.edr(-923237422));
        sb.Append(StringTable.edr(-923237390));
        sb.Append(StringTable.edr(-923237486));
        sb.Append(StringTable.edr(-923237454));
        return sb;
    }

    /// <summary>
    /// Columns are read by name and converted through ToString, and a database NULL becomes an
    /// empty string, so long.Parse and int.Parse throw when Id, Enable or ProductId is NULL or
    /// non-numeric.
    /// </summary>
    private ProductImage BuilderProductImage(SQLiteDataReader reader)
    {
        ProductImage result = new ProductImage()
        {
            Uid = reader[StringTable.edr(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.edr(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.edr(-923101048)].ToString()),
            CreatedDate = reader[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.edr(-923100572)].ToString(),
            ProductId = long.Parse(reader[StringTable.edr(-923094381)].ToString()),
            Path = reader[StringTable.edr(-923237550)].ToString()
        };
        int iscover;
        // IsCover tolerates bad data: a value that fails to parse, such as the empty string from
        // NULL, is stored as 0.
        bool isSuccess = int.TryParse(reader[StringTable.edr(-923237543)].ToString(), out iscover);
        result.IsCover = isSuccess ? iscover : 0;
        int isDownloaded;
        // IsDownloaded is true only for the exact integer 1; for example 1 gives true, while 2, 0
        // or an unparsable value give false.
        isSuccess = int.TryParse(reader[StringTable.edr(-923237560)].ToString(), out isDownloaded);
        result.IsDownloaded = isSuccess && isDownloaded==1;
        return result;
    }

    /// <summary>
    /// ExecuteScalar yields the first column of the first row, or null when no row comes back; the
    /// id counts as existing only when that value parses above zero, so 1 gives true and 0 gives
    /// false.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection conn)
    {
        StringBuilder isExistSql = new StringBuilder(StringTable.edr(-923237508));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = isExistSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            var result = cmd.ExecuteScalar();
            return result != null && int.Parse(result.ToString()) > 0;
        }
    }

    /// <summary>
    /// Binds eight values by name; IsDownloaded is not among them.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(ProductImage productImage, SQLiteConnection conn)
    {
        StringBuilder insertSql = InsertSql();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = insertSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), productImage.Uid));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), productImage.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), productImage.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), productImage.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), productImage.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), productImage.ProductId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923237550), productImage.Path));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923237543), productImage.IsCover));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Inserts one image at a time through Insert; if one insert throws, the loop stops and this
    /// method does not undo the earlier inserts. The nested synchronized call proceeds because the
    /// monitor is reentrant for the thread holding it.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<ProductImage> images, SQLiteConnection conn)
    {
        foreach (ProductImage image in images)
        {
            Insert(image, conn);
        }
    }

    /// <summary>
    /// Some keys are appended twice at different positions, so changing what such a key yields
    /// alters the statement in both places.
    /// </summary>
    private StringBuilder InsertSql()
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(-923237579));
        sb.Append(StringTable.edr(-923096113));
        sb.Append(StringTable.edr(-923096173));
        sb.Append(StringTable.edr(-923096144));
        sb.Append(StringTable.edr(-923096239));
        sb.Append(StringTable.edr(-923096202));
        sb.Append(StringTable.edr(-923096297));
        sb.Append(StringTable.edr(-923235111));
        sb.Append(StringTable.edr(-923235074));
        sb.Append(StringTable.edr(-923235169));
        sb.Append(StringTable.edr(-923093766));
        sb.Append(StringTable.edr(-923093858));
        sb.Append(StringTable.edr(-923096113));
        sb.Append(StringTable.edr(-923093854));
        sb.Append(StringTable.edr(-923093949));
        sb.Append(StringTable.edr(-923093920));
        sb.Append(StringTable.edr(-923094015));
        sb.Append(StringTable.edr(-923093978));
        sb.Append(StringTable.edr(-923235140));
        sb.Append(StringTable.edr(-923235235));
        sb.Append(StringTable.edr(-923235230));
        sb.Append(StringTable.edr(-923093766));
        return sb;
    }

    /// <summary>
    /// Writes the bound values to the row identified by the bound id; Uid is not bound, so it is
    /// not passed to the statement.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(ProductImage productImage, SQLiteConnection conn)
    {
        StringBuilder updateSql = UpdateSql();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = updateSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), productImage.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), productImage.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), productImage.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), productImage.ProductId));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923237550), productImage.Path));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923237543), productImage.IsCover));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), productImage.Id));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Updates images one at a time; an exception stops the loop and this method does not roll back
    /// earlier updates.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<ProductImage> images, SQLiteConnection conn)
    {
        foreach (ProductImage image in images)
        {
            Update(image, conn);
        }
    }

    private StringBuilder UpdateSql()
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(-923235325));
        sb.Append(StringTable.edr(-923091371));
        sb.Append(StringTable.edr(-923091355));
        sb.Append(StringTable.edr(-923091403));
        sb.Append(StringTable.edr(-923091003));
        sb.Append(StringTable.edr(-923234861));
        sb.Append(StringTable.edr(-923234845));
        sb.Append(StringTable.edr(-923093411));
        return sb;
    }

    /// <summary>
    /// Read-modify-write: loads the row, sets Enable to the disabled marker and writes every bound
    /// field back, while an unknown id is ignored. Holding the reentrant monitor across GetById and
    /// Update keeps other calls on this repository from running between the read and the write.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Disable(long id, SQLiteConnection conn)
    {
        ProductImage productImage = GetById(id, conn);
        if (productImage != null)
        {
            productImage.Enable = EntityBase.ENABLE_DISABLED;
            Update(productImage, conn);
        }
    }

    /// <summary>
    /// An empty list does nothing; each id costs a separate read and update, and unknown ids are
    /// skipped silently.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAllByIds(List<long> ids, SQLiteConnection conn)
    {
        foreach (long id in ids)
        {
            Disable(id, conn);
        }
    }

    /// <summary>
    /// Executes the stored drop statement on the caller's connection.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection conn)
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(-923234893));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.ExecuteNonQuery();
        }
    }
}
