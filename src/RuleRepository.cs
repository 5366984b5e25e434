/*
 * Singleton repository that reads and writes ShoppingCardRuleItem rows on a SQLiteConnection the
 * caller supplies. It never opens, closes or commits that connection, so transactions belong to
 * the caller. All SQL text and parameter names come from qs.edr keys. The builder methods join
 * these pieces, and the public methods bind parameters and run them. Both lookups share one select
 * prefix and map each row through ReadItem. Every public method is Synchronized, so calls on the
 * shared instance run one at a time.
 */
using qs = StringTable;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Data.Common;
using System.Runtime.CompilerServices;

sealed class RuleRepository
{
    /// <summary>
    /// The single shared instance, created lazily by GetInstance.
    /// </summary>
    private static RuleRepository msShoppingRuleCategorydataService;

    private RuleRepository() { }

    /// <summary>
    /// On a static method, Synchronized locks on the type, so two threads arriving together cannot
    /// both see null and build two instances.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RuleRepository GetInstance()
    {
        if (msShoppingRuleCategorydataService == null)
        {
            msShoppingRuleCategorydataService = new RuleRepository();
            
        }            
        return msShoppingRuleCategorydataService;
    }

    /// <summary>
    /// Runs the whole BuildCreateTableSql text as one non-query command.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTables(SQLiteConnection sqliteConn)
    {
        using (SQLiteCommand cmd = sqliteConn.CreateCommand())
        {
            cmd.CommandText = this.BuildCreateTableSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }
    /// <summary>
    /// Joins the pieces in the order shown. Append adds no separator, so any spacing between pieces
    /// has to come from the pieces themselves.
    /// </summary>
    private StringBuilder BuildCreateTableSql()
    {
        StringBuilder sbSql = new StringBuilder(qs.edr(-923166892));
        sbSql.Append(qs.edr(-923133400));
        sbSql.Append(qs.edr(-923132955));
        sbSql.Append(qs.edr(-923133018));
        sbSql.Append(qs.edr(-923133085));
        sbSql.Append(qs.edr(-923133124));
        sbSql.Append(qs.edr(-923166957));
        sbSql.Append(qs.edr(-923166932));
        sbSql.Append(qs.edr(-923078074));
        sbSql.Append(qs.edr(-923168535));
        sbSql.Append(qs.edr(-923168684));
        sbSql.Append(qs.edr(-923168765));
        return sbSql;
    }

    /// <summary>
    /// Returns null when no row matches. Only the first row is read, even if several match.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public ShoppingCardRuleItem FindById(long lid, SQLiteConnection sqliteConn)
    {
        ShoppingCardRuleItem shopRuleCate = null;
        StringBuilder sb = this.BuildSelectSql();
        sb.Append(qs.edr(-923099255));
        using (SQLiteCommand cmd = sqliteConn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923099226), (object)lid));
            SQLiteDataReader reader = cmd.ExecuteReader();
            
