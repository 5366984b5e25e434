/*
 * Stores ProductRequestSummary rows in SQLite: it creates the table and reads, inserts, updates,
 * soft-disables and deletes rows. It is one shared instance, and every SQL text comes from
 * StringTable entries joined in StringBuilders. No method opens, closes or commits the connection;
 * the caller supplies an open SQLiteConnection and owns any transaction around a batch. Parameters
 * are added under the same StringTable names that getSummary reads as columns, so the SQL
 * placeholders, parameter lists and getSummary must all agree on those names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

// 记录操作
sealed class RecordRepository4
{
    /// <summary>
    /// Created lazily by GetInstance and then shared for the life of the process.
    /// </summary>
    private static RecordRepository4 _instance;

    private RecordRepository4() { }

    #region SQL ：表定义和操作
    // 单列模式
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RecordRepository4 GetInstance()
    {
        if (RecordRepository4._instance == null)
        {
            RecordRepository4._instance = new RecordRepository4();
        }
        return RecordRepository4._instance;
    }
    // 创建表
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        // Runs the text from CreateTableSQL as a single non-query; whether it tolerates an
        // existing table depends on that text.
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = CreateTableSQL().ToString();
            cmd.ExecuteNonQuery();
        }
    }
    // 创建表SQL
    private StringBuilder CreateTableSQL()
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(-923234991));
        sb.Append(StringTable.edr(-923234975));
        sb.Append(StringTable.edr(-923235023));
        sb.Append(StringTable.edr(-923234623));
        sb.Append(StringTable.edr(-923234671));
        sb.Append(StringTable.edr(-923234655));
        sb.Append(StringTable.edr(-923234703));
        sb.Append(StringTable.edr(-923234815));
        sb.Append(StringTable.edr(-923234351));
        sb.Append(StringTable.edr(-923234335));
        sb.Append(StringTable.edr(-923234383));
        sb.Append(StringTable.edr(-923234495));
        sb.Append(StringTable.edr(-923009540));

        return sb;
    }
    // 根据UID获取记录
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ProductRequestSummary FindByUid(String uid, SQLiteConnection connection)
    {
        ProductRequestSummary summary = null;
        // selectSQL returns a fresh builder, so the two entries appended here finish only this
        // query.
        StringBuilder sb = selectSQL();
        sb.Append(StringTable.edr(-923078865));
        sb.Append(StringTable.edr(-923099373));
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            // The uid is bound under the same StringTable name that getSummary uses to read the
            // uid column.
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));
            SQLiteDataReader rdr = cmd.ExecuteReader();
            // Only the first row is read; with no match the method returns null.
            if (rdr.Read())
            {
                summary = this.getSummary(rdr);
            }
            rdr.Close();
        }
        return summary;
    }
    // 获取所有记录
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<ProductRequestSummary> SelectAll(SQLiteConnection connection)
    {
        List<ProductRequestSummary> List = new List<ProductRequestSummary>();
        StringBuilder sb = selectSQL();
        // One more StringTable entry completes the statement. Every returned row is mapped through
        // getSummary, and an empty table gives an empty list.
        sb.Append(StringTable.edr(-923234543));
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            SQLiteDataReader rdr = cmd.ExecuteReader();
            while (rdr.Read())
            {
                List.Add(this.getSummary(rdr));
            }
            rdr.Close();
        }
        return List;
    }
    // 查询语句SQL
    private StringBuilder selectSQL()
    {
        // Builds the shared query prefix from eleven StringTable entries; FindByUid and SelectAll
        // each append their own ending.
        StringBuilder sb = new StringBuilder(StringTable.edr(-923096692));
        sb.Append(StringTable.edr(-923096660));
        sb.Append(StringTable.edr(-923096756));
        sb.Append(StringTable.edr(-923096724));
        sb.Append(StringTable.edr(-923096820));
        sb.Append(StringTable.edr(-923113931));
        sb.Append(StringTable.edr(-923234545));
        sb.Append(StringTable.edr(-923234513));
        sb.Append(StringTable.edr(-923113483));
        sb.Append(StringTable.edr(-923113579));
        sb.Append(StringTable.edr(-923236145));

        return sb;
    }
    // 查询出来复制给实体
    private ProductRequestSummary getSummary(SQLiteDataReader rdr)
    {
        // Every column is read as text and then parsed. A NULL in the Id, Enable, TotalQuantity or
        // IsSent column becomes an empty string through DBNull.ToString, and the Parse call then
        // throws FormatException.
        ProductRequestSummary summary = new ProductRequestSummary(){
                Uid = rdr[StringTable.edr(-923100597)].ToString(),
                Id = Int64.Parse(rdr[StringTable.edr(-923099226)].ToString()),
                Enable = int.Parse(rdr[StringTable.edr(-923101048)].ToString()),
                CreatedDate = rdr[StringTable.edr(-923100559)].ToString(),
                UpdatedDate = rdr[StringTable.edr(-923100572)].ToString(),
                Datetime = rdr[StringTable.edr(-923135784)].ToString(),
                CashierName = rdr[StringTable.edr(-923236113)].ToString(),
                TotalQuantity = decimal.Parse(rdr[StringTable.edr(-923025436)].ToString()),
                Remarks = rdr[StringTable.edr(-923074566)].ToString(),
                IsSent = int.Parse(rdr[StringTable.edr(-923113649)].ToString())
            };
        return summary;
    }
    // 根据UID判断记录是否存在
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(String uid, SQLiteConnection connection)
    {
        // The whole query is one StringTable entry, with the uid as its only parameter. Its scalar
        // result is parsed as an integer, and any value above 0 means the row exists; a null
        // result means it does not.
        StringBuilder sb = new StringBuilder(StringTable.edr(-923236222));
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));
            Object result = cmd.ExecuteScalar();
            return result != null ? int.Parse(result.ToString()) > 0 : false;
        }
    }
    // 添加记录
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(ProductRequestSummary summary, SQLiteConnection connection)
    {
        // Binds all ten fields, Uid and Id included, so the inserted row keeps the identifiers
        // chosen by the caller.
        StringBuilder stringBuilder = this.insertSQL();
        using (SQLiteCommand sqlCommand = connection.CreateCommand())
        {
            sqlCommand.CommandText = stringBuilder.ToString();
            sqlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), summary.Uid));
            sqlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), summary.Id));
            sqlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), summary.Enable));
            sqlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), summary.CreatedDate));
            sqlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), summary.UpdatedDate));
            sqlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923135784), summary.Datetime));
            sqlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923236113), summary.CashierName));
            sqlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923025436), summary.TotalQuantity));
            sqlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074566), summary.Remarks));
            sqlCommand.Parameters.Add(new SQLiteParameter(StringTable.edr(-923113649), summary.IsSent));
            sqlCommand.ExecuteNonQuery();
        }
    }
    // 添加记录SQL
    private StringBuilder insertSQL()
    {
        // Builds the insert text from twenty-six StringTable entries in fixed order, one of them
        // used twice.
        StringBuilder sb = new StringBuilder(StringTable.edr(-923236257));
        sb.Append(StringTable.edr(-923095896));
        sb.Append(StringTable.edr(-923095952));
        sb.Append(StringTable.edr(-923043861));
        sb.Append(StringTable.edr(-923043956));
        sb.Append(StringTable.edr(-923044015));
        sb.Append(StringTable.edr(-923043974));
        sb.Append(StringTable.edr(-923027389));
        sb.Append(StringTable.edr(-923236249));
        sb.Append(StringTable.edr(-923027356));
        sb.Append(StringTable.edr(-923236344));
        sb.Append(StringTable.edr(-923236307));
        sb.Append(StringTable.edr(-923095613));
        sb.Append(StringTable.edr(-923095573));
        sb.Append(StringTable.edr(-923095896));
        sb.Append(StringTable.edr(-923095629));
        sb.Append(StringTable.edr(-923044878));
        sb.Append(StringTable.edr(-923235850));
        sb.Append(StringTable.edr(-923235941));
        sb.Append(StringTable.edr(-923235908));
        sb.Append(StringTable.edr(-923236031));
        sb.Append(StringTable.edr(-923235990));
        sb.Append(StringTable.edr(-923236081));
        sb.Append(StringTable.edr(-923235632));
        sb.Append(StringTable.edr(-923235595));
        sb.Append(StringTable.edr(-923114960));

        return sb;
    }
    // 更新记录
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(ProductRequestSummary summary, SQLiteConnection connection)
    {
        // Every field of the summary is bound, so a caller changing one field must pass a fully
        // loaded object, as Disable does by reading it first. The row count from ExecuteNonQuery
        // is not checked.
        StringBuilder sb = updateSQL();
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), summary.Id));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), summary.Enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), summary.CreatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), summary.UpdatedDate));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923135784), summary.Datetime));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923236113), summary.CashierName));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923025436), summary.TotalQuantity));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923074566), summary.Remarks));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923113649), summary.IsSent));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), summary.Uid));
            cmd.ExecuteNonQuery();
        }
    }
    // 批量更新记录
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<ProductRequestSummary> summaries, SQLiteConnection connection)
    {
        // Writes each summary back through Update exactly as given; Enable is not changed here.
        foreach (ProductRequestSummary summary in summaries)
        {
            Update(summary, connection);
        }
    }
    // 更新记录SQL
    private StringBuilder updateSQL()
    {
        // Builds the update text from ten StringTable entries; its placeholders have to match the
        // ten parameters that Update binds.
        StringBuilder sb = new StringBuilder(StringTable.edr(-923235682));
        sb.Append(StringTable.edr(-923114516));
        sb.Append(StringTable.edr(-923114636));
        sb.Append(StringTable.edr(-923114744));
        sb.Append(StringTable.edr(-923112228));
        sb.Append(StringTable.edr(-923235758));
        sb.Append(StringTable.edr(-923024093));
        sb.Append(StringTable.edr(-923017439));
        sb.Append(StringTable.edr(-923235738));
        sb.Append(StringTable.edr(-923112338));

        return sb;
    }
    // 停用一条记录
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Disable(string uid, SQLiteConnection connection)
    {
        // Disabling is a read-modify-write: the current row is loaded, only Enable is set to
        // EntityBase.ENABLE_DISABLED, and the rest is written back unchanged. An unknown uid does
        // nothing.
        ProductRequestSummary summary = this.FindByUid(uid, connection);
        if (summary != null)
        {
            summary.Enable = EntityBase.ENABLE_DISABLED;
            Update(summary, connection);
        }
    }
    // 批量停用记录
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DisableAll(List<string> uids, SQLiteConnection connection)
    {
        // No transaction is started here, so if one uid fails, the uids before it stay disabled
        // unless the caller has a transaction open on the connection.
        foreach (string uid in uids)
        {
            Disable(uid, connection);
        }
    }
    // 清空表
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection connection)
    {
        // Runs a single StringTable statement with no parameters, unlike Disable, which keeps the
        // row and only changes Enable.
        StringBuilder sb = new StringBuilder(StringTable.edr(-923235782));
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.ExecuteNonQuery();
        }
    }
    // 删除一条记录
    public void DeleteByUid(string uid, SQLiteConnection connection)
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(-923235362));
        // The placeholder is written as '@' followed by the uid parameter name, the same name the
        // parameter is added under below.
        sb.Append("@").Append(StringTable.edr(-923100597));
        using (SQLiteCommand cmd = connection.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), uid));
            cmd.ExecuteNonQuery();
        }
    }
    #endregion

}
