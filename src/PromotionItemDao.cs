/*
 * Data-access singleton for PromotionRuleItem rows in a local SQLite table. Every public method
 * takes a connection from the caller and runs one or more commands on it, so opening, closing and
 * transactions are left to the caller. Each SQL text is assembled from StringTable.edr fragments,
 * and parameters and result columns are named with StringTable.edr keys. The same key is used for
 * a given field across Insert, Update, the filters and ReadEntity, so changing one key means
 * changing it everywhere. The batch methods loop over the single-row methods on the same
 * connection without opening a transaction of their own.
 */
using log4net;
using System.Text;
using System.Data.SQLite;
using System.Collections.Generic;

/// <summary>促销规则项数据库操作实现类</summary>
internal sealed class PromotionItemDao
{
    /// <summary>
    /// This holds the single shared instance. It stays null until GetInstance is first called.
    /// </summary>
    private static PromotionItemDao instance = null;
    /// <summary>
    /// The private constructor forces all callers through GetInstance.
    /// </summary>
    private PromotionItemDao() { }
    /// <summary>获取当前类的静态实例</summary>
    /// <returns>静态实例</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static PromotionItemDao GetInstance()
    {
        // GetInstance is synchronized on the type, so two threads calling it at once cannot both
        // see null and each create an instance.
        if (instance == null)
            instance = new PromotionItemDao();

        return instance;
    }

    #region 促销规则项表的基础操作:
    /// <summary>创建促销规则项表</summary>
    /// <param name="connection">数据库连接对象</param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection connection)
    {
        // 创建表
        using (SQLiteCommand command = connection.CreateCommand())
        {
            // The command is disposed by the using block as soon as the statement has run. Any
            // SQLite error propagates to the caller unchanged.
            command.CommandText = BuildCreateTableSql().ToString();
            command.ExecuteNonQuery();
        }
    }

    /// <summary>创建促销规则项表的SQL语句</summary>
    private StringBuilder BuildCreateTableSql()
    {
        // The fragments are concatenated with no separators added here, so their order and their
        // own spacing form the final statement; reordering or dropping one changes the SQL.
        var sql = new StringBuilder(StringTable.edr(-923223492));
        sql.Append(StringTable.edr(-923223071));
        sql.Append(StringTable.edr(-923223126));
        sql.Append(StringTable.edr(-923223185));

        sql.Append(StringTable.edr(-923220784));
        sql.Append(StringTable.edr(-923220843));
        sql.Append(StringTable.edr(-923220898));
        sql.Append(StringTable.edr(-923220989));

        sql.Append(StringTable.edr(-923220540));
        sql.Append(StringTable.edr(-923220599));
        sql.Append(StringTable.edr(-923220622));
        sql.Append(StringTable.edr(-923220681));

        sql.Append(StringTable.edr(-923220232));
        sql.Append(StringTable.edr(-923121293));
        return sql;
    }

