/*
 * Runs a point-of-sale cart screen for sales and returns: it turns scanned barcodes, scale codes,
 * typed prices and hotkeys into cart lines, prices them, and hands the cart to dialogs for
 * customers, hang orders and payment. Each dialog is built here, skipped when its IsOpen is false,
 * and sent through Messenger.Default under a FrontendMessage token, and the code reads the
 * dialog's result right after Send returns. Cart.SaleMode drives most choices: an odd mode is a
 * return, and a mode of 2 or more uses wholesale prices. Most changes to lines end in RefreshCart,
 * which runs per-line member pricing, then the promotion pipeline that rebuilds the lines, then
 * totals. Three flags, plus the editing and merged hang orders, record which hang-order flow the
 * cart is in, and InitData(int) clears them and deletes the hang orders the flag marks.
 */
using App.Customers;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

/// <summary>
/// The same class serves the main sale window and, when ReturnGoods builds it with sale mode 1, a
/// separate return window with its own cart.
/// </summary>
internal sealed class SalesViewModel : SettingsViewModelBase
{
    #region Enum

    /// <summary>
    /// 枚举：按键枚举
    /// </summary>
    public enum FrontendMessage : int
    {
        /// <summary>
        /// Each member's name, from ToString, is the token under which a dialog or focus request is
        /// sent through Messenger.Default, so a receiver matches on the name and renaming a member
        /// changes the token; the numeric values are not read anywhere in this class.
        /// </summary>
        Frontend_FunctionBoard = 0,

        Frontend_Handover = 1,

        Frontend_AddCustomer = 2,

        Frontend_TicketHistory = 3,

        Frontend_SystemSetting = 4,

        Frontend_NetStatusDetail = 5,

        Frontend_AddProduct = 6,

        Frontend_DetailCustomer = 7,

        Frontend_SearchProduct = 8,

        Frontend_SelectCustomer = 9,

        Frontend_Recharge = 10,

        Frontend_Exchange = 11,

        Frontend_EditItem = 12,

        Frontend_Next = 13,

        Frontend_AddHangOrder = 14,

        Frontend_GetHangOrder = 15,

        Frontend_SelectGuider = 16,

        Frontend_StockFlowIn = 17,

        Frontend_StockTaking = 18,

        Frontend_DiscardInventory = 19,

        Frontend_ProductRequest = 20,

        Frontend_CashInOut = 21,

        Frontend_ReturnGoods = 22,

        Frontend_StockFlowPullOut = 23,

        Frontend_ProductManage = 24,

        Frontend_NoBarcodeProductTextFocus = 25,

        Frontend_CustomerTextFocus = 26,

        Frontend_BarcodeTextFocus = 27,

        Frontend_LockScreen = 28,

        Frontend_HotKeyHelp = 29,

        /// <summary>
        /// The FrontendReturn_ members are the return-mode tokens: where both forms exist, the code
        /// picks these when Cart.SaleMode is odd, so a return window's dialogs carry a token
        /// distinct from the sale window's.
        /// </summary>
        FrontendReturn_AddCustomer = 30,

        FrontendReturn_SelectCustomer = 31,

        FrontendReturn_DetailCustomer = 32,

        FrontendReturn_SearchProduct = 33,

        FrontendReturn_EditItem = 34,

        FrontendReturn_Next = 35,
    }

    #endregion

    #region Field

    /// <summary>
    /// Option store for hotkeys: SetHotkey and SetReturnGoodsHotkey look up a gesture string in it,
    /// and AddHangOrder reads the key bound to Reset from it for its warning text.
    /// </summary>
    private RecordService recordService;

    /// <summary>
    /// Cleared and refilled in place by LoadCategories, so a bound list keeps the same collection
    /// instance instead of getting a new one.
    /// </summary>
    private ObservableCollection<Category> categorys = new ObservableCollection<Category>();

    private Category selectCategory = new Category();

    /// <summary>
    /// Cleared and refilled in place by LoadProducts whenever a real category is selected.
    /// </summary>
    private ObservableCollection<Product2> products = new ObservableCollection<Product2>();

    /// <summary>
    /// True while the cart has lines; Cart_PropertyChanged updates it on each TotalQuantity change,
    /// and InitData() and InitData(int) reset it to false.
    /// </summary>
    private bool displayGetHangOrderAndInit = false;

    /// <summary>
    /// Count of stored hang orders as an int; the HangOrderCount property exposes it as text that
    /// is empty at 0 or below.
    /// </summary>
    private int hangOrderCount = 0;

    private HangOrderService hangOrderService;

    private ProductRepository3 productRepository;

    private StockFlowRepository3 stockFlowRepository;

    private CategoryService categoryService;

    /// <summary>
    /// Static so the static pricing methods can reach it; each constructor call assigns it again
    /// from OrderPipeline.GetInstance, and ApplyPromotions runs every order built by BuildOrder
    /// through it.
    /// </summary>
    private static OrderPipeline orderPipeline = OrderPipeline.GetInstance();

    /// <summary>
    /// Backing value that the BalanceButtonText getter rewrites on each read from the add-item flag
    /// and the sale mode.
    /// </summary>
    private string balanceButtonText;

    private int precision = 2;

    /// <summary>
    /// The hang order the cart is adding to or editing; set together with IsAddHangOrderItem or
    /// IsEditHangOrder, and deleted from the store by InitData(int) only while IsEditHangOrder is
    /// set.
    /// </summary>
    private HangOrder editingHangOrder;

    /// <summary>
    /// Hang orders combined into one cart for a merged checkout; InitData(int) deletes all of them
    /// by Uid while IsHangOrderMergeCash is still set.
    /// </summary>
    private List<HangOrder> mergedHangOrders;

    /// <summary>
    /// These three flags say which hang-order flow the cart is in; each Process method for hang
    /// orders sets at most one of them true, and every InitData overload except the refund one
    /// clears all three.
    /// </summary>
    private bool isAddHangOrderItem;

    private bool isEditHangOrder;

    private bool isHangOrderMergeCash;

    /// <summary>
    /// Text typed for the customer search; SearchCustomerAsync queries with it and writes the
    /// chosen customer's Number back into it.
    /// </summary>
    private string customerNumber;

    private CustomerClient customerClient;

    /// <summary>
    /// Shared between QueryCustomerAsync, which nulls it and then builds it on a worker task, and
    /// the customer methods that read its results or send it as the picker dialog; null means no
    /// search was built or its construction threw.
    /// </summary>
    private CustomerSearchViewModel customerSearch;

    /// <summary>
    /// Scale barcode rule loaded by ProcessBarcode just before it calls ScaleBarCode; ScaleBarCode
    /// reads its Value, so this field must be set first, as ProcessBarcode does.
    /// </summary>
    private NameValuePair scaleBarcodeRule;

    /// <summary>
    /// Scanned or typed barcode text; cleared after each successful add and after most failed
    /// lookups.
    /// </summary>
    private string barcode;

    /// <summary>
    /// Typed price for an item without a barcode, parsed by NoBarcodePriceInput and cleared once
    /// the line is added.
    /// </summary>
    private string noBarcodePrice;

    /// <summary>
    /// The cart being built; replaced by InitData, ProcessEditHangOrderCart and
    /// ProcessMergeHangOrderCash, each of which attaches Cart_PropertyChanged to the new instance.
    /// </summary>
    private Cart cart;

    /// <summary>
    /// Selected cart line; the arrow keys, the edit, delete and quantity commands, and PrintLabel
    /// all act on it.
    /// </summary>
    private CartLineViewModel selectedItem;

    #endregion

    #region Constructor

    /// <summary>
    /// Odd sale modes are returns and modes of 2 or more use wholesale prices; refundOrder, when
    /// given, supplies the new cart's Uid, mode and lines.
    /// </summary>
    public SalesViewModel(IDialogCoordinator dialogCoordinator, int saleMode = 0, Cart refundOrder = null) : base(dialogCoordinator)
    {
        this.productRepository = ProductRepository3.GetInstance();
        this.SettingStore = AppState.GetInstance();
        this.hangOrderService = HangOrderService.GetInstance();
        this.customerClient = CustomerClient.GetInstance();
        this.recordService = RecordService.GetInstance();
        this.stockFlowRepository = StockFlowRepository3.GetInstance();
        this.categoryService = CategoryService.GetInstance();
        StockTakingMessenger.Publish(new ReportDataGateway());
        orderPipeline = OrderPipeline.GetInstance();

        // Commands are created before any data because HandleKeyDown, the SelectCategory setter
        // and the view's bindings all execute or query them.
        this.InitializeCommands();

        // An odd mode is a return; without return rights the window warns, sets IsOpen false
        // through Close and returns before InitData, so Cart stays null. ReturnGoods checks IsOpen
        // right after construction and sends nothing in that case.
        if (saleMode % 2 == 1 && !this.HasFrontendReturnGoodsAuth)
        {
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendReturnGoods_NoAuth");
            this.Close();
            return;
        }
        // InitData(saleMode) builds the empty cart first; InitData(refundOrder) then overwrites
        // its Uid and mode and adds the refund order's lines, and does nothing when refundOrder is
        // null.
        this.InitData(saleMode);

        this.InitData(refundOrder);
    }

    #endregion

    #region Commands

    public RelayCommand AddHangOrderCommand { get; private set; }

    public RelayCommand GetHangOrderCommand { get; private set; }

    public RelayCommand InitDataCommand { get; private set; }

    public RelayCommand AddCategoryCommand { get; private set; }

    public RelayCommand LoadCategorysCommand { get; private set; }

    public RelayCommand LoadProductsCommand { get; private set; }

    public RelayCommand<string> AddProductToCartItemsCommand { get; private set; }

    public RelayCommand MinusCartItemQuantityCommand { get; private set; }

    public RelayCommand PlusCartItemQuantityCommand { get; private set; }

    public RelayCommand AddProductCommand { get; private set; }

    public RelayCommand FunctionBoardCommand { get; private set; }

    public RelayCommand HandoverCommand { get; private set; }

    public RelayCommand TicketHistoryCommand { get; private set; }

    public RelayCommand SystemSettingCommand { get; private set; }

    public RelayCommand NetStatusDetailCommand { get; private set; }

    public RelayCommand SwitchSaleModeCommand { get; private set; }

    public RelayCommand SelectGuiderCommand { get; private set; }

    public RelayCommand StockFlowInCommand { get; private set; }

    public RelayCommand StockTakingCommand { get; private set; }

    public RelayCommand DiscardInventoryCommand { get; private set; }

    public RelayCommand ProductRequestCommand { get; private set; }

    public RelayCommand PrintLabelCommand { get; private set; }

    public RelayCommand CashInOutCommand { get; private set; }

    public RelayCommand ReturnGoodsCommand { get; private set; }

    public RelayCommand StockFlowPullOutCommand { get; private set; }

    public RelayCommand ProductEditCommand { get; private set; }

    public RelayCommand SeeStockCommand { get; private set; }

    public RelayCommand NoBarcodeProductTextFocusCommand { get; private set; }

    public RelayCommand CustomerTextFocusCommand { get; private set; }

    public RelayCommand BarcodeTextFocusCommand { get; private set; }

    public RelayCommand SeeNoticeCommand { get; private set; }

    public RelayCommand OpenDrawerCommand { get; private set; }

    public RelayCommand LockScreenCommand { get; private set; }

    public RelayCommand HotKeyHelpCommand { get; private set; }

    public RelayCommand CloseCommand { get; private set; }

    public RelayCommand DiscountTestCommand { get; private set; }

    public RelayCommand<bool> SelectCustomerCommand { get; private set; }

    public RelayCommand AddCustomerCommand { get; private set; }

    public RelayCommand DetailCustomerCommand { get; private set; }

    public RelayCommand RechargeCommand { get; private set; }

    public RelayCommand ExchangeCommand { get; private set; }

    public RelayCommand ScanBarcodeCommand { get; private set; }

    public RelayCommand NoBarcodePriceInputCommand { get; private set; }

    public RelayCommand EditItemCommand { get; private set; }

    public RelayCommand DeleteItemCommand { get; private set; }

    public RelayCommand ClearCommand { get; internal set; }

    public RelayCommand NextCommand { get; private set; }

    #endregion

    #region Hotkey_KeyDown

    /// <summary>
    /// Key handler for the sale window. A configured hotkey wins over the arrow keys; otherwise Up
    /// and Down move the selection and Left and Right change the selected line's quantity. With no
    /// selection IndexOf gives -1, so Up keeps it and Down selects the first line when the cart has
    /// one. A gesture that formats to blank text, or any other key, is left unhandled for the
    /// focused control.
    /// </summary>
    public void HandleKeyDown(object sender, KeyEventArgs e)
    {
        string key = KeyGestureFormatter.FormatGesture(e);
        if (!string.IsNullOrWhiteSpace(key))
        {
            if (this.SetHotkey(key))
            {
                e.Handled = true;
                return;
            }
            else
            {
                if (e.Key == Key.Up)
                {
                    int selectedIndex = this.Cart.CartItems.IndexOf(this.SelectedItem);
                    if (selectedIndex > 0)
                    {
                        this.SelectedItem = this.Cart.CartItems[selectedIndex - 1];
                    }
                    e.Handled = true;
                    return;
                }
                else if (e.Key == Key.Down)
                {
                    int selectedIndex = this.Cart.CartItems.IndexOf(this.SelectedItem);
                    if (selectedIndex < this.Cart.CartItems.Count - 1)
                    {
                        this.SelectedItem = this.Cart.CartItems[selectedIndex + 1];
                    }
                    e.Handled = true;
                    return;
                }
                else if (e.Key == Key.Left)
                {
                    // Left never takes a quantity below 1: at 1 the key is swallowed and nothing
                    // changes; each real change is repriced through RefreshCart.
                    if (this.SelectedItem != null && this.SelectedItem.Quantity > decimal.One)
                    {
                        this.SelectedItem.Quantity--;
                        this.RefreshCart();
                    }
                    e.Handled = true;
                    return;
                }
                else if (e.Key == Key.Right)
                {
                    if (this.SelectedItem != null)
                    {
                        this.SelectedItem.Quantity++;
                        this.RefreshCart();
                    }
                    e.Handled = true;
                    return;
                }
                e.Handled = false;
            }
        }
        else
        {
            e.Handled = false;
        }
    }

