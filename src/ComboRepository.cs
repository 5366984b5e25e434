/*
 * Reads and writes rows of the SQLite table goods_combo and maps each row to a PromotionRuleEntry.
 * GetInstance hands out one lazily created instance, and every public method is marked
 * Synchronized, so calls on that instance run one at a time. Callers pass in an open connection:
 * the class never opens or closes it and never begins a transaction, so making several calls
 * atomic is the caller's job. Private helpers return a fresh StringBuilder of SQL, which the
 * public methods extend with a filter and run with named parameters. CreateTable must have run on
 * the database before any other method is used.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal sealed class ComboRepository
{
    #region Singleton定義

    /// <summary>
    /// Holds the one instance; volatile so a thread reading it sees the fully assigned reference.
    /// </summary>
    private static volatile ComboRepository _instance = null;
    /// <summary>
    /// Private so that instances come only from GetInstance.
    /// </summary>
    private ComboRepository()

    {
       
    }

    /// <summary>
    /// Synchronized on a static method locks the type, so two threads racing on the first call
    /// cannot both see null and each create an instance.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static ComboRepository GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ComboRepository();
        }

        return _instance;
    }
    #endregion





    #region 初始化表格和查询表格数据

    /// <summary>
    /// IF NOT EXISTS makes repeated calls a no-op once the table exists. An existing table with a
    /// different column set is left unchanged.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void CreateTable(System.Data.SQLite.SQLiteConnection conn)
    {
        using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = this.getCreateTableCommandText().ToString();
            cmd.ExecuteNonQuery();
        }

    }


    /// <summary>
    /// uid is the primary key, while id is nullable and not unique, so several rows may share one
    /// id. The id-based reads, updates and deletes below act on all such rows, or on the first one
    /// read.
    /// </summary>
    private System.Text.StringBuilder getCreateTableCommandText()
    {
        System.Text.StringBuilder sqlCreateTable
            = new System.Text.StringBuilder("CREATE TABLE IF NOT EXISTS `goods_combo` ( ");
        sqlCreateTable.Append("`uid` VARCHAR(65) NOT NULL");
        sqlCreateTable.Append(",`id` BIGINT NULL DEFAULT NULL");
        sqlCreateTable.Append(",`enable` INT NULL DEFAULT NULL");
        sqlCreateTable.Append(",`created_date` VARCHAR(65) NULL DEFAULT NULL");
        sqlCreateTable.Append(",`updated_date` VARCHAR(65) NULL DEFAULT NULL");
        sqlCreateTable.Append(",`promotion_rule_id` BIGINT NULL DEFAULT NULL");
        sqlCreateTable.Append(",`combo_name` VARCHAR(100) NULL DEFAULT NULL");
        // The price is stored as text. getItem reads it back with decimal.Parse, so a stored value
        // must parse in the invariant culture.
        sqlCreateTable.Append(",`combo_price` VARCHAR(100) NULL DEFAULT NULL");
        sqlCreateTable.Append(",`show_in_category` INT NULL DEFAULT NULL");
        sqlCreateTable.Append(",`default_image_path` VARCHAR(256) NULL DEFAULT NULL");
        sqlCreateTable.Append(", PRIMARY KEY(uid));");
        sqlCreateTable.Append(" ");
        return sqlCreateTable;
    }

    /// <summary>
    /// Returns null when no row has this id. If several rows share it, only the first row the
    /// reader yields is mapped, and SQLite gives no defined order without ORDER BY.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public PromotionRuleEntry GetById(long goodsComboId, System.Data.SQLite.SQLiteConnection conn)
    {
        PromotionRuleEntry item = null;

        System.Text.StringBuilder sqlSEL = this.getSelectAllCommandText();

        // The leading spaces keep the clause apart from the 'where 1=1' that ends the base query.
        sqlSEL.Append("  and id=@id");

        using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
        {

            cmd.CommandText = sqlSEL.ToString();
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@id", goodsComboId));

            System.Data.SQLite.SQLiteDataReader rdr = cmd.ExecuteReader();
            if (rdr.Read())
            {
                item = this.getItem(rdr);
            }
            rdr.Close();
        }

        return item;

    }

    /// <summary>
    /// Returns an empty list, never null, when no row matches. enable is compared as an integer, so
    /// passing 1 returns only the rows stored with enable 1.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<PromotionRuleEntry> GetByEnable(int enable, System.Data.SQLite.SQLiteConnection conn)
    {
        List<PromotionRuleEntry> items = new List<PromotionRuleEntry>();

        System.Text.StringBuilder sqlSEL = this.getSelectAllCommandText();

        sqlSEL.Append("  and enable=@enable");

        using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
        {

            cmd.CommandText = sqlSEL.ToString();
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@enable", enable));

            System.Data.SQLite.SQLiteDataReader rdr = cmd.ExecuteReader();
            while (rdr.Read())
            {
                items.Add(this.getItem(rdr));
            }
            rdr.Close();
        }


        return items;

    }


    /// <summary>
    /// Returns every row unfiltered, in whatever order SQLite yields them; an empty table gives an
    /// empty list.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<PromotionRuleEntry> GetAll(System.Data.SQLite.SQLiteConnection conn)
    {
        List<PromotionRuleEntry> items = new List<PromotionRuleEntry>();

        System.Text.StringBuilder sqlSEL = this.getSelectAllCommandText();

        using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlSEL.ToString();

            System.Data.SQLite.SQLiteDataReader rdr = cmd.ExecuteReader();
            while (rdr.Read())
            {
                items.Add(this.getItem(rdr));
            }
            rdr.Close();
        }


        return items;
    }


    private System.Text.StringBuilder getSelectAllCommandText()
    {
        System.Text.StringBuilder sqlSEL = new System.Text.StringBuilder("select    ");
        sqlSEL.Append(" uid ");
        sqlSEL.Append(" ,id ");
        sqlSEL.Append(" ,enable ");
        sqlSEL.Append(" ,created_date ");
        sqlSEL.Append(" ,updated_date ");
        sqlSEL.Append(" ,promotion_rule_id ");
        sqlSEL.Append(" ,combo_name ");
        sqlSEL.Append(" ,combo_price ");
        sqlSEL.Append(" ,show_in_category ");
        sqlSEL.Append(" ,default_image_path ");
        sqlSEL.Append(" from   goods_combo ");
        sqlSEL.Append(" where 1=1  ");
        return sqlSEL;
    }



    /// <summary>
    /// Maps the current reader row by column name. The numeric columns must hold values: a NULL
    /// comes back as DBNull, whose ToString is an empty string, and long.Parse or int.Parse then
    /// throws FormatException. NULL text columns become empty strings rather than null.
    /// </summary>
    private PromotionRuleEntry getItem(System.Data.SQLite.SQLiteDataReader rdr)
    {
        PromotionRuleEntry detail = new PromotionRuleEntry
        {
            Uid = rdr["uid"].ToString(),
            Id = long.Parse(rdr["id"].ToString()),
            Enable = int.Parse(rdr["enable"].ToString()),
            CreatedDate = rdr["created_date"].ToString(),
            UpdatedDate = rdr["updated_date"].ToString(),
            PromotionRuleId = long.Parse(rdr["promotion_rule_id"].ToString()),
            ComboName = rdr["combo_name"].ToString(),
            ComboPrice = decimal.Parse(rdr["combo_price"].ToString(), System.Globalization.CultureInfo.InvariantCulture),
            ShowInCategory = int.Parse(rdr["show_in_category"].ToString()),
            DefaultImagePath = rdr["default_image_path"].ToString()
        };
        return detail;
    }





    #endregion



    #region 插入表格

    /// <summary>
    /// count(1) counts every row with this id, so two rows sharing id 7 give 2 and the result is
    /// true. The scalar is parsed from its string form, and a null scalar is treated as not found.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool ExistsById(long goodsComboId, System.Data.SQLite.SQLiteConnection conn)
    {
        bool isExist = true;

        System.Text.StringBuilder sqlSEL
            = new System.Text.StringBuilder("  select count(1) from goods_combo where id=@id ");

        using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlSEL.ToString();
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@id", goodsComboId));
            object val = cmd.ExecuteScalar();
            isExist = val == null ? false : int.Parse(val.ToString()) > 0;
        }

        return isExist;
    }




    /// <summary>
    /// Binds each property to the placeholder of the same name in getInsertCommandText, so the
    /// names must match exactly. If the uid is already in the table, the insert breaks the primary
    /// key and ExecuteNonQuery throws without adding a row.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Insert(PromotionRuleEntry item, System.Data.SQLite.SQLiteConnection conn)
    {
        System.Text.StringBuilder sqlIns = this.getInsertCommandText();

        using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlIns.ToString();
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@uid", item.Uid));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@id", item.Id));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@enable", item.Enable));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@created_date", item.CreatedDate));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@updated_date", item.UpdatedDate));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@promotion_rule_id", item.PromotionRuleId));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@combo_name", item.ComboName));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@combo_price", item.ComboPrice));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@show_in_category", item.ShowInCategory));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@default_image_path", item.DefaultImagePath));
            cmd.ExecuteNonQuery();
        }


    }


    /// <summary>
    /// Inserts one item at a time on the given connection with no transaction of its own. If the
    /// third item fails, the first two stay inserted unless the caller rolls back an enclosing
    /// transaction. A null list throws as soon as the loop starts.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void InsertAll(List<PromotionRuleEntry> items, System.Data.SQLite.SQLiteConnection conn)
    {
        foreach (PromotionRuleEntry item in items)
        {
            this.Insert(item, conn);
        }
    }


    /// <summary>
    /// Ten columns and ten placeholders in the same order. Adding a column means adding it to both
    /// lists, to Insert's parameters, to the select list and to getItem.
    /// </summary>
    private System.Text.StringBuilder getInsertCommandText()
    {
        System.Text.StringBuilder sqlIns = new System.Text.StringBuilder("insert into  goods_combo ");
        sqlIns.Append(" (uid, ");
        sqlIns.Append(" id, ");
        sqlIns.Append(" enable, ");
        sqlIns.Append(" created_date, ");
        sqlIns.Append(" updated_date, ");
        sqlIns.Append(" promotion_rule_id, ");
        sqlIns.Append(" combo_name, ");
        sqlIns.Append(" combo_price, ");
        sqlIns.Append(" show_in_category, ");
        sqlIns.Append(" default_image_path ");
        sqlIns.Append(" )values ");
        sqlIns.Append(" (@uid, ");
        sqlIns.Append(" @id, ");
        sqlIns.Append(" @enable, ");
        sqlIns.Append(" @created_date, ");
        sqlIns.Append(" @updated_date, ");
        sqlIns.Append(" @promotion_rule_id, ");
        sqlIns.Append(" @combo_name, ");
        sqlIns.Append(" @combo_price, ");
        sqlIns.Append(" @show_in_category, ");
        sqlIns.Append(" @default_image_path ");
        sqlIns.Append(")");
        return sqlIns;
    }


    #endregion


    #region 更新表格

    /// <summary>
    /// Overwrites every column except uid and id on all rows whose id equals item.Id. When no row
    /// matches, nothing changes and no error is raised.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Update(PromotionRuleEntry item, System.Data.SQLite.SQLiteConnection conn)
    {
        System.Text.StringBuilder sqlUpdate = this.getUpdateCommandText();

        using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
        {

            cmd.CommandText = sqlUpdate.ToString();
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@enable", item.Enable));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@created_date", item.CreatedDate));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@updated_date", item.UpdatedDate));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@promotion_rule_id", item.PromotionRuleId));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@combo_name", item.ComboName));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@combo_price", item.ComboPrice));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@show_in_category", item.ShowInCategory));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@default_image_path", item.DefaultImagePath));

            // @id is bound last, but parameters are matched by name, so the order of the Add calls
            // does not matter.
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@id", item.Id));
            cmd.ExecuteNonQuery();
        }
    }


    /// <summary>
    /// Behaves like InsertAll: there is no transaction here, and a failure stops the loop after the
    /// earlier updates have already run.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateAll(List<PromotionRuleEntry> items, System.Data.SQLite.SQLiteConnection conn)
    {
        foreach (PromotionRuleEntry item in items)
        {
            this.Update(item, conn);
        }
    }

    private System.Text.StringBuilder getUpdateCommandText()
    {
        System.Text.StringBuilder sqlUpdate = new System.Text.StringBuilder("update  goods_combo  set ");
        sqlUpdate.Append("  enable=@enable ");
        sqlUpdate.Append(" ,created_date=@created_date ");
        sqlUpdate.Append(" ,updated_date=@updated_date ");
        sqlUpdate.Append(" ,promotion_rule_id=@promotion_rule_id ");
        sqlUpdate.Append(" ,combo_name=@combo_name ");
        sqlUpdate.Append(" ,combo_price=@combo_price ");
        sqlUpdate.Append(" ,show_in_category=@show_in_category ");
        sqlUpdate.Append(" ,default_image_path=@default_image_path ");
        sqlUpdate.Append(" where id=@id ");
        return sqlUpdate;
    }


    #endregion



    #region 刪除數據，單筆，批次
    /// <summary>
    /// Changes only the enable column of the rows with this id and leaves them in place, so
    /// GetByEnable includes or excludes them by the new value.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateEnable(long goodsComboId, int enable, System.Data.SQLite.SQLiteConnection conn)
    {
        System.Text.StringBuilder sqlDel = new System.Text.StringBuilder("update  goods_combo set ");
        sqlDel.Append(" enable=@enable ");
        sqlDel.Append(" where id=@id ");
        using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlDel.ToString();
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@enable", enable));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@id", goodsComboId));
            cmd.ExecuteNonQuery();
        }
    }


    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteById(long uid, System.Data.SQLite.SQLiteConnection conn)
    {
        System.Text.StringBuilder sqlDel = new System.Text.StringBuilder("delete from goods_combo where id=@id ");

        using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlDel.ToString();
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@id", uid));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// Deletes one id at a time with no transaction of its own. A duplicate id in the list simply
    /// matches no rows the second time.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> uids, System.Data.SQLite.SQLiteConnection conn)
    {
        foreach (long uid in uids)
        {
            this.DeleteById(uid, conn);
        }
    }


    /// <summary>
    /// Removes every row but keeps the table and its schema, so rows can be inserted again without
    /// calling CreateTable.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void ClearTable(System.Data.SQLite.SQLiteConnection conn)
    {
        System.Text.StringBuilder sqlDel = new System.Text.StringBuilder("delete from goods_combo ");

        using (System.Data.SQLite.SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sqlDel.ToString();
            cmd.ExecuteNonQuery();
        }
    }

    #endregion



}
