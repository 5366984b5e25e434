/*
 * Bindable stock flow record: a header with from and to sides, totals, confirmation data and
 * status, plus an ObservableCollection of StockFlowItem lines. Every stored property raises a
 * change through EntityBase only when the new value differs. Two read-only properties,
 * StockFlowTypeName and StatusName, turn the integer StockFlowType and Status codes into display
 * texts on each read. Neither is ever raised as changed. The totals are stored values and are not
 * derived from the lines.
 */
using Localizer = StringTable;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;

namespace App.Customers
{
    internal sealed class StockFlowRecord : EntityBase
    {
        // Fields
        private string sn;
        /// <summary>
        /// This field and confirmedDatetime are stored as plain strings and never parsed in this
        /// class.
        /// </summary>
        private string datetime;
        /// <summary>
        /// Integer code read by StockFlowTypeName. Only 12, 13, 14, 15 and 17 have a name.
        /// </summary>
        private int stockFlowType;
        private long fromUserId;
        private string fromCompany;
        private long toUserId;
        private string toCompany;
        private decimal totalQuantity;
        private decimal totalAmount;
        private decimal totalPaidQuantity;
        /// <summary>
        /// Nullable, so no paid amount is kept distinct from a paid amount of zero.
        /// </summary>
        private decimal? paidMoney;
        private int varianceConfirmation;
        private int needConfirm;
        private string cashierName;
        private string confirmedCashierName;
        private string confirmedRemarks;
        private string confirmedDatetime;
        private long productRequestId;
        private string remarks;
        /// <summary>
        /// Integer code read by StatusName. Only 0, 1 and 2 have a name.
        /// </summary>
        private int status;
        private int isSent;
        /// <summary>
        /// Created in the constructor, so a new record starts with an empty list rather than null.
        /// </summary>
        private ObservableCollection<StockFlowItem> stockFlowItems;

        // Methods
        public StockFlowRecord()
        {
            this.stockFlowItems = new ObservableCollection<StockFlowItem>();
        }