    /// <summary>
    /// Maps a gesture string to a command through the stored options: of the entries returned for
    /// key, only those whose Value equals key count, and the first one's Name is compared with
    /// FrontendHotkeyEnum names. Any match returns true and marks the key handled, even a Name with
    /// no branch below. Several names run the same command: EditItem, CreateProduct and EditKey all
    /// run EditItemCommand.
    /// </summary>
    private bool SetHotkey(string key)
    {
        List<OptionItem> hotKey = this.recordService.FindAllByName(key).FindAll(o => o.Value == key);
        if (hotKey.Count > 0)
        {
            OptionItem s = hotKey[0];
            if (FrontendHotkeyEnum.Frontend_EditItem.ToString() == s.Name)
            {
                EditItemCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_SwitchSaleMode.ToString() == s.Name)
            {
                SwitchSaleModeCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_SystemSetting.ToString() == s.Name)
            {
                SystemSettingCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_DeleteItem.ToString() == s.Name)
            {
                DeleteItemCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_SelectGuider.ToString() == s.Name)
            {
                SelectGuiderCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_AddHangOrder.ToString() == s.Name)
            {
                AddHangOrderCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_StockFlowIn.ToString() == s.Name)
            {
                StockFlowInCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_PreCount.ToString() == s.Name)
            {
                // PreCount and Lookup only show the not-in-use message box; Report, Number0 and
                // Number00 only show a not-in-use toast.
                MessageBox.Show(Contents.NotInUse, FrontendHotkeyEnum.Frontend_PreCount.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (FrontendHotkeyEnum.Frontend_StockTaking.ToString() == s.Name)
            {
                StockTakingCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_PrintLabel.ToString() == s.Name)
            {
                PrintLabelCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_Lookup.ToString() == s.Name)
            {
                MessageBox.Show(Contents.NotInUse, FrontendHotkeyEnum.Frontend_PreCount.ToString(), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else if (FrontendHotkeyEnum.Frontend_TicketHistory.ToString() == s.Name)
            {
                TicketHistoryCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_Hangup.ToString() == s.Name)
            {
                // Hangup fetches stored hang orders through GetHangOrderCommand, while
                // AddHangOrder stores the current cart as one.
                GetHangOrderCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_DiscardInventory.ToString() == s.Name)
            {
                DiscardInventoryCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_ProductRequest.ToString() == s.Name)
            {
                ProductRequestCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_Report.ToString() == s.Name)
            {
                ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "NotInUse");
            }
            else if (FrontendHotkeyEnum.Frontend_INOUTPut.ToString() == s.Name)
            {
                CashInOutCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_ReturnGoods.ToString() == s.Name)
            {
                ReturnGoodsCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_Goods.ToString() == s.Name)
            {
                ProductEditCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_False.ToString() == s.Name)
            {
                NoBarcodeProductTextFocusCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_Delivery.ToString() == s.Name)
            {
                StockFlowPullOutCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_Reset.ToString() == s.Name)
            {
                InitDataCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_F11.ToString() == s.Name)
            {
                HotKeyHelpCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_F1.ToString() == s.Name)
            {
                CustomerTextFocusCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_F2.ToString() == s.Name)
            {
                BarcodeTextFocusCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_Number0.ToString() == s.Name)
            {
                ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "NotInUse");
            }
            else if (FrontendHotkeyEnum.Frontend_CreateProduct.ToString() == s.Name)
            {
                EditItemCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_Number00.ToString() == s.Name)
            {
                ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "NotInUse");
            }
            else if (FrontendHotkeyEnum.Frontend_Daka.ToString() == s.Name)
            {
                HandoverCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_FunctionButton.ToString() == s.Name)
            {
                OpenDrawerCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_Insert.ToString() == s.Name)
            {
                AddCustomerCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_SetCustomerInfo.ToString() == s.Name)
            {
                DetailCustomerCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_EditKey.ToString() == s.Name)
            {
                EditItemCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_Lock.ToString() == s.Name)
            {
                LockScreenCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_F10.ToString() == s.Name)
            {
                NextCommand.Execute(null);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Key handler for the return window, with the same arrow-key navigation and quantity floor of
    /// 1 as HandleKeyDown, but hotkeys are resolved by SetReturnGoodsHotkey.
    /// </summary>
    internal void HandleKeyDownLite(object sender, KeyEventArgs e)
    {
        string key = KeyGestureFormatter.FormatGesture(e);
        if (!string.IsNullOrWhiteSpace(key))
        {
            if (this.SetReturnGoodsHotkey(key))
            {
                e.Handled = true;
                return;
            }
            else
            {
                if (e.Key == Key.Up)
                {
                    int selectedIndex = this.Cart.CartItems.IndexOf(this.SelectedItem);
                    if (selectedIndex > 0)
                    {
                        this.SelectedItem = this.Cart.CartItems[selectedIndex - 1];
                    }
                    e.Handled = true;
                    return;
                }
                else if (e.Key == Key.Down)
                {
                    int selectedIndex = this.Cart.CartItems.IndexOf(this.SelectedItem);
                    if (selectedIndex < this.Cart.CartItems.Count - 1)
                    {
                        this.SelectedItem = this.Cart.CartItems[selectedIndex + 1];
                    }
                    e.Handled = true;
                    return;
                }
                else if (e.Key == Key.Left)
                {
                    if (this.SelectedItem != null && this.SelectedItem.Quantity > decimal.One)
                    {
                        this.SelectedItem.Quantity--;
                    }
                    e.Handled = true;
                    return;
                }
                else if (e.Key == Key.Right)
                {
                    if (this.SelectedItem != null)
                    {
                        this.SelectedItem.Quantity++;
                    }
                    e.Handled = true;
                    return;
                }
                e.Handled = false;
            }
        }
        else
        {
            e.Handled = false;
        }
    }

    /// <summary>
    /// Return-window subset of SetHotkey: only mode switch, line edit and delete, guider, focus,
    /// reset, help, drawer, customer and checkout names are mapped, so stock, hang-order, settings
    /// and history names run nothing here but are still swallowed when bound.
    /// </summary>
    private bool SetReturnGoodsHotkey(string key)
    {
        List<OptionItem> hotKey = this.recordService.FindAllByName(key).FindAll(o => o.Value == key);
        if (hotKey.Count > 0)
        {
            OptionItem s = hotKey[0];
            if (FrontendHotkeyEnum.Frontend_EditItem.ToString() == s.Name)
            {
                EditItemCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_SwitchSaleMode.ToString() == s.Name)
            {
                SwitchSaleModeCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_DeleteItem.ToString() == s.Name)
            {
                DeleteItemCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_SelectGuider.ToString() == s.Name)
            {
                SelectGuiderCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_False.ToString() == s.Name)
            {
                NoBarcodeProductTextFocusCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_Reset.ToString() == s.Name)
            {
                InitDataCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_F11.ToString() == s.Name)
            {
                HotKeyHelpCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_F1.ToString() == s.Name)
            {
                CustomerTextFocusCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_F2.ToString() == s.Name)
            {
                BarcodeTextFocusCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_FunctionButton.ToString() == s.Name)
            {
                OpenDrawerCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_Insert.ToString() == s.Name)
            {
                AddCustomerCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_SetCustomerInfo.ToString() == s.Name)
            {
                DetailCustomerCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_EditKey.ToString() == s.Name)
            {
                EditItemCommand.Execute(null);
            }
            else if (FrontendHotkeyEnum.Frontend_F10.ToString() == s.Name)
            {
                NextCommand.Execute(null);
            }
            return true;
        }
        return false;
    }

    #endregion

    #region Command_InitData

    /// <summary>
    /// Reset bound to InitDataCommand: starts a fresh retail cart in mode 0 and clears the
    /// hang-order flags and references. Unlike InitData(int) it deletes no hang order, sets no
    /// default customer, and leaves CustomerNumber, Barcode and NoBarcodePrice as they are, so it
    /// leaves a hang-order flow while the stored hang orders stay.
    /// </summary>
    private void InitData()
    {
        this.precision = this.SettingStore.GetPrecision();
        this.Cart = new Cart { Uid = GuidHelper.GenerateGuid(), SaleMode = 0, IsRefund = false };
        this.Cart.PropertyChanged += Cart_PropertyChanged;
        this.SelectedItem = null;

        this.IsAddHangOrderItem = false;
        this.IsEditHangOrder = false;
        this.IsHangOrderMergeCash = false;
        this.SetEditingHangOrder(null);
        this.SetMergedHangOrders(null);

        this.DisplayGetHangOrderAndInit = false;

        // Title and BalanceButtonText are computed from Cart and the flags, so they are raised by
        // hand after the cart is replaced.
        this.RaisePropertyChanged(() => this.Title);
        this.RaisePropertyChanged(() => this.BalanceButtonText);

        // The count goes through the string property; its setter parses it back with int.Parse and
        // raises a change only when the text differs from the current count.
        this.HangOrderCount = this.hangOrderService.GetCount().ToString();
    }

    /// <summary>
    /// Starts a new cart in the given mode after a checkout, a mode switch or a finished hang-order
    /// step, with the default customer; an odd mode is marked IsRefund, so 3 gives IsRefund true
    /// and 2 gives false.
    /// </summary>
    private void InitData(int saleMode)
    {
        this.precision = this.SettingStore.GetPrecision();
        this.Cart = new Cart { Uid = GuidHelper.GenerateGuid(), SaleMode = saleMode, IsRefund = saleMode % 2 > 0, Customer = Customer2.CreateDefault() };
        this.Cart.PropertyChanged += Cart_PropertyChanged;
        this.SelectedItem = null;

        // The flags are read here, before the resets below, which is why the deletes come first:
        // with IsEditHangOrder set the edited hang order is deleted from the store, and with
        // IsHangOrderMergeCash set every merged one is. In add-item mode the hang order is kept.
        if (this.IsEditHangOrder && this.GetEditingHangOrder() != null)
        {
            this.hangOrderService.Delete(this.GetEditingHangOrder().Uid);
        }
        if (this.IsHangOrderMergeCash && this.GetMergedHangOrders() != null)
        {
            this.hangOrderService.DeleteAll(this.GetMergedHangOrders().Select(o => o.Uid).ToList());
        }

        this.IsAddHangOrderItem = false;
        this.IsEditHangOrder = false;
        this.IsHangOrderMergeCash = false;
        this.SetEditingHangOrder(null);
        this.SetMergedHangOrders(null);

        this.CustomerNumber = string.Empty;
        this.Barcode = string.Empty;
        this.NoBarcodePrice = string.Empty;
        this.DisplayGetHangOrderAndInit = false;

        this.RaisePropertyChanged(() => this.Title);
        this.RaisePropertyChanged(() => this.BalanceButtonText);

        this.HangOrderCount = this.hangOrderService.GetCount().ToString();
    }

    /// <summary>
    /// Fills the cart from an existing order for a refund: the cart takes its Uid and mode,
    /// IsRefund follows an odd mode, and each line goes through JsonExtensions.DeepCopy before
    /// being added. The customer and totals are not taken over, and no RefreshCart runs here.
    /// </summary>
    private void InitData(Cart refundOrder)
    {
        if (refundOrder == null)
        {
            return;
        }
        this.Cart.Uid = refundOrder.Uid;
        this.Cart.SaleMode = refundOrder.SaleMode;
        this.Cart.IsRefund = refundOrder.SaleMode % 2 > 0;
        foreach (CartLineViewModel item in refundOrder.CartItems)
        {
            CartLineViewModel cartItem = JsonExtensions.DeepCopy<CartLineViewModel>(item);
            this.Cart.CartItems.Add(cartItem);
        }
    }

    /// <summary>
    /// DisplayGetHangOrderAndInit follows whether the cart has lines and is re-read on each
    /// TotalQuantity notification; CalculateTotalAmount assigns TotalQuantity during every
    /// RefreshCart.
    /// </summary>
    private void Cart_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "TotalQuantity")
        {
            this.DisplayGetHangOrderAndInit = this.Cart.CartItems.Count > 0;
        }
    }

    #endregion

    #region Properties

    public ObservableCollection<Category> Categorys
    {
        get { return this.categorys; }
        set { if (this.categorys != value) { this.categorys = value; this.RaisePropertyChanged(() => this.Categorys); } }
    }

    public Category SelectCategory
    {
        get { return this.selectCategory; }
        // Setting a category runs LoadProductsCommand before the change is raised, so Products is
        // already refilled, or the special -1 and -2 entries handled, when the new selection is
        // announced.
        set { if (this.selectCategory != value) { this.selectCategory = value; this.LoadProductsCommand.Execute(null); this.RaisePropertyChanged(() => this.SelectCategory); } }
    }

    public ObservableCollection<Product2> Products
    {
        get { return this.products; }
        set { if (this.products != value) { this.products = value; this.RaisePropertyChanged(() => this.Products); } }
    }

    public bool DisplayGetHangOrderAndInit
    {
        get { return this.displayGetHangOrderAndInit; }
        set { if (this.displayGetHangOrderAndInit != value) { this.displayGetHangOrderAndInit = value; this.RaisePropertyChanged(() => this.DisplayGetHangOrderAndInit); } }
    }

    public string HangOrderCount
    {
        get
        {
            // A count at or below 0 shows as empty text, which CheckGetHangOrder reads as no
            // stored hang orders; a count of 0 gives "" and 3 gives "3".
            return this.hangOrderCount <= 0 ? string.Empty : this.hangOrderCount.ToString();
        }
        set
        {
            // Compares against the int's text, so setting "0" when the count is 0 raises nothing;
            // int.Parse throws on text that is not a whole number, and the only callers pass
            // GetCount().ToString().
            if (this.hangOrderCount.ToString() != value)
            {
                this.hangOrderCount = int.Parse(value);

                this.RaisePropertyChanged(() => this.HangOrderCount);
            }
        }
    }

    public string Title
    {
        // Picks the window title from Cart.SaleMode: modes 0 and 2 get the sale texts, 1 and 3 the
        // return texts, and any other mode gives an empty title.
        get
        {
            if (Cart.SaleMode % 2 == 1)
            {
                if (Cart.SaleMode == 1)
                {
                    return Contents.Cashier_FrontendMain_ClerkReturnGoods;
                }
                if (Cart.SaleMode == 3)
                {
                    return Contents.Cashier_FrontendMain_ClerkReturnGoodsWholesale;
                }
            }
            else
            {
                if (Cart.SaleMode == 0)
                {
                    return Contents.Cashier_FrontendMain_Clerk;
                }
                if (Cart.SaleMode == 2)
                {
                    return Contents.Cashier_FrontendMain_ClerkWholesale;
                }
            }
            return "";
        }
    }

    public string BalanceButtonText
    {
        get
        {
            // Each read recomputes the text and assigns it through the setter, which raises a
            // change only when it differs. Add-item mode wins over the sale mode, so a return cart
            // in add-item mode still shows the add-hang-order text; when no branch matches, the
            // last value is returned unchanged.
            if (IsAddHangOrderItem)
            {
                BalanceButtonText = Contents.Frontend_AddHangOrder;
            }
            else if (Cart.SaleMode % 2 == 1)
            {
                BalanceButtonText = Contents.FrontendReturn_NextButtonText;
            }
            else if (Cart.SaleMode == 0)
            {
                BalanceButtonText = Contents.Frontend_Next_Retail;
            }
            else if (Cart.SaleMode == 2)
            {
                BalanceButtonText = Contents.Frontend_Next_Wholesale;
            }
            return this.balanceButtonText;
        }
        set
        {
            if (this.balanceButtonText != value)
            {
                this.balanceButtonText = value;

                this.RaisePropertyChanged(() => this.BalanceButtonText);
            }
        }
    }

    public bool IsAddHangOrderItem
    {
        get { return this.isAddHangOrderItem; }
        set
        {
            if (this.isAddHangOrderItem != value)
            {
                this.isAddHangOrderItem = value;

                this.RaisePropertyChanged(() => this.IsAddHangOrderItem);

                // Raised together with the flag because the BalanceButtonText getter reads
                // IsAddHangOrderItem first.
                this.RaisePropertyChanged(() => this.BalanceButtonText);
            }
        }
    }

    public bool IsEditHangOrder
    {
        get { return this.isEditHangOrder; }
        set
        {
            if (this.isEditHangOrder != value)
            {
                this.isEditHangOrder = value;

                this.RaisePropertyChanged(() => this.IsEditHangOrder);

                this.RaisePropertyChanged(() => this.BalanceButtonText);
            }
        }
    }

    public bool IsHangOrderMergeCash
    {
        get { return this.isHangOrderMergeCash; }
        set
        {
            if (this.isHangOrderMergeCash != value)
            {
                this.isHangOrderMergeCash = value;

                this.RaisePropertyChanged(() => this.IsHangOrderMergeCash);

                this.RaisePropertyChanged(() => this.BalanceButtonText);
            }
        }
    }

    public string CustomerNumber
    {
        get { return this.customerNumber; }
        set { if (this.customerNumber != value) { this.customerNumber = value; this.RaisePropertyChanged(() => this.CustomerNumber); } }
    }

    public string Barcode
    {
        get { return this.barcode; }
        set { if (this.barcode != value) { this.barcode = value; this.RaisePropertyChanged(() => this.Barcode); } }
    }

    public string NoBarcodePrice
    {
        get { return this.noBarcodePrice; }
        set { if (this.noBarcodePrice != value) { this.noBarcodePrice = value; this.RaisePropertyChanged(() => this.NoBarcodePrice); } }
    }

    public Cart Cart
    {
        get { return this.cart; }
        // Private setter: only this class replaces the cart, and each replacement is followed by
        // attaching Cart_PropertyChanged to the new instance.
        private set { if (this.cart != value) { this.cart = value; this.RaisePropertyChanged(() => this.Cart); } }
    }

    public CartLineViewModel SelectedItem
    {
        get { return this.selectedItem; }
        set { if (this.selectedItem != value) { this.selectedItem = value; this.RaisePropertyChanged(() => this.SelectedItem); } }
    }

    /// <summary>
    /// Plain accessors with no change notification; the hang-order flows set these alongside the
    /// matching flag, and InitData sets both to null.
    /// </summary>
    internal HangOrder GetEditingHangOrder()
    {
        return this.editingHangOrder;
    }

    internal void SetEditingHangOrder(HangOrder hangOrder)
    {
        this.editingHangOrder = hangOrder;
    }

    internal List<HangOrder> GetMergedHangOrders()
    {
        return this.mergedHangOrders;
    }

    internal void SetMergedHangOrders(List<HangOrder> hangOrders)
    {
        this.mergedHangOrders = hangOrders;
    }

    #endregion

    #region Method

    /// <summary>
    /// Pairs each command with a CanExecute predicate: permission-based ones read the Has...Auth
    /// flags, state-based ones read the cart or the selection. ScanBarcodeCommand, CloseCommand and
    /// DiscountTestCommand get no predicate, and SelectCustomerCommand and
    /// AddProductToCartItemsCommand accept every call.
    /// </summary>
    public void InitializeCommands()
    {
        this.FunctionBoardCommand = new RelayCommand(FunctionBoard, CheckFunctionAuthBasic);
        this.HandoverCommand = new RelayCommand(ShowHandover, CheckFunctionAuthBasic);
        this.TicketHistoryCommand = new RelayCommand(TicketHistory, CheckFunctionAuthBasic);
        this.SystemSettingCommand = new RelayCommand(SystemSetting, CheckFunctionAuthSystemSetting);
        this.NetStatusDetailCommand = new RelayCommand(NetStatusDetail, CheckFunctionAuthBasic);

        this.AddProductCommand = new RelayCommand(AddProduct, CheckFunctionAuthAddProduct);

        this.SelectCustomerCommand = new RelayCommand<bool>(SearchCustomerAsync, o => true);
        this.AddCustomerCommand = new RelayCommand(AddCustomer, CheckFunctionAuthAddCustomer);
        this.DetailCustomerCommand = new RelayCommand(DetailCustomer, CheckFunctionAuthBasic);
        this.RechargeCommand = new RelayCommand(Recharge, CheckFunctionAuthBasic);
        this.ExchangeCommand = new RelayCommand(Exchange, CheckFunctionAuthBasic);

        this.ScanBarcodeCommand = new RelayCommand(ProcessBarcode);
        this.NoBarcodePriceInputCommand = new RelayCommand(NoBarcodePriceInput, CheckFunctionAuthNoBarcodePriceInput);
        this.NextCommand = new RelayCommand(ProcessCheckOut, CheckFunctionAuthNext);
        this.EditItemCommand = new RelayCommand(ProcessCartItemEdit, CheckSelectedItemNotNull);
        this.DeleteItemCommand = new RelayCommand(ProcessCartItemDelete, CheckSelectedItemNotNull);
        this.ClearCommand = new RelayCommand(ProcessCartClear, CheckCartItemsMoreThanZero);
        this.AddHangOrderCommand = new RelayCommand(AddHangOrder, CheckCartItemsMoreThanZero);
        this.GetHangOrderCommand = new RelayCommand(GetHangOrder, CheckGetHangOrder);
        // Reset runs the parameterless InitData, which starts a retail cart in mode 0 whatever
        // mode the cart had.
        this.InitDataCommand = new RelayCommand(InitData, CheckFunctionAuthBasic);
        this.SwitchSaleModeCommand = new RelayCommand(SwitchSaleMode, CheckSwitchSaleMode);
        this.SelectGuiderCommand = new RelayCommand(SelectGuider, CheckFunctionAuthBasic);
        this.StockFlowInCommand = new RelayCommand(StockFlowIn, CheckFunctionAuthStockFlowIn);
        this.StockTakingCommand = new RelayCommand(StockTaking, CheckFunctionAuthStockTaking);
        this.DiscardInventoryCommand = new RelayCommand(DiscardInventory, CheckFunctionAuthDiscardInventory);
        this.ProductRequestCommand = new RelayCommand(ProductRequest, CheckFunctionAuthProductRequest);
        this.PrintLabelCommand = new RelayCommand(PrintLabel, CheckFunctionAuthBasic);
        this.CashInOutCommand = new RelayCommand(CashInOut, CheckFunctionAuthBasic);
        this.ReturnGoodsCommand = new RelayCommand(ReturnGoods, CheckFunctionAuthReturnGoods);
        this.StockFlowPullOutCommand = new RelayCommand(StockFlowPullOut, CheckFunctionAuthBasic);
        this.ProductEditCommand = new RelayCommand(ProductEdit, CheckFunctionAuthProductEdit);
        this.SeeStockCommand = new RelayCommand(SeeStock, CheckFunctionAuthBasic);
        this.NoBarcodeProductTextFocusCommand = new RelayCommand(NoBarcodeProductTextFocus, CheckFunctionAuthNoBarcodeProductTextFocus);
        this.CustomerTextFocusCommand = new RelayCommand(CustomerTextFocus, CheckFunctionAuthBasic);
        this.BarcodeTextFocusCommand = new RelayCommand(BarcodeTextFocus, CheckFunctionAuthBasic);
        this.SeeNoticeCommand = new RelayCommand(SeeNotice, CheckFunctionAuthBasic);
        this.OpenDrawerCommand = new RelayCommand(OpenDrawer, CheckOpenDrawer);
        this.LockScreenCommand = new RelayCommand(LockScreen, CheckFunctionAuthBasic);
        this.HotKeyHelpCommand = new RelayCommand(HotKeyHelp, CheckFunctionAuthBasic);

        this.AddCategoryCommand = new RelayCommand(AddCategory, CheckFunctionAuthBasic);
        this.LoadCategorysCommand = new RelayCommand(LoadCategories, CheckFunctionAuthBasic);
        this.LoadProductsCommand = new RelayCommand(LoadProducts, CheckFunctionAuthBasic);

        this.AddProductToCartItemsCommand = new RelayCommand<string>(AddItemByBarcode, o => true);
        this.MinusCartItemQuantityCommand = new RelayCommand(MinusSelectedCartItemQuantity, CheckSelectedItemQuantityMoreThanOne);
        this.PlusCartItemQuantityCommand = new RelayCommand(PlusSelectedCartItemQuantity, CheckSelectedItemQuantityLessThanMax);

        this.CloseCommand = new RelayCommand(Close);
        this.DiscountTestCommand = new RelayCommand(DiscountTestMethod);
    }

    /// <summary>
    /// Bound to DiscountTestCommand; it only runs CustomerReportRunner.RunAll and touches no cart
    /// state.
    /// </summary>
    private void DiscountTestMethod()
    {
        CustomerReportRunner.RunAll();
    }

    /// <summary>
    /// Always true, so commands that use it can run in any state and only the action itself decides
    /// what happens.
    /// </summary>
    private bool CheckFunctionAuthBasic()
    {
        return true;
    }

    private bool CheckFunctionAuthSystemSetting()
    {
        return this.HasSystemManageAuth;
    }

    private bool CheckFunctionAuthAddProduct()
    {
        return this.HasEditProductAuth;
    }

    private bool CheckFunctionAuthAddCustomer()
    {
        return !this.HasDisableNewCustomerAuth;
    }

    private bool CheckFunctionAuthNoBarcodePriceInput()
    {
        return !this.HasDisableCheckOutForNoBarcodeAuth;
    }

    /// <summary>
    /// Checkout needs checkout rights and either lines in the cart or add-item mode, where an empty
    /// cart still reaches ConfirmHangOrderItems so the hang-order step can be kept or discarded.
    /// </summary>
    private bool CheckFunctionAuthNext()
    {
        return (this.IsAddHangOrderItem || this.Cart.CartItems.Count > 0) && this.HasEnableCheckOutAuth;
    }

    private bool CheckSelectedItemNotNull()
    {
        return this.SelectedItem != null;
    }

    private bool CheckCartItemsMoreThanZero()
    {
        return this.Cart.CartItems.Count > 0;
    }

    /// <summary>
    /// Stored hang orders can be fetched only into an empty cart and only while HangOrderCount
    /// shows a number above 0.
    /// </summary>
    private bool CheckGetHangOrder()
    {
        return this.Cart.CartItems.Count <= 0 && !string.IsNullOrWhiteSpace(this.HangOrderCount);
    }

    /// <summary>
    /// A wholesale mode (2 or 3) can always switch back; modes 0 and 1 need wholesale rights. For
    /// example, mode 3 without rights gives true and mode 1 without rights gives false.
    /// </summary>
    private bool CheckSwitchSaleMode()
    {
        return this.Cart.SaleMode >= 2 || this.HasWholesaleModeAuth;
    }

    private bool CheckFunctionAuthStockFlowIn()
    {
        return this.HasFrontendPurchaseAuth;
    }

    private bool CheckFunctionAuthStockTaking()
    {
        return this.HasStockTakingAuth;
    }

    private bool CheckFunctionAuthDiscardInventory()
    {
        return !this.HasDisableReportedLossAuth;
    }

    private bool CheckFunctionAuthProductRequest()
    {
        return this.HasFrontendOrderGoodsAuth;
    }

    private bool CheckFunctionAuthReturnGoods()
    {
        return this.HasFrontendReturnGoodsAuth;
    }

    private bool CheckFunctionAuthProductEdit()
    {
        return this.HasEditProductAuth;
    }

    private bool CheckFunctionAuthNoBarcodeProductTextFocus()
    {
        return !this.HasDisableCheckOutForNoBarcodeAuth;
    }

    private bool CheckOpenDrawer()
    {
        return HasOpenMoneyBoxAuth;
    }

    private bool CheckSelectedItemQuantityMoreThanOne()
    {
        return this.SelectedItem != null && this.SelectedItem.Quantity > decimal.One;
    }

    private bool CheckSelectedItemQuantityLessThanMax()
    {
        // Compares the decimal quantity with int.MaxValue, the upper bound for the plus command.
        return this.SelectedItem != null && this.SelectedItem.Quantity < int.MaxValue;
    }

    #endregion

    #region Command_CartItemQuantity

    /// <summary>
    /// Button versions of the Left and Right keys in HandleKeyDown, with the same floor of 1 and a
    /// RefreshCart after each change.
    /// </summary>
    private void MinusSelectedCartItemQuantity()
    {
        if (this.SelectedItem != null && this.SelectedItem.Quantity > decimal.One)
        {
            this.SelectedItem.Quantity--;
            this.RefreshCart();
        }
    }

    private void PlusSelectedCartItemQuantity()
    {
        if (this.SelectedItem != null)
        {
            this.SelectedItem.Quantity++;
            this.RefreshCart();
        }
    }

    #endregion

    #region Command_LoadCategorys

    /// <summary>
    /// Refills Categorys in CategoryOrder from the category service, clearing first so entries are
    /// not duplicated on a reload.
    /// </summary>
    public void LoadCategories()
    {
        this.Categorys.Clear();
        this.categoryService.GetAll().OrderBy(o => o.CategoryOrder).ToList().ForEach(this.AddCategoryItem);
    }

    private void AddCategoryItem(Category category)
    {
        this.Categorys.Add(category);
    }

    #endregion

    #region Command_LoadProducts

    /// <summary>
    /// Category ids -1 and -2 act as action entries: -1 runs AddCategoryCommand and -2 reloads the
    /// category list; an id at or above ID_NONE lists that category's products, and any other id or
    /// a null selection leaves Products as it is.
    /// </summary>
    public void LoadProducts()
    {
        if (SelectCategory != null)
        {
            if (SelectCategory.Id == -1)
            {
                AddCategoryCommand.Execute(null);
            }
            else if (SelectCategory.Id == -2)
            {
                LoadCategorysCommand.Execute(null);
            }
            else if (SelectCategory.Id >= EntityBase.ID_NONE)
            {
                this.Products.Clear();
                this.productRepository.GetByCategoryId(this.SelectCategory.Id).ForEach(this.AddProductItem);
            }
        }
    }

    private void AddProductItem(Product2 product)
    {
        this.Products.Add(product);
    }

    #endregion

    #region Command_AddCategory

    private void AddCategory()
    {
    }

    #endregion

    #region Command_FunctionBoard

    /// <summary>
    /// 显示功能面板
    /// </summary>
    private void FunctionBoard()
    {
        // The dialog pattern used throughout: build the dialog view model, stop when its IsOpen is
        // false, then send it under its FrontendMessage token through Messenger.Default for a
        // receiver of that token.
        FunctionBoardViewModel functionBoardDialog = new FunctionBoardViewModel(DialogCoordinator.Instance);
        if (!functionBoardDialog.IsOpen)
        {
            return;
        }
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(functionBoardDialog, FrontendMessage.Frontend_FunctionBoard.ToString()));
    }

    #endregion

    #region Command_Handover

    /// <summary>
    /// 显示交班
    /// </summary>
    public void ShowHandover()
    {
        HandoverViewModel handoverDialog = new HandoverViewModel(DialogCoordinator.Instance);
        if (!handoverDialog.IsOpen)
        {
            return;
        }
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(handoverDialog, FrontendMessage.Frontend_Handover.ToString()));
    }

