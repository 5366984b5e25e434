/*
 * Reads and writes ProductSettings rows in SQLite through one lazily created shared instance.
 * Every statement's text, and every parameter and column name, is looked up from StringTable.edr
 * and concatenated in a fixed order, so the order of appends matters. The caller supplies the
 * connection and keeps it; nothing here opens, closes or disposes it. Queries share the prefix
 * from getSqlitePrinterSQl and map rows through GetSQLiteReader, Disable reads a row, changes
 * Enable and writes it back through Update, and the batch methods loop over the single-row ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using App.Customers;

internal sealed class PrinterBindingRepository
{
    /// <summary>
    /// Null until the first GetInstance call, then the same object for the life of the process.
    /// </summary>
    private static PrinterBindingRepository _instance;

    private PrinterBindingRepository()
    {

    }

    /// <summary>
    /// On a static method Synchronized locks on the type, so concurrent first calls cannot both see
    /// null and build two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PrinterBindingRepository GetInstance()
    {
        if (_instance == null)
        {
            _instance = new PrinterBindingRepository();
        }
        return _instance;
    }

    /// <summary>
    /// 建表
    /// </summary>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        // The command is disposed by the using block; the text from getSql runs as one non-query
        // statement.
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = getSql().ToString();
            comm.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Concatenates fourteen table entries with nothing inserted between them, so any spacing or
    /// punctuation has to live inside the entries themselves.
    /// </summary>
    private StringBuilder getSql()
    {
        StringBuilder strBuilder = new StringBuilder(StringTable.edr(-923093104));
        strBuilder.Append(StringTable.edr(-923093080));
        strBuilder.Append(StringTable.edr(-923093152));
        strBuilder.Append(StringTable.edr(-923093192));
        strBuilder.Append(StringTable.edr(-923094800));
        strBuilder.Append(StringTable.edr(-923094904));
        strBuilder.Append(StringTable.edr(-923094976));
        strBuilder.Append(StringTable.edr(-923095016));
        strBuilder.Append(StringTable.edr(-923094576));
        strBuilder.Append(StringTable.edr(-923094552));
        strBuilder.Append(StringTable.edr(-923094624));
        strBuilder.Append(StringTable.edr(-923094664));
        strBuilder.Append(StringTable.edr(-923094736));
        strBuilder.Append(StringTable.edr(-923099151));

        return strBuilder;
    }



    /// <summary>
    /// 通过id获取单条记录
    /// </summary>
    /// <param name="id"></param>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductSettings FindById(long id, SQLiteConnection conn)
    {
        // Returns null when no row comes back; if several do, only the first is mapped.
        ProductSettings settings = null;
        StringBuilder strBuilder = getSqlitePrinterSQl();
        strBuilder.Append(StringTable.edr(-923097081));
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = strBuilder.ToString();
            // The parameter is named by the same table entry that GetSQLiteReader uses to read the
            // Id column.
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));

            SQLiteDataReader reader = comm.ExecuteReader();
            if (reader.Read())
            {
                settings = GetSQLiteReader(reader);
            }
            // Closing the reader here releases it before the command is disposed at the end of the
            // using block.
            reader.Close();
        }
        return settings;
    }
    /// <summary>
    /// 通过商品id获取单条记录
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductSettings FindByProductId(long productId, SQLiteConnection conn)
    {

        ProductSettings settings = null;
        StringBuilder strBuilder = getSqlitePrinterSQl();
        // Three entries are appended here, against one in FindById; the productId parameter below
        // uses the same entry as the ProductId column read in GetSQLiteReader.
        strBuilder.Append(StringTable.edr(-923094328));
        strBuilder.Append(StringTable.edr(-923096619));
        strBuilder.Append(StringTable.edr(-923099373));
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = strBuilder.ToString();
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), productId));

            SQLiteDataReader reader = comm.ExecuteReader();
            if (reader.Read())
            {
                settings = GetSQLiteReader(reader);
            }
            reader.Close();
        }
        return settings;
    }
    /// <summary>
    /// 获取所有记录
    /// </summary>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductSettings> GetAll(SQLiteConnection conn)
    {

        // Runs the shared prefix with nothing appended and no parameters, mapping every row read;
        // an empty result gives an empty list, never null.
        List<ProductSettings> settingsList = new List<ProductSettings>();
        StringBuilder strBuilder = getSqlitePrinterSQl();
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = strBuilder.ToString();
            SQLiteDataReader reader = comm.ExecuteReader();

            while (reader.Read())
            {
                settingsList.Add(GetSQLiteReader(reader));
            }
            reader.Close();
        }
        return settingsList;
    }

    /// <summary>
    /// A new builder is made on each call, so FindById and FindByProductId can append their own
    /// ending without changing what another call gets.
    /// </summary>
    private StringBuilder getSqlitePrinterSQl()
    {
        StringBuilder strBuilder = new StringBuilder(StringTable.edr(-923096692));
        strBuilder.Append(StringTable.edr(-923096660));
        strBuilder.Append(StringTable.edr(-923096756));
        strBuilder.Append(StringTable.edr(-923096724));
        strBuilder.Append(StringTable.edr(-923096820));
        strBuilder.Append(StringTable.edr(-923094400));
        strBuilder.Append(StringTable.edr(-923094368));
        strBuilder.Append(StringTable.edr(-923094464));
        strBuilder.Append(StringTable.edr(-923094432));
        strBuilder.Append(StringTable.edr(-923094528));
        return strBuilder;
    }

    /// <summary>
    /// SQLiteDataReader数据转换为ProductSettings
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    private ProductSettings GetSQLiteReader(SQLiteDataReader reader)
    {
        // The non-nullable fields are parsed strictly, so these columns must hold numeric text: a
        // database null turns into an empty string through ToString, and int.Parse or long.Parse
        // then throws.
        ProductSettings settings = new ProductSettings()
        {
            Uid = reader[StringTable.edr(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.edr(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.edr(-923101048)].ToString()),
            CreatedDate = reader[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.edr(-923100572)].ToString(),
            ProductId = int.Parse(reader[StringTable.edr(-923094381)].ToString()),
            PrinterIds = reader[StringTable.edr(-923094481)].ToString()
        };
        int canSelfHelp;
        // These two columns are read leniently: anything TryParse rejects, such as an empty string
        // from a null, becomes 0 instead of throwing.
        bool parsed = int.TryParse(reader[StringTable.edr(-923094051)].ToString(), out canSelfHelp);
        settings.CanSelfHelp = parsed ? canSelfHelp : 0;
        int isWeighing;
        parsed = int.TryParse(reader[StringTable.edr(-923094031)].ToString(), out isWeighing);
        settings.IsWeighing = parsed ? isWeighing : 0;
        return settings;
    }



    /// <summary>
    /// 检查记录是否存在
    /// </summary>
    /// <param name="id"></param>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection conn)
    {
        // True only when the scalar is non-null and parses to an int above 0, so a result of 3
        // gives true, 0 gives false, and no row at all gives false.
        StringBuilder strBuilder = new StringBuilder(StringTable.edr(-923094041));
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = strBuilder.ToString();
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            object i = comm.ExecuteScalar();

            return i != null && (int.Parse(i.ToString()) > 0);
        }
    }

    /// <summary>
    /// 通过商品id判断对应的记录是否存在
    /// </summary>
    /// <param name="productId"></param>
    /// <param name="conn"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsByProductId(long productId, SQLiteConnection conn)
    {
        // Same rule as ExistsById, with the productId bound under the ProductId entry.
        StringBuilder strBuilder = new StringBuilder(StringTable.edr(-923094083));

        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = strBuilder.ToString();
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), productId));
            object i = comm.ExecuteScalar();
            return i != null && (int.Parse(i.ToString()) > 0);
        }
    }


    /// <summary>
    /// 添加ProductSettings
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(ProductSettings obj, SQLiteConnection conn)
    {
        StringBuilder strBuilder = saveSQl();

        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = strBuilder.ToString();
            // All nine fields are bound, Uid and Id included, each under the same entry
            // GetSQLiteReader uses to read it back.
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), obj.Uid));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), obj.Id));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), obj.Enable));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), obj.CreatedDate));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), obj.UpdatedDate));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), obj.ProductId));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094481), obj.PrinterIds));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094051), obj.CanSelfHelp));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094031), obj.IsWeighing));
            // One row is written per call; nothing here checks ExistsById first, so callers choose
            // between Insert and Update.
            comm.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 添加ProductSettings批量
    /// </summary>
    /// <param name="objs"></param>
    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<ProductSettings> objs, SQLiteConnection conn)
    {
        // Each item is a separate Insert; if one throws, the loop stops and items already inserted
        // stay unless the caller holds a transaction on the connection.
        foreach (ProductSettings obj in objs)
        {
            Insert(obj, conn);
        }
    }

    /// <summary>
    /// 添加ProductSettings的SQL
    /// </summary>
    /// <returns></returns>
    private StringBuilder saveSQl()
    {
        // Built in two runs of appends, and a couple of entries are used in both runs, so editing
        // the text of one of them changes both parts of the statement.
        StringBuilder strBuilder = new StringBuilder(StringTable.edr(-923094248));

        strBuilder.Append(StringTable.edr(-923094209));
        strBuilder.Append(StringTable.edr(-923091745));
        strBuilder.Append(StringTable.edr(-923091720));
        strBuilder.Append(StringTable.edr(-923091819));
        strBuilder.Append(StringTable.edr(-923091786));
        strBuilder.Append(StringTable.edr(-923091885));
        strBuilder.Append(StringTable.edr(-923091892));
        strBuilder.Append(StringTable.edr(-923091863));
        strBuilder.Append(StringTable.edr(-923091958));
        strBuilder.Append(StringTable.edr(-923091929));
        strBuilder.Append(StringTable.edr(-923091520));

        strBuilder.Append(StringTable.edr(-923091488));
        strBuilder.Append(StringTable.edr(-923094209));
        strBuilder.Append(StringTable.edr(-923091584));
        strBuilder.Append(StringTable.edr(-923091523));
        strBuilder.Append(StringTable.edr(-923091618));
        strBuilder.Append(StringTable.edr(-923091589));
        strBuilder.Append(StringTable.edr(-923091692));
        strBuilder.Append(StringTable.edr(-923091663));
        strBuilder.Append(StringTable.edr(-923091246));
        strBuilder.Append(StringTable.edr(-923091249));
        strBuilder.Append(StringTable.edr(-923091224));

        strBuilder.Append(StringTable.edr(-923091520));

        return strBuilder;
    }

    /// <summary>
    /// 更新ProductSettings信息
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(ProductSettings obj, SQLiteConnection conn)
    {
        StringBuilder strBuilder = updateSQl();

        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = strBuilder.ToString();
            // Seven fields are bound and Id is added last; Uid is not bound here, unlike in
            // Insert.
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), obj.Enable));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), obj.CreatedDate));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), obj.UpdatedDate));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), obj.ProductId));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094481), obj.PrinterIds));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094051), obj.CanSelfHelp));
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094031), obj.IsWeighing));
           
            comm.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), obj.Id));
         
            comm.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 更新ProductSettings信息批量
    /// </summary>
    /// <param name="objs"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<ProductSettings> objs, SQLiteConnection conn)
    {
        // Same per-item loop as InsertAll, one Update per element.
        foreach (ProductSettings obj in objs)
        {
            Update(obj, conn);
        }
    }

    /// <summary>
    /// 更新ProductSettings的SQL
    /// </summary>
    /// <returns></returns>
    private StringBuilder updateSQl()
    {
        // Nine entries concatenated in order, like getSql with nothing added between them.
        StringBuilder strBuilder = new StringBuilder(StringTable.edr(-923091323));
        strBuilder.Append(StringTable.edr(-923091371));
        strBuilder.Append(StringTable.edr(-923091355));
        strBuilder.Append(StringTable.edr(-923091403));
        strBuilder.Append(StringTable.edr(-923091003));
        strBuilder.Append(StringTable.edr(-923091051));
        strBuilder.Append(StringTable.edr(-923091035));
        strBuilder.Append(StringTable.edr(-923091083));
        strBuilder.Append(StringTable.edr(-923091195));

        return strBuilder;
    }

    /// <summary>
    /// 禁用单条记录
    /// </summary>
    /// <param name="id"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Disable(long id, SQLiteConnection conn)
    {
        // FindById and Update take the same instance lock this method already holds; Monitor locks
        // are re-entrant, so the nested calls do not block.
        ProductSettings obj = FindById(id, conn);

        // A missing id is a no-op; otherwise only Enable changes, and UpdatedDate and every other
        // field are written back as just read.
        if (obj != null)
        {
            // The value lands in the Enable field, which Update then binds along with the others.
            obj.Enable = EntityBase.ENABLE_DISABLED;
            Update(obj, conn);
        }
    }

    /// <summary>
    /// 禁用多条记录
    /// </summary>
    /// <param name="objs"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<long> objs, SQLiteConnection conn)
    {
        // Ids are disabled one by one; a repeated id is simply disabled again, and unknown ids are
        // skipped.
        foreach (long obj in objs)
        {
            Disable(obj, conn);
        }
    }

    /// <param name="conn"></param>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection conn)
    {
        // Runs a single statement taken from one table entry, with no parameters.
        StringBuilder strBuilder = new StringBuilder(StringTable.edr(-923092779));
        using (SQLiteCommand comm = conn.CreateCommand())
        {
            comm.CommandText = strBuilder.ToString();
            comm.ExecuteNonQuery();
        }
    }

}
