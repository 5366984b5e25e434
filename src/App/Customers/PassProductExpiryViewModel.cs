/*
 * Lists a customer's shopping card usages from ticketPaymentService.ListByTicket for a dialog. The
 * IsExpire flag switches the list between current entries and expired ones. The constructor hooks
 * the shared static HistoryItems collection and runs the first load. ExpireCommand flips IsExpire
 * and reloads, SearchCommand reloads, HistoryCommand passes a new ShoppingCardHistoryViewModel to
 * Messenger, and CloseCommand unhooks this instance. Each load clears HistoryItems and refills it
 * through FilterItem, which also prefixes Localizer.edr texts onto the rule names of the items it
 * checks.
 */
using Localizer = StringTable;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls.Dialogs;
using ToastNotifications.Messages;
using Dortetia.Pos.App.Sdk.Vo;
using System.Windows.Controls;

namespace App.Customers
{
    internal sealed class PassProductExpiryViewModel : SettingsViewModelBase
    {
        // Fields
        private TicketPaymentService ticketPaymentService;
        private SqliteStockFlowRepository stockFlowRepository;
        private RecordService3 expiryRuleService;
        private HistoryRepository historyRepository;
        private ShoppingCardService2 shoppingCardService;
        private bool isExpire;
        private Customer2 customer;
        private ShoppingCardUsage selectedItem;
        private RelayCommand searchCommand;
        private RelayCommand closeCommand;
        private RelayCommand historyCommand;
        private RelayCommand expireCommand;
        #region 常量
        /// <summary>
        /// A static field initializer runs inside the type's static constructor, so DeclaringType
        /// is this class. The token is therefore its full name followed by a Localizer.edr suffix.
        /// Receivers must register with this same string to get the messages that ShowHistory
        /// sends.
        /// </summary>
        public static readonly string NotificationToken = string.Concat(MethodBase.GetCurrentMethod().DeclaringType.FullName, Localizer.edr(-922832575));

        #endregion

        #region 对象

        /// <summary>
        /// Static and shared across instances; each constructor adds another CollectionChanged
        /// handler, which Close removes again.
        /// </summary>
        public static ObservableCollection<ShoppingCardUsage> HistoryItems= new ObservableCollection<ShoppingCardUsage>();
  
        #endregion

        #region 属性集
        public bool IsExpire
        {
            get
            {
                return this.isExpire;
            }
            set
            {
                if (this.isExpire != value)
                {
                    this.isExpire = value;
                    base.RaisePropertyChanged<bool>(()=>IsExpire);
                }
            }
        }
        /// <summary>
        /// The constructor assigns this before the first load. LoadItems reads Customer.Id on every
        /// load, so the value must stay non-null.
        /// </summary>
        public Customer2 Customer
        {
            get
            {
                return this.customer;
            }
            set
            {
                if (this.customer != value)
                {
                    this.customer = value;
                    base.RaisePropertyChanged<Customer2>(()=>Customer);
                }
            }
        }

