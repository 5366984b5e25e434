/*
 * Reads and writes PromotionCampaign records through a caller-supplied SQLiteConnection.
 * CreateTable and DropTable run parameterless statements, FindById and FindByEnable turn rows into
 * entities, ExistsById checks a scalar, and Insert, Update, UpdateEnable and DeleteById change
 * rows. Every SQL text and every column or parameter name is fetched from StringTable.edr by
 * integer key, and BuildSql rebuilds the longer statements on each call from ordered key arrays.
 * The repository never opens, closes or transacts the connection, so the caller owns its lifetime
 * and any transaction around the list methods. GetInstance hands out one shared instance, and the
 * public methods are synchronized on it.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Text;

/// <summary>
/// 在线营销优惠活动。
/// </summary>
internal sealed class PromotionRepository
{
    /// <summary>
    /// Each field key resolves through StringTable.edr to a name used in two roles. It is the
    /// SQLiteParameter name in Insert, Update and the single-value commands, and it is the reader
    /// column name in ReadString. The SQL text built from the fragment keys must use the same
    /// names, or binding and reading will not line up.
    /// </summary>
    private const int IdKey = -923099226;
    private const int UidKey = -923100597;
    private const int EnableKey = -923101048;
    private const int CreatedDateKey = -923100559;
    private const int UpdatedDateKey = -923100572;
    private const int NameKey = -923100645;
    private const int TypeKey = -923058501;
    private const int StartDatetimeKey = -923037592;
    private const int EndDatetimeKey = -923037667;
    private const int ForRShopKey = -923262541;
    private const int ForEShopKey = -923262557;
    private const int ForCustomerKey = -923262637;
    private const int CronExpressionKey = -923262650;
    private const int ExcludeDateTimeKey = -923262600;
    private const int EnjoyCustomerDiscountKey = -923262701;
    private const int MaxDiscountableQuantityKey = -923262707;
    private const int PromotionCouponIdKey = -923080325;
    private const int UseTypeKey = -923262675;

    /// <summary>
    /// Keys for statements built from one fragment, each read whole through StringTable.edr. The
    /// exceptions are WhereIdSqlKey and WhereEnableSqlKey, which are appended after the select
    /// fragments to form the filtered queries.
    /// </summary>
    private const int WhereIdSqlKey = -923097081;
    private const int WhereEnableSqlKey = -923096590;
    private const int ExistsByIdSqlKey = -923262244;
    private const int UpdateEnableSqlKey = -923257646;
    private const int DeleteByIdSqlKey = -923257709;
    private const int DropTableSqlKey = -923257681;

    /// <summary>
    /// Ordered fragment keys. BuildSql appends their texts in exactly this order with nothing
    /// between them, so reordering, dropping or adding a key changes the resulting statement, and
    /// any spacing must come from the fragments themselves. The same holds for SelectSqlKeys,
    /// InsertSqlKeys and UpdateSqlKeys.
    /// </summary>
    private static readonly int[] DefineSqlKeys =
    {
        -923264929, -923264995, -923264573, -923264639, -923264697, -923264763,
        -923264309, -923264375, -923264433, -923264499, -923264013, -923264079,
        -923264137, -923264203, -923261701, -923261767, -923261825, -923261891,
        -923261469, -923261535, -923261593, -923211543
    };

    private static readonly int[] SelectSqlKeys =
    {
        -923261659, -923261193, -923261311, -923261357, -923261315, -923261425,
        -923260967, -923260949, -923261003, -923261113, -923261167, -923261149,
        -923262771, -923262817, -923262807, -923262853, -923262971, -923262505,
        -923262495
    };

    private static readonly int[] InsertSqlKeys =
    {
        -923262310, -923095896, -923262302, -923262390, -923262446, -923262406,
        -923262014, -923261974, -923262030, -923262118, -923262110, -923262198,
        -923259694, -923259654, -923259774, -923259734, -923259790, -923259878,
        -923259870, -923259446, -923095613, -923259502, -923026893, -923259462,
        -923259582, -923259542, -923259598, -923259174, -923259166, -923259254,
        -923259310, -923259270, -923259390, -923259350, -923258894, -923258982,
        -923258974, -923259062, -923259118, -923259078, -923114960
    };

    private static readonly int[] UpdateSqlKeys =
    {
        -923260734, -923122627, -923122203, -923122259, -923260790, -923260814,
        -923260870, -923260446, -923260502, -923260654, -923260198, -923260286,
        -923260342, -923260366, -923259910, -923259998, -923260054, -923121811
    };

    //单例模式
    private static PromotionRepository iclClient;
    /// <summary>
    /// The private constructor leaves GetInstance as the only way to obtain an instance.
    /// </summary>
    private PromotionRepository() { }

    //单例模式
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static PromotionRepository GetInstance()
    {
        // The static method is synchronized on the type, so two threads calling it at once cannot
        // both see null and create two instances; every later call returns the same object.
        if (iclClient == null)
        {
            iclClient = new PromotionRepository();
        }
        return iclClient;
    }

    /// <summary>
    /// 在线营销优惠活动 - 建立表。
    /// </summary>
    /// <param name="conn"> 数据库连接对象。 </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            // The whole text built from DefineSqlKeys goes to a single ExecuteNonQuery call.
            cmd.CommandText = DefineSql().ToString();
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 建立表的语句。
    /// </summary>
    /// <returns></returns>
    private StringBuilder DefineSql()
    {
        return BuildSql(DefineSqlKeys);
    }

    /// <summary>
    /// Builds a fresh StringBuilder on every call, so FindById and FindByEnable can append their
    /// filter to the result without affecting later statements.
    /// </summary>
    private static StringBuilder BuildSql(int[] keys)
    {
        StringBuilder sb = new StringBuilder();
        foreach (int key in keys)
        {
            sb.Append(StringTable.edr(key));
        }
        return sb;
    }

    #region 查询语句 - 按主键

    /// <summary>
    /// 在线营销优惠活动 - 查询语句 - 按主键。
    /// </summary>
    /// <param name="id"> 主键值。 </param>
    /// <param name="conn"> 数据库连接对象。 </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public PromotionCampaign FindById(long id, SQLiteConnection conn)
    {
        PromotionCampaign entity = null;
        StringBuilder sb = CreateSelectSql();
        // The id filter fragment is appended directly after the select text, and only the id
        // parameter is bound.
        sb.Append(StringTable.edr(WhereIdSqlKey));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(IdKey), id));
            // Only the first row is read and any further rows are ignored. If the query yields no
            // row, entity stays null and null is returned.
            SQLiteDataReader rd = cmd.ExecuteReader();
            // 取得实体对象
            if (rd.Read())
            {
                entity = CreateEntity(rd);
            }
            // The reader is closed here, before the command is disposed at the end of the using
            // block.
            rd.Close();
        }
        return entity;
    }


    /// <summary>
    /// 在线营销优惠活动 - 查询语句 - 按启用状态。
    /// </summary>
    /// <param name="enable"> 启用状态。 </param>
    /// <param name="conn"> 数据库连接对象。 </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public List<PromotionCampaign> FindByEnable(int enable, SQLiteConnection conn)
    {
        // The list starts empty and is returned as is when nothing matches, so callers get an
        // empty list rather than null.
        List<PromotionCampaign> entityList = new List<PromotionCampaign>();
        StringBuilder sb = CreateSelectSql();
        sb.Append(StringTable.edr(WhereEnableSqlKey));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(EnableKey), enable));
            SQLiteDataReader rd = cmd.ExecuteReader();
            while (rd.Read())
            {
                entityList.Add(CreateEntity(rd));
            }
            rd.Close();
        }
        return entityList;
    }

    /// <summary>
    /// 在线营销优惠活动 - 查询语句 - 的sql。
    /// </summary>
    /// 返回 sql语句。
    private StringBuilder CreateSelectSql()
    {
        return BuildSql(SelectSqlKeys);
    }

    /// <summary>
    /// 在线营销优惠活动 - 取得实体对象。
    /// </summary>
    private PromotionCampaign CreateEntity(SQLiteDataReader rd)
    {
        // Every column is read as text through ReadString, and numeric fields are parsed back with
        // int.Parse or long.Parse. A NULL column arrives as an empty string: string fields such as
        // Name become empty rather than null, while a numeric field like ForRShop makes int.Parse
        // throw FormatException. A stored value outside int range, such as 3000000000 in Enable,
        // throws OverflowException.
        return new PromotionCampaign()
        {
            Uid = ReadString(rd, UidKey),
            Id = long.Parse(ReadString(rd, IdKey)),
            Enable = int.Parse(ReadString(rd, EnableKey)),
            CreatedDate = ReadString(rd, CreatedDateKey),
            UpdatedDate = ReadString(rd, UpdatedDateKey),
            Name = ReadString(rd, NameKey),
            Type = ReadString(rd, TypeKey),
            StartDatetime = ReadString(rd, StartDatetimeKey),
            EndDatetime = ReadString(rd, EndDatetimeKey),
            ForRShop = int.Parse(ReadString(rd, ForRShopKey)),
            ForEShop = int.Parse(ReadString(rd, ForEShopKey)),
            ForCustomer = int.Parse(ReadString(rd, ForCustomerKey)),
            CronExpression = ReadString(rd, CronExpressionKey),
            ExcludeDateTime = ReadString(rd, ExcludeDateTimeKey),
            EnjoyCustomerDiscount = int.Parse(ReadString(rd, EnjoyCustomerDiscountKey)),
            MaxDiscountableQuantity = int.Parse(ReadString(rd, MaxDiscountableQuantityKey)),
            PromotionCouponId = long.Parse(ReadString(rd, PromotionCouponIdKey)),
            UseType = int.Parse(ReadString(rd, UseTypeKey))
        };
    }

    private static string ReadString(SQLiteDataReader rd, int key)
    {
        // The reader indexer looks the column up by the name StringTable.edr returns for the key.
        // ToString then turns the boxed value into text, and a DBNull value gives an empty string.
        return rd[StringTable.edr(key)].ToString();
    }


    #endregion  // 查询语句 - 按主键

    #region 存在语句 - 按主键

    /// <summary>
    /// 在线营销优惠活动 - 存在语句 - 按主键。
    /// </summary>
    /// <param name="id"> 主键值。 </param>
    /// <param name="conn"> 数据库连接对象。 </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection conn)
    {
        StringBuilder sb = new StringBuilder(StringTable.edr(ExistsByIdSqlKey));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(IdKey), id));
            object obj = cmd.ExecuteScalar();
            // ExecuteScalar returns null when the statement yields no row, and that counts as
            // false. Otherwise the value's text is parsed as an int, and any positive number means
            // true. For example, a scalar of 1 becomes "1", then 1, then true, while 0 gives
            // false.
            return obj != null ? int.Parse(obj.ToString()) > 0 : false;
        }
    }

    #endregion

    #region 插入语句

    /// <summary>
    /// 在线营销优惠活动 - 插入语句。
    /// </summary>
    /// <param name="entity"> 在线营销优惠活动数据对象。 </param>
    /// <param name="conn"> 数据库连接对象。 </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Insert(PromotionCampaign entity, SQLiteConnection conn)
    {
        StringBuilder sb = CreateInsertSql();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            // Insert binds Uid and Id itself and then the shared content fields; Update binds the
            // same content fields plus Id, but no Uid.
            AddParameter(cmd, UidKey, entity.Uid);
            AddParameter(cmd, IdKey, entity.Id);
            AddContentParameters(cmd, entity);
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 在线营销优惠活动 - 插入语句。
    /// </summary>
    /// <param name="entityList"> 在线营销优惠活动数据对象。 </param>
    /// <param name="conn"> 数据库连接对象。 </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void InsertAll(List<PromotionCampaign> entityList, SQLiteConnection conn)
    {
        // Each entity gets its own statement on the same connection, and no transaction is started
        // here. If the third insert throws, the first two stay written unless the caller rolls
        // back its own transaction. An empty list does nothing.
        foreach (PromotionCampaign entity in entityList)
        {
            Insert(entity, conn);
        }
    }

    /// <summary>
    /// 在线营销优惠活动 - 插入语句 - 的sql。
    /// </summary>
    /// 返回 sql语句。
    private StringBuilder CreateInsertSql()
    {
        return BuildSql(InsertSqlKeys);
    }

    private static void AddParameter(SQLiteCommand cmd, int key, object value)
    {
        cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(key), value));
    }

    /// <summary>
    /// Insert and Update both use this method, so adding a field means changing it together with
    /// CreateEntity and the matching SQL fragments.
    /// </summary>
    private static void AddContentParameters(SQLiteCommand cmd, PromotionCampaign entity)
    {
        AddParameter(cmd, EnableKey, entity.Enable);
        AddParameter(cmd, CreatedDateKey, entity.CreatedDate);
        AddParameter(cmd, UpdatedDateKey, entity.UpdatedDate);
        AddParameter(cmd, NameKey, entity.Name);
        AddParameter(cmd, TypeKey, entity.Type);
        AddParameter(cmd, StartDatetimeKey, entity.StartDatetime);
        AddParameter(cmd, EndDatetimeKey, entity.EndDatetime);
        AddParameter(cmd, ForRShopKey, entity.ForRShop);
        AddParameter(cmd, ForEShopKey, entity.ForEShop);
        AddParameter(cmd, ForCustomerKey, entity.ForCustomer);
        AddParameter(cmd, CronExpressionKey, entity.CronExpression);
        AddParameter(cmd, ExcludeDateTimeKey, entity.ExcludeDateTime);
        AddParameter(cmd, EnjoyCustomerDiscountKey, entity.EnjoyCustomerDiscount);
        AddParameter(cmd, MaxDiscountableQuantityKey, entity.MaxDiscountableQuantity);
        AddParameter(cmd, PromotionCouponIdKey, entity.PromotionCouponId);
        AddParameter(cmd, UseTypeKey, entity.UseType);
    }

    #endregion

    #region 更新语句


    /// <summary>
    /// 在线营销优惠活动 - 更新语句。
    /// </summary>
    /// <param name="entity"> 在线营销优惠活动数据对象。 </param>
    /// <param name="conn"> 数据库连接对象。 </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void Update(PromotionCampaign entity, SQLiteConnection conn)
    {
        StringBuilder sb = CreateUpdateSql();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            AddContentParameters(cmd, entity);
            AddParameter(cmd, IdKey, entity.Id);
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 在线营销优惠活动 - 更新语句。
    /// </summary>
    /// <param name="entityList"> 在线营销优惠活动数据对象。 </param>
    /// <param name="conn"> 数据库连接对象。 </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateAll(List<PromotionCampaign> entityList, SQLiteConnection conn)
    {
        // Works like InsertAll: one Update per entity in list order, with no transaction of its
        // own.
        foreach (PromotionCampaign entity in entityList)
        {
            Update(entity, conn);
        }
    }

    /// <summary>
    /// 在线营销优惠活动 - 更新语句 - 的sql。
    /// </summary>
    /// 返回 sql语句。
    private StringBuilder CreateUpdateSql()
    {
        return BuildSql(UpdateSqlKeys);
    }

    /// <summary>
    /// 在线营销优惠活动 - 更新启用状态。
    /// </summary>
    /// <param name="id"> 主键值。 </param>
    /// <param name="enable"> 启用状态。 </param>
    /// <param name="conn"> 数据库连接对象。 </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void UpdateEnable(long id, int enable, SQLiteConnection conn)
    {
        // Only the enable flag and the id are bound, so a caller can change the flag without
        // loading or supplying the rest of the entity.
        StringBuilder sb = new StringBuilder(StringTable.edr(UpdateEnableSqlKey));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(EnableKey), enable));
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(IdKey), id));
            cmd.ExecuteNonQuery();
        }
    }

    #endregion

    #region 删除语句

    /// <summary>
    /// 在线营销优惠活动 - 删除语句。
    /// </summary>
    /// <param name="id"> 主键值。 </param>
    /// <param name="conn"> 数据库连接对象。 </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteById(long id, SQLiteConnection conn)
    {
        // Runs a single statement bound by id. An id with no matching row raises no error here,
        // because the affected-row count from ExecuteNonQuery is discarded.
        StringBuilder sb = new StringBuilder(StringTable.edr(DeleteByIdSqlKey));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.Parameters.Add(new SQLiteParameter(StringTable.edr(IdKey), id));
            cmd.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// 在线营销优惠活动 - 删除语句。
    /// </summary>
    /// <param name="idList"> 主键值list。 </param>
    /// <param name="conn"> 数据库连接对象。 </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DeleteAllByIds(List<long> idList, SQLiteConnection conn)
    {
        // Deletes one id at a time through DeleteById. A duplicated id just runs the statement
        // again, and all-or-nothing behaviour depends on a transaction the caller opens.
        foreach (long id in idList)
        {
            DeleteById(id, conn);
        }
    }

    /// <summary>
    /// 在线营销优惠活动 - 删除语句。
    /// </summary>
    /// <param name="conn"> 数据库连接对象。 </param>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public void DropTable(SQLiteConnection conn)
    {
        // Runs a parameterless statement from a single key, in the same way as CreateTable.
        StringBuilder sb = new StringBuilder(StringTable.edr(DropTableSqlKey));
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sb.ToString();
            cmd.ExecuteNonQuery();
        }
    }

    #endregion
}