        #region 属性集
        /// <summary>
        /// string != compares by value, so assigning equal text raises no change, while null to
        /// empty string does raise one.
        /// </summary>
        public string Sn
        {
            get
            {
                return this.sn;
            }
            set
            {
                if (this.sn != value)
                {
                    this.sn = value;
                    base.RaisePropertyChanged<string>(() => Sn);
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
                if (this.datetime != value)
                {
                    this.datetime = value;
                    base.RaisePropertyChanged<string>(() => Datetime);
                }
            }
        }
        public int StockFlowType
        {
            get
            {
                return this.stockFlowType;
            }
            set
            {
                if (this.stockFlowType != value)
                {
                    this.stockFlowType = value;
                    base.RaisePropertyChanged<int>(() => StockFlowType);
                }
            }
        }
        /// <summary>
        /// Computed on each read from StockFlowType. Codes 12, 17 and 14 give fixed Localizer.edr
        /// texts. Codes 13 and 15 fill a Localizer.edr template, with FromCompany as argument 0 and
        /// ToCompany as argument 1. Any other code gives an empty string. For example, code 13 with
        /// FromCompany X and ToCompany Y formats the 13 template with X and Y. Setting
        /// StockFlowType, FromCompany or ToCompany raises a change only for that property, so a
        /// binding to this name is not told to refresh.
        /// </summary>
        public string StockFlowTypeName
        {
            get
            {
                string result = string.Empty;
                if (this.StockFlowType == 12)
                {
                    result = Localizer.edr(-923173447);
                }
                else if (this.StockFlowType == 17)
                {
                    result = Localizer.edr(-923173458);
                }
                else if (this.StockFlowType == 14)
                {
                    result = Localizer.edr(-923173537);
                }
                else if (this.StockFlowType == 13)
                {
                    // string.Format writes a null FromCompany or ToCompany as empty text.
                    result = string.Format(Localizer.edr(-923173508), this.FromCompany, this.ToCompany);
                }
                else if (this.StockFlowType == 15)
                {
                    result = string.Format(Localizer.edr(-923173631), this.FromCompany, this.ToCompany);
                }
                return result;
            }
        }
        /// <summary>
        /// FromUserId and ToUserId are stored apart from FromCompany and ToCompany. Only the two
        /// company texts are used by StockFlowTypeName.
        /// </summary>
        public long FromUserId
        {
            get
            {
                return this.fromUserId;
            }
            set
            {
                if (this.fromUserId != value)
                {
                    this.fromUserId = value;
                    base.RaisePropertyChanged<long>(() => FromUserId);
                }
            }
        }
        public string FromCompany
        {
            get
            {
                return this.fromCompany;
            }
            set
            {
                if (this.fromCompany != value)
                {
                    this.fromCompany = value;
                    base.RaisePropertyChanged<string>(() => FromCompany);
                }
            }
        }
        public long ToUserId
        {
            get
            {
                return this.toUserId;
            }
            set
            {
                if (this.toUserId != value)
                {
                    this.toUserId = value;
                    base.RaisePropertyChanged<long>(() => ToUserId);
                }
            }
        }
        public string ToCompany
        {
            get
            {
                return this.toCompany;
            }
            set
            {
                if (this.toCompany != value)
                {
                    this.toCompany = value;
                    base.RaisePropertyChanged<string>(() => ToCompany);
                }
            }
        }
        /// <summary>
        /// Stored as set. Nothing here sums StockFlowItems, and TotalAmount and TotalPaidQuantity
        /// are likewise independent values.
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
        public decimal TotalAmount
        {
            get
            {
                return this.totalAmount;
            }
            set
            {
                if (this.totalAmount != value)
                {
                    this.totalAmount = value;
                    base.RaisePropertyChanged<decimal>(() => TotalAmount);
                }
            }
        }
        public decimal TotalPaidQuantity
        {
            get
            {
                return this.totalPaidQuantity;
            }
            set
            {
                if (this.totalPaidQuantity != value)
                {
                    this.totalPaidQuantity = value;
                    base.RaisePropertyChanged<decimal>(() => TotalPaidQuantity);
                }
            }
        }
        public decimal? PaidMoney
        {
            get
            {
                return this.paidMoney;
            }
            set
            {
                // Compares old and new as nullable values: a change counts when the values differ
                // or when exactly one side is null. For example, null to 0 raises a change because
                // HasValue differs, even though both defaults are 0. 5 to 5 raises none.
                decimal? nullable = this.paidMoney;
                decimal? num2 = value;
                if (!((nullable.GetValueOrDefault() == num2.GetValueOrDefault()) && (nullable.HasValue == num2.HasValue)))
                {
                    this.paidMoney = value;
                    base.RaisePropertyChanged<decimal?>(() => PaidMoney);
                }
            }
        }
        /// <summary>
        /// VarianceConfirmation, NeedConfirm and IsSent are held as ints and only compared for
        /// change. This class attaches no meaning to their values.
        /// </summary>
        public int VarianceConfirmation
        {
            get
            {
                return this.varianceConfirmation;
            }
            set
            {
                if (this.varianceConfirmation != value)
                {
                    this.varianceConfirmation = value;
                    base.RaisePropertyChanged<int>(() => VarianceConfirmation);
                }
            }
        }
        public int NeedConfirm
        {
            get
            {
                return this.needConfirm;
            }
            set
            {
                if (this.needConfirm != value)
                {
                    this.needConfirm = value;
                    base.RaisePropertyChanged<int>(() => NeedConfirm);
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
        /// ConfirmedCashierName, ConfirmedRemarks and ConfirmedDatetime are independent strings.
        /// Setting one changes neither the others nor NeedConfirm or Status.
        /// </summary>
        public string ConfirmedCashierName
        {
            get
            {
                return this.confirmedCashierName;
            }
            set
            {
                if (this.confirmedCashierName != value)
                {
                    this.confirmedCashierName = value;
                    base.RaisePropertyChanged<string>(() => ConfirmedCashierName);
                }
            }
        }
        public string ConfirmedRemarks
        {
            get
            {
                return this.confirmedRemarks;
            }
            set
            {
                if (this.confirmedRemarks != value)
                {
                    this.confirmedRemarks = value;
                    base.RaisePropertyChanged<string>(() => ConfirmedRemarks);
                }
            }
        }
        public string ConfirmedDatetime
        {
            get
            {
                return this.confirmedDatetime;
            }
            set
            {
                if (this.confirmedDatetime != value)
                {
                    this.confirmedDatetime = value;
                    base.RaisePropertyChanged<string>(() => ConfirmedDatetime);
                }
            }
        }
        /// <summary>
        /// A plain long. This class neither looks up nor checks the request it refers to.
        /// </summary>
        public long ProductRequestId
        {
            get
            {
                return this.productRequestId;
            }
            set
            {
                if (this.productRequestId != value)
                {
                    this.productRequestId = value;
                    base.RaisePropertyChanged<long>(() => ProductRequestId);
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
        public int Status
        {
            get
            {
                return this.status;
            }
            set
            {
                if (this.status != value)
                {
                    this.status = value;
                    base.RaisePropertyChanged<int>(() => Status);
                }
            }
        }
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
        /// Computed on each read from Status: 0, 1 and 2 each map to a fixed Localizer.edr text,
        /// and any other value maps to an empty string. Setting Status raises a change only for
        /// Status, so this name is never announced as changed.
        /// </summary>
        public string StatusName
        {
            get
            {
                string result = string.Empty;
                if (this.Status == 0)
                {
                    result = Localizer.edr(-923173590);
                }
                else if (this.Status == 1)
                {
                    result = Localizer.edr(-923173161);
                }
                else if (this.Status == 2)
                {
                    result = Localizer.edr(-923173184);
                }
                return result;
            }
        }
        /// <summary>
        /// Replacing the list raises a change for this property. Adding or removing lines does not,
        /// since the collection reports those through its own CollectionChanged.
        /// </summary>
        public ObservableCollection<StockFlowItem> StockFlowItems
        {
            get
            {
                return this.stockFlowItems;
            }
            set
            {
                if (this.stockFlowItems != value)
                {
                    this.stockFlowItems = value;
                    base.RaisePropertyChanged<ObservableCollection<StockFlowItem>>(() => StockFlowItems);
                }
            }
        }
        #endregion
    }
}
