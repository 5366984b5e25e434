/*
 * Describes a pass product built on a product id: its price and number of uses, time-limit and
 * usage-limit settings, an e-shop flag, a pass type and two promotion rule ids. Every property
 * reads and writes its own private backing field with no checks, so it behaves like an
 * auto-property and keeps any value given, including 0 or negatives.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    public class SdkPassProduct : BaseSdkVO
    {
        private string _description;
        private long _productId;
        /// <summary>
        /// Number of uses on the pass, stored as a plain int with no lower bound.
        /// </summary>
        private int _times;
        private decimal _price;
        /// <summary>
        /// This class does not tie TimeLimitType to either DurationInDays or the LimitBeginDateTime
        /// and LimitEndDateTime pair; all three are stored side by side.
        /// </summary>
        private int _timeLimitType;
        private int _durationInDays;
        /// <summary>
        /// Begin and end limits are kept as strings and are neither parsed nor compared here.
        /// </summary>
        private string _limitBeginDateTime;
        private string _limitEndDateTime;
        private int _shopInEshop;
        private int _usageLimitType;
        private int _usageLimitTimes;
        private int _passProductType;
        /// <summary>
        /// PromotionRuleUserId and PromotionRuleId are independent longs; setting one does not set
        /// the other, and both are 0 on a new object.
        /// </summary>
        private long _promotionRuleUserId;
        private long _promotionRuleId;

        public SdkPassProduct()
        {
        }

        public string Description
        {
            get => _description;
            set => _description = value;
        }

        public long ProductId
        {
            get => _productId;
            set => _productId = value;
        }

        public int Times
        {
            get => _times;
            set => _times = value;
        }

        public decimal Price
        {
            get => _price;
            set => _price = value;
        }

        public int TimeLimitType
        {
            get => _timeLimitType;
            set => _timeLimitType = value;
        }

        public int DurationInDays
        {
            get => _durationInDays;
            set => _durationInDays = value;
        }

        public string LimitBeginDateTime
        {
            get => _limitBeginDateTime;
            set => _limitBeginDateTime = value;
        }

        public string LimitEndDateTime
        {
            get => _limitEndDateTime;
            set => _limitEndDateTime = value;
        }

        public int ShopInEshop
        {
            get => _shopInEshop;
            set => _shopInEshop = value;
        }

        public int UsageLimitType
        {
            get => _usageLimitType;
            set => _usageLimitType = value;
        }

        public int UsageLimitTimes
        {
            get => _usageLimitTimes;
            set => _usageLimitTimes = value;
        }

        public int PassProductType
        {
            get => _passProductType;
            set => _passProductType = value;
        }

        public long PromotionRuleUserId
        {
            get => _promotionRuleUserId;
            set => _promotionRuleUserId = value;
        }

        public long PromotionRuleId
        {
            get => _promotionRuleId;
            set => _promotionRuleId = value;
        }
    }
}