        /// <summary>
        /// 选中的记录
        /// </summary>
        public ShoppingCardUsage SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                if (this.selectedItem != value)
                {
                    this.selectedItem = value;
                    base.RaisePropertyChanged<ShoppingCardUsage>(() => SelectedItem);
                }
            }
        }
        public RelayCommand SearchCommand
        {
            get
            {
                return this.searchCommand;
            }
            private set
            {
                this.searchCommand = value;
            }
        }

        public RelayCommand CloseCommand
        {
            get
            {
                return this.closeCommand;
            }
            private set
            {
                this.closeCommand = value;
            }
        }

        public RelayCommand HistoryCommand
        {
            get
            {
                return this.historyCommand;
            }
            private set
            {
                this.historyCommand = value;
            }
        }
        public RelayCommand ExpireCommand
        {
            get
            {
                return this.expireCommand;
            }
            private set
            {
                this.expireCommand = value;
            }
        }
        #endregion

        // Methods
        public PassProductExpiryViewModel(IDialogCoordinator dialogCoordinator, Customer2 customer) : base(dialogCoordinator)
        {
            stockFlowRepository = SqliteStockFlowRepository.GetInstance();
            ticketPaymentService = TicketPaymentService.GetInstance();
            expiryRuleService = RecordService3.GetInstance();
            historyRepository = HistoryRepository.GetInstance();
            shoppingCardService = ShoppingCardService2.GetInstance();
            SearchCommand = new RelayCommand(OnSearch, false);
            CloseCommand = new RelayCommand(OnClose, false);
            HistoryCommand = new RelayCommand(OnHistory, false);
            // None of the four commands has a canExecute delegate, so each one stays enabled.
            ExpireCommand = new RelayCommand(OnExpire);

            // The handler is hooked before Customer is set and Initialize runs, so items added by
            // the first load already get their PropertyChanged handlers. Close removes this
            // handler again.
            HistoryItems.CollectionChanged += new NotifyCollectionChangedEventHandler(OnCollectionChanged);
            this.Customer = customer;

            Initialize();
        }

        #region 事件
        private void ShowHistory()
        {
 
            // A new history view model is built for the same customer on each call. It is sent
            // over Messenger with NotificationToken only when its IsOpen is already true.
            // Recipients registered for NotificationMessage<object> with that token receive it.
            ShoppingCardHistoryViewModel view = new  ShoppingCardHistoryViewModel (DialogCoordinator.Instance,this.Customer);
            if(view.IsOpen)
                Messenger.Default.Send(new NotificationMessage<object>(view, PassProductExpiryViewModel.NotificationToken));
        }

        private void ToggleExpire()
        {
            // The flag changes before the reload because FilterItem reads IsExpire for every item.
            // For example, going from false to true swaps the list from unexpired entries to
            // expired ones.
            IsExpire = !IsExpire;
            LoadItems();
        }

        #endregion

        #region 集合事件

        /// <summary>
        /// Keeps one PropertyChanged subscription per item for this instance: removed items are
        /// unhooked and added items are hooked. Every item is cast to INotifyPropertyChanged, so an
        /// item that does not implement it throws here.
        /// </summary>
        private void OnCollectionChanged( object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.OldItems != null)
            {
                foreach (INotifyPropertyChanged item in args.OldItems)
                {
                    item.PropertyChanged -= new PropertyChangedEventHandler(OnItemPropertyChanged);
                }
            }
            if (args.NewItems != null)
            {
                foreach (INotifyPropertyChanged item in args.NewItems)
                {
                    item.PropertyChanged += new PropertyChangedEventHandler(OnItemPropertyChanged);
                }
            }
            OnItemsUpdated();
        }

        private void OnItemsUpdated()
        {
        }
        #endregion

        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            OnItemsUpdated();
        }

        private void Initialize()
        {
            LoadItems();
        }

        private void LoadItems()
        {
            // Clearing first drops everything from earlier loads, including items loaded by
            // another instance sharing this static collection. Each Add then raises
            // CollectionChanged into OnCollectionChanged.
            HistoryItems.Clear();
            // Where runs FilterItem over all items before ToList, so every rule-name prefix is
            // applied before any item is added.
            ticketPaymentService.ListByTicket(Customer.Id).Where(FilterItem).ToList().ForEach(delegate(ShoppingCardUsage m)
            {
                HistoryItems.Add(m);
            });
        }
        #region 关闭
        private void Close()
        {
            // IsOpen is cleared first. Then this instance's collection handler is removed, so
            // later changes to the shared list no longer reach it. Last, the item handlers it
            // attached to the current items are removed.
            IsOpen = false;

            HistoryItems.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnCollectionChanged);
            foreach (INotifyPropertyChanged item in HistoryItems)
            {
                item.PropertyChanged -= new PropertyChangedEventHandler(OnItemPropertyChanged);
            }
        }
        #endregion

        #region 命令

        private void OnSearch()
        {
            LoadItems();
        }

        private void OnClose()
        {
            this.Close();
        }

        private void OnHistory()
        {
            this.ShowHistory();
        }
        private void OnExpire()
        {
            this.ToggleExpire();
        }
        #endregion


        /// <summary>
        /// Decides whether an item belongs in the list and, along the way, edits its
        /// ShoppingCardRule.Name. A ValidStartTime later than now adds a prefix whether or not the
        /// item is kept. An empty or whitespace ExpireDateTime counts as never expiring: the item
        /// is kept when IsExpire is false and dropped when it is true. Otherwise the expiry is
        /// compared with now. For example, an expiry of yesterday with IsExpire true returns true,
        /// and every dated item checked in that branch gets a second prefix. An expiry exactly
        /// equal to now counts as unexpired.
        /// </summary>
        private bool FilterItem(ShoppingCardUsage e)
        {
            if (DateTime.Now.CompareTo(DateHelper.ParseDate(e.ValidStartTime)) < 0)
            {
                e.ShoppingCardRule.Name = Localizer.edr(-922829520) + e.ShoppingCardRule.Name;
            }
            if (string.IsNullOrWhiteSpace(e.ExpireDateTime))
                return !IsExpire;

            else
            {
                if (IsExpire)
                {
                    bool result = DateTime.Now.CompareTo(DateHelper.ParseDate(e.ExpireDateTime)) > 0;
                    e.ShoppingCardRule.Name = Localizer.edr(-922829535) + e.ShoppingCardRule.Name;
                    return result;

                }
				
                else
                {
                    return DateTime.Now.CompareTo(DateHelper.ParseDate(e.ExpireDateTime)) <= 0;

                }
			}
		}
    }
}
