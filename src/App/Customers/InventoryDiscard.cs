/*
 * Holds one discarded-inventory line for data binding: the product, the unit conversion it is
 * counted in, quantity, amount and reason. Most setters store the new value and raise a change
 * notification only when it differs from the current one, so repeated assignments of the same
 * value stay silent. Changing ProductUnitExchange also keeps the conversion it replaced in
 * OldProductUnitExchange.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

namespace App.Customers
{
    internal sealed class InventoryDiscard : EntityBase
    {
        private string discardInventoryUid;

        public string DiscardInventoryUid
        {
            get { return discardInventoryUid; }
            set { discardInventoryUid = value; }
        }

        private long discardInventoryId;

        public long DiscardInventoryId
        {
            get { return discardInventoryId; }
            set
            {
                if (discardInventoryId != value)
                {
                    discardInventoryId = value;
                    RaisePropertyChanged(() => DiscardInventoryId);
                }
            }
        }


        private Product2 product;

        public Product2 Product
        {
            get { return product; }
            set
            {
                // The casts to object force a reference comparison, so a different instance counts
                // as a change even if an overloaded == would call it equal.
                if ((object)product != (object)value)
                {
                    product = value;
                    RaisePropertyChanged(() => Product);
                }
            }
        }

        private ProductUnitConversion oldProductUnitExchange;

        public ProductUnitConversion OldProductUnitExchange
        {
            get { return oldProductUnitExchange; }
            // Only the ProductUnitExchange setter assigns this.
            private set { oldProductUnitExchange = value; }
        }
        private ProductUnitConversion productUnitExchange;

        public ProductUnitConversion ProductUnitExchange
        {
            get { return productUnitExchange; }
            set
            {
                if ((object)productUnitExchange != (object)value)
                {
                    // A replaced conversion is kept only if it existed and had an Id above
                    // ID_NONE. For example, switching away from a conversion with Id 5 stores that
                    // conversion here. Switching away from null, or from one with Id at or below
                    // ID_NONE, sets this to null.
                    OldProductUnitExchange = (object)productUnitExchange != null && productUnitExchange.Id > ID_NONE ? productUnitExchange : null;
                    productUnitExchange = value;
                    RaisePropertyChanged(() => ProductUnitExchange);
                }
            }
        }

        private decimal quantity;

        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                // Decimals compare by value, so changing 1.0 to 1.00 raises no notification.
                if (quantity != value)
                {
                    quantity = value;
                    RaisePropertyChanged(() => Quantity);
                }
            }
        }

        private decimal amount;

        public decimal Amount
        {
            get { return amount; }
            set
            {
                if (amount != value)
                {
                    amount = value;
                    RaisePropertyChanged(() => Amount);
                }
            }
        }

        private string reason;

        public string Reason
        {
            get { return reason; }
            set
            {
                if (reason != value)
                {
                    reason = value;
                    RaisePropertyChanged(() => Reason);
                }
            }
        }

        /// <summary>
        /// Starts as an empty collection, so readers see no null unless the setter assigns one.
        /// </summary>
        private ObservableCollection<ProductUnitConversion> productUnitExchanges = new ObservableCollection<ProductUnitConversion>();

        public ObservableCollection<ProductUnitConversion> ProductUnitExchanges
        {
            get { return productUnitExchanges; }
            set
            {
                if ((object)productUnitExchanges != (object)value)
                {
                    // Replacing the whole collection raises a notification here, while item
                    // additions and removals are reported by the collection itself.
                    productUnitExchanges = value;
                    RaisePropertyChanged(() => ProductUnitExchanges);
                }
            }
        }
    }
}
