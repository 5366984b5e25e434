/*
 * A customer's shopping card issued under a card rule: two rule ids, the customer id, the balance,
 * and start, purchase and expiry times. Each property wraps a private field with no checks, so the
 * balance can be set to any decimal, including a negative one.
 */
namespace Dortetia.Pos.App.Sdk.Vo
{
    public class SdkShoppingCard : BaseSdkVO
    {
        private long _shoppingCardRuleUserId;
        private long _shoppingCardRuleId;
        private long _customerId;
        private decimal _balance;
        /// <summary>
        /// All three times are strings and are neither parsed nor ordered here.
        /// </summary>
        private string _validStartTime;
        private string _purchaseDateTime;
        private string _expireDateTime;

        public SdkShoppingCard()
        {
        }

        public long ShoppingCardRuleUserId
        {
            get => _shoppingCardRuleUserId;
            set => _shoppingCardRuleUserId = value;
        }

        public long ShoppingCardRuleId
        {
            get => _shoppingCardRuleId;
            set => _shoppingCardRuleId = value;
        }

        public long CustomerId
        {
            get => _customerId;
            set => _customerId = value;
        }

        public decimal Balance
        {
            get => _balance;
            set => _balance = value;
        }

        public string ValidStartTime
        {
            get => _validStartTime;
            set => _validStartTime = value;
        }

        public string PurchaseDateTime
        {
            get => _purchaseDateTime;
            set => _purchaseDateTime = value;
        }

        public string ExpireDateTime
        {
            get => _expireDateTime;
            set => _expireDateTime = value;
        }
    }
}
