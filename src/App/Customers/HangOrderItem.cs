/*
 * Holds one line item linked to a hang order by its uid: a product, its original price and
 * quantity, a guide, a flag and remarks. Each settable property raises a change notice only when
 * the new value differs. A read-only subtotal is computed from price and quantity.
 */
using GalaSoft.MvvmLight;

namespace App.Customers
{
    internal sealed class HangOrderItem : EntityBase
    {
        private string hangOrderUid;

        private string datetime;

        private Product2 product;

        private decimal originalPrice;

        private decimal quantity;

        private Guide guider;

        private bool flag;

        private string remarks;

        public HangOrderItem()
        {
        }

        /// <summary>
        /// Each setter below follows the same steps: compare, store, then raise through the
        /// MvvmLight expression overload, which takes the property name from the lambda.
        /// </summary>
        public string HangOrderUid
        {
            get
            {
                return this.hangOrderUid;
            }
            set
            {
                // Strings compare by value here, so assigning an equal string raises no notice,
                // while null and empty count as different values.
                bool flag = this.hangOrderUid != value;
                if (flag)
                {
                    this.hangOrderUid = value;
                    base.RaisePropertyChanged<string>(() => this.HangOrderUid);
                }
            }
        }

        public string Datetime
        {
            get
            {
                return this.datetime;
            }
            set
            {
                bool flag = this.datetime != value;
                if (flag)
                {
                    this.datetime = value;
                    base.RaisePropertyChanged<string>(() => this.Datetime);
                }
            }
        }

        public Product2 Product
        {
            get
            {
                return this.product;
            }
            set
            {
                // This uses the type's != operator. Unless Product2 overloads it, this is
                // reference inequality, so a different instance with equal content still raises a
                // notice.
                bool flag = this.product != value;
                if (flag)
                {
                    this.product = value;
                    base.RaisePropertyChanged<Product2>(() => this.Product);
                }
            }
        }

        public decimal OriginalPrice
        {
            get
            {
                return this.originalPrice;
            }
            set
            {
                // Decimal comparison is numeric, so changing 2.0 to 2.00 counts as equal and
                // raises nothing.
                bool flag = this.originalPrice != value;
                if (flag)
                {
                    this.originalPrice = value;
                    base.RaisePropertyChanged<decimal>(() => this.OriginalPrice);
                }
            }
        }

        public decimal Quantity
        {
            get
            {
                return this.quantity;
            }
            set
            {
                bool flag = this.quantity != value;
                if (flag)
                {
                    this.quantity = value;
                    base.RaisePropertyChanged<decimal>(() => this.Quantity);
                }
            }
        }

        /// <summary>
        /// 原价小计：原价乘数量
        /// </summary>
        public decimal SubOriginalAmount
        {
            // Computed fresh on every read from the backing fields: a price of 12.50 times a
            // quantity of 3 gives 37.50. The OriginalPrice and Quantity setters notify only their
            // own names, not this one.
            get
            {
                return this.originalPrice * this.quantity;
            }
        }

        public Guide Guider
        {
            get
            {
                return this.guider;
            }
            set
            {
                bool flag = this.guider != value;
                if (flag)
                {
                    this.guider = value;
                    base.RaisePropertyChanged<Guide>(() => this.Guider);
                }
            }
        }

        public bool Flag
        {
            get
            {
                return this.flag;
            }
            set
            {
                // The local named flag shadows the field, but this.flag still reads the field, so
                // the comparison is between the old and new values.
                bool flag = this.flag != value;
                if (flag)
                {
                    this.flag = value;
                    base.RaisePropertyChanged<bool>(() => this.Flag);
                }
            }
        }

        public string Remarks
        {
            get
            {
                return this.remarks;
            }
            set
            {
                bool flag = this.remarks != value;
                if (flag)
                {
                    this.remarks = value;
                    base.RaisePropertyChanged<string>(() => this.Remarks);
                }
            }
        }
    }
}
