/*
 * Bindable summary of a product request: header values plus an ObservableCollection of
 * ProductRequestItem lines. Each setter raises a change through EntityBase only when the value
 * differs, so assigning an equal value notifies nothing.
 */
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Newtonsoft.Json;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using System.Collections.ObjectModel;
using MahApps.Metro.Controls;
using GalaSoft.MvvmLight;

using GalaSoft.MvvmLight.Command;
using ToastNotifications.Messages;

namespace App.Customers
{
    internal sealed class ProductRequestSummary : EntityBase
    {
        // Fields
        private ObservableCollection<ProductRequestItem> productRequestItems;
        private string datetime;
        private string cashierName;
        private decimal totalQuantity;
        private string remarks;
        private int isSent;

        // Methods
        public ProductRequestSummary()
        {
            // Created here so ProductRequestItems is not null on a new instance. The setter can
            // still replace it, including with null.
            this.productRequestItems = new ObservableCollection<ProductRequestItem>();
        }

        #region 属性集
        /// <summary>
        /// Kept as a string. No parsing or format check happens here.
        /// </summary>
        public string Datetime
        {
            get
            {
                return this.datetime;
            }
            set
            {
                // string != compares by value, so equal text from a different instance raises no
                // change, while null to empty string does raise one.
                if (this.datetime != value)
                {
                    this.datetime = value;
                    base.RaisePropertyChanged<string>(() => Datetime);
                }
            }
        }
        public string CashierName
        {
            get
            {
                return this.cashierName;
            }
            set
            {
                if (this.cashierName != value)
                {
                    this.cashierName = value;
                    base.RaisePropertyChanged<string>(() => CashierName);
                }
            }
        }
        /// <summary>
        /// Stored as given. Nothing here sums the quantities of ProductRequestItems, so the value
        /// changes only when it is set.
        /// </summary>
        public decimal TotalQuantity
        {
            get
            {
                return this.totalQuantity;
            }
            set
            {
                if (this.totalQuantity != value)
                {
                    this.totalQuantity = value;
                    base.RaisePropertyChanged<decimal>(() => TotalQuantity);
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
                if (this.remarks != value)
                {
                    this.remarks = value;
                    base.RaisePropertyChanged<string>(() => Remarks);
                }
            }
        }
        /// <summary>
        /// An int, not a bool. This class gives no meaning to its values and only compares them for
        /// change.
        /// </summary>
        public int IsSent
        {
            get
            {
                return this.isSent;
            }
            set
            {
                if (this.isSent != value)
                {
                    this.isSent = value;
                    base.RaisePropertyChanged<int>(() => IsSent);
                }
            }
        }
        /// <summary>
        /// Replacing the collection raises a change for this property. Adding or removing lines
        /// does not, since the collection reports those through its own CollectionChanged.
        /// </summary>
        public ObservableCollection<ProductRequestItem> ProductRequestItems
        {
            get
            {
                return this.productRequestItems;
            }
            set
            {
                if (this.productRequestItems != value)
                {
                    this.productRequestItems = value;
                    base.RaisePropertyChanged<ObservableCollection<ProductRequestItem>>(() => ProductRequestItems);
                }
            }
        }
        #endregion
    }
}
