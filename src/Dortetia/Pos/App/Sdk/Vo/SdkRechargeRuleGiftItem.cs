/*
 * One gift attached to a recharge rule by RechargeRuleId: a gift type with coupon and shopping
 * card rule ids, a reward type with times and cycle, and point and amount values. Properties only
 * wrap private fields with no checks.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    public class SdkRechargeRuleGiftItem : BaseSdkVO
    {
        private long _rechargeRuleId;
        private int _giftType;
        private long _giftCouponId;
        private long _giftShoppingCardRuleId;
        private int _rewardType;
        private int _rewardTimes;
        /// <summary>
        /// RewardTimes and RewardCycle are plain ints; nothing in this class relates them.
        /// </summary>
        private int _rewardCycle;
        private int _giftPoint;
        /// <summary>
        /// GiftAmount is an int, unlike the decimal GiftMoney in SdkRechargeLog, so it holds whole
        /// numbers only.
        /// </summary>
        private int _giftAmount;

        public SdkRechargeRuleGiftItem()
        {
        }

        public long RechargeRuleId
        {
            get => _rechargeRuleId;
            set => _rechargeRuleId = value;
        }

        public int GiftType
        {
            get => _giftType;
            set => _giftType = value;
        }

        public long GiftCouponId
        {
            get => _giftCouponId;
            set => _giftCouponId = value;
        }

        public long GiftShoppingCardRuleId
        {
            get => _giftShoppingCardRuleId;
            set => _giftShoppingCardRuleId = value;
        }

        public int RewardType
        {
            get => _rewardType;
            set => _rewardType = value;
        }

        public int RewardTimes
        {
            get => _rewardTimes;
            set => _rewardTimes = value;
        }

        public int RewardCycle
        {
            get => _rewardCycle;
            set => _rewardCycle = value;
        }

        public int GiftPoint
        {
            get => _giftPoint;
            set => _giftPoint = value;
        }

        public int GiftAmount
        {
            get => _giftAmount;
            set => _giftAmount = value;
        }
    }
}
