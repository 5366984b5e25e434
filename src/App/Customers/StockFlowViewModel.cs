/*
 * Drives a stock-in entry screen built around one StockFlowRecord with stock flow type 12. If the
 * user holds purchase authorization, the constructor fills the shared Suppliers list, reloads a
 * stored type-12 record or starts a new one, and resets its header. Collection and item change
 * events keep the header totals current and drop lines whose quantity falls to zero or below. Next
 * collects payment details through a Messenger-shown dialog, then Finish sends the record on a
 * background task through StockFlowService. Close saves any record not yet sent through the local
 * repository, and OnKeyDown maps keys onto the same commands.
 */
using Localizer = StringTable;
namespace App.Customers
{
    using GalaSoft.MvvmLight.CommandWpf;
    using GalaSoft.MvvmLight.Messaging;
    using MahApps.Metro.Controls.Dialogs;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    internal sealed class StockFlowViewModel : SettingsViewModelBase
    {
        /// <summary>
        /// Singletons fetched once in the constructor and used for every later lookup and save.
        /// </summary>
        private StockFlowRepository stockFlowRepository;
        private ProductRepository3 productRepository;
        private CategoryService categoryService;
        private EntityRepository supplierRepository;
        private ProductService2 productService;
        private StockFlowService stockFlowService;
        private string barcode;
        private StockFlowRecord stockFlow;
        private StockFlowItem selectedItem;
        private int printOption;
        private OperateKind operate;
        private RelayCommand scanBarcodeCommand;
        private RelayCommand printLabelCommand;
        private RelayCommand closeCommand;
        private RelayCommand clearCommand;
        private RelayCommand deleteItemCommand;
        private RelayCommand nextCommand;
        private RelayCommand helpCommand;
        /// <summary>
        /// In a static field initializer GetCurrentMethod is the type's static initializer, so
        /// DeclaringType is this class; each token pairs its full name with a localized suffix, and
        /// the view tells dialogs apart by the token each NotificationMessage carries.
        /// </summary>
        public static readonly string LookupMessageToken = $"{MethodBase.GetCurrentMethod().DeclaringType.FullName}{Localizer.edr(-922823521)}";
        public static readonly string ReceiptMessageToken = $"{MethodBase.GetCurrentMethod().DeclaringType.FullName}{Localizer.edr(-922824388)}";
        public static readonly string PaymentMessageToken = $"{MethodBase.GetCurrentMethod().DeclaringType.FullName}{Localizer.edr(-922823515)}";
        public static readonly string HelpMessageToken = $"{MethodBase.GetCurrentMethod().DeclaringType.FullName}{Localizer.edr(-922831846)}";
        /// <summary>
        /// Public and static, so every instance shares one list, which is emptied and refilled
        /// whenever an authorized instance is constructed; AddProduct and InitStockFlowItem look
        /// suppliers up here.
        /// </summary>
        public static ObservableCollection<Supplier> Suppliers = new ObservableCollection<Supplier>();

        public StockFlowViewModel(IDialogCoordinator coordinator) : base(coordinator)
        {
            this.stockFlowRepository = StockFlowRepository.GetInstance();
            this.productRepository = ProductRepository3.GetInstance();
            this.categoryService = CategoryService.GetInstance();
            this.supplierRepository = EntityRepository.GetInstance();
            this.productService = ProductService2.GetInstance();
            this.stockFlowService = StockFlowService.GetInstance();
            this.ScanBarcodeCommand = new RelayCommand(new Action(this.ScanBarcode_Invoked), false);
            this.CloseCommand = new RelayCommand(new Action(this.Close_Invoked), false);
            this.ClearCommand = new RelayCommand(new Action(this.Clear_Invoked), new Func<bool>(this.Clear_CanExecute), false);
            this.DeleteItemCommand = new RelayCommand(new Action(this.DeleteItem_Invoked), new Func<bool>(this.DeleteItem_CanExecute), false);
            this.NextCommand = new RelayCommand(new Action(this.Next_Invoked), new Func<bool>(this.Next_CanExecute), false);
            this.PrintLabelCommand = new RelayCommand(new Action(this.PrintLabel_Invoked), new Func<bool>(this.PrintLabel_CanExecute), false);
            this.HelpCommand = new RelayCommand(new Action(this.Help_Invoked), false);
            // Without purchase authorization the constructor only warns and sets IsOpen to false,
            // so StockFlow stays null, no handlers are attached and Suppliers is left as it was.
            if (!base.HasFrontendPurchaseAuth)
            {
                MessageBox.Show("当前进货POS机登录的账号没有进货权限\n如果需要进行进货操作\n请登录1号账号再进行操作", "比比赢POS", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.IsOpen = false;
            }
            else
            {
                List<Supplier> source = this.supplierRepository.GetAll();
                // A placeholder with ID_NONE and a "please select" name goes first, so a supplier
                // picker can show no choice; it stays in Suppliers beside the real suppliers.
                source.Insert(0, new Supplier { Id = EntityBase.ID_NONE, Name = "请选择" });
                // Clearing and re-adding keeps the same ObservableCollection instance, so bindings
                // that already hold it see the new contents through change notifications.
                Suppliers.Clear();
                source.ForEach(s => Suppliers.Add(s));
                this.PrintOption = this.SettingStore.GetPrintOption();
                // Asks the repository for a record by the same type value 12 that InitStockFlow
                // stamps, so a record stored by FinishLocal can be loaded again; when the
                // repository returns null a new empty record is started.
                this.StockFlow = this.stockFlowRepository.GetStockFlow(12);
                if (this.StockFlow == null)
                {
                    this.StockFlow = new StockFlowRecord();
                }
                // Runs before any handler is attached, so notifications raised while existing
                // lines get their units and suppliers reset reach no handler and cause no removals
                // or total updates.
                this.InitStockFlow();
                // The collection is watched here, and items that were already in the draft get
                // the same PropertyChanged handler that items added later receive.
                this.StockFlow.StockFlowItems.CollectionChanged += new NotifyCollectionChangedEventHandler(this.StockFlowItems_CollectionChanged);
                foreach (StockFlowItem existingItem in this.StockFlow.StockFlowItems)
                {
                    ((INotifyPropertyChanged) existingItem).PropertyChanged += new PropertyChangedEventHandler(this.StockFlowItem_PropertyChanged);
                }
                // A reloaded record opens with its first line selected; an empty one opens with no
                // selection.
                this.SelectedItem = (this.StockFlow.StockFlowItems.Count > 0) ? this.StockFlow.StockFlowItems[0] : null;
            }
        }

        public string Barcode
        {
            get => this.barcode;
            set
            {
                if (this.barcode != value)
                {
                    this.barcode = value;
                    this.RaisePropertyChanged(() => this.Barcode);
                }
            }
        }

        public StockFlowRecord StockFlow
        {
            get => this.stockFlow;
            private set
            {
                if (this.stockFlow != value)
                {
                    this.stockFlow = value;
                    this.RaisePropertyChanged(() => this.StockFlow);
                }
            }
        }

        /// <summary>
        /// Set by the list binding, by AddProduct, DeleteItem and the arrow keys;
        /// DeleteItem_CanExecute depends on it being non-null.
        /// </summary>
        public StockFlowItem SelectedItem
        {
            get => this.selectedItem;
            set
            {
                if (this.selectedItem != value)
                {
                    this.selectedItem = value;
                    this.RaisePropertyChanged(() => this.SelectedItem);
                }
            }
        }

        /// <summary>
        /// Unlike the properties above, PrintOption and Operate raise no change notification when
        /// set.
        /// </summary>
        public int PrintOption
        {
            get => this.printOption;
            set => this.printOption = value;
        }

        /// <summary>
        /// Copied from the payment dialog in Next; Finish uses 0 for the purchase sync title and
        /// any other value for the purchase-return sync title.
        /// </summary>
        public OperateKind Operate
        {
            get => this.operate;
            set => this.operate = value;
        }

        public RelayCommand ScanBarcodeCommand
        {
            get => this.scanBarcodeCommand;
            private set => this.scanBarcodeCommand = value;
        }

        public RelayCommand PrintLabelCommand
        {
            get => this.printLabelCommand;
            private set => this.printLabelCommand = value;
        }

        public RelayCommand CloseCommand
        {
            get => this.closeCommand;
            private set => this.closeCommand = value;
        }

        public RelayCommand ClearCommand
        {
            get => this.clearCommand;
            private set => this.clearCommand = value;
        }

        public RelayCommand DeleteItemCommand
        {
            get => this.deleteItemCommand;
            private set => this.deleteItemCommand = value;
        }

        public RelayCommand NextCommand
        {
            get => this.nextCommand;
            private set => this.nextCommand = value;
        }

        public RelayCommand HelpCommand
        {
            get => this.helpCommand;
            private set => this.helpCommand = value;
        }

        /// <summary>
        /// Turns whatever record was loaded into a fresh unsent one: Id goes back to ID_NONE, every
        /// timestamp becomes the session's current time, the current cashier is stored as both
        /// cashier and confirmer, and only an existing Uid survives. Each line then gets its unit
        /// choices reloaded and its supplier rebound through InitStockFlowItem.
        /// </summary>
        private void InitStockFlow()
        {
            Operator cashier = AppSession.GetInstance().Cashier;
            string now = AppSession.GetInstance().CurrentDateTime;
            if (string.IsNullOrWhiteSpace(this.StockFlow.Uid))
            {
                this.StockFlow.Uid = GuidHelper.GenerateGuid();
            }
            this.StockFlow.Id = EntityBase.ID_NONE;
            this.StockFlow.Enable = EntityBase.ENABLE_ENABLED;
            this.StockFlow.CreatedDate = now;
            this.StockFlow.UpdatedDate = now;
            this.StockFlow.Datetime = now;
            this.StockFlow.CashierName = cashier.Name;
            this.StockFlow.IsSent = 0;
            this.StockFlow.StockFlowType = 12;
            this.StockFlow.NeedConfirm = 0;
            this.StockFlow.ConfirmedCashierName = cashier.Name;
            this.StockFlow.ConfirmedDatetime = now;
            this.StockFlow.Status = 1;
            this.StockFlow.IsSent = 0;
            // ToList turns the lines into a List so that List.ForEach can hand each one to
            // InitStockFlowItem.
            this.StockFlow.StockFlowItems.ToList().ForEach(new Action<StockFlowItem>(this.InitStockFlowItem));
        }

        /// <summary>
        /// Keeps subscriptions in step with membership: removed lines are unhooked and added lines
        /// hooked, so edits to any line in the collection reach StockFlowItem_PropertyChanged.
        /// Totals are recomputed after every collection change, including Clear.
        /// </summary>
        private void StockFlowItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (object oldItem in e.OldItems)
                {
                    ((INotifyPropertyChanged) oldItem).PropertyChanged -= new PropertyChangedEventHandler(this.StockFlowItem_PropertyChanged);
                }
            }
            if (e.NewItems != null)
            {
                foreach (object newItem in e.NewItems)
                {
                    ((INotifyPropertyChanged) newItem).PropertyChanged += new PropertyChangedEventHandler(this.StockFlowItem_PropertyChanged);
                }
            }
            this.UpdateTotals();
        }

