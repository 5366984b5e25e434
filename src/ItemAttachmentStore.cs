using System.Collections.Generic;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using App.Customers;

/// <summary>
/// 充值规则赠品表（t_recharge_rule_gift_items）的数据访问。
/// 所有方法都在调用者传入的连接上执行，事务由调用者管理。
/// </summary>
internal sealed class ItemAttachmentStore
{
    private const string SELECT = "SELECT uid, _id, enable, createdDate, updatedDate, rechargeRuleId, giftType, giftCouponId, giftShoppingCardRuleId, "
        + "rewardType, rewardTimes, rewardCycle, giftPoint, giftAmount, description FROM t_recharge_rule_gift_items";

    private static ItemAttachmentStore instance;

    private ItemAttachmentStore()
    {
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public static ItemAttachmentStore GetInstance()
    {
        if (instance == null)
        {
            instance = new ItemAttachmentStore();
        }
        return instance;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void CreateTable(SQLiteConnection conn)
    {
        Execute("CREATE TABLE IF NOT EXISTS t_recharge_rule_gift_items (uid TEXT, _id INTEGER PRIMARY KEY NOT NULL, enable INTEGER DEFAULT 1, "
            + "createdDate TEXT, updatedDate TEXT, rechargeRuleId INTEGER, giftType INTEGER DEFAULT 0, giftCouponId INTEGER DEFAULT 0, "
            + "giftShoppingCardRuleId INTEGER DEFAULT 0, rewardType INTEGER DEFAULT 0, rewardTimes INTEGER DEFAULT 0, rewardCycle INTEGER DEFAULT 0, "
            + "giftPoint INTEGER DEFAULT 0, giftAmount INTEGER DEFAULT 0, description TEXT)", null, conn);
    }

    /// <summary>
    /// 全部启用的赠品
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<RechargeRule> FindAllEnabled(SQLiteConnection conn)
    {
        return Query(SELECT + " WHERE enable = 1 ORDER BY _id", conn);
    }

    /// <summary>
    /// 按id查询，没有时返回null
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public RechargeRule FindById(long id, SQLiteConnection conn)
    {
        List<RechargeRule> list = Query(SELECT + " WHERE _id = @id", conn, new SQLiteParameter("@id", id));
        return list.Count > 0 ? list[0] : null;
    }

    /// <summary>
    /// 按启用状态和充值规则id查询
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public List<RechargeRule> FindByEnableAndRechargeRuleId(int enable, long rechargeRuleId, SQLiteConnection conn)
    {
        return Query(SELECT + " WHERE enable = @enable AND rechargeRuleId = @rechargeRuleId ORDER BY _id", conn,
            new SQLiteParameter("@enable", enable), new SQLiteParameter("@rechargeRuleId", rechargeRuleId));
    }

    /// <summary>
    /// id是否存在
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public bool ExistsById(long id, SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = "SELECT COUNT(_id) FROM t_recharge_rule_gift_items WHERE _id = @id";
            cmd.Parameters.Add(new SQLiteParameter("@id", id));
            object count = cmd.ExecuteScalar();
            return count != null && int.Parse(count.ToString()) > 0;
        }
    }

    /// <summary>
    /// 插入
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Insert(RechargeRule rule, SQLiteConnection conn)
    {
        Execute("INSERT INTO t_recharge_rule_gift_items (uid, _id, enable, createdDate, updatedDate, rechargeRuleId, giftType, giftCouponId, "
            + "giftShoppingCardRuleId, rewardType, rewardTimes, rewardCycle, giftPoint, giftAmount, description) VALUES (@uid, @id, @enable, "
            + "@createdDate, @updatedDate, @rechargeRuleId, @giftType, @giftCouponId, @giftShoppingCardRuleId, @rewardType, @rewardTimes, "
            + "@rewardCycle, @giftPoint, @giftAmount, @description)", rule, conn);
    }

    /// <summary>
    /// 按id更新
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void Update(RechargeRule rule, SQLiteConnection conn)
    {
        Execute("UPDATE t_recharge_rule_gift_items SET uid = @uid, enable = @enable, createdDate = @createdDate, updatedDate = @updatedDate, "
            + "rechargeRuleId = @rechargeRuleId, giftType = @giftType, giftCouponId = @giftCouponId, giftShoppingCardRuleId = @giftShoppingCardRuleId, "
            + "rewardType = @rewardType, rewardTimes = @rewardTimes, rewardCycle = @rewardCycle, giftPoint = @giftPoint, giftAmount = @giftAmount, "
            + "description = @description WHERE _id = @id", rule, conn);
    }

    /// <summary>
    /// 删除列表中的id
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteByIds(List<long> ids, SQLiteConnection conn)
    {
        foreach (long id in ids)
        {
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "DELETE FROM t_recharge_rule_gift_items WHERE _id = @id";
                cmd.Parameters.Add(new SQLiteParameter("@id", id));
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// 清空
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public void DeleteAll(SQLiteConnection conn)
    {
        Execute("DELETE FROM t_recharge_rule_gift_items", null, conn);
    }

    private List<RechargeRule> Query(string sql, SQLiteConnection conn, params SQLiteParameter[] parameters)
    {
        List<RechargeRule> list = new List<RechargeRule>();
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            cmd.Parameters.AddRange(parameters);
            using (SQLiteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(new RechargeRule
                    {
                        Uid = reader["uid"].ToString(),
                        Id = long.Parse(reader["_id"].ToString()),
                        Enable = int.Parse(reader["enable"].ToString()),
                        CreatedDate = reader["createdDate"].ToString(),
                        UpdatedDate = reader["updatedDate"].ToString(),
                        RechargeRuleId = long.Parse(reader["rechargeRuleId"].ToString()),
                        GiftType = int.Parse(reader["giftType"].ToString()),
                        GiftCouponId = long.Parse(reader["giftCouponId"].ToString()),
                        GiftShoppingCardRuleId = long.Parse(reader["giftShoppingCardRuleId"].ToString()),
                        RewardType = int.Parse(reader["rewardType"].ToString()),
                        RewardTimes = int.Parse(reader["rewardTimes"].ToString()),
                        RewardCycle = int.Parse(reader["rewardCycle"].ToString()),
                        GiftPoint = int.Parse(reader["giftPoint"].ToString()),
                        GiftAmount = int.Parse(reader["giftAmount"].ToString()),
                        Description = reader["description"].ToString()
                    });
                }
            }
        }
        return list;
    }

    private void Execute(string sql, RechargeRule rule, SQLiteConnection conn)
    {
        using (SQLiteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            if (rule != null)
            {
                cmd.Parameters.Add(new SQLiteParameter("@uid", rule.Uid));
                cmd.Parameters.Add(new SQLiteParameter("@id", rule.Id));
                cmd.Parameters.Add(new SQLiteParameter("@enable", rule.Enable));
                cmd.Parameters.Add(new SQLiteParameter("@createdDate", rule.CreatedDate));
                cmd.Parameters.Add(new SQLiteParameter("@updatedDate", rule.UpdatedDate));
                cmd.Parameters.Add(new SQLiteParameter("@rechargeRuleId", rule.RechargeRuleId));
                cmd.Parameters.Add(new SQLiteParameter("@giftType", rule.GiftType));
                cmd.Parameters.Add(new SQLiteParameter("@giftCouponId", rule.GiftCouponId));
                cmd.Parameters.Add(new SQLiteParameter("@giftShoppingCardRuleId", rule.GiftShoppingCardRuleId));
                cmd.Parameters.Add(new SQLiteParameter("@rewardType", rule.RewardType));
                cmd.Parameters.Add(new SQLiteParameter("@rewardTimes", rule.RewardTimes));
                cmd.Parameters.Add(new SQLiteParameter("@rewardCycle", rule.RewardCycle));
                cmd.Parameters.Add(new SQLiteParameter("@giftPoint", rule.GiftPoint));
                cmd.Parameters.Add(new SQLiteParameter("@giftAmount", rule.GiftAmount));
                cmd.Parameters.Add(new SQLiteParameter("@description", rule.Description));
            }
            cmd.ExecuteNonQuery();
        }
    }
}
