/*
 * Holds one pass-product purchase line: the chosen product rule, the customer, cashier and
 * charging-user ids, the payment method name and code, the amount, and date and usage fields.
 * IsChecked is the only property that raises a change notification.
 */
namespace App.Customers
{
    /// <summary>
    /// 课程包购买项
    /// </summary>
    internal sealed class PassProductItem : EntityBase
    {
        private bool isChecked;

        public long ChargeUserId { get; set; }

        public long CustomerId { get; set; }

        public PromotionRule PassProduct { get; set; }

        public long CashierId { get; set; }

        public long GuiderId { get; set; }

        public string BuyDate { get; set; }

        public string ExpireDate { get; set; }

        public int AvailableTimes { get; set; }

        public string ValidStartTime { get; set; }

        public string PayMethod { get; set; }

        public decimal PayAmount { get; set; }

        public int PayMethodCode { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get => this.isChecked;
            set
            {
                // Notifying only on a real change keeps repeated equal assignments from refreshing
                // bound views.
                if (this.isChecked != value)
                {
                    this.isChecked = value;
                    this.RaisePropertyChanged(() => this.IsChecked);
                }
            }
        }
    }
}