    /// <summary>根据id获取促销规则项实体对象</summary>
    /// <param name="id">id</param>
    /// <param name="connection">数据库连接对象</param>
    /// <returns>PromotionRuleItem</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public PromotionRuleItem FindById(long id, SQLiteConnection connection)
    {
        PromotionRuleItem result = null;
        // BuildSelectSql returns a new builder on each call, so appending the filter here does not
        // affect GetAll or FindByEnable.
        StringBuilder stringBuilder = BuildSelectSql();
        // The value is bound under key -923099226, the same key ReadEntity uses for the Id column
        // and that Exists, Update and DeleteById use for their id parameter. The appended filter
        // text must contain a matching placeholder for the id to be bound.
        stringBuilder.Append(StringTable.edr(-923097081));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = stringBuilder.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            SQLiteDataReader reader = command.ExecuteReader();
            // Only the first row is read. No row gives null, and if several rows share the id, the
            // later ones are ignored.
            if (reader.Read())
                result = ReadEntity(reader);
            // The reader is closed before the command is disposed at the end of the using block.
            reader.Close();
        }
        return result;
    }

    /// <summary>根据状态获取促销规则项实体对象列表</summary>
    /// <param name="enable">状态</param>
    /// <param name="connection">数据库连接对象</param>
    /// <returns>PromotionRuleItem列表</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<PromotionRuleItem> FindByEnable(int enable, SQLiteConnection connection)
    {
        List<PromotionRuleItem> result = new List<PromotionRuleItem>();
        StringBuilder stringBuilder = BuildSelectSql();
        // The filter is bound under key -923101048, the same key used for the Enable column and
        // parameter elsewhere. The enable value is passed as given, with no range check.
        stringBuilder.Append(StringTable.edr(-923096590));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = stringBuilder.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), enable));
            SQLiteDataReader reader = command.ExecuteReader();
            // Every matching row is mapped through ReadEntity. No match leaves the list empty
            // rather than null.
            while (reader.Read())
            {
                result.Add(ReadEntity(reader));
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>获取全部促销规则项实体对象列表</summary>
    /// <param name="connection">数据库连接对象</param>
    /// <returns>PromotionRuleItem列表</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<PromotionRuleItem> GetAll(SQLiteConnection connection)
    {
        List<PromotionRuleItem> result = new List<PromotionRuleItem>();
        // No filter is appended, so every row in the table is returned, in whatever order the
        // unfiltered select yields.
        StringBuilder stringBuilder = BuildSelectSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = stringBuilder.ToString();
            SQLiteDataReader reader = command.ExecuteReader();
            while (reader.Read())
            {
                result.Add(ReadEntity(reader));
            }
            reader.Close();
        }
        return result;
    }

    /// <summary>创建查询促销规则项表的SQL语句</summary>
    private StringBuilder BuildSelectSql()
    {
        // The returned builder is left open for callers to append a filter, which is why it is a
        // StringBuilder and not a finished string.
        var sql = new StringBuilder(StringTable.edr(-923124554));
        sql.Append(StringTable.edr(-923124671));
        sql.Append(StringTable.edr(-923124720));
        sql.Append(StringTable.edr(-923124701));

        sql.Append(StringTable.edr(-923124238));
        sql.Append(StringTable.edr(-923220291));
        sql.Append(StringTable.edr(-923220404));
        sql.Append(StringTable.edr(-923220449));
        sql.Append(StringTable.edr(-923220434));

        sql.Append(StringTable.edr(-923219975));
        sql.Append(StringTable.edr(-923220088));
        return sql;
    }

    /// <summary>
    /// Each column is looked up by name, converted to text and parsed. A NULL column reads as
    /// DBNull, whose text is empty, so the long, int and decimal parses throw FormatException while
    /// Uid and the two dates become empty strings.
    /// </summary>
    private PromotionRuleItem ReadEntity(SQLiteDataReader reader)
    {
        // A parse failure on any column makes the reading method throw instead of skipping the
        // row.
        return new PromotionRuleItem()
        {
            Uid = reader[StringTable.edr(-923100597)].ToString()
        ,
            Id = long.Parse(reader[StringTable.edr(-923099226)].ToString())
        ,
            Enable = int.Parse(reader[StringTable.edr(-923101048)].ToString())
        ,
            CreatedDate = reader[StringTable.edr(-923100559)].ToString()
        ,
            UpdatedDate = reader[StringTable.edr(-923100572)].ToString()
        ,
            PromotionRuleId = long.Parse(reader[StringTable.edr(-923020085)].ToString())
        ,
            PromotionComboGroupId = long.Parse(reader[StringTable.edr(-923220133)].ToString())
        ,
            PromotionOptionPackageId = long.Parse(reader[StringTable.edr(-923220102)].ToString())
        ,
            ProductId = long.Parse(reader[StringTable.edr(-923094381)].ToString())
        ,
            ProductQuantity = decimal.Parse(reader[StringTable.edr(-923220200)].ToString())
        ,

        };
    }

    /// <summary>根据id判断本地数据库中是否已存在该促销规则项</summary>
    /// <param name="id">id</param>
    /// <param name="connection">数据库连接对象</param>
    /// <returns>是否存在</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool Exists(long id, SQLiteConnection connection)
    {
        #region  -创建SQL语句-

        // 创建SQL语句
        StringBuilder stringBuilder = new StringBuilder(StringTable.edr(-923220173));// 统计语句
        #endregion

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = stringBuilder.ToString();
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            // ExecuteScalar returns the first column of the first row, or null when there is none.
            // Both null and a count of 0 give false, and any count from 1 upward gives true; for
            // example, a scalar of 2 parses to 2 and returns true.
            object count = command.ExecuteScalar();
            if (count != null && int.Parse(count.ToString()) > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>将一个促销规则项实体对象插入数据库</summary>
    /// <param name="item">促销规则项</param>
    /// <param name="connection">数据库连接对象</param>
    /// <returns>void</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Insert(PromotionRuleItem item, SQLiteConnection connection)
    {
        // The insert text is built fresh for each call, so a batch of n items assembles the SQL n
        // times.
        StringBuilder stringBuilder = BuildInsertSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = stringBuilder.ToString();
            // The ten values are bound by name using the same keys that ReadEntity reads. A key
            // missing from the insert text would leave that value unbound.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100597), item.Uid));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), item.Id));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), item.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), item.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), item.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923020085), item.PromotionRuleId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923220133), item.PromotionComboGroupId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923220102), item.PromotionOptionPackageId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), item.ProductId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923220200), item.ProductQuantity));

            // Any constraint error, for example on a duplicate id, propagates to the caller.
            // Exists can be called first to choose between Insert and Update.
            command.ExecuteNonQuery();
        }
    }

    /// <summary>将服务器发来的促销规则项批量插入数据库</summary>
    /// <param name="items">促销规则项列表</param>
    /// <param name="connection">数据库连接对象</param>
    /// <returns>void</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void InsertAll(List<PromotionRuleItem> items, SQLiteConnection connection)
    {
        // A null list throws NullReferenceException, and an empty list does nothing. Calling the
        // synchronized Insert from this synchronized method is allowed because the monitor lock on
        // this instance is re-entrant.
        foreach (var item in items)
        {
            // Rows are written one statement at a time. If item k fails, items before it stay
            // written unless the caller wrapped the loop in a transaction.
            Insert(item, connection);
        }
    }

    /// <summary>创建插入促销规则项表的SQL语句</summary>
    private StringBuilder BuildInsertSql()
    {
        // The fragment order forms the insert statement. Its placeholders must carry the same keys
        // as the ten parameters bound in Insert.
        var sql = new StringBuilder(StringTable.edr(-923221810));
        sql.Append(StringTable.edr(-923110165));
        sql.Append(StringTable.edr(-923110217));
        sql.Append(StringTable.edr(-923110308));
        sql.Append(StringTable.edr(-923110299));

        sql.Append(StringTable.edr(-923110350));

        sql.Append(StringTable.edr(-923109925));
        sql.Append(StringTable.edr(-923019534));
        sql.Append(StringTable.edr(-923221862));
        sql.Append(StringTable.edr(-923221853));
        sql.Append(StringTable.edr(-923110058));

        sql.Append(StringTable.edr(-923221944));
        sql.Append(StringTable.edr(-923110099));
        sql.Append(StringTable.edr(-923109639));
        sql.Append(StringTable.edr(-923110165));
        sql.Append(StringTable.edr(-923109755));
        sql.Append(StringTable.edr(-923109806));
        sql.Append(StringTable.edr(-923109765));
        sql.Append(StringTable.edr(-923109888));
        sql.Append(StringTable.edr(-923109847));
        sql.Append(StringTable.edr(-923221999));
        sql.Append(StringTable.edr(-923221954));
        sql.Append(StringTable.edr(-923221561));
        sql.Append(StringTable.edr(-923109468));
        sql.Append(StringTable.edr(-923221524));
        sql.Append(StringTable.edr(-923109597));

        return sql;
    }

    /// <summary>根据促销规则项对象覆盖本地数据库中对应的记录</summary>
    /// <param name="item">促销规则项对象</param>
    /// <param name="connection">数据库连接对象</param>
    /// <returns>void</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Update(PromotionRuleItem item, SQLiteConnection connection)
    {
        // Update writes the current values of an existing row identified by the item's Id.
        StringBuilder stringBuilder = BuildUpdateSql();
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = stringBuilder.ToString();
            // Uid is the one field of the item that is not bound, so Update cannot change a stored
            // Uid.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923101048), item.Enable));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100559), item.CreatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923100572), item.UpdatedDate));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923020085), item.PromotionRuleId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923220133), item.PromotionComboGroupId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923220102), item.PromotionOptionPackageId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923094381), item.ProductId));
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923220200), item.ProductQuantity));
            // The Id is bound under the same key that FindById, Exists and DeleteById use for
            // their id filter.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), item.Id));

            // The affected-row count is discarded, so an item whose id matches no row produces no
            // error and no feedback.
            command.ExecuteNonQuery();
        }
    }

    /// <summary>将服务器发来的促销规则项批量更新到本地数据库中（已经存在的）</summary>
    /// <param name="items">促销规则项列表</param>
    /// <param name="connection">数据库连接对象</param>
    /// <returns>void</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateAll(List<PromotionRuleItem> items, SQLiteConnection connection)
    {
        // A null list throws NullReferenceException and an empty list does nothing. Each item runs
        // a separate update, and earlier updates remain if a later one throws.
        foreach (var item in items)
        {
            Update(item, connection);
        }
    }

    /// <summary>创建更新促销规则项表的SQL语句</summary>
    private StringBuilder BuildUpdateSql()
    {
        // The fragment order forms the update statement. Its placeholders must line up with the
        // nine parameter keys bound in Update.
        var sql = new StringBuilder(StringTable.edr(-923221579));
        sql.Append(StringTable.edr(-923221692));
        sql.Append(StringTable.edr(-923221737));
        sql.Append(StringTable.edr(-923221713));
        sql.Append(StringTable.edr(-923221273));
        sql.Append(StringTable.edr(-923221337));
        sql.Append(StringTable.edr(-923221395));
        sql.Append(StringTable.edr(-923221031));
        sql.Append(StringTable.edr(-923221090));

        sql.Append(StringTable.edr(-923093411));
        return sql;
    }

    /// <summary>根据id从本地数据库删除一个促销规则项</summary>
    /// <param name="id">促销规则项的id</param>
    /// <param name="connection">数据库连接对象</param>
    /// <returns>void</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection connection)
    {
        #region  -创建SQL语句-

        // 创建SQL语句
        var stringBuilder = new StringBuilder(StringTable.edr(-923221183));
        #endregion

        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = stringBuilder.ToString();
            // Deleting an id that is not present runs without error, because the affected-row
            // count is not checked.
            command.Parameters.Add(new SQLiteParameter(StringTable.edr(-923099226), id));
            command.ExecuteNonQuery();
        }
    }

    /// <summary>根据List&lt;long&gt;批量删除本地数据库中的促销规则项</summary>
    /// <param name="ids">促销规则项的id列表</param>
    /// <param name="connection">数据库连接对象</param>
    /// <returns>void</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection connection)
    {
        // Each id runs a separate delete on the same connection. A duplicate id just runs a second
        // delete that affects nothing, and a null list throws NullReferenceException.
        foreach (var id in ids)
        {
            DeleteById(id, connection);
        }
    }

    /// <summary>清空促销规则项表</summary>
    /// <param name="connection">数据库连接对象</param>
    /// <returns>void</returns>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Truncate(SQLiteConnection connection)
    {
        // The statement takes no parameters and runs once on the caller's connection, inside the
        // caller's transaction if there is one.
        StringBuilder stringBuilder = new StringBuilder(StringTable.edr(-923221246));
        using (SQLiteCommand command = connection.CreateCommand())
        {
            command.CommandText = stringBuilder.ToString();
            command.ExecuteNonQuery();
        }
    }
    #endregion
}
