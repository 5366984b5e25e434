/*
 * A recharge rule for a customer category: the required amount, a charge type, a shopping card
 * rule id, an expiry string, the category to upgrade to and how often one customer may use it.
 * Each property only reads and writes its private field with no checks, so 0 or negative values
 * are kept.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    public class SdkRechargeRule : BaseSdkVO
    {
        private long _customerCategoryId;
        private decimal _requireAmount;
        private int _chargeType;
        private long _chargeShoppingCardRuleId;
        /// <summary>
        /// Expiry is a string and is not parsed here.
        /// </summary>
        private string _expiredDate;
        private long _upgradeCustomerCategoryId;
        /// <summary>
        /// An int count per customer; it is 0 on a new object.
        /// </summary>
        private int _ruleUseTimesForOneCustomer;

        public SdkRechargeRule()
        {
        }

        public long CustomerCategoryId
        {
            get => _customerCategoryId;
            set => _customerCategoryId = value;
        }

        public decimal RequireAmount
        {
            get => _requireAmount;
            set => _requireAmount = value;
        }

        public int ChargeType
        {
            get => _chargeType;
            set => _chargeType = value;
        }

        public long ChargeShoppingCardRuleId
        {
            get => _chargeShoppingCardRuleId;
            set => _chargeShoppingCardRuleId = value;
        }

        public string ExpiredDate
        {
            get => _expiredDate;
            set => _expiredDate = value;
        }

        public long UpgradeCustomerCategoryId
        {
            get => _upgradeCustomerCategoryId;
            set => _upgradeCustomerCategoryId = value;
        }

        public int RuleUseTimesForOneCustomer
        {
            get => _ruleUseTimesForOneCustomer;
            set => _ruleUseTimesForOneCustomer = value;
        }
    }
}