        /// <summary>
        /// Every property change on a watched line ends here. A quantity of zero or less removes
        /// the line whatever property changed; that removal raises CollectionChanged, which unhooks
        /// the line and recomputes totals before this method carries on.
        /// </summary>
        private void StockFlowItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            StockFlowItem item = sender as StockFlowItem;
            if (item.Quantity <= 0M)
            {
                this.StockFlow.StockFlowItems.Remove(item);
            }
            // When the notified property matches the localized name, and both the old and the new
            // unit conversion exist with the new one a real entry, the quantity is rescaled so the
            // amount in base units stays the same: old ExchangeQuantity 12 with quantity 2,
            // switched to ExchangeQuantity 1, gives 12 × 2 / 1 = 24.
            if ((e.PropertyName == Localizer.edr(-922823993)) && (item.OldProductUnitExchange != null) && (item.ProductUnitExchange != null) && (item.ProductUnitExchange.Id > EntityBase.ID_NONE))
            {
                decimal quantity = (item.OldProductUnitExchange.ExchangeQuantity * item.Quantity) / item.ProductUnitExchange.ExchangeQuantity;
                item.Quantity = quantity;
            }
            this.UpdateTotals();
        }

        private void ClearItems()
        {
            // Clear raises CollectionChanged, whose handler recomputes both totals to 0.
            this.StockFlow.StockFlowItems.Clear();
        }

        private void DeleteItem()
        {
            this.StockFlow.StockFlowItems.Remove(this.SelectedItem);
            // The selection moves to the last remaining line rather than to a neighbour of the
            // deleted one, or to null once the list is empty.
            this.SelectedItem = this.StockFlow.StockFlowItems.LastOrDefault<StockFlowItem>();
        }

        /// <summary>
        /// Closes only when no custom dialog is showing, reading Result to block until the lookup
        /// completes. A record with IsSent other than 1 is saved locally first; after a successful
        /// sync FinishSync has set IsSent to 1, so the Close called from Finish skips that save.
        /// </summary>
        private void Close()
        {
            Task<CustomDialog> currentDialog = this.dialogCoordinator.GetCurrentDialogAsync<CustomDialog>(this);
            if ((currentDialog.Result == null) || !currentDialog.Result.IsVisible)
            {
                if ((this.StockFlow != null) && (this.StockFlow.IsSent != 1))
                {
                    this.FinishLocal();
                }
                this.IsOpen = false;
            }
        }

        /// <summary>
        /// Resolves the typed or scanned code to a single product. No match warns and empties the
        /// box, one match is added at once, and among several matches an exact barcode match wins;
        /// otherwise a product search dialog seeded with the code lets the user pick.
        /// </summary>
        private void ScanBarcode()
        {
            if (string.IsNullOrWhiteSpace(this.Barcode))
            {
                return;
            }
            // Trimming before the lookup and before the exact comparison below means stray spaces
            // from a scanner do not block a match.
            this.Barcode = this.Barcode.Trim();
            List<Product2> products = this.productRepository.FindProductEnableByBarcode(this.Barcode);
            if (products.Count <= 0)
            {
                MessageBox.Show(Localizer.edr(-922826964), Localizer.edr(-922823615), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.Barcode = string.Empty;
                return;
            }
            if (products.Count == 1)
            {
                // The product's own barcode is passed on, and AddProduct looks the product up
                // again by it.
                this.AddProduct(products[0].Barcode);
                this.Barcode = string.Empty;
                return;
            }
            foreach (Product2 product in products)
            {
                if (this.Barcode.Equals(product.Barcode))
                {
                    this.AddProduct(product.Barcode);
                    this.Barcode = string.Empty;
                    return;
                }
            }
            ProductSearchViewModel search = new ProductSearchViewModel(DialogCoordinator.Instance) { Keyword = this.Barcode };
            // If the search view model is not open straight after construction, the lookup stops
            // and the code stays in the box.
            if (!search.IsOpen)
            {
                return;
            }
            // Messenger.Default.Send calls the registered recipient synchronously, so SelectedItem
            // is read only after the recipient returns; with no item picked nothing is added and
            // the box keeps its text.
            Messenger.Default.Send(new NotificationMessage<object>(search, LookupMessageToken));
            if (search.SelectedItem != null)
            {
                this.AddProduct(search.SelectedItem.Barcode);
                this.Barcode = string.Empty;
            }
        }

        /// <summary>
        /// Adds one unit of the product with this barcode to the record and selects its line. A
        /// barcode with no product is ignored without a message, and a disabled product only shows
        /// a warning.
        /// </summary>
        private void AddProduct(string barcode)
        {
            Product2 product = this.productRepository.FindByBarcode(barcode);
            if (product == null)
            {
                return;
            }
            if (product.Enable != EntityBase.ENABLE_ENABLED)
            {
                MessageBox.Show(Localizer.edr(-922828605), Localizer.edr(-922823615), MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
                return;
            }
            // A line that already holds this barcode is reused, so scanning the same product three
            // times gives one line with quantity 3.
            StockFlowItem item = this.StockFlow.StockFlowItems.FirstOrDefault(x => string.Equals(x.Product.Barcode, barcode));
            if (item == null)
            {
                // FirstOrDefault gives null when the product's supplier Id is not in Suppliers,
                // and the line then has no supplier.
                Supplier supplier = Suppliers.FirstOrDefault(s => s.Id == product.Supplier.Id);
                decimal price = product.BuyPrice;
                item = new StockFlowItem { Uid = GuidHelper.GenerateGuid(), Product = product, Supplier = supplier, Price = price, Quantity = 1M };
                // Units are loaded before Add, so the line is complete when CollectionChanged
                // hooks it and recomputes totals.
                this.LoadProductUnitExchange(item);
                this.StockFlow.StockFlowItems.Add(item);
            }
            else
            {
                // Incrementing raises the line's PropertyChanged, which also recomputes totals
                // through the handler.
                item.Quantity++;
            }
            this.SelectedItem = item;
            // UpdateTotals recomputes from scratch, so calling it again here after the handlers
            // have run gives the same result.
            this.UpdateTotals();
        }

        /// <summary>
        /// Gives a line its list of unit conversions and selects one. A product with no conversions
        /// gets a single placeholder with ExchangeQuantity 1, so that line's quantities count
        /// one-to-one with base units.
        /// </summary>
        private void LoadProductUnitExchange(StockFlowItem item)
        {
            List<ProductUnitConversion> exchanges = this.productService.LoadProductsWithUnitNames(item.Product.Id);
            ProductUnitConversion none = null;
            if (exchanges.Count <= 0)
            {
                none = new ProductUnitConversion { Id = EntityBase.ID_NONE, ProductUnitName = "请选择", ExchangeQuantity = 1M };
                exchanges.Insert(0, none);
            }
            ProductUnitConversion selected = null;
            // First keeps the item's existing unit, then tries the unit named "件", then falls back
            // to what CollectionHelper.FirstOrNull returns from the list.
            if ((item.ProductUnitExchange != null) && (item.ProductUnitExchange.Id > EntityBase.ID_NONE))
            {
                selected = exchanges.FirstOrDefault(x => x.Id == item.ProductUnitExchange.Id);
            }
            if (selected == null)
            {
                selected = exchanges.FirstOrDefault(x => string.Equals(x.ProductUnitName, "件"));
            }
            if (selected == null)
            {
                selected = CollectionHelper.FirstOrNull(exchanges);
            }
            item.ProductUnitExchange = selected;
            // Each call assigns a new ObservableCollection copy, replacing any list the line had
            // before.
            item.ProductUnitExchanges = new ObservableCollection<ProductUnitConversion>(exchanges);
        }

        /// <summary>
        /// Recomputes both header totals over all lines; lines of 2 × 3.50 and 1 × 10 give quantity
        /// 3 and amount 17.00, and an empty list gives 0 and 0.
        /// </summary>
        private void UpdateTotals()
        {
            decimal totalQuantity = 0M;
            decimal totalAmount = 0M;
            foreach (StockFlowItem item in this.StockFlow.StockFlowItems)
            {
                totalQuantity += item.Quantity;
                totalAmount += item.Price * item.Quantity;
            }
            this.StockFlow.TotalQuantity = totalQuantity;
            this.StockFlow.TotalAmount = totalAmount;
        }

        /// <summary>
        /// The payment dialog starts from the record's current paid money and remarks; only a
        /// successful dialog copies its values back and starts Finish, so a cancelled one leaves
        /// the record unchanged.
        /// </summary>
        private void Next()
        {
            PaymentDialogViewModel payment = new PaymentDialogViewModel(DialogCoordinator.Instance, this.StockFlow.PaidMoney, this.StockFlow.Remarks);
            Messenger.Default.Send(new NotificationMessage<object>(payment, PaymentMessageToken));
            if (payment.Successed)
            {
                this.StockFlow.PaidMoney = payment.PaidMoney;
                this.StockFlow.Remarks = payment.Remarks;
                this.Operate = payment.Operate;
                this.Finish();
            }
        }

        /// <summary>
        /// Shows a non-cancelable indeterminate progress dialog while FinishSync runs on a separate
        /// task; the lambda captures message, which then holds the response or exception text. Each
        /// await resumes on the calling context, so the message boxes and Close run on the UI
        /// thread, and SubmitSuccessed, set in FinishSync's finally, chooses between the success
        /// and failure paths.
        /// </summary>
        private async void Finish()
        {
            string title = (0 == this.Operate) ? "进货单同步" : "进货退货单同步";
            string message = string.Empty;
            ProgressDialogController controller = await this.dialogCoordinator.ShowProgressAsync(this, title, message, false, new MetroDialogSettings { ColorScheme = MetroDialogColorScheme.Inverted, AnimateShow = false, AnimateHide = false });
            controller.SetIndeterminate();
            Task task = new Task(() => message = this.FinishSync());
            task.Start();
            await task;
            await controller.CloseAsync();
            if (this.SubmitSuccessed)
            {
                MessageBox.Show(title + "成功", title, MessageBoxButton.OK);
                this.Successed = true;
                this.Close();
            }
            else
            {
                MessageBox.Show(title + "失败！可能原因：" + message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Readies the lines for saving or sending: missing Uids are filled in, each line is
        /// enabled and stamped with the header's dates, and PaidQuantity is set equal to Quantity.
        /// The three header totals are rebuilt, so TotalPaidQuantity equals TotalQuantity after
        /// this call.
        /// </summary>
        private void InitStatistics()
        {
            decimal totalQuantity = 0M;
            decimal totalAmount = 0M;
            decimal totalPaidQuantity = 0M;
            foreach (StockFlowItem detail in this.StockFlow.StockFlowItems)
            {
                if (string.IsNullOrWhiteSpace(detail.Uid))
                {
                    detail.Uid = GuidHelper.GenerateGuid();
                }
                detail.Enable = EntityBase.ENABLE_ENABLED;
                detail.CreatedDate = this.StockFlow.CreatedDate;
                detail.UpdatedDate = this.StockFlow.UpdatedDate;
                detail.PaidQuantity = detail.Quantity;
                totalQuantity += detail.Quantity;
                totalAmount += detail.Quantity * detail.Price;
                totalPaidQuantity += detail.PaidQuantity;
            }
            this.StockFlow.TotalQuantity = totalQuantity;
            this.StockFlow.TotalAmount = totalAmount;
            this.StockFlow.TotalPaidQuantity = totalPaidQuantity;
        }

        /// <summary>
        /// Saves the record through the repository without sending it, leaving IsSent as it is;
        /// SubmitSuccessed is set true and an empty message is returned in the same string form
        /// FinishSync uses.
        /// </summary>
        private string FinishLocal()
        {
            this.InitStatistics();
            this.stockFlowRepository.UpsertStockFlow(this.StockFlow);
            base.SubmitSuccessed = true;
            return string.Empty;
        }

        /// <summary>
        /// Sends the record through StockFlowService; only a successful response marks it sent and
        /// saves it locally. Any exception, including one thrown while reading a missing response,
        /// is logged and becomes a failed response carrying the exception message, so the finally
        /// block always has a response to read. After a failure nothing is saved here and the
        /// record stays unsent, so a later Close stores it through FinishLocal.
        /// </summary>
        private string FinishSync()
        {
            Dortetia.Pos.App.Sdk.Response.StockFlow.StockFlowAddResponse response = null;
            try
            {
                this.InitStatistics();
                response = this.stockFlowService.AddStockFlow(this.StockFlow);
                if (response.Successed)
                {
                    this.StockFlow.IsSent = 1;
                    this.stockFlowRepository.UpsertStockFlow(this.StockFlow);
                }
            }
            catch (Exception exception)
            {
                this.logger.Error(exception);
                response = new Dortetia.Pos.App.Sdk.Response.StockFlow.StockFlowAddResponse {
                    Successed = false,
                    Msg = exception.Message
                };
            }
            finally
            {
                base.SubmitSuccessed = response.Successed;
            }
            return response.Msg;
        }

        private void PrintLabel()
        {
            // Each line prints its product's label, as the product list's print does; a failure is
            // logged like the other PrintService documents.
            try
            {
                // The whole loop sits inside the try, so an exception from one label stops every
                // label after it.
                LabelTexts(this.StockFlow).ForEach(PrintService.GetInstance().SendToConfiguredPrinter);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// The label text of each line's product, in line order.
        /// </summary>
        internal static List<string> LabelTexts(StockFlowRecord stockFlow) =>
            stockFlow.StockFlowItems.Select(i => new ProductLabelText(i.Product).GetDescription()).ToList();

        /// <summary>
        /// Sends a message dialog view model with a localized text, and the view registered for
        /// HelpMessageToken displays it.
        /// </summary>
        protected void ShowHelp()
        {
            MessageDialogViewModel help = new MessageDialogViewModel(DialogCoordinator.Instance, Localizer.edr(-922823939));
            Messenger.Default.Send(new NotificationMessage<object>(help, HelpMessageToken));
        }

        /// <summary>
        /// Keyboard shortcuts for the line list: F1 help, Up and Down move the selection, Left and
        /// Right change the selected quantity by one, Ctrl+D deletes, Ctrl+Z clears and Space goes
        /// on to payment. Up and Down leave e.Handled false, so the focused control also gets the
        /// key.
        /// </summary>
        public void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                this.HelpCommand.Execute(null);
                e.Handled = true;
            }
            else
            {
                if (e.Key == Key.Up)
                {
                    // IndexOf returns -1 when nothing is selected, so Up then does nothing.
                    int index = this.StockFlow.StockFlowItems.IndexOf(this.SelectedItem);
                    if (index > 0)
                    {
                        this.SelectedItem = this.StockFlow.StockFlowItems[index - 1];
                        return;
                    }
                }
                else
                {
                    if (e.Key == Key.Down)
                    {
                        int num2 = this.StockFlow.StockFlowItems.IndexOf(this.SelectedItem);
                        // With nothing selected the index is -1, so Down selects the first line
                        // when there is one; on an empty list -1 < -1 fails and nothing changes.
                        if (num2 < (this.StockFlow.StockFlowItems.Count - 1))
                        {
                            this.SelectedItem = this.StockFlow.StockFlowItems[num2 + 1];
                        }
                        return;
                    }
                    if (e.Key == Key.Left)
                    {
                        // Decrementing only above 1 keeps the result above 0, so this key never
                        // triggers the zero-quantity removal: 2 becomes 1, 1.5 becomes 0.5, and 1
                        // stays 1.
                        if ((this.SelectedItem != null) && (this.SelectedItem.Quantity > 1M))
                        {
                            this.SelectedItem.Quantity--;
                        }
                        e.Handled = true;
                        return;
                    }
                    if (e.Key == Key.Right)
                    {
                        if (this.SelectedItem != null)
                        {
                            this.SelectedItem.Quantity++;
                        }
                        e.Handled = true;
                        return;
                    }
                    // Modifiers must equal Control exactly, so Ctrl+Shift+D and Ctrl+Alt+D do
                    // nothing here.
                    if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && (e.Key == Key.D))
                    {
                        this.DeleteItemCommand.Execute(null);
                        e.Handled = true;
                        return;
                    }
                    if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && (e.Key == Key.Z))
                    {
                        this.ClearCommand.Execute(null);
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Space)
                    {
                        this.NextCommand.Execute(null);
                        e.Handled = true;
                    }
                }
            }
        }

        private void ScanBarcode_Invoked()
        {
            this.ScanBarcode();
        }

        private void Close_Invoked()
        {
            this.Close();
        }

        private void Clear_Invoked()
        {
            this.ClearItems();
        }

        /// <summary>
        /// Clear and Next both need at least one line, so neither acts on an empty record.
        /// </summary>
        private bool Clear_CanExecute() => 
            (this.StockFlow.StockFlowItems.Count > 0);

        private void DeleteItem_Invoked()
        {
            this.DeleteItem();
        }

        private bool DeleteItem_CanExecute() => 
            (this.SelectedItem != null);

        private void Next_Invoked()
        {
            this.Next();
        }

        private bool Next_CanExecute() => 
            (this.StockFlow.StockFlowItems.Count > 0);

        private void PrintLabel_Invoked()
        {
            this.PrintLabel();
        }

        /// <summary>
        /// Printing also needs the purchase authorization that the constructor checks.
        /// </summary>
        private bool PrintLabel_CanExecute() => 
            ((this.StockFlow.StockFlowItems.Count > 0) && base.HasFrontendPurchaseAuth);

        private void Help_Invoked()
        {
            this.ShowHelp();
        }

        /// <summary>
        /// Reloads the line's unit choices, keeping its current unit when it is still listed, then
        /// points its supplier at the instance in Suppliers with the same Uid, so the line and the
        /// supplier list share one object; when no supplier has that Uid the line's supplier
        /// becomes null.
        /// </summary>
        private void InitStockFlowItem(StockFlowItem stockFlowItem)
        {
            this.LoadProductUnitExchange(stockFlowItem);
            stockFlowItem.Supplier = Suppliers.FirstOrDefault(s => string.Equals(s.Uid, stockFlowItem.Supplier.Uid));
        }
    }
}