            if (reader.Read())
            {
                shopRuleCate = ReadItem(reader);
            }
            // The reader is closed before the using block disposes the command.
            reader.Close();
        }
        return shopRuleCate;
    }

    /// <summary>
    /// Binds venum under the same key that ReadItem reads into Enable, and ruleId under the key it
    /// reads into ShoppingCardRuleId. The result is an empty list, never null, when nothing
    /// matches.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public System.Collections.Generic.List<ShoppingCardRuleItem> FindByStatusAndRuleId(int venum, long ruleId, SQLiteConnection sqliteConn)
    {
        List<ShoppingCardRuleItem> shopRuleCates = new List<ShoppingCardRuleItem>();
        StringBuilder sb = this.BuildSelectSql();
        sb.Append(qs.edr(-923168306));
        using (SQLiteCommand cmd = sqliteConn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923101048), (object)venum)); 
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923168349), (object)ruleId)); 
            SQLiteDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                shopRuleCates.Add(this.ReadItem(reader));
            }
            reader.Close();
        }
        return shopRuleCates;
    }
   

    /// <summary>
    /// Shared prefix for both lookups. Each caller appends one more qs.edr piece before binding its
    /// own parameters.
    /// </summary>
    private StringBuilder BuildSelectSql()
    {
        StringBuilder sbSql = new StringBuilder(qs.edr(-923131691));
        sbSql.Append(qs.edr(-923131673));
        sbSql.Append(qs.edr(-923131727));
        sbSql.Append(qs.edr(-923131837));
        sbSql.Append(qs.edr(-923131795));
        sbSql.Append(qs.edr(-923168417));
        sbSql.Append(qs.edr(-923168407));
        sbSql.Append(qs.edr(-923168453));
        sbSql.Append(qs.edr(-923168057));
        return sbSql;
    }

    /// <summary>
    /// Every column goes through ToString and then a parse, so the value 42 becomes "42" and then
    /// 42L. A database null turns into an empty string, which makes long.Parse or int.Parse throw a
    /// FormatException.
    /// </summary>
    private ShoppingCardRuleItem ReadItem(SQLiteDataReader sqliteDataReader)
    {
        ShoppingCardRuleItem shopRuleCate = new ShoppingCardRuleItem
        {
            Uid = sqliteDataReader[qs.edr(-923100597)].ToString(),
            Id = long.Parse(sqliteDataReader[qs.edr(-923099226)].ToString()),
            Enable = int.Parse(sqliteDataReader[qs.edr(-923101048)].ToString()),
            CreatedDate = sqliteDataReader[qs.edr(-923100559)].ToString(),
            UpdatedDate = sqliteDataReader[qs.edr(-923100572)].ToString()
        };

        long productCategoryId = long.Parse(sqliteDataReader[qs.edr(-923090086)].ToString());
        // Only the category id is loaded; the other Category members keep their defaults.
        Category category = new Category { Id = productCategoryId }; 
        shopRuleCate.Category = category;
        shopRuleCate.ShoppingCardRuleId = long.Parse(sqliteDataReader[qs.edr(-923168349)].ToString());
        return shopRuleCate;
    }

    /// <summary>
    /// ExecuteScalar returns null when there is no result, which gives false. A scalar of 3 becomes
    /// "3", then 3, and 3 &gt; 0 gives true; a scalar of 0 gives false.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool Exists(long lid, SQLiteConnection sqliteConn)
    {
        StringBuilder sb = new StringBuilder(qs.edr(-923168077));
        using (SQLiteCommand cmd = sqliteConn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923099226), (object)lid));
            object count = cmd.ExecuteScalar();
            return (count != null) && int.Parse(count.ToString()) > 0;
        }
    }
     
    /// <summary>
    /// Binds seven named values. Category must be non-null: reading Category.Id throws before the
    /// statement runs.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(ShoppingCardRuleItem shoppingCardRuleCate, SQLiteConnection sqliteConn)
    {
        StringBuilder sb = this.BuildInsertSql();
        using (SQLiteCommand cmd = sqliteConn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923100597), (object)shoppingCardRuleCate.Uid)); 
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923099226), (object)shoppingCardRuleCate.Id)); 
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923101048), (object)shoppingCardRuleCate.Enable)); 
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923100559), (object)shoppingCardRuleCate.CreatedDate)); 
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923100572), (object)shoppingCardRuleCate.UpdatedDate)); 
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923168349), (object)shoppingCardRuleCate.ShoppingCardRuleId)); 
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923090086), (object)shoppingCardRuleCate.Category.Id)); 
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Monitor locks are reentrant, so calling the synchronized Insert from here does not deadlock.
    /// There is no transaction at this level. If one row throws, the loop stops, and the rows
    /// already inserted stay unless the caller rolls back.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void InsertAll(List<ShoppingCardRuleItem> shoppingCardRuleCates, SQLiteConnection sqliteConn)
    {
        foreach (ShoppingCardRuleItem shoppingCardRuleCate in shoppingCardRuleCates)
        {
            this.Insert(shoppingCardRuleCate, sqliteConn);
        }
    }

    /// <summary>
    /// Nineteen pieces forming the statement whose parameters Insert binds.
    /// </summary>
    private StringBuilder BuildInsertSql()
    {
        StringBuilder sbSql = new StringBuilder(qs.edr(-923168142));
        sbSql.Append(qs.edr(-923135981));
        sbSql.Append(qs.edr(-923128420));
        sbSql.Append(qs.edr(-923128405));
        sbSql.Append(qs.edr(-923128458));
        sbSql.Append(qs.edr(-923128547));
        sbSql.Append(qs.edr(-923128536));
        sbSql.Append(qs.edr(-923168231));
        sbSql.Append(qs.edr(-923168220));
        sbSql.Append(qs.edr(-923129605));
        sbSql.Append(qs.edr(-923129722));
        sbSql.Append(qs.edr(-923129683));
        sbSql.Append(qs.edr(-923129736));
        sbSql.Append(qs.edr(-923129849));
        sbSql.Append(qs.edr(-923129390));
        sbSql.Append(qs.edr(-923129351));
        sbSql.Append(qs.edr(-923167757));
        sbSql.Append(qs.edr(-923167842));
        sbSql.Append(qs.edr(-923128952));
        return sbSql;
    }

    /// <summary>
    /// Binds the Id key last to pick the row. Uid is not among the bound values. Category must be
    /// non-null, as in Insert.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(ShoppingCardRuleItem shoppingCardRuleCate, SQLiteConnection sqliteConn)
    {
        StringBuilder sb = BuildUpdateSql();
        using (SQLiteCommand cmd = sqliteConn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923101048), (object)shoppingCardRuleCate.Enable)); //enable
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923100559), (object)shoppingCardRuleCate.CreatedDate)); //created_date
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923100572), (object)shoppingCardRuleCate.UpdatedDate)); //updated_date
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923168349), (object)shoppingCardRuleCate.ShoppingCardRuleId)); //rule id
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923090086), (object)shoppingCardRuleCate.Category.Id)); //category id
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923099226), (object)shoppingCardRuleCate.Id)); //id
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Issues one statement per item. An exception stops the loop partway, with the same
    /// caller-owned rollback as InsertAll.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void UpdateAll(List<ShoppingCardRuleItem> shoppingCardRuleCates, SQLiteConnection sqliteConn)
    {
        foreach (ShoppingCardRuleItem shoppingCardRuleCate in shoppingCardRuleCates)
        {
            Update(shoppingCardRuleCate, sqliteConn);
        }
    }

    /// <summary>
    /// Statement whose six parameters Update binds.
    /// </summary>
    private StringBuilder BuildUpdateSql()
    {
        StringBuilder sb = new StringBuilder(qs.edr(-923167835));
        sb.Append(qs.edr(-923128977));
        sb.Append(qs.edr(-923129049));
        sb.Append(qs.edr(-923126529));
        sb.Append(qs.edr(-923167875));
        sb.Append(qs.edr(-923167940));
        sb.Append(qs.edr(-923125801));
        return sb;
    }

    /// <summary>
    /// Binds only the enable value and the id. The affected-row count is discarded, so an id with
    /// no row goes unnoticed.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void SetEnable(long recordId, int enable, SQLiteConnection sqliteConn)
    {
        StringBuilder sbSql = new StringBuilder(qs.edr(-923165452));
        using (SQLiteCommand cmd = sqliteConn.CreateCommand())
        {
            cmd.CommandText = sbSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923101048), (object)enable));
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923099226), (object)recordId));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 删除指定的数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Delete(long recordId, SQLiteConnection sqliteConn)
    {
        // One statement with a single bound id. The count of deleted rows is ignored.
        StringBuilder sbSql = new StringBuilder(qs.edr(-923165506));
        using (SQLiteCommand cmd = sqliteConn.CreateCommand())
        {
            cmd.CommandText = sbSql.ToString();
            cmd.Parameters.Add(new SQLiteParameter(qs.edr(-923099226), (object)recordId));
            cmd.ExecuteNonQuery();
        }
    }


    /// <summary>
    /// Issues one Delete per id. An empty list does nothing, and a null list throws when foreach
    /// starts.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(List<long> recordId, SQLiteConnection sqliteConn)
    {
        foreach (long lid in recordId)
        {
            Delete(lid, sqliteConn);
        }
    }

    /// <summary>
    /// 删除表数据
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DropTables(SQLiteConnection sqliteConn)
    {
        // Fixed statement with no parameters.
        StringBuilder sbSql = new StringBuilder(qs.edr(-923165569));
        using (SQLiteCommand cmd = sqliteConn.CreateCommand())
        {
            cmd.CommandText = sbSql.ToString();
            cmd.ExecuteNonQuery(); ;
        }
    }
     
}
