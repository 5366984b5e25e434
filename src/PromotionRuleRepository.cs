/*
 * Runs SQLite commands for PromotionDiscountSettings rows on a connection the caller supplies,
 * building each statement's text from StringTable.edr fragments. One lazily created instance is
 * shared, and each public method is marked Synchronized, so calls on that instance run one at a
 * time; the All methods call their single-row counterparts, which works because that lock is
 * re-entrant. Values are passed as named SQLiteParameter objects, and the same string-table keys
 * name both the parameters and the columns that Reader2Entity reads. The class opens, commits and
 * closes nothing itself, so transactions and the connection's lifetime belong to the caller.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;

internal sealed class PromotionRuleRepository
{
    #region Singleton

    private static PromotionRuleRepository _instance;

    private PromotionRuleRepository() { }

    /// <summary>
    /// On a static method Synchronized locks on the type, so two threads cannot both see a null
    /// _instance and each create an object.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static PromotionRuleRepository Instance()
    {
        if (_instance == null)
        {
            _instance = new PromotionRuleRepository();
        }
        return _instance;
    }

    #endregion

    #region 初始化

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection db)
    {
        // The using block disposes only the command; the connection passed in stays open for the
        // caller.
        using (SQLiteCommand command = db.CreateCommand())
        {
            // The statement runs with no parameters; all of its text comes from the GetCreateSql
            // fragments, in their fixed order.
            command.CommandText = this.GetCreateSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    private StringBuilder GetCreateSql()
    {
        StringBuilder r = new StringBuilder(StringTable.edr(-923255363));
        r.Append(StringTable.edr(-923255444));
        r.Append(StringTable.edr(-923255507));
        r.Append(StringTable.edr(-923255150));
        r.Append(StringTable.edr(-923255213));
        r.Append(StringTable.edr(-923255280));
        r.Append(StringTable.edr(-923254831));
        r.Append(StringTable.edr(-923254890));
        r.Append(StringTable.edr(-923254953));
        r.Append(StringTable.edr(-923255020));
        r.Append(StringTable.edr(-923127024));
        return r;
    }

    #endregion

    #region 获取配置

    [MethodImpl(MethodImplOptions.Synchronized)]
    public PromotionDiscountSettings GetById(long id, SQLiteConnection db)
    {
        PromotionDiscountSettings r = null;
        StringBuilder sb = this.GetSelectSql();
        // The shared select text is completed with a fragment used only by this method, and the id
        // is bound under the same key that Reader2Entity uses for its id column.
        sb.Append(StringTable.edr(-923097081));
        using (SQLiteCommand command = db.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            // Only the first row is read; if the query yields no row, r stays null and null is
            // returned. The reader is not in a using block, so it is closed explicitly.
            SQLiteDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                r = this.Reader2Entity(reader);
            }
            reader.Close();
        }
        return r;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<PromotionDiscountSettings> GetByEnable(int enable, SQLiteConnection db)
    {
        // The list starts empty, so a query with no matching rows returns an empty list, never
        // null.
        List<PromotionDiscountSettings> r = new List<PromotionDiscountSettings>();
        StringBuilder sb = this.GetSelectSql();
        sb.Append(StringTable.edr(-923096590));
        using (SQLiteCommand command = db.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));
            SQLiteDataReader reader = command.ExecuteReader();
            // Every row is mapped in reader order, so the list keeps whatever order the query text
            // produces.
            while (reader.Read())
            {
                r.Add(this.Reader2Entity(reader));
            }
            reader.Close();
        }
        return r;
    }

    /// <summary>
    /// Each call returns a new builder, which lets GetById and GetByEnable append their own
    /// trailing fragment without the two queries affecting each other.
    /// </summary>
    private StringBuilder GetSelectSql()
    {
        StringBuilder r = new StringBuilder(StringTable.edr(-923082873));
        r.Append(StringTable.edr(-923082918));
        r.Append(StringTable.edr(-923082903));
        r.Append(StringTable.edr(-923082948));
        r.Append(StringTable.edr(-923084557));
        r.Append(StringTable.edr(-923256619));
        r.Append(StringTable.edr(-923256600));
        r.Append(StringTable.edr(-923256641));
        return r;
    }

    /// <summary>
    /// Each column is read by name and converted through ToString and then Parse. A null column
    /// value becomes an empty string, which makes the long, int or decimal Parse calls throw
    /// FormatException. decimal.Parse uses the current culture, so the stored text must match that
    /// culture's number format.
    /// </summary>
    private PromotionDiscountSettings Reader2Entity(SQLiteDataReader reader)
    {
        return new PromotionDiscountSettings
        {
            Uid = reader[StringTable.edr(-923100597)].ToString(),
            Id = long.Parse(reader[StringTable.edr(-923099226)].ToString()),
            Enable = int.Parse(reader[StringTable.edr(-923101048)].ToString()),
            CreatedDate = reader[StringTable.edr(-923100559)].ToString(),
            UpdatedDate = reader[StringTable.edr(-923100572)].ToString(),
            PromotionRuleId = long.Parse(reader[StringTable.edr(-923020085)].ToString()),
            SecondProductDiscount = decimal.Parse(reader[StringTable.edr(-923256716)].ToString())
        };
    }

    #region 判断有无
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection db)
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(-923256810));
        using (SQLiteCommand command = db.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            // A scalar of 3 gives true and 0 gives false; a null scalar gives false without
            // int.Parse being called.
            object obj = command.ExecuteScalar();
            return (obj != null && int.Parse(obj.ToString()) > 0);
        }
    }
    #endregion
    #endregion

    #region 写入配置
    /// <summary>
    /// Binds all seven fields that Reader2Entity reads, Uid and Id included; each key must match a
    /// parameter name in the GetInsertSql text or the command cannot run.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(PromotionDiscountSettings settings, SQLiteConnection db)
    {
        StringBuilder sb = this.GetInsertSql();
        using (SQLiteCommand command = db.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), settings.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), settings.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), settings.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), settings.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), settings.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923020085), settings.PromotionRuleId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923256716), settings.SecondProductDiscount));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Inserts rows one at a time in list order. An exception from any Insert ends the loop, and
    /// rows already written remain unless the caller rolls back its own transaction.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<PromotionDiscountSettings> settingsList, SQLiteConnection db)
    {
        foreach (PromotionDiscountSettings settings in settingsList)
        {
            this.Insert(settings, db);
        }
    }

    /// <summary>
    /// The fragments are appended in a fixed order, and some keys appear twice; changing the order
    /// changes the statement text.
    /// </summary>
    private StringBuilder GetInsertSql()
    {
        StringBuilder r = new StringBuilder(StringTable.edr(-923256373));
        r.Append(StringTable.edr(-923084509));
        r.Append(StringTable.edr(-923084067));
        r.Append(StringTable.edr(-923084037));
        r.Append(StringTable.edr(-923084144));
        r.Append(StringTable.edr(-923084148));
        r.Append(StringTable.edr(-923084115));
        r.Append(StringTable.edr(-923222148));
        r.Append(StringTable.edr(-923256443));
        r.Append(StringTable.edr(-923084252));
        r.Append(StringTable.edr(-923083834));
        r.Append(StringTable.edr(-923084509));
        r.Append(StringTable.edr(-923083808));
        r.Append(StringTable.edr(-923083874));
        r.Append(StringTable.edr(-923083849));
        r.Append(StringTable.edr(-923083949));
        r.Append(StringTable.edr(-923083920));
        r.Append(StringTable.edr(-923223916));
        r.Append(StringTable.edr(-923256494));
        r.Append(StringTable.edr(-923084252));
        return r;
    }
    #endregion

    #region 更新配置
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(PromotionDiscountSettings settings, SQLiteConnection db)
    {
        StringBuilder sb = this.GetUpdateSql();
        using (SQLiteCommand command = db.CreateCommand())
        {
            command.CommandText = sb.ToString();
            // Binds every field except Uid, so this method cannot change Uid. Id is added last,
            // and each parameter name must match one in the GetUpdateSql text.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), settings.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), settings.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), settings.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923020085), settings.PromotionRuleId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923256716), settings.SecondProductDiscount));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), settings.Id));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<PromotionDiscountSettings> settingsList, SQLiteConnection db)
    {
        foreach (PromotionDiscountSettings settings in settingsList)
        {
            this.Update(settings, db);
        }
    }

    private StringBuilder GetUpdateSql()
    {
        StringBuilder r = new StringBuilder(StringTable.edr(-923256454));
        r.Append(StringTable.edr(-923081598));
        r.Append(StringTable.edr(-923081555));
        r.Append(StringTable.edr(-923081627));
        r.Append(StringTable.edr(-923256516));
        r.Append(StringTable.edr(-923256088));
        r.Append(StringTable.edr(-923093411));
        return r;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection db)
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(-923256230));
        using (SQLiteCommand command = db.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long Id, SQLiteConnection db)
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(-923256266));
        using (SQLiteCommand command = db.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), Id));
            command.ExecuteNonQuery();
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> ids, SQLiteConnection db)
    {
        foreach (long id in ids)
        {
            this.Delete(id, db);
        }
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection db)
    {
        // Runs a single fragment with no parameters; any transaction around it is up to the
        // caller.
        StringBuilder sb = new StringBuilder(StringTable.edr(-923255831));
        using (SQLiteCommand command = db.CreateCommand())
        {
            command.CommandText = sb.ToString();
            command.ExecuteNonQuery();
        }
    }

    #endregion
}
