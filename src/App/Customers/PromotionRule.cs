/*
 * Holds one promotion rule's values as plain auto-properties on an EntityBase. Only IsChecked
 * tells bindings about changes, which suits a rule list where each rule can be ticked or unticked.
 */
namespace App.Customers
{
    internal sealed class PromotionRule : EntityBase
    {
        private bool isChecked;

        public string Description { get; set; }

        public long ProductId { get; set; }

        public int Times { get; set; }

        public decimal Price { get; set; }

        public int TimeLimitType { get; set; }

        public int DurationInDays { get; set; }

        public string LimitBeginDateTime { get; set; }

        public string LimitEndDateTime { get; set; }

        public int UsageLimitType { get; set; }

        public int UsageLimitTimes { get; set; }

        public int PassProductType { get; set; }

        public long PromotionRuleUserId { get; set; }

        public long PromotionRuleId { get; set; }

        public bool IsChecked
        {
            get => this.isChecked;
            set
            {
                // Comparing first means assigning the value IsChecked already has raises no
                // PropertyChanged, so only real toggles reach listeners.
                if (this.isChecked != value)
                {
                    this.isChecked = value;
                    this.RaisePropertyChanged(() => this.IsChecked);
                }
            }
        }
    }
}