    #endregion

    #region Command_TicketHistory

    /// <summary>
    /// 显示小票历史
    /// </summary>
    private void TicketHistory()
    {
        TicketRefundViewModel ticketHistoryDialog = new TicketRefundViewModel(DialogCoordinator.Instance);
        if (!ticketHistoryDialog.IsOpen)
        {
            return;
        }
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(ticketHistoryDialog, FrontendMessage.Frontend_TicketHistory.ToString()));
    }

    #endregion

    #region Command_SystemSetting

    /// <summary>
    /// 显示系统设置
    /// </summary>
    private void SystemSetting()
    {
        PlainSettingsViewModel systemSettingDialog = new PlainSettingsViewModel(DialogCoordinator.Instance);
        if (!systemSettingDialog.IsOpen)
        {
            return;
        }
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(systemSettingDialog, FrontendMessage.Frontend_SystemSetting.ToString()));
    }

    #endregion

    #region Command_NetStatusDetail

    /// <summary>
    /// 网络状态详情
    /// </summary>
    private void NetStatusDetail()
    {
        DialogViewModel3 netStatusDetailDialog = new DialogViewModel3(DialogCoordinator.Instance);
        if (!netStatusDetailDialog.IsOpen)
        {
            return;
        }
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(netStatusDetailDialog, FrontendMessage.Frontend_NetStatusDetail.ToString()));
    }

    #endregion

    #region Command_AddProduct

    /// <summary>
    /// 显示增加商品
    /// </summary>
    private void AddProduct()
    {
        ProductAddViewModel addProductDialog = new ProductAddViewModel(DialogCoordinator.Instance);
        if (!addProductDialog.IsOpen)
        {
            return;
        }
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(addProductDialog, FrontendMessage.Frontend_AddProduct.ToString()));
    }

    #endregion

    #region Command_SwitchSaleMode

    /// <summary>
    /// 转换销售模式
    /// </summary>
    private void SwitchSaleMode()
    {
        // 商品数量大于0
        if (this.Cart.CartItems.Count > 0)
        {
            // Switching mode with lines is refused because InitData(int) replaces the cart, which
            // would drop the lines.
            MessageBox.Show(Contents.FrontendMain_ShowSwitchSaleModeTips, Contents.Common_TipsTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);

            return;
        }
        // Toggles wholesale while keeping the return parity: 0 becomes 2, 2 becomes 0, 1 becomes 3
        // and 3 becomes 1; any other mode falls to 0.
        int saleMode = 0;
        if (this.Cart.SaleMode == 0)
        {
            saleMode = 2;
        }
        else if (this.Cart.SaleMode == 2)
        {
            saleMode = 0;
        }
        else if (this.Cart.SaleMode == 1)
        {
            saleMode = 3;
        }
        else if (this.Cart.SaleMode == 3)
        {
            saleMode = 1;
        }

        this.InitData(saleMode);
    }

    #endregion

    #region Command_SelectGuider

    /// <summary>
    /// 选择导购员
    /// </summary>
    private void SelectGuider()
    {
        GuiderSelectViewModel selectGuiderDialog = new GuiderSelectViewModel(DialogCoordinator.Instance);

        if (!selectGuiderDialog.IsOpen)
        {
            return;
        }

        string messageToken = FrontendMessage.Frontend_SelectGuider.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(selectGuiderDialog, messageToken));

        // Successed is read right after Send returns, so this relies on the message being handled,
        // and the dialog finished, before Send returns; the later dialog methods that read results
        // depend on the same thing.
        if (selectGuiderDialog.Successed)
        {
            this.Cart.Guider = selectGuiderDialog.SelectedItem;
        }
    }

    #endregion

    #region Command_StockFlowIn

    /// <summary>
    /// 入库
    /// </summary>
    private void StockFlowIn()
    {
        StockFlowViewModel stockFlowInDialog = new StockFlowViewModel(DialogCoordinator.Instance);

        if (!stockFlowInDialog.IsOpen)
        {
            return;
        }

        string messageToken = FrontendMessage.Frontend_StockFlowIn.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(stockFlowInDialog, messageToken));
    }

    #endregion

    #region Command_StockTaking

    /// <summary>
    /// 盘点
    /// </summary>
    private void StockTaking()
    {
        StockTakingViewModel stockTakingDialog = new StockTakingViewModel(DialogCoordinator.Instance);

        if (!stockTakingDialog.IsOpen)
        {
            return;
        }

        string messageToken = FrontendMessage.Frontend_StockTaking.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(stockTakingDialog, messageToken));
    }

    #endregion

    #region Command_DiscardInventory

    /// <summary>
    /// 报损
    /// </summary>
    private void DiscardInventory()
    {
        DiscardInventoryViewModel discardInventoryDialog = new DiscardInventoryViewModel(DialogCoordinator.Instance);

        if (!discardInventoryDialog.IsOpen)
        {
            return;
        }

        string messageToken = FrontendMessage.Frontend_DiscardInventory.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(discardInventoryDialog, messageToken));
    }

    #endregion

    #region Command_ProductRequest

    /// <summary>
    /// 要货单
    /// </summary>
    private void ProductRequest()
    {
        ProductRequestViewModel2 productRequestDialog = new ProductRequestViewModel2(DialogCoordinator.Instance);

        if (!productRequestDialog.IsOpen)
        {
            return;
        }

        string messageToken = FrontendMessage.Frontend_ProductRequest.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(productRequestDialog, messageToken));
    }

    #endregion

    #region Command_CashInOut

    /// <summary>
    /// 现金出入
    /// </summary>
    private void CashInOut()
    {
        IncomeExpensesViewModel cashInOutDialog = new IncomeExpensesViewModel(DialogCoordinator.Instance);

        string messageToken = FrontendMessage.Frontend_CashInOut.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(cashInOutDialog, messageToken));
    }

    #endregion

    #region Command_PrintLabel

    /// <summary>
    /// 打印选中商品的标签
    /// </summary>
    private void PrintLabel()
    {
        // Needs a selected line with a product; the label text is ProductLabelText's description
        // of that product, sent to the configured printer.
        if (this.SelectedItem == null || this.SelectedItem.Product == null)
        {
            return;
        }
        // Failures are logged like the other PrintService documents, so a missing label setting
        // does not end the sale.
        try
        {
            PrintService.GetInstance().SendToConfiguredPrinter(new ProductLabelText(this.SelectedItem.Product).GetDescription());
        }
        catch (Exception ex)
        {
            logger.Error(ex);
        }
    }

    #endregion

    #region Command_ReturnGoods

    /// <summary>
    /// 退货
    /// </summary>
    private void ReturnGoods()
    {
        // Opens a second SalesViewModel in return mode 1 with no refund order, so it starts empty;
        // its constructor closes it when return rights are missing, and the IsOpen check then
        // stops the send.
        SalesViewModel returnGoodsDialog = new SalesViewModel(DialogCoordinator.Instance, 1, null);

        if (!returnGoodsDialog.IsOpen)
        {
            return;
        }

        string messageToken = FrontendMessage.Frontend_ReturnGoods.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(returnGoodsDialog, messageToken));
    }

    #endregion

    #region Command_StockFlowPullOut

    /// <summary>
    /// 出库
    /// </summary>
    private void StockFlowPullOut()
    {
        StockFlowEditorViewModel stockFlowPullOutDialog = new StockFlowEditorViewModel(DialogCoordinator.Instance);

        if (!stockFlowPullOutDialog.IsOpen)
        {
            return;
        }

        string messageToken = FrontendMessage.Frontend_StockFlowPullOut.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(stockFlowPullOutDialog, messageToken));
    }

    #endregion

    #region Command_ProductEdit

    private void ProductEdit()
    {
        ProductStockViewModel productManageDialog = new ProductStockViewModel(DialogCoordinator.Instance);

        if (!productManageDialog.IsOpen)
        {
            return;
        }

        string messageToken = FrontendMessage.Frontend_ProductManage.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(productManageDialog, messageToken));
    }

    #endregion

    #region Command_SeeStock

    private void SeeStock()
    {
    }

    #endregion

    #region Command_NoBarcodeProductTextFocus

    /// <summary>
    /// 无条码商品文本框焦点
    /// </summary>
    private void NoBarcodeProductTextFocus()
    {
        // Focus requests carry a null payload; the token alone names the field that should take
        // focus.
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(default(object), FrontendMessage.Frontend_NoBarcodeProductTextFocus.ToString()));
    }

    #endregion

    #region Command_CustomerTextFocus

    /// <summary>
    /// 选择消费者文本框焦点
    /// </summary>
    private void CustomerTextFocus()
    {
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(default(object), FrontendMessage.Frontend_CustomerTextFocus.ToString()));
    }

    #endregion

    #region Command_BarcodeTextFocus

    /// <summary>
    /// 扫描商品条码文本框焦点
    /// </summary>
    private void BarcodeTextFocus()
    {
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(default(object), FrontendMessage.Frontend_BarcodeTextFocus.ToString()));
    }

    #endregion

    #region Command_SeeNotice

    private void SeeNotice()
    {
        // Opens the notice list as a modal window owned by the main window; ShowDialog blocks
        // until it is closed.
        Window noticeView = new Dortetia.Pos.App.View.Notifications.NotificationListView() { Owner = Application.Current.MainWindow };
        noticeView.ShowDialog();
    }

    #endregion

    #region Command_OpenDrawer

    /// <summary>
    /// 开钱箱
    /// </summary>
    private void OpenDrawer()
    {
        PrintService.GetInstance().PrintTestPage();
    }

    #endregion

    #region Command_LockScreen

    /// <summary>
    /// 锁屏
    /// </summary>
    private async void LockScreen()
    {
        // Loops until the typed password equals the current cashier's Password: a wrong password
        // or a null result from the login dialog shows the retry message and asks again, so the
        // loop returns only on a match. The method is async void, so the command returns at the
        // first await while the dialogs stay up.
        while (true)
        {
            string cashierName = this.AppContext.Cashier.Name;
            LoginDialogSettings logInDialogSettings = new LoginDialogSettings()
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                ShouldHideUsername = true,
                AffirmativeButtonText = Contents.FrontendMain_LockScreenLoginButtonText,
                AnimateHide = false,
                AnimateShow = false,
                DialogMessageFontSize = 20,
            };
            LoginDialogData cashierLoginDialogData = await this.dialogCoordinator.ShowLoginAsync(this, Contents.Common_TipsTitle, Contents.FrontendMain_LockScreenLoginMessage + cashierName + Contents.FrontendMain_LockScreenLoginMessage1, logInDialogSettings);

            // A plain String.Equals on the stored password; the username field is hidden and not
            // checked.
            if (cashierLoginDialogData != null && this.AppContext.Cashier.Password.Equals(cashierLoginDialogData.Password))
            {
                return;
            }

            await this.dialogCoordinator.ShowMessageAsync(this, Contents.Common_TipsTitle, Contents.FrontendMain_LockScreenLoginMessageTryAgain, MessageDialogStyle.Affirmative, new MetroDialogSettings()
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false,
                AffirmativeButtonText = Contents.ControlResource_DialogAffirmativeButtonText,
            });
        }
    }

    #endregion

    #region Command_HotKeyHelp

    /// <summary>
    /// 显示快捷键帮助
    /// </summary>
    private void HotKeyHelp()
    {
        string messageToken = FrontendMessage.Frontend_HotKeyHelp.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(default(object), messageToken));
    }

    #endregion

    #region Command_Close

    /// <summary>
    /// 关闭
    /// </summary>
    private void Close()
    {
        // Closing only sets IsOpen false; the constructor uses it to refuse a return window, and
        // ProcessCheckOut uses it after a paid refund.
        this.IsOpen = false;
    }

    #endregion

    #region Command_AddHangOrder

    /// <summary>
    /// 挂单
    /// </summary>
    private void AddHangOrder()
    {
        // 商品数量等于0时
        if (this.Cart.CartItems.Count <= 0)
        {
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendMain_GetHangOrderError_NoAvailable");

            return;
        }

        // No new hang order while the cart is already tied to one; the warning names the key bound
        // to Reset, which leaves the flow through InitDataCommand.
        if (this.IsAddHangOrderItem || this.IsEditHangOrder || this.IsHangOrderMergeCash)
        {
            string resetKey = this.recordService.FindByName(FrontendHotkeyEnum.Frontend_Reset.ToString()).Value;

            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendMain_GetHangOrderError_NotPermission" + resetKey + "FrontendMain_GetHangOrderError_NotPermissionTips");

            return;
        }

        // The cart is mapped to a hang order before the dialog; only a successful save starts a
        // new cart in the same mode, otherwise the lines stay in place.
        HangOrder addHangOrder = ModelMapper.ToHangOrder(this.Cart);

        TableMergeViewModel addHangOrderDialog = new TableMergeViewModel(DialogCoordinator.Instance, addHangOrder);

        if (!addHangOrderDialog.IsOpen)
        {
            return;
        }

        string messageToken = FrontendMessage.Frontend_AddHangOrder.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(addHangOrderDialog, messageToken));

        if (addHangOrderDialog.Successed)
        {
            this.InitData(this.Cart.SaleMode);
        }
    }

    #endregion

    #region Command_GetHangOrder

    /// <summary>
    /// 表示/获取挂单
    /// </summary>
    private void GetHangOrder()
    {
        // 商品数量大于0时
        if (this.Cart.CartItems.Count > 0)
        {
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendMain_GetHangOrderError_CartItemsOverZero");

            return;
        }

        HangOrderViewModel getHangOrderDialog = new HangOrderViewModel(DialogCoordinator.Instance);

        if (!getHangOrderDialog.IsOpen)
        {
            return;
        }

        string messageToken = FrontendMessage.Frontend_GetHangOrder.ToString();

        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(getHangOrderDialog, messageToken));

        // The dialog's HangOrderOperate picks the flow: AddOrderItem starts adding lines to a
        // stored hang order, Edit loads one into the cart, Cash loads one and goes straight to
        // checkout, and MergeCash loads several into one cart and checks out. Any other result
        // changes nothing.
        if (getHangOrderDialog.Successed)
        {
            if (getHangOrderDialog.OperateHangOrder != null && getHangOrderDialog.HangOrderOperate == HangOrderOperateType.AddOrderItem)
            {
                this.ProcessAddHangOrderCart(getHangOrderDialog.OperateHangOrder);
            }
            else if (getHangOrderDialog.OperateHangOrder != null && getHangOrderDialog.HangOrderOperate == HangOrderOperateType.Edit)
            {
                this.ProcessEditHangOrderCart(getHangOrderDialog.OperateHangOrder);
            }
            else if (getHangOrderDialog.OperateHangOrder != null && getHangOrderDialog.HangOrderOperate == HangOrderOperateType.Cash)
            {
                this.ProcessReturnHangOrderCart(getHangOrderDialog.OperateHangOrder);
            }
            else if (getHangOrderDialog.OperateHangOrders != null && getHangOrderDialog.OperateHangOrders.Count > 0 && getHangOrderDialog.HangOrderOperate == HangOrderOperateType.MergeCash)
            {
                this.ProcessMergeHangOrderCash(getHangOrderDialog.OperateHangOrders);
            }
        }
    }

    /// <summary>
    /// Add-item mode keeps the current cart object but empties it and takes the hang order's
    /// customer; new lines are then priced at list price by RefreshCart and later appended to the
    /// hang order by ConfirmHangOrderItems instead of being paid.
    /// </summary>
    private void ProcessAddHangOrderCart(HangOrder hangOrder)
    {
        this.IsAddHangOrderItem = true;
        this.IsEditHangOrder = false;
        this.IsHangOrderMergeCash = false;
        this.SetEditingHangOrder(hangOrder);
        this.SetMergedHangOrders(null);
        this.Cart.Customer = hangOrder.Customer;

        this.Cart.CartItems.Clear();
    }

    /// <summary>
    /// 确认追加挂单商品
    /// </summary>
    private void ConfirmHangOrderItems()
    {
        if (!this.IsAddHangOrderItem)
        {
            return;
        }
        if (this.Cart.CartItems.Count <= 0)
        {
            // With no new lines, Cancel leaves add-item mode through InitData(int), while OK keeps
            // the mode and the empty cart so items can still be added.
            if (MessageBox.Show(Contents.FrontendAddHangOrder_NotItemsOfHangOrderDiscardTips, Contents.Common_TipsTitle, MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.OK) == MessageBoxResult.Cancel)
            {
                this.InitData(this.Cart.SaleMode);

                return;
            }
        }
        else if (MessageBox.Show(Contents.FrontendAddHangOrder_HasItemsOfHangOrderDiscardTips, Contents.Common_TipsTitle, MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.OK) == MessageBoxResult.OK)
        {
            // On OK the new lines are converted with today's date and appended to the stored hang
            // order, its totals are summed again over all its items, and its customer is replaced
            // only by a real customer on the cart. For example, a hang order of 3 units plus new
            // lines of 2 ends with TotalQuantity 5.
            string today = DateHelper.FormatToday();
            foreach (CartLineViewModel cartItem in this.Cart.CartItems)
            {
                HangOrderItem hangOrderItem = ModelMapper.ToHangOrderItem(today, cartItem);
                this.GetEditingHangOrder().HangOrderItems.Add(hangOrderItem);
            }
            this.GetEditingHangOrder().TotalQuantity = this.GetEditingHangOrder().HangOrderItems.Sum(o => o.Quantity);
            this.GetEditingHangOrder().TotalOriginalAmount = this.GetEditingHangOrder().HangOrderItems.Sum(o => o.SubOriginalAmount);
            this.GetEditingHangOrder().Customer = this.Cart.Customer != null && this.Cart.Customer.Id > EntityBase.ID_NONE ? this.Cart.Customer : this.GetEditingHangOrder().Customer;
            this.hangOrderService.Save(this.GetEditingHangOrder());
            // InitData(int) runs while IsAddHangOrderItem is set, so it deletes nothing;
            // GetHangOrder then reopens the list, which it allows because the cart is now empty.
            this.InitData(this.Cart.SaleMode);
            this.GetHangOrder();
        }
    }

    /// <summary>
    /// Replaces the cart with one mapped from the hang order, moving the change handler from the
    /// old cart to the new one, and reprices it; the stored hang order stays until InitData(int)
    /// next runs in edit mode.
    /// </summary>
    private void ProcessEditHangOrderCart(HangOrder hangOrder)
    {
        this.IsAddHangOrderItem = false;
        this.IsEditHangOrder = true;
        this.IsHangOrderMergeCash = false;
        this.SetEditingHangOrder(hangOrder);
        this.SetMergedHangOrders(null);
        this.Cart.PropertyChanged -= Cart_PropertyChanged;
        this.Cart = ModelMapper.ToCart(hangOrder);
        this.Cart.PropertyChanged += Cart_PropertyChanged;
        this.RefreshCart();
    }

    /// <summary>
    /// Cash is the edit flow followed at once by ProcessCheckOut; a successful sale then runs
    /// InitData(int), which deletes the hang order.
    /// </summary>
    private void ProcessReturnHangOrderCart(HangOrder hangOrder)
    {
        this.ProcessEditHangOrderCart(hangOrder);
        this.ProcessCheckOut();
    }

    /// <summary>
    /// Builds one cart from several hang orders: the first becomes the cart, and the items of the
    /// rest are mapped to lines carrying that cart's Uid. GetHangOrder passes only a non-empty
    /// list, so Cart is set again before the handler is attached.
    /// </summary>
    private void ProcessMergeHangOrderCash(List<HangOrder> hangOrders)
    {
        this.IsAddHangOrderItem = false;
        this.IsEditHangOrder = false;
        this.IsHangOrderMergeCash = true;
        this.SetEditingHangOrder(null);
        this.SetMergedHangOrders(hangOrders);
        this.Cart.PropertyChanged -= Cart_PropertyChanged;
        this.Cart = null;
        foreach (HangOrder hangOrder in hangOrders)
        {
            if (this.Cart == null)
            {
                this.Cart = ModelMapper.ToCart(hangOrder);
            }
            else
            {
                foreach (HangOrderItem hangOrderItem in hangOrder.HangOrderItems)
                {
                    CartLineViewModel cartItem = ModelMapper.ToCartItem(hangOrderItem);
                    cartItem.CartUid = this.Cart.Uid;
                    this.Cart.CartItems.Add(cartItem);
                }
            }
        }
        this.Cart.PropertyChanged += Cart_PropertyChanged;
        this.RefreshCart();
        // After a successful sale InitData(int) sees IsHangOrderMergeCash and deletes every merged
        // hang order; a cancelled payment leaves them stored and the merged cart on screen.
        this.ProcessCheckOut();
    }

    #endregion

    #region Command_Customer

    /// <summary>
    /// Builds the customer search and runs its query on a worker thread. A failure is kept as the
    /// message text and shown to the user.
    /// </summary>
    private async Task QueryCustomerAsync(string query)
    {
        // Cleared first so a search left from an earlier query is never read as this one's result;
        // a blank query returns with it null, which SearchCustomerAsync treats as no result.
        this.customerSearch = null;
        if (string.IsNullOrWhiteSpace(query))
        {
            return;
        }
        string result = string.Empty;
        // The constructor and SearchCustomers run inside the task on a pool thread, and any
        // exception becomes the result text; the await resumes on the caller's synchronization
        // context, so the command and message box below run there.
        Task task = new Task(() =>
        {
            try
            {
                this.customerSearch = new CustomerSearchViewModel(DialogCoordinator.Instance, this.Cart) { Keyword = query };
                result = this.customerSearch.SearchCustomers();
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
        });
        task.Start();
        await task;

        // When construction threw, customerSearch is null and the failure is shown.
        if (this.customerSearch != null && this.customerSearch.Successed)
        {
            // On success the barcode box gets focus; when Successed is false the error box shows
            // whatever text SearchCustomers returned or the exception message.
            this.BarcodeTextFocusCommand.Execute(null);
        }
        else
        {
            MessageBox.Show(Contents.FrontendMain_CustomerQueryErrorTips + result, Contents.Common_TipsTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }

    /// <summary>
    /// 选择消费者
    /// </summary>
    public async void SearchCustomerAsync(bool showDialog)
    {
        // Resolves CustomerNumber to a customer. With showDialog false, a blank number resets the
        // cart to the default customer, and a number equal to the already chosen customer's Number
        // only shows a tip; with showDialog true both checks are skipped and the search runs.
        if (!showDialog)
        {
            if (string.IsNullOrWhiteSpace(this.CustomerNumber))
            {
                this.Cart.Customer = Customer2.CreateDefault();
                this.CustomerTextFocusCommand.Execute(null);
                this.RefreshCart();
                return;
            }
            // 如果选择了消费者
            if (this.Cart.Customer != null && this.Cart.Customer.Id > EntityBase.ID_NONE && this.Cart.Customer.Number == this.CustomerNumber)
            {
                MessageBox.Show(Contents.FrontendMain_ItemSelectedTips, Contents.Common_TipsTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.CustomerTextFocusCommand.Execute(null);
                return;
            }
        }

        await this.QueryCustomerAsync(this.CustomerNumber);

        // A thrown or unsuccessful search has already shown its message in QueryCustomerAsync, and
        // a blank query showed nothing, so this simply stops.
        if (this.customerSearch == null || !this.customerSearch.Successed)
        {
            return;
        }

        // Results are matched in order: none offers to register the typed text as a new customer;
        // exactly one is taken; then an exact Number match, then an exact Tel match; only when
        // several remain with neither match is the picker sent. For example, three results where
        // one has Tel equal to the text select that one without a dialog.
        List<Customer2> customers = this.customerSearch.Customers.ToList();
        if (customers.Count == 0)
        {
            if (MessageBox.Show(Contents.FrontendMain_NoCustomerRegisterOrNewTips, Contents.Common_TipsTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {
                CustomerAddDialogViewModel addCustomerDialog = new CustomerAddDialogViewModel(DialogCoordinator.Instance);
                if (!addCustomerDialog.IsOpen)
                {
                    return;
                }
                addCustomerDialog.Customer.Number = this.CustomerNumber;
                // The new customer's Number is prefilled with the typed text, and the token
                // follows sale or return mode.
                string addToken = this.Cart.SaleMode % 2 <= 0 ? FrontendMessage.Frontend_AddCustomer.ToString() : FrontendMessage.FrontendReturn_AddCustomer.ToString();
                Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(addCustomerDialog, addToken));

                if (addCustomerDialog.Successed && addCustomerDialog.Customer != null)
                {
                    this.Cart.Customer = addCustomerDialog.Customer;
                    this.CustomerNumber = this.Cart.Customer.Number;
                    this.RefreshCart();
                }
            }
            return;
        }

        if (customers.Count == 1)
        {
            this.Cart.Customer = customers[0];
            this.CustomerNumber = this.Cart.Customer.Number;
            this.RefreshCart();
            return;
        }

        Customer2 customer = customers.FirstOrDefault(o => o.Number == this.CustomerNumber);
        if (customer != null)
        {
            this.Cart.Customer = customer;
            this.CustomerNumber = this.Cart.Customer.Number;
            this.RefreshCart();
            return;
        }

        // 如果添加的电话号码与系统中的电话号码相符合时
        Customer2 customerTel = customers.FirstOrDefault(o => o.Tel == this.CustomerNumber);
        if (customerTel != null)
        {
            this.Cart.Customer = customerTel;
            this.CustomerNumber = this.Cart.Customer.Number;
            this.RefreshCart();
            return;
        }

        // Several results with no exact match go to the picker, unless the search view model
        // reports that it is not open.
        if (!this.customerSearch.IsOpen)
        {
            return;
        }

        string messageToken = this.Cart.SaleMode % 2 <= 0 ? FrontendMessage.Frontend_SelectCustomer.ToString() : FrontendMessage.FrontendReturn_SelectCustomer.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(this.customerSearch, messageToken));

        if (this.customerSearch.Successed)
        {
            // IsSelected true with an item picks that customer; true without an item, or false,
            // resets to the default customer; null leaves the cart's customer unchanged and skips
            // repricing.
            if (this.customerSearch.IsSelected.HasValue)
            {
                if (this.customerSearch.IsSelected.Value && this.customerSearch.SelectedItem != null)
                {
                    this.Cart.Customer = this.customerSearch.SelectedItem;
                    this.CustomerNumber = this.Cart.Customer.Number;
                }
                else
                {
                    this.Cart.Customer = Customer2.CreateDefault();
                    this.CustomerNumber = string.Empty;
                }
                this.RefreshCart();
            }
        }
    }

    /// <summary>
    /// 增加消费者
    /// </summary>
    private void AddCustomer()
    {
        // Registers a customer without attaching it to the cart, unlike the register path in
        // SearchCustomerAsync.
        CustomerAddDialogViewModel addCustomerDialog = new CustomerAddDialogViewModel(DialogCoordinator.Instance);
        if (!addCustomerDialog.IsOpen)
        {
            return;
        }
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(addCustomerDialog, FrontendMessage.Frontend_AddCustomer.ToString()));
    }

    /// <summary>
    /// 选择未选中的消费者
    /// </summary>
    private void SelectCustomerFromDialog()
    {
        // Opens the picker with an empty keyword; it builds the search view model directly, so no
        // query runs before the dialog is sent.
        string messageToken = this.Cart.SaleMode % 2 <= 0 ? FrontendMessage.Frontend_SelectCustomer.ToString() : FrontendMessage.FrontendReturn_SelectCustomer.ToString();
        this.customerSearch = new CustomerSearchViewModel(DialogCoordinator.Instance, this.Cart) { Keyword = string.Empty };

        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(this.customerSearch, messageToken));

        if (this.customerSearch.Successed)
        {
            if (this.customerSearch.IsSelected.HasValue)
            {
                if (this.customerSearch.IsSelected.Value)
                {
                    this.Cart.Customer = this.customerSearch.SelectedItem;
                    this.CustomerNumber = this.Cart.Customer.Number;
                }
                else
                {
                    this.Cart.Customer = Customer2.CreateDefault();
                    this.CustomerNumber = string.Empty;
                }
                this.RefreshCart();
            }
        }
    }

    /// <summary>
    /// 消费者详情
    /// </summary>
    private async void DetailCustomer()
    {
        // Needs a real customer (Id above ID_NONE), otherwise falls back to the picker. After the
        // detail dialog, a real customer is re-read through CheckSelectionAsync: success stores
        // the returned customer, failure resets to the default customer while CustomerNumber keeps
        // its text.
        if (this.Cart.Customer == null || this.Cart.Customer.Id <= EntityBase.ID_NONE)
        {
            this.SelectCustomerFromDialog();
            return;
        }

        // The detail dialog looks the customer up by the cart customer's Number, not by Id.
        CustomerItemViewModel detailCustomerDialog = new CustomerItemViewModel(DialogCoordinator.Instance, this.Cart, this.Cart.Customer.Number);
        if (!detailCustomerDialog.IsOpen)
        {
            return;
        }

        string messageToken = this.Cart.SaleMode % 2 <= 0 ? FrontendMessage.Frontend_DetailCustomer.ToString() : FrontendMessage.FrontendReturn_DetailCustomer.ToString();
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(detailCustomerDialog, messageToken));

        if (detailCustomerDialog.Successed)
        {
            if (detailCustomerDialog.IsSelected.HasValue)
            {
                if (detailCustomerDialog.IsSelected.Value)
                {
                    this.Cart.Customer = detailCustomerDialog.Customer;
                    this.CustomerNumber = this.Cart.Customer.Number;
                }
                else
                {
                    this.Cart.Customer = Customer2.CreateDefault();
                    this.CustomerNumber = string.Empty;
                }
            }
        }

        // Runs after the dialog whether or not it succeeded, as long as the cart still holds a
        // real customer.
        if (this.Cart.Customer != null && this.Cart.Customer.Id > EntityBase.ID_NONE)
        {
            await detailCustomerDialog.CheckSelectionAsync();

            if (detailCustomerDialog.Successed)
            {
                this.Cart.Customer = detailCustomerDialog.Customer;
                this.CustomerNumber = this.Cart.Customer.Number;
            }
            else
            {
                this.Cart.Customer = Customer2.CreateDefault();
            }
        }

        this.RefreshCart();
    }

    /// <summary>
    /// 充值
    /// </summary>
    private async void Recharge()
    {
        // Same guard as DetailCustomer. After the recharge dialog, a fresh CustomerItemViewModel
        // for the same Number re-reads the customer through CheckSelectionAsync, and the cart
        // takes that result, or the default customer on failure, before repricing.
        if (this.Cart.Customer == null || this.Cart.Customer.Id <= EntityBase.ID_NONE)
        {
            this.SelectCustomerFromDialog();
            return;
        }

        CustomerRechargeViewModel rechargeDialog = new CustomerRechargeViewModel(DialogCoordinator.Instance, this.Cart.Customer);
        if (!rechargeDialog.IsOpen)
        {
            return;
        }

        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(rechargeDialog, FrontendMessage.Frontend_Recharge.ToString()));

        CustomerItemViewModel detailCustomerDialog = new CustomerItemViewModel(DialogCoordinator.Instance, this.Cart, this.Cart.Customer.Number);
        await detailCustomerDialog.CheckSelectionAsync();
        if (detailCustomerDialog.Successed)
        {
            this.Cart.Customer = detailCustomerDialog.Customer;
            this.CustomerNumber = this.Cart.Customer.Number;
        }
        else
        {
            this.Cart.Customer = Customer2.CreateDefault();
        }
        this.RefreshCart();
    }

    /// <summary>
    /// 兑换
    /// </summary>
    private void Exchange()
    {
        // Passes the cart's current customer to the dialog and reads no result afterwards.
        SubmitDialogViewModel exchangeDialog = new SubmitDialogViewModel(DialogCoordinator.Instance, this.Cart.Customer);
        if (!exchangeDialog.IsOpen)
        {
            return;
        }
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(exchangeDialog, FrontendMessage.Frontend_Exchange.ToString()));
    }

    #endregion

    #region CheckProductByStockConstrain

    /// <summary>
    /// 检查产品库存
    /// </summary>
    private bool CheckProductByStockConstrain(CartLineViewModel cartItem, bool restoreQuantity)
    {
        // Returns true, allowing the line, for returns (odd modes) and for products with Id at or
        // below ID_NONE. Otherwise it sums the quantity of every line already in the cart with
        // that product Id and compares the sum with the stored stock.
        bool result = true;
        if (this.Cart.SaleMode % 2 != 0 || cartItem.Product.Id <= EntityBase.ID_NONE)
        {
            return result;
        }
        Product2 product = this.productRepository.FindById(cartItem.Product.Id);
        decimal quantity = this.Cart.CartItems.Where(o => o.Product.Id == cartItem.Product.Id).Sum(o => o.Quantity);
        // Stock at or below 0, or below the summed quantity, blocks only when GetAuthState(109) is
        // true; otherwise the line passes. For example, stock 5 with lines summing 6 fails, and
        // with restoreQuantity true the line's quantity goes back to its OldQuantity.
        if (product.Stock <= decimal.Zero || product.Stock < quantity)
        {
            if (this.GetAuthState(109).Value)
            {
                if (restoreQuantity && cartItem.Quantity != cartItem.OldQuantity)
                {
                    cartItem.Quantity = cartItem.OldQuantity;
                }
                result = false;
                ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendMain_StockNotEnough" + product.Name + "FrontendMain_StockNotEnoughTips");
                // Barcode is cleared after the warning so the next scan starts from an empty box.
                this.Barcode = string.Empty;
            }
        }
        return result;
    }

    #endregion

    #region Command_BarCode

    /// <summary>
    /// 扫描商品条码
    /// </summary>
    private void ProcessBarcode()
    {
        // Handles the barcode box. The trimmed text is looked up with FindBarcodes: no result
        // tries a scale code when a rule is stored whose Value has the text's length; one result
        // adds that barcode; several add the exact match if there is one, else send a product
        // search dialog with the text as keyword.
        if (string.IsNullOrWhiteSpace(this.Barcode))
        {
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendMain_NoScanBarcodeTips");

            return;
        }
        // The trimmed text is written back to Barcode, so the lookup, the length test against the
        // scale rule and ScaleBarCode all see it.
        this.Barcode = this.Barcode.Trim();

        List<string> barcodes = this.productRepository.FindBarcodes(this.Barcode);

        if (barcodes.Count <= 0)
        {
            // The rule is stored under Code128EncodingRule and kept in scaleBarcodeRule for
            // ScaleBarCode; the match is on length alone, so a 15-character rule such as
            // FFF-JJJJJ-KKKKK takes any 15-character code.
            this.scaleBarcodeRule = this.stockFlowRepository.FindByNo("Code128EncodingRule");

            // 电子秤编码
            if (this.scaleBarcodeRule != null && !string.IsNullOrWhiteSpace(this.scaleBarcodeRule.Value) && this.scaleBarcodeRule.Value.Length == this.Barcode.Length)
            {
                this.ScaleBarCode();
                return;
            }
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendMain_InvalidProductTips");
            this.Barcode = string.Empty;
            return;
        }
        else if (barcodes.Count == 1)
        {
            this.AddItemByBarcode(barcodes[0]);

            this.Barcode = string.Empty;

            return;
        }
        else
        {
            // Among several matches an exact barcode wins without a dialog.
            if (barcodes.Exists(o => o == this.Barcode))
            {
                this.AddItemByBarcode(this.Barcode);

                this.Barcode = string.Empty;
                return;
            }
            ProductSearchViewModel searchProductDialog = new ProductSearchViewModel(DialogCoordinator.Instance)
            {
                Keyword = this.Barcode,
            };
            string messageToken = this.Cart.SaleMode % 2 > 0 ? FrontendMessage.FrontendReturn_SearchProduct.ToString() : FrontendMessage.Frontend_SearchProduct.ToString();

            Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(searchProductDialog, messageToken));

            // A cancelled search leaves Barcode as typed so it can be corrected.
            if (searchProductDialog.Successed && searchProductDialog.SelectedItem != null)
            {
                this.AddItemByBarcode(searchProductDialog.SelectedItem.Barcode);

                this.Barcode = string.Empty;

                return;
            }
        }
    }

    #endregion

    #region AddItemByBarcode

    /// <summary>
    /// 添加商品到购物车
    /// </summary>
    /// <param name="barcode">商品条码</param>
    public void AddItemByBarcode(string barcode)
    {
        // Adds one unit of the product with this barcode, or one more unit to an existing line
        // when SaleMerge is verified and a line has that barcode. A new line gets the retail
        // price, or in modes 2 and 3 a positive SellPrice2: SellPrice 10 and SellPrice2 8 give 8
        // in mode 2 and 10 in mode 0.
        Product2 product = this.productRepository.FindByBarcode(barcode);
        if (product == null || product.Enable != EntityBase.ENABLE_ENABLED)
        {
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "ProductManage_ProductNotAvailable");

            Barcode = string.Empty;

            return;
        }
        CartLineViewModel cartItem = null;
        if (this.stockFlowRepository.IsVerified("SaleMerge"))
        {
            cartItem = this.Cart.CartItems.FirstOrDefault(o => o.Product.Barcode == barcode);
        }
        if (cartItem == null)
        {
            decimal price = product.SellPrice;
            if (this.Cart.SaleMode >= 2)
            {
                if (product.SellPrice2 != null && product.SellPrice2 > decimal.Zero)
                {
                    price = product.SellPrice2.Value;
                }
            }
            // The line starts at quantity 1 with OldQuantity 1, so a failed stock check restores
            // 1; Price and the sub amounts are left for RefreshCart to set.
            cartItem = new CartLineViewModel
            {
                Uid = GuidHelper.GenerateGuid(),
                CartUid = this.Cart.Uid,
                CartId = this.Cart.Id,
                Product = product,
                IsCustomerDiscount = product.IsCustomerDiscount,
                OriginalPrice = price,
                OldQuantity = decimal.One,
                Quantity = decimal.One,
                IsManualDiscount = false,
                ManualDiscount = 100,
                ManualDiscountAmount = decimal.Zero,
                IsRefund = this.Cart.IsRefund,
            };

            // 检查产品库存
            if (this.CheckProductByStockConstrain(cartItem, true))
            {
                this.Cart.CartItems.Add(cartItem);
            }
        }
        else
        {
            // Only a new line goes through CheckProductByStockConstrain; the merge branch adds a
            // unit directly.
            cartItem.Quantity++;
        }
        this.RefreshCart();

        this.SelectedItem = cartItem;
    }

    #endregion

    #region ScaleBarCode

    /// <summary>
    /// Prices a code printed by a weighing scale. The first 7 characters are the product barcode;
    /// the rest are a 5-digit field and the code's remainder, read as hundredths and laid out by
    /// the stored rule.
    /// </summary>
    public void ScaleBarCode()
    {
        // Reads scaleBarcodeRule as set by ProcessBarcode. A code of 7 characters or fewer, an
        // unknown product or a disabled one clears Barcode with a warning.
        string barcode = this.Barcode;
        if (barcode.Length <= 7)
        {
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendMain_BarcodeInvalidTips");

            Barcode = string.Empty;

            return;
        }

        // Only the first 7 characters identify the product; the rest is read by the rule branches
        // below.
        string productBarcode = barcode.Substring(0, 7);
        Product2 product = this.productRepository.FindByBarcode(productBarcode);
        if (product == null)
        {
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendMain_BarcodeInvalidTips");

            Barcode = string.Empty;

            return;
        }

        if (product.Enable != EntityBase.ENABLE_ENABLED)
        {
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendMain_ProductNotAvailableTips");

            Barcode = string.Empty;

            return;
        }

        decimal amount = default(decimal);
        decimal weight = default(decimal);
        // The unit price starts from the wholesale or retail price, as in AddItemByBarcode; each
        // rule then derives one of price, weight and amount from the other two.
        decimal price = this.Cart.SaleMode >= 2 && product.SellPrice2.HasValue && product.SellPrice2.Value > decimal.Zero ? product.SellPrice2.Value : product.SellPrice;

        // FFF是系统设定前几位数  JJJJJ是金额, KKKKK是重量
        if ("FFF-JJJJJ-00000" == this.scaleBarcodeRule.Value)
        {
            // A field that does not parse as a number stops silently, adding nothing and keeping
            // Barcode as typed.
            if (!decimal.TryParse(barcode.Substring(7, 5), out amount))
            {
                return;
            }
            // Amount-only codes: "01250" gives 12.50, and at a price of 5.00 the weight is 2.5; a
            // price of 0 fails on division.
            amount /= 100;
            // 通过卖价和金额，得到重量
            weight = amount / price;
        }
        else if ("FFF-JJJJJ-KKKKK" == this.scaleBarcodeRule.Value)
        {
            // Both amount and weight are given; the second field is the rest of the code, which
            // has the rule's length. For example, "01250" and "250" give 12.50 and 2.50, so the
            // unit price is 5.00; a weight of 0 fails on division.
            if (!decimal.TryParse(barcode.Substring(7, 5), out amount))
            {
                return;
            }
            amount /= 100;
            if (!decimal.TryParse(barcode.Substring(12), out weight))
            {
                return;
            }
            weight /= 100;
            price = amount / weight;
        }
        else if ("FFF-00000-KKKKK" == this.scaleBarcodeRule.Value)
        {
            // Weight only, in the second field after the zero placeholder. For example, "250"
            // gives 2.50, and at a price of 4.00 the amount is 10.00.
            if (!decimal.TryParse(barcode.Substring(12), out weight))
            {
                return;
            }
            weight /= 100;
            amount = price * weight;
        }
        else if ("FFF-KKKKK-JJJJJ" == this.scaleBarcodeRule.Value)
        {
            // Weight first, then amount: "00250" gives 2.50 and a remainder of "750" gives 7.50,
            // so the unit price is 3.00; a weight of 0 fails on division.
            if (!decimal.TryParse(barcode.Substring(7, 5), out weight))
            {
                return;
            }
            weight /= 100;
            if (!decimal.TryParse(barcode.Substring(12), out amount))
            {
                return;
            }
            amount /= 100;
            price = amount / weight;
        }
        else
        {
            // Any other rule text warns and adds nothing, and Barcode keeps its text.
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendMain_BarcodeRuleInvalidTips");
            return;
        }

        // Unlike a scanned line, this one sets Price and SubAmount from the code and uses the
        // weight as Quantity; it is added without a stock check and without merging into an
        // existing line.
        CartLineViewModel tempCartItem = new CartLineViewModel
        {
            Uid = GuidHelper.GenerateGuid(),
            CartUid = this.Cart.Uid,
            CartId = this.Cart.Id,
            Product = product,
            IsCustomerDiscount = product.IsCustomerDiscount,
            OriginalPrice = price,
            Price = price,
            SubAmount = amount,
            Quantity = weight,
            IsManualDiscount = false,
            ManualDiscount = 100,
            ManualDiscountAmount = decimal.Zero,
            IsRefund = this.Cart.IsRefund,
        };

        this.Cart.CartItems.Add(tempCartItem);

        this.Barcode = string.Empty;

        this.RefreshCart();

        this.SelectedItem = tempCartItem;
    }

    #endregion

    #region RefreshCart

    /// <summary>
    /// 计算购物车
    /// </summary>
    public void RefreshCart()
    {
        // In add-item mode lines are shown at list price with discount 100 and no promotion runs,
        // only totals; otherwise the full RecalculateCart runs.
        if (this.IsAddHangOrderItem)
        {
            this.Cart.CartItems.ToList().ForEach(o =>
            {
                o.Price = o.OriginalPrice;
                o.Discount = 100;
                o.CustomerDiscount = o.Discount;
            });

            CalculateTotalAmount(this.Cart);

            return;
        }

        RecalculateCart(this.Cart);
    }

    #endregion

    #region Command_ProcessCartItemEdit

    /// <summary>
    /// 编辑商品
    /// </summary>
    private void ProcessCartItemEdit()
    {
        if (this.SelectedItem == null)
        {
            return;
        }
        CartLineViewModel selectedCartItem = this.SelectedItem;
        // The dialog gets the selected line; only on success are the price, manual discount,
        // manual amount, quantity, guider and remarks written back, each number through Normalize,
        // and the manual discount also becomes the shown Discount.
        FrontendEditItemViewModel editItemDialog = new FrontendEditItemViewModel(DialogCoordinator.Instance) { CartItem = selectedCartItem };
        if (!editItemDialog.IsOpen)
        {
            return;
        }
        string messageToken = this.Cart.SaleMode % 2 > 0 ? FrontendMessage.FrontendReturn_EditItem.ToString() : FrontendMessage.Frontend_EditItem.ToString();

        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(editItemDialog, messageToken));

        if (editItemDialog.Successed)
        {
            selectedCartItem.Price = DecimalExtensions.Normalize(editItemDialog.Price);
            selectedCartItem.ManualDiscount = DecimalExtensions.Normalize(editItemDialog.ManualDiscount);
            selectedCartItem.ManualDiscountAmount = DecimalExtensions.Normalize(editItemDialog.ManualDiscountAmount);
            selectedCartItem.Discount = selectedCartItem.ManualDiscount;
            selectedCartItem.Quantity = DecimalExtensions.Normalize(editItemDialog.Quantity);
            selectedCartItem.Guider = editItemDialog.Guider;
            selectedCartItem.Remarks = editItemDialog.Remarks;

            this.RefreshCart();
        }
    }

    #endregion

    #region Command_ProcessCartItemDelete

    /// <summary>
    /// 删除商品
    /// </summary>
    private void ProcessCartItemDelete()
    {
        // After removal the last line becomes selected, or null when the cart is now empty.
        this.Cart.CartItems.Remove(this.SelectedItem);

        this.RefreshCart();

        this.SelectedItem = this.Cart.CartItems.LastOrDefault();
    }

    #endregion

    #region Command_ProcessCartClear

    /// <summary>
    /// 清空商品
    /// </summary>
    private void ProcessCartClear()
    {
        this.Cart.CartItems.Clear();

        this.RefreshCart();
    }

    #endregion

    #region Command_Next

    /// <summary>
    /// 下一步（结算或退货）
    /// </summary>
    private void ProcessCheckOut()
    {
        // In add-item mode Next confirms the new hang-order lines instead of paying. Otherwise
        // PaymentViewModel receives the cart through JsonExtensions.DeepCopy, and the dialog is
        // built before the stock check runs.
        if (this.IsAddHangOrderItem)
        {
            this.ConfirmHangOrderItems();

            return;
        }

        PaymentViewModel nextDialog = new PaymentViewModel(DialogCoordinator.Instance, JsonExtensions.DeepCopy<Cart>(this.Cart));
        if (!nextDialog.IsOpen)
        {
            return;
        }
        // In sale modes 0 and 2, with GetAuthState(109) true, each line is checked without
        // restoring quantities, and the first failure stops checkout after its warning.
        if (this.Cart.SaleMode % 2 == 0)
        {
            // 必须库存验证
            if (this.GetAuthState(109).Value)
            {
                foreach (CartLineViewModel cartItem in this.Cart.CartItems)
                {
                    if (!this.CheckProductByStockConstrain(cartItem, false))
                    {
                        return;
                    }
                }
            }
        }

        string messageToken = this.Cart.SaleMode % 2 <= 0 ? FrontendMessage.Frontend_Next.ToString() : FrontendMessage.FrontendReturn_Next.ToString();

        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(nextDialog, messageToken));

        // After payment a return window closes; a sale starts a new cart in the same mode, which
        // also deletes any edited or merged hang orders. A cancelled payment reprices the cart as
        // it stands.
        if (nextDialog.Successed)
        {
            if (this.Cart.IsRefund)
            {
                Close();
                return;
            }

            this.InitData(this.Cart.SaleMode);
            return;
        }

        this.RefreshCart();
    }

    #endregion

    #region Command_NoBarcodePriceInput

    /// <summary>
    /// 无条码商品价格输入
    /// </summary>
    private void NoBarcodePriceInput()
    {
        // Refuses with a warning when sales without a barcode are disabled.
        if (this.HasDisableCheckOutForNoBarcodeAuth)
        {
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendMain_DisableCheckOutForNoBarcodeTips");

            return;
        }

        decimal price;
        // The text must parse as a decimal in the current culture; "12.5" adds one line at 12.5
        // whose buy, sell and wholesale prices are all 12.5.
        if (string.IsNullOrWhiteSpace(this.NoBarcodePrice) || !decimal.TryParse(this.NoBarcodePrice, out price))
        {
            ToastNotifications.Messages.WarningExtensions.ShowWarning(this.notifier, "FrontendMain_NoBarcodePriceInvalidTips");

            return;
        }

        // Each typed price makes its own line with a new Product2 of id 0 and an empty barcode, so
        // such lines never merge with each other.
        CartLineViewModel cartItem = new CartLineViewModel
        {
            Product = new Product2(0L) { Barcode = string.Empty, Name = Contents.FrontendMain_NoBarcodePriceSaleName, BuyPrice = price, SellPrice = price, SellPrice2 = price, Category = Category.DefaultCategory, ProductCommonAttribute = new CommonAttribute(EntityBase.ID_NONE) },
            IsCustomerDiscount = false,
            OriginalPrice = price,
            Quantity = decimal.One,
            IsManualDiscount = false,
            ManualDiscount = 100,
            ManualDiscountAmount = decimal.Zero,
        };

        // The line is added without a stock check and selected before repricing.
        this.Cart.CartItems.Add(cartItem);

        this.SelectedItem = cartItem;

        this.RefreshCart();
        this.NoBarcodePrice = string.Empty;
    }

    #endregion

    #region RecalculateCart

    /// <summary>
    /// The order matters: CalculateCartItem sets each line's Price and Discount, BuildOrder then
    /// sends that Discount to the pipeline as MaxPrice, and CalculateTotalAmount sums the SubAmount
    /// values the promotion pass wrote.
    /// </summary>
    public static void RecalculateCart(Cart cart)
    {
        CalculateCartItem(cart);
        CalculateWholeDiscount(cart);
        CalculateTotalAmount(cart);
    }

    #endregion

    #region CalculateCartItem

    /// <summary>
    /// Sets each line's Price and Discount before promotions, in precedence order: a manual
    /// discount; else, for a real customer in modes 0 or 1 on a line that allows customer discount,
    /// the customer's percentage; else a positive member price for a real customer in those modes;
    /// else list price at 100.
    /// </summary>
    private static void CalculateCartItem(Cart cart)
    {
        foreach (CartLineViewModel cartItem in cart.CartItems)
        {
            // 手动改价
            if (cartItem.IsManualDiscount)
            {
                // Manual pricing subtracts the manual amount from list price and reports the
                // manual percentage; 10.00 less 1.50 gives 8.50.
                cartItem.Price = DecimalExtensions.Normalize(cartItem.OriginalPrice - cartItem.ManualDiscountAmount);
                cartItem.Discount = DecimalExtensions.Normalize(cartItem.ManualDiscount);
                cartItem.CustomerDiscount = 100;
            }
            // 批发商品、导购，不做会员处理
            else if (cart.SaleMode < 2 && cart.Customer != null && cart.Customer.Id > EntityBase.ID_NONE && cartItem.IsCustomerDiscount)
            {
                Customer2 customer = cart.Customer;

                // The percentage comes from the customer's category when it has one with a
                // positive discount; a customer with no category uses its own positive Discount;
                // otherwise the default category's. A category with no positive discount falls to
                // the default, not to the customer's own. For example, 80 on a 10.00 line gives
                // 8.00.
                decimal discount = CustomerCategory2.DefaultCustomerCategory.Discount;

                // 消费者类型
                if (customer.CustomerCategory != null && customer.CustomerCategory.Id > EntityBase.ID_NONE && customer.CustomerCategory.Discount > decimal.Zero)
                {
                    discount = customer.CustomerCategory.Discount;
                }
                // 消费者
                else if (customer.CustomerCategory == null || customer.CustomerCategory.Id <= EntityBase.ID_NONE)
                {
                    if (customer.Discount != null && customer.Discount > decimal.Zero)
                    {
                        discount = customer.Discount.Value;
                    }
                }

                cartItem.Price = DecimalExtensions.Normalize(cartItem.OriginalPrice * discount / 100);
                cartItem.Discount = DecimalExtensions.Normalize(discount);
                cartItem.CustomerDiscount = cartItem.Discount;
            }
            else
            {
                // 会员价
                if (cart.SaleMode < 2 && cart.Customer != null && cart.Customer.Id > EntityBase.ID_NONE)
                {
                    // Reached only when the line does not allow customer discount. A member price
                    // replaces the list price and the discount is derived from it: 9.00 on a 10.00
                    // line gives 90.
                    if (cartItem.Product.CustomerPrice != null && cartItem.Product.CustomerPrice.Value > decimal.Zero)
                    {
                        cartItem.Price = DecimalExtensions.Normalize(cartItem.Product.CustomerPrice.Value);
                        cartItem.Discount = DecimalExtensions.Normalize(cartItem.Price / cartItem.OriginalPrice * 100);
                        cartItem.CustomerDiscount = cartItem.Discount;
                        continue;
                    }
                }

                cartItem.Price = cartItem.OriginalPrice;
                cartItem.Discount = 100;
                cartItem.CustomerDiscount = cartItem.Discount;
            }
        }
    }

    #endregion

    #region CalculateTotalAmount

    /// <summary>
    /// Sums quantities, list amounts and sale amounts over the lines, then profit as sale amount
    /// less BuyPrice times quantity; SubAmount 20 with BuyPrice 6 and quantity 2 gives profit 8.
    /// </summary>
    private static void CalculateTotalAmount(Cart cart)
    {
        cart.TotalQuantity = DecimalExtensions.Normalize(cart.CartItems.Sum(o => o.Quantity));
        cart.TotalOriginalAmount = DecimalExtensions.Normalize(cart.CartItems.Sum(o => o.SubOriginalAmount));
        cart.TotalAmount = DecimalExtensions.Normalize(cart.CartItems.Sum(o => o.SubAmount));

        cart.TotalProfit = DecimalExtensions.Normalize(cart.TotalAmount - cart.CartItems.Sum(o => o.Product.BuyPrice * o.Quantity));
        cart.CartItems.ToList().ForEach(o => o.SubProfit = o.SubAmount - (o.Product.BuyPrice * o.Quantity));
    }

    #endregion

    #region CalculateWholeDiscount

    /// <summary>
    /// Rebuilds the lines from the promotion result. Every quantity is zeroed, each draft writes
    /// its quantity and amounts back to the line it was built from, so does each item no
    /// promotion took, and any line neither touched is removed. On a DataAccessException the
    /// lines get back the quantities they had before.
    /// </summary>
    internal static void CalculateWholeDiscount(Cart cart)
    {
        // An empty cart skips the pipeline and only sets the totals, which all come out as 0.
        if (cart.CartItems.ToList().Count <= 0)
        {
            CalculateTotalAmount(cart);
            return;
        }

        List<decimal> quantities = null;
        try
        {
            CouponOrderBuilder order = BuildOrder(cart);
            // Quantities are saved after BuildOrder, so if BuildOrder throws, the catch finds null
            // and restores nothing. They are saved by index; the restore stays aligned because
            // lines are removed only after ApplyPromotions returns.
            quantities = cart.CartItems.Select(o => o.Quantity).ToList();

            // UpdateByLib false marks every line as not yet taken by a draft or by a remaining
            // item.
            for (int i = cart.CartItems.Count - 1; i >= 0; i--)
            {
                cart.CartItems[i].UpdateByLib = false;
                // From here on the drafts supply the quantity: ApplyPromotion adds each draft's
                // value to 0.
                cart.CartItems[i].Quantity = decimal.Zero;
            }

            ApplyPromotions(cart, order);

            // Removal runs backwards so RemoveAt does not shift lines not yet visited; a line the
            // pipeline results did not reach, such as the second of two combined lines, is
            // removed.
            for (int j = cart.CartItems.Count - 1; j >= 0; j--)
            {
                if (!cart.CartItems[j].UpdateByLib)
                {
                    cart.CartItems.RemoveAt(j);
                }
            }
        }
        catch (DataAccessException)
        {
            for (int i = 0; quantities != null && i < cart.CartItems.Count; i++)
            {
                cart.CartItems[i].Quantity = quantities[i];
            }
        }
    }

    #endregion

    #region BuildOrder

    private static CouponOrderBuilder BuildOrder(Cart cart)
    {
        CouponOrderBuilder order = new CouponOrderBuilder();
        order.orderId = AppSession.GetInstance().UserId;
        // The sale's time, which the rules' date and time windows are matched against.
        order.createdAt = DateTime.Now;

        CustomerInfo customerInfo;
        // Customer data goes to the pipeline only for a real customer; its category Id is set as
        // parent, and the category's IsPoint picks level 1 or 0.
        if (cart.Customer != null && cart.Customer.Id > EntityBase.ID_NONE)
        {
            customerInfo = new CustomerInfo();
            customerInfo.Id = cart.Customer.Id;
            customerInfo.CustomerNumber = cart.Customer.Number;
            customerInfo.SetParentId(cart.Customer.CustomerCategory.Id);
            customerInfo.Point = cart.Customer.Point;
            customerInfo.SetLevel(cart.Customer.CustomerCategory.IsPoint ? 1 : 0);
            customerInfo.SetNote(cart.Customer.Birthday);
        }
        else
        {
            customerInfo = null;
        }
        order.customerInfo = customerInfo;

        order.chargeInfo = new ItemHolder();
        List<PricedItem> libItems = order.chargeInfo.Items;
        PricedItem libItem = null;
        cart.CartItems.ToList().ForEach(cartItem =>
        {
            // BasePrice is the list price; MaxPrice carries the line's discount percent, which
            // the pipeline turns into an item discount when it is not 100.
            libItem = new PricedItem
            {
                Name = cartItem.Uid,
                Id = cartItem.Product.Id,
                BasePrice = cartItem.OriginalPrice,
                MaxPrice = cartItem.Discount,
                Weight = cartItem.Quantity,
            };
            AddUniquePricedItem(libItems, libItem);
        });

        // A real customer also turns on isPromotionApplied and isNewCustomer and gets an empty
        // coupon id list.
        if (order.customerInfo != null && order.customerInfo.Id > EntityBase.ID_NONE)
        {
            order.isPromotionApplied = true;
            order.isNewCustomer = true;
            order.couponIds = new List<long>();
        }

        // The whole-cart discount and payable total come straight from the cart; the coupon list
        // is cleared and gets the cart's coupon only when both a positive id and a non-blank code
        // are set.
        order.discountAmount = cart.WholeDiscount;
        order.payAmount = cart.EntireTotalAmount;

        order.coupons.Clear();

        if (cart.PromotionCouponId > 0 && !string.IsNullOrWhiteSpace(cart.CouponCode))
        {
            order.AddCoupon(cart.PromotionCouponId, cart.CouponCode);
        }

        return order;
    }

    #endregion

    #region AddUniquePricedItem

    /// <summary>
    /// Combines lines of the same product at the same list price and discount into one item by
    /// adding their weights. For example, lines of 2 and 3 at 5.00 become one item of 5. Items
    /// whose Id is ID_NONE are never combined.
    /// </summary>
    private static void AddUniquePricedItem(List<PricedItem> libItems, PricedItem inputItem)
    {
        // Only the first matching item takes the added weight; the loop stops there.
        bool judgeSameProduct = false;
        if (EntityBase.ID_NONE != inputItem.Id)
        {
            foreach (PricedItem libItem in libItems)
            {
                if (libItem.Id == inputItem.Id && libItem.BasePrice == inputItem.BasePrice && libItem.MaxPrice == inputItem.MaxPrice)
                {
                    libItem.Weight = libItem.Weight + inputItem.Weight;

                    judgeSameProduct = true;

                    break;
                }
            }
        }
        if (!judgeSameProduct)
        {
            libItems.Add(inputItem);
        }
    }

    #endregion

    #region ApplyPromotions

    /// <summary>
    /// Copies the engine's coupon and point results to the cart, then applies each product draft in
    /// turn. The coupon is the printable one CouponSelector picks for an order without discount.
    /// </summary>
    private static void ApplyPromotions(Cart cart, CouponOrderBuilder order)
    {
        // Process runs once per recalculation, and CouponSelector works on the result before
        // GetCoupon reads it.
        PromotionContext purchaseResult = orderPipeline.Process(order);

        new CouponSelector(purchaseResult).SelectPrintableCoupon();

        cart.Coupon = purchaseResult.GetCoupon();

        cart.CustomerRewardPoint = purchaseResult.GetCustomerRewardPoint();

        cart.AlreadyCalculatePointToMoney = purchaseResult.AlreadyCalculatePointToMoney;

        cart.AppliedMoneyFromCustomerPoint = purchaseResult.AppliedMoneyFromCustomerPoint;

        // Drafts go first so they take the untouched lines; ApplyRemainingItem then gives what is
        // left either to a line still untouched or, as extra quantity at list price, to a line a
        // draft already took.
        purchaseResult.GetOrderDrafts().ForEach(draft => ApplyPromotion(cart, draft));

        purchaseResult.GetItems().ForEach(item => ApplyRemainingItem(cart, item));
    }

    /// <summary>
    /// An item that no promotion took comes back among the result's items and is sold at the
    /// line's own price; its weight is the quantity of the lines combined in AddUniquePricedItem.
    /// The part of a product that a promotion took only in part is added to that line at list
    /// price.
    /// </summary>
    private static void ApplyRemainingItem(Cart cart, PricedItem item)
    {
        // For example, lines of 2 and 3 at 5.00 combined into an item of 5 that no rule took: the
        // first line becomes quantity 5 with SubAmount 25.00, and the second, left untouched, is
        // removed afterwards.
        CartLineViewModel cartItem = cart.CartItems.FirstOrDefault(o => !o.UpdateByLib && o.Product.Id == item.Id && o.OriginalPrice == item.BasePrice);
        if (cartItem != null)
        {
            cartItem.Quantity = item.Weight;
            cartItem.SubOriginalAmount = cartItem.OriginalPrice * item.Weight;
            cartItem.SubAmount = cartItem.Price * item.Weight;
            cartItem.PromotionRule = new PromotionCampaign(EntityBase.ID_NONE);
            cartItem.UpdateByLib = true;
            return;
        }
        // This match ignores discount: any taken line of the product gets the remainder at
        // BasePrice, so 1 more unit at 5.00 adds 1 to Quantity and 5.00 to both amounts.
        cartItem = cart.CartItems.FirstOrDefault(o => o.UpdateByLib && o.Product.Id == item.Id);
        if (cartItem != null)
        {
            cartItem.Quantity += item.Weight;
            cartItem.SubOriginalAmount += item.BasePrice * item.Weight;
            cartItem.SubAmount += item.BasePrice * item.Weight;
        }
    }

    private static bool ApplyPromotion(Cart cart, OrderDraft draft)
    {
        bool applied = false;
        // The draft's item was built from a line, or from the lines AddUniquePricedItem combined:
        // the first line not yet taken with its product, list price and discount gets the draft.
        // A further draft of that product (a second-item rule's half-price unit) adds to the line
        // an earlier draft took.
        PricedItem line = draft.items[0];
        CartLineViewModel cartItem = cart.CartItems.FirstOrDefault(o => !o.UpdateByLib && o.Product.Id == line.Id && o.OriginalPrice == line.BasePrice && o.Discount == line.MaxPrice)
            ?? cart.CartItems.FirstOrDefault(o => o.UpdateByLib && o.Product.Id == line.Id && o.OriginalPrice == line.BasePrice);

        if (cartItem != null)
        {
            // The draft's GetDiscount value becomes the line's OriginalPrice, its taxRate value is
            // the quantity added to the line, its discountPercent is the percentage, and
            // CalculateTotal gives the sale amount.
            decimal originalPrice = draft.GetDiscount();
            decimal quantity = cartItem.Quantity + draft.taxRate.Value;
            decimal discount = draft.discountPercent.Value;
            // The list amount is taken over the whole new quantity, not added: a line already at 1
            // unit of 10.00 plus a draft of 1 gives 20.00.
            decimal subOriginalAmount = originalPrice * quantity;
            decimal subAmount = draft.CalculateTotal();
            if (cartItem.UpdateByLib)
            {
                // The line shows its drafts' discount together: one unit at 50 and one at 100
                // give 75.
                discount = (cartItem.Discount * cartItem.Quantity + discount * draft.taxRate.Value) / quantity;
                subAmount += cartItem.SubAmount;
            }

            cartItem.OriginalPrice = originalPrice;
            cartItem.Discount = discount;
            // Price follows the discount, averaged or not: list 10.00 at 75 gives 7.50.
            cartItem.Price = cartItem.OriginalPrice * cartItem.Discount / 100;
            cartItem.Quantity = quantity;
            cartItem.SubOriginalAmount = subOriginalAmount;
            cartItem.SubAmount = subAmount;

            // A draft without a promotion keeps the one an earlier draft gave the line.
            cartItem.PromotionRule = draft.GetReferenceId().HasValue ? new PromotionCampaign(draft.GetReferenceId().Value) : cartItem.UpdateByLib ? cartItem.PromotionRule : new PromotionCampaign(EntityBase.ID_NONE);

            // Marks the line as kept for the removal pass in CalculateWholeDiscount.
            cartItem.UpdateByLib = true;

            applied = true;
        }
        return applied;
    }

    #endregion
}
