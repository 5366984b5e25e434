/*
 * Backs a dialog that lists a customer's pass cards from the local entry store and runs refund,
 * consume and delay requests on the checked ones. Each command goes through a small On* handler to
 * a flow that validates the checked items, asks the user to confirm, shows a progress dialog and
 * runs a Submit* call on a worker task. Each Submit* call sets SubmitSuccessed in a finally block
 * and returns the server message; a successful flow sets Successed and closes the dialog. The card
 * list is a static collection that every instance shares. This view model hooks the list's change
 * events so that TotalPrice and TotalDescription follow the checked cards, and Close removes those
 * hooks. IsExpire chooses whether LoadPassProducts shows expired or current cards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls.Dialogs;
using Dortetia.Pos.App.Control;
using Dortetia.Pos.App.Sdk.Response.PassProduct;
using ToastNotifications.Messages;
namespace App.Customers {
    internal sealed class PassProductViewModel : SettingsViewModelBase {
        private readonly CashBackService     cashBackService;
        private readonly RecordService3   expiryRuleService;
        private readonly HistoryRepository   historyRepository;
        private readonly PassProductService  passProductService;
        private readonly EntryStore          entryStore;
        private readonly ProductDataService  productDataService;
        private readonly CashRecordService   cashRecordService;
        private          bool                isExpire;
        private          Customer2           customer;
        private          PassProductItem     selectedItem;
        /// <summary>
        /// Consume reads Guider.Id directly, so the field starts from Guide.GetNone() rather than
        /// null, and a consume can go through before any guide is picked.
        /// </summary>
        private          Guide               guider = Guide.GetNone();
        private          decimal             totalPrice;
        private          string              totalDescription;

        /// <summary>
        ///     初始化ViewModel
        /// </summary>
        public PassProductViewModel(IDialogCoordinator coordinator, Customer2 customer) : base(coordinator) {
            cashBackService    = CashBackService.GetInstance();
            expiryRuleService  = RecordService3.GetInstance();
            historyRepository  = HistoryRepository.GetInstance();
            passProductService = PassProductService.GetInstance();
            entryStore         = EntryStore.GetInstance();
            productDataService = ProductDataService.GetInstance();
            cashRecordService  = CashRecordService.GetInstance();
            {
                SearchCommand  = new RelayCommand(() => OnSearch());
                CloseCommand   = new RelayCommand(() => OnClose());
                RefundCommand  = new RelayCommand(() => OnRefund());
                DelayCommand   = new RelayCommand(() => OnDelay());
                ConsumeCommand = new RelayCommand(() => OnConsume());
                HistoryCommand = new RelayCommand(() => OnHistory());
                ExpireCommand  = new RelayCommand(() => OnExpire());

                // This handler is subscribed before Initialize loads the list, so each card added
                // gets its PropertyChanged handler and the totals are computed as cards arrive.
                // PassProducts is static, so the subscription stays on the shared collection until
                // Close removes it.
                PassProducts.CollectionChanged += OnPassProductsCollectionChanged;
            }
            // Customer must be set before Initialize, because LoadPassProducts reads Customer.Id
            // to fetch the entries.
            Customer = customer;

            Initialize();
        }

        /// <summary>
        /// Static field initializers run inside the type's static constructor, so DeclaringType is
        /// this class. Each token is therefore the class's full name plus a suffix, for example
        /// App.Customers.PassProductViewModel.ShowHistoryDialogMessage. Recipients registered with
        /// the same token receive the dialog view models sent below.
        /// </summary>
        public static readonly string HistoryMessageToken  = MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + "ShowHistoryDialogMessage";
        public static readonly string PasswordMessageToken = MethodBase.GetCurrentMethod().DeclaringType.FullName + "." + "ShowInputPasswordMessage";

        /// <summary>
        /// Because the field is static, one list is shared by all instances of this view model;
        /// every load clears and refills it.
        /// </summary>
        public static ObservableCollection<PassProductItem> PassProducts = new ObservableCollection<PassProductItem>();

        /// <summary>
        ///     是否过期
        /// </summary>
        public bool IsExpire {
            get { return isExpire; }
            // PropertyChanged is raised only on a real change. FilterPassProduct reads this flag
            // during a load, so whoever changes it must reload the list, as ToggleExpire does.
            set {
                if (isExpire != value) {
                    isExpire = value;
                    RaisePropertyChanged(() => IsExpire);
                }
            }
        }

        /// <summary>
        ///     顾客
        /// </summary>
        public Customer2 Customer {
            get { return customer; }
            set {
                if (customer != value) {
                    customer = value;
                    RaisePropertyChanged(() => Customer);
                }
            }
        }

        /// <summary>
        ///     被选中的
        /// </summary>
        public PassProductItem SelectedItem {
            get { return selectedItem; }
            set {
                if (selectedItem != value) {
                    selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                }
            }
        }

        /// <summary>
        ///     领队
        /// </summary>
        public Guide Guider {
            get { return guider; }
            set {
                if (guider != value) {
                    guider = value;
                    RaisePropertyChanged(() => Guider);
                }
            }
        }

        /// <summary>
        ///     饭卡总值
        /// </summary>
        public decimal TotalPrice {
            get { return totalPrice; }
            set {
                if (totalPrice != value) {
                    totalPrice = value;
                    RaisePropertyChanged(() => TotalPrice);
                }
            }
        }

        /// <summary>
        ///     饭卡总数量
        /// </summary>
        public string TotalDescription {
            get { return totalDescription; }
            set {
                if (totalDescription != value) {
                    totalDescription = value;
                    RaisePropertyChanged(() => TotalDescription);
                }
            }
        }

        /// <summary>
        ///     搜索
        /// </summary>
        public RelayCommand SearchCommand { get; private set; }

        /// <summary>
        ///     关闭
        /// </summary>
        public RelayCommand CloseCommand { get; private set; }

        /// <summary>
        ///     退卡
        /// </summary>
        public RelayCommand RefundCommand { get; private set; }

        /// <summary>
        ///     延期
        /// </summary>
        public RelayCommand DelayCommand { get; private set; }

        /// <summary>
        ///     消费
        /// </summary>
        public RelayCommand ConsumeCommand { get; private set; }

        /// <summary>
        ///     购卡历史
        /// </summary>
        public RelayCommand HistoryCommand { get; private set; }

        /// <summary>
        ///     过期
        /// </summary>
        public RelayCommand ExpireCommand { get; private set; }

        private void ShowHistory() {
            var historyViewModel = new PassProductHistoryViewModel(DialogCoordinator.Instance, Customer);
            // The message is sent only while the history view model reports IsOpen; it goes to
            // whichever recipient is registered for HistoryMessageToken.
            if (historyViewModel.IsOpen) {
                Messenger.Default.Send(new NotificationMessage<object>(historyViewModel, HistoryMessageToken));
            }
        }

        private void ToggleExpire() {
            // The flag is flipped first because FilterPassProduct reads it during the reload.
            IsExpire = !IsExpire;

            LoadPassProducts();
        }

        /// <summary>
        /// Detaches the handler from removed cards, attaches it to added ones, then recomputes, so
        /// the totals follow both list changes and edits such as checking a card.
        /// </summary>
        private void OnPassProductsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args) {
            if (args.OldItems != null) {
                foreach (var item in args.OldItems) {
                    ((INotifyPropertyChanged)item).PropertyChanged -= OnPassProductPropertyChanged;
                }
            }

            if (args.NewItems != null) {
                foreach (var item in args.NewItems) {
                    ((INotifyPropertyChanged)item).PropertyChanged += OnPassProductPropertyChanged;
                }
            }

            UpdateTotals();
        }

        /// <summary>
        /// Only checked items count. For example, checked cards priced 12.5 with 2 times left and 10
        /// with 1 time left give a TotalPrice of 35. TotalDescription joins each trimmed description
        /// and its times left with single spaces.
        /// </summary>
        private void UpdateTotals() {
            // ToList takes a snapshot before filtering. With nothing checked, Sum gives 0 and Join
            // below gives an empty string.
            TotalPrice = PassProducts.ToList().Where(af => af.IsChecked).ToList().Sum(af => af.PassProduct.Price * af.AvailableTimes);

            // In each part the count follows the trimmed description directly, so " A " with 2
            // times left and "B" with 1 give "A2 B1".
            TotalDescription = string.Join(" ", PassProducts.ToList().Where(af => af.IsChecked).ToList().Select(af => string.Format("{0}{1}", af.PassProduct.Description.Trim(), af.AvailableTimes)));
        }

        /// <summary>
        /// Any property change on a card triggers a full recompute, not only a change of its check
        /// state.
        /// </summary>
        private void OnPassProductPropertyChanged(object sender, PropertyChangedEventArgs args) {
            UpdateTotals();
        }

        private void Initialize() {
            LoadPassProducts();
        }

        private void LoadPassProducts() {
            // Clear raises a Reset event, so UpdateTotals runs on the empty list and both totals
            // drop to zero. Each Add afterwards raises its own event, which hooks that card and
            // recomputes the totals.
            PassProducts.Clear();

            // FilterPassProduct runs on every entry and may also prefix the entry's description,
            // so the filter changes the entries it looks at.
            entryStore.GetEntriesByType(Customer.Id).Where(FilterPassProduct).ToList().ForEach(af => PassProducts.Add(af));
        }

        private void Close() {
            // IsOpen is set to false first. The handlers are then removed from the shared static
            // list and from its current cards, so later loads no longer drive this instance's
            // totals.
            IsOpen = false;

            PassProducts.CollectionChanged -= OnPassProductsCollectionChanged;
            foreach (var item in PassProducts) {
                ((INotifyPropertyChanged)item).PropertyChanged -= OnPassProductPropertyChanged;
            }
        }

        /// <summary>
        ///     退卡
        /// </summary>
        private async void Refund() {
            // Time, cashier and customer are read on the calling thread before the work moves to a
            // worker task, which receives only these plain values.
            var currentTime = AppSession.GetInstance().CurrentDateTime;
            var cashierId   = AppContext.Cashier.Id;
            var refundIds   = new List<long>();
            var customerId  = Customer.Id;

            // Only the ids of checked cards are collected. With none checked, a warning is shown
            // and nothing is sent.
            PassProducts.ToList().Where(af => af.IsChecked).ToList().ForEach(af => refundIds.Add(af.Id));
            if (refundIds.Count <= 0) {
                notifier.ShowWarning("请勾选要操作的饭卡");
                return;
            }

            // Cancel is the default result, so the flow stops unless OK is chosen explicitly.
            if (MessageBox.Show("消费需要验证密码，是否继续？", "消费", MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel) == MessageBoxResult.Cancel) {
                return;
            }

            var refundMessage = string.Empty;

            // Passing false means the user cannot cancel the progress dialog; it shows the
            // still-empty message. SetIndeterminate switches it to an endless indicator.
            var controller = await dialogCoordinator.ShowProgressAsync(this, "正在验证", refundMessage, false, new MetroDialogSettings {ColorScheme = MetroDialogColorScheme.Inverted, AnimateShow = false, AnimateHide = false});
            controller.SetIndeterminate();
            // The closure assigns refundMessage on the worker thread. Both refundMessage and
            // SubmitSuccessed are read only after the await, once SubmitRefund has finished.
            var task = new Task(() => refundMessage = SubmitRefund(cashierId, currentTime, customerId, refundIds));
            task.Start();
            await task;
            await controller.CloseAsync();

            if (SubmitSuccessed) {
                notifier.ShowSuccess("延期成功");

                // Successed is set before Close, so it is already true when the dialog is marked
                // closed.
                Successed = true;

                Close();
            } else {
                notifier.ShowError("延期失败:" + refundMessage);
            }
        }

        /// <summary>
        /// Runs on the worker task. A null response fails on response.Successed inside the try and
        /// is caught. An exception from the service, the mapper or the store is logged and replaced
        /// by a failed response carrying the exception message, so the finally block always has a
        /// response to read.
        /// </summary>
        private string SubmitRefund(long cashierId, string currentTime, long customerId, List<long> refundIds) {
            PassProductRefundResponse response = null;
            try {
                response = passProductService.RefundPassProduct(cashierId, currentTime, customerId, refundIds);
                if (response.Successed) {
                    // Only after a successful reply are the refunded cards mapped from the
                    // response and deleted from the local entry store.
                    var records = SdkMapper.ToCustomerPassProductList(response.GetPassProductRefunds());
                    entryStore.DeleteEntries(records);
                }
            } catch (Exception ex) {
                logger.Error(ex);
                response = new PassProductRefundResponse {Successed = false, Msg = ex.Message};
            } finally {
                SubmitSuccessed = response.Successed;
            }

            return response.Msg;
        }

        /// <summary>
        ///     消费
        /// </summary>
        private async void Consume() {
            var currentTime     = AppSession.GetInstance().CurrentDateTime;
            var cashierId       = AppContext.Cashier.Id;
            var guiderId        = Guider.Id;
            var customerId      = Customer.Id;
            // The checked items are kept here instead of just their ids, because the later checks
            // need each item's Enable state and AvailableTimes.
            var consumableItems = PassProducts.ToList().Where(af => af.IsChecked).ToList();

            if (consumableItems.Count <= 0) {
                notifier.ShowWarning("请勾选要操作的饭卡");
                return;
            }

            // If any checked card is disabled (refunded), the whole operation is rejected.
            var item = consumableItems.FirstOrDefault(af => af.Enable == EntityBase.ENABLE_DISABLED);
            if (item != null) {
                notifier.ShowWarning(item.PassProduct.Description + "已退卡");
                return;
            }

            if (MessageBox.Show("退卡需要验证密码，是否继续？", "退卡", MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel) == MessageBoxResult.Cancel) {
                return;
            }

            // The password step runs only when the customer has a non-blank password and
            // GetAuthState(111) returns a true Value; otherwise it is skipped.
            if (!string.IsNullOrWhiteSpace(Customer.Password)) {
                var authState = GetAuthState(111);
                if (authState.Value) {
                    var passwordDialog = new CustomerInfoDialog(DialogCoordinator.Instance, Customer);
                    // Messenger.Default.Send delivers to registered recipients synchronously, so
                    // passwordDialog.Successed is read after they have handled the message. A
                    // false result ends the flow.
                    Messenger.Default.Send(new NotificationMessage<object>(passwordDialog, PasswordMessageToken));
                    if (!passwordDialog.Successed) {
                        return;
                    }
                }
            }

            // quantity seeds the input box with 1 and is then overwritten by TryParse.
            var quantity = 1;

            var inputDialog = new UserInputDialog("退卡", "请输入退卡数量", quantity.ToString());
            if (inputDialog.ShowDialog() != true) {
                return;
            }

            // Blank, non-numeric, zero or negative input is rejected; for example "0" or "abc"
            // shows the warning and sends nothing.
            if (!int.TryParse(inputDialog.Answer, out quantity) || quantity <= 0) {
                notifier.ShowWarning("退卡数量请输入有效的数字");
                return;
            }

            // Every checked card must have at least the entered quantity left. With quantity 3, a
            // checked card with 2 times left stops the whole operation and is named in the
            // warning.
            item = consumableItems.FirstOrDefault(af => af.AvailableTimes < quantity);
            if (item != null) {
                notifier.ShowWarning(item.PassProduct.Description + "剩余数量不足");
                return;
            }

            var consumeMessage = string.Empty;

            var controller = await dialogCoordinator.ShowProgressAsync(this, "正在退卡", consumeMessage, false, new MetroDialogSettings {ColorScheme = MetroDialogColorScheme.Inverted, AnimateShow = false, AnimateHide = false});
            controller.SetIndeterminate();
            // The ids come from the same checked list that passed the checks above.
            var task = new Task(() => consumeMessage = SubmitConsume(cashierId, guiderId, currentTime, quantity, customerId, consumableItems.Select(af => af.Id).ToList()));
            task.Start();
            await task;
            await controller.CloseAsync();

            if (SubmitSuccessed) {
                notifier.ShowSuccess("退卡成功");

                Successed = true;

                Close();
            } else {
                notifier.ShowError("退卡失败:" + consumeMessage);
            }
        }

        /// <summary>
        /// Handles errors the same way as SubmitRefund: failures and exceptions become a failed
        /// response whose Msg is returned. On success the local store is updated through
        /// ReplaceLinks with the same arguments that were sent to the server.
        /// </summary>
        private string SubmitConsume(long cashierId, long guiderId, string currentTime, int quantity, long customerId, List<long> consumeIds) {
            PassProductConsumeResponse response = null;
            try {
                response = passProductService.ConsumePassProduct(cashierId, guiderId, currentTime, quantity, customerId, consumeIds);
                if (response.Successed) {
                    entryStore.ReplaceLinks(cashierId, guiderId, currentTime, quantity, customerId, consumeIds);
                }
            } catch (Exception ex) {
                logger.Error(ex);
                response = new PassProductConsumeResponse {Successed = false, Msg = ex.Message};
            } finally {
                SubmitSuccessed = response.Successed;
            }

            return response.Msg;
        }

        /// <summary>
        ///     延期
        /// </summary>
        private async void Delay() {
            var currentTime = AppSession.GetInstance().CurrentDateTime;
            var cashierId   = AppContext.Cashier.Id;
            var delayIds    = new List<long>();
            var customerId  = Customer.Id;

            PassProducts.ToList().Where(af => af.IsChecked).ToList().ForEach(af => delayIds.Add(af.Id));
            if (delayIds.Count <= 0) {
                notifier.ShowWarning("请勾选要操作的饭卡");
                return;
            }

            // This checks every loaded card, checked or not. Any disabled (refunded) card blocks
            // the operation.
            var item = PassProducts.ToList().FirstOrDefault(af => af.Enable == EntityBase.ENABLE_DISABLED);
            if (item != null) {
                notifier.ShowWarning("请勾选要操作的" + item.PassProduct.Description + "已退卡");
                return;
            }

            // The answer is parsed as the number of days passed to the delay request; the box
            // starts at 1.
            var inputDialog = new UserInputDialog("消费", "请输入消费数量", "1");
            if (inputDialog.ShowDialog() != true) {
                return;
            }

            int delayDays;
            // Zero, negative or non-numeric input is rejected before any request is made.
            if (!int.TryParse(inputDialog.Answer, out delayDays) || delayDays <= 0) {
                notifier.ShowWarning("消费数量请输入有效的数字");
                return;
            }

            var delayMessage = string.Empty;

            var controller = await dialogCoordinator.ShowProgressAsync(this, "正在消费", delayMessage, false, new MetroDialogSettings {ColorScheme = MetroDialogColorScheme.Inverted, AnimateShow = false, AnimateHide = false});
            controller.SetIndeterminate();
            // SubmitDelay runs on a worker task; delayMessage and SubmitSuccessed are read only
            // after the await.
            var task = new Task(() => delayMessage = SubmitDelay(cashierId, currentTime, delayDays, customerId, delayIds));
            task.Start();
            await task;
            await controller.CloseAsync();

            if (SubmitSuccessed) {
                notifier.ShowSuccess("消费成功");

                Successed = true;

                Close();
            } else {
                notifier.ShowError("消费失败:" + delayMessage);
            }
        }

        /// <summary>
        /// The server returns the affected cards. They are mapped and updated in the local store
        /// only on success.
        /// </summary>
        private string SubmitDelay(long cashierId, string currentTime, int delayDays, long customerId, List<long> delayIds) {
            PassProductDelayResponse response = null;
            try {
                // A null response, or an exception from the service, the mapper or RemoveEntries,
                // ends in the catch and becomes a failed response.
                response = passProductService.DelayPassProduct(cashierId, currentTime, delayDays, customerId, delayIds);
                if (response.Successed) {
                    var items = SdkMapper.ToCustomerPassProductList(response.GetDelayedPassProducts());
                    entryStore.RemoveEntries(items);
                }
            } catch (Exception ex) {
                logger.Error(ex);
                response = new PassProductDelayResponse {Successed = false, Msg = ex.Message};
            } finally {
                SubmitSuccessed = response.Successed;
            }

            return response.Msg;
        }

        /// <summary>
        /// Reloads the list with the current IsExpire filter; no search text is involved.
        /// </summary>
        private void OnSearch() {
            LoadPassProducts();
        }

        private void OnClose() {
            Close();
        }

        private void OnRefund() {
            Refund();
        }

        private void OnDelay() {
            Delay();
        }

        private void OnConsume() {
            Consume();
        }

        private void OnHistory() {
            ShowHistory();
        }

        private void OnExpire() {
            ToggleExpire();
        }

        /// <summary>
        /// Decides whether an entry is listed, and tags the entry's description along the way.
        /// </summary>
        private bool FilterPassProduct(PassProductItem item) {
            // An entry whose start time is still in the future gets the [未生效] prefix, but the
            // prefix alone does not filter it out.
            if (DateTime.Now.CompareTo(DateHelper.ParseDate(item.ValidStartTime)) < 0) {
                item.PassProduct.Description = "[未生效]" + item.PassProduct.Description;
            }

            // Entries with no expiry date are listed only in the non-expired view.
            if (string.IsNullOrWhiteSpace(item.ExpireDate)) {
                return !IsExpire;
            }

            // In the expired view, the [已过期] prefix is added before the date test, so entries that
            // are still valid get it too, even though they return false and are dropped. An expiry
            // one day in the past gives a positive comparison, and that entry is kept.
            if (IsExpire) {
                var expired = DateTime.Now.CompareTo(DateHelper.ParseDate(item.ExpireDate)) > 0;
                item.PassProduct.Description = "[已过期]" + item.PassProduct.Description;

                return expired;
            }

            // Otherwise an entry counts as current up to and including its expiry time: equal
            // times compare as 0 and are kept.
            return DateTime.Now.CompareTo(DateHelper.ParseDate(item.ExpireDate)) <= 0;
        }
    }
}
