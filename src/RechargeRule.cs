/*
 * Holds one recharge rule's settings on top of EntityBase: a rule id, a gift type and its targets,
 * a reward type with count and cycle, gift points and amount, and a description. Each property
 * reads or writes its field directly with no checks, so any value, including zero or a negative
 * number, is accepted. GiftCoupon is a separate auto-property, and nothing here keeps it in step
 * with GiftCouponId.
 */
using App.Customers;

internal sealed class RechargeRule : EntityBase
{
    private long rechargeRuleId;

    /// <summary>
    /// No range is enforced here; the meaning of each value is decided by the code that reads it.
    /// </summary>
    private int giftType;

    private long giftCouponId;

    private long giftShoppingCardRuleId;

    private int rewardType;

    private int rewardTimes;

    private int rewardCycle;

    private int giftPoint;

    /// <summary>
    /// Stored as int, so this class can hold only whole gift amounts.
    /// </summary>
    private int giftAmount;

    /// <summary>
    /// Null until set; no default is given.
    /// </summary>
    private string description;

    public RechargeRule()
    {
    }

    public long RechargeRuleId
    {
        get
        {
            return this.rechargeRuleId;
        }
        set
        {
            this.rechargeRuleId = value;
        }
    }

    public int GiftType
    {
        get
        {
            return this.giftType;
        }
        set
        {
            this.giftType = value;
        }
    }

    public long GiftCouponId
    {
        get
        {
            return this.giftCouponId;
        }
        set
        {
            this.giftCouponId = value;
        }
    }

    public long GiftShoppingCardRuleId
    {
        get
        {
            return this.giftShoppingCardRuleId;
        }
        set
        {
            this.giftShoppingCardRuleId = value;
        }
    }

    public int RewardType
    {
        get
        {
            return this.rewardType;
        }
        set
        {
            this.rewardType = value;
        }
    }

    public int RewardTimes
    {
        get
        {
            return this.rewardTimes;
        }
        set
        {
            this.rewardTimes = value;
        }
    }

    public int RewardCycle
    {
        get
        {
            return this.rewardCycle;
        }
        set
        {
            this.rewardCycle = value;
        }
    }

    public int GiftPoint
    {
        get
        {
            return this.giftPoint;
        }
        set
        {
            this.giftPoint = value;
        }
    }

    public int GiftAmount
    {
        get
        {
            return this.giftAmount;
        }
        set
        {
            this.giftAmount = value;
        }
    }

    public string Description
    {
        get
        {
            return this.description;
        }
        set
        {
            this.description = value;
        }
    }

    /// <summary>
    /// 赠送的优惠券
    /// </summary>
    public CouponDefinition2 GiftCoupon { get; set; }
}
