/*
 * Carries one customer's holding of a shopping card: the rule it was bought under, the customer
 * id, the remaining balance, and the purchase, start and expiry times kept as strings.
 */
namespace App.Customers
{
    /// <summary>
    /// Unlike the notifying entities in this namespace, these setters only store the value and
    /// raise no change notice, so bound views do not refresh when a property is reassigned.
    /// </summary>
    internal sealed class ShoppingCardUsage : EntityBase
    {
        private long shoppingCardRuleUserId;

        /// <summary>
        /// Stored and returned as given, with no null check.
        /// </summary>
        private ValidityPeriod shoppingCardRule;

        private long customerId;

        private decimal balance;

        /// <summary>
        /// Times are kept as strings with no parsing or format check, so comparing start and expiry
        /// requires converting them first.
        /// </summary>
        private string purchaseDateTime;

        private string validStartTime;

        private string expireDateTime;

        public ShoppingCardUsage()
        {
        }

        public long ShoppingCardRuleUserId
        {
            get
            {
                return this.shoppingCardRuleUserId;
            }
            set
            {
                this.shoppingCardRuleUserId = value;
            }
        }

        public ValidityPeriod ShoppingCardRule
        {
            get
            {
                return this.shoppingCardRule;
            }
            set
            {
                this.shoppingCardRule = value;
            }
        }

        public long CustomerId
        {
            get
            {
                return this.customerId;
            }
            set
            {
                this.customerId = value;
            }
        }

        public decimal Balance
        {
            get
            {
                return this.balance;
            }
            set
            {
                this.balance = value;
            }
        }

        public string PurchaseDateTime
        {
            get
            {
                return this.purchaseDateTime;
            }
            set
            {
                this.purchaseDateTime = value;
            }
        }

        public string ValidStartTime
        {
            get
            {
                return this.validStartTime;
            }
            set
            {
                this.validStartTime = value;
            }
        }

        public string ExpireDateTime
        {
            get
            {
                return this.expireDateTime;
            }
            set
            {
                this.expireDateTime = value;
            }
        }
    }
}
