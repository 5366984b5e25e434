/*
 * Drives a stock-taking screen. It loads the pending record from the repository or starts a new
 * one, then sets up its fields and each line's unit choices. It recomputes the totals whenever the
 * line collection or any line changes. Scanned barcodes add lines or raise a line's count, and key
 * presses drive the commands. Next collects remarks and an operation from a dialog sent through
 * the messenger. SubmitAsync then either sends the record to the service or saves it locally on a
 * background task. Closing with no dialog showing saves an unsent record locally.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using App.Customers;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls.Dialogs;
using Dortetia.Pos.App.Sdk.Response.StockTaking;

internal sealed class StockTakingViewModel : SettingsViewModelBase
{
    private readonly StockTakingRepository2 _stockTakingDao;
    private readonly ProductRepository3 _productDao;
    private readonly CategoryService _categoryService;
    private readonly ProductService2 _productService;
    private readonly StockTakingService _stockTakingService;

    private string _barcode;
    private StockTakingRecord _stockTaking;
    private StockTakingItem _selectedItem;
    private int _totalQuantity;
    private int _totalTakingQuantity;
    private int _totalNotTakingQuantity;

    private OperateKind _operate;

    /// <summary>
    /// The command predicates are handed to RelayCommand here. The record itself is loaded only
    /// after the permission check passes.
    /// </summary>
    public StockTakingViewModel(IDialogCoordinator dialogCoordinator)
        : base(dialogCoordinator)
    {
        _stockTakingDao = StockTakingRepository2.GetInstance();
        _productDao = ProductRepository3.GetInstance();
        _categoryService = CategoryService.GetInstance();
        _productService = ProductService2.GetInstance();
        _stockTakingService = StockTakingService.GetInstance();

        ScanBarcodeCommand = new RelayCommand(OnScanBarcode, CanScanBarcode);
        CloseCommand = new RelayCommand(OnClose);
        ClearCommand = new RelayCommand(OnClear, CanClear);
        DeleteItemCommand = new RelayCommand(OnDeleteItem, CanDeleteItem);
        NextCommand = new RelayCommand(OnNext, CanNext);
        HelpCommand = new RelayCommand(OnHelp);

        //前台当前用户是否拥有该权限
        if (!HasFrontendPurchaseAuth)
        {
            // Returning early leaves StockTaking null. For that reason, CanClear and CanNext use
            // null-conditional access.
            MessageBox.Show("无权限", "警告", MessageBoxButton.OK, MessageBoxImage.Warning);
            IsOpen = false;
            return;
        }

        StockTaking = _stockTakingDao.GetCurrentStockTaking();
        if (StockTaking == null)
        {
            StockTaking = new StockTakingRecord();
        }
        // Initialization runs before any item handlers are attached. Unit assignments made in
        // InitStockTakingItem therefore do not reach the unit-conversion handler.
        InitStockTaking();
        //对集合、集合元素深度订阅
        StockTaking.StockTakingItems.CollectionChanged += InitStockTakingItemDetailInfoAndCalculateTotalInfo;
        // CollectionChanged covers only items added later. Lines that already exist must be
        // subscribed one by one.
        foreach (INotifyPropertyChanged stockTakingItem in StockTaking.StockTakingItems)
        {
            stockTakingItem.PropertyChanged += InitStockTakingItemDetailInfoAndCalculateTotalInfo;
        }
        CalculateTotalInfo();
        // The first line is selected, or nothing when the record has no lines.
        SelectedItem = StockTaking.StockTakingItems.Count > 0 ? StockTaking.StockTakingItems[0] : null;
    }

    /// <summary>
    /// In a static field initializer, GetCurrentMethod returns the type initializer, so
    /// DeclaringType is this class. Each token is this class's full name plus a fixed suffix.
    /// </summary>
    public static readonly string BarcodeSearchToken =
        MethodBase.GetCurrentMethod().DeclaringType.FullName + ".SELECT_PRODUCT_BARCODE";

    public static readonly string SubmitDialogToken =
        MethodBase.GetCurrentMethod().DeclaringType.FullName + ".SELECT_OPERATE";

    public static readonly string HelpDialogToken =
        MethodBase.GetCurrentMethod().DeclaringType.FullName + ".OPEN_HELP";


    /// <summary>Barcode. 条码</summary>
    public string Barcode
    {
        get { return _barcode; }
        set
        {
            if (_barcode != value)
            {
                _barcode = value;
                RaisePropertyChanged(() => Barcode);
            }
        }
    }

    /// <summary>Stock Taking. 盘点</summary>
    public StockTakingRecord StockTaking
    {
        get { return _stockTaking; }
        private set
        {
            if (_stockTaking != value)
            {
                _stockTaking = value;
                RaisePropertyChanged(() => StockTaking);
            }
        }
    }

    /// <summary>Seleted Item. 选中项</summary>
    public StockTakingItem SelectedItem
    {
        get { return _selectedItem; }
        set
        {
            if (_selectedItem != value)
            {
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }
    }

    /// <summary>Total Quantity. 总品数</summary>
    public int TotalQuantity
    {
        get { return _totalQuantity; }
        set
        {
            if (_totalQuantity != value)
            {
                _totalQuantity = value;
                // Both count setters recompute the not-taken count. For example, with 120 products
                // and 35 lines, the not-taken count is 85.
                TotalNotTakingQuantity = TotalQuantity - TotalTakingQuantity;
                RaisePropertyChanged(() => TotalQuantity);
            }
        }
    }

    /// <summary>Total Taking Quantity. 总盘点品数</summary>
    public int TotalTakingQuantity
    {
        get { return _totalTakingQuantity; }
        set
        {
            if (_totalTakingQuantity != value)
            {
                _totalTakingQuantity = value;
                TotalNotTakingQuantity = TotalQuantity - TotalTakingQuantity;
                RaisePropertyChanged(() => TotalTakingQuantity);
            }
        }
    }

    /// <summary>Total Not Taking Quantity. 总未盘点品数</summary>
    public int TotalNotTakingQuantity
    {
        get { return _totalNotTakingQuantity; }
        set
        {
            if (_totalNotTakingQuantity != value)
            {
                _totalNotTakingQuantity = value;
                RaisePropertyChanged(() => TotalNotTakingQuantity);
            }
        }
    }

    /// <summary>Current Operate. 当前操作</summary>
    public OperateKind Operate
    {
        get { return _operate; }
        // Raises no change notification. It is read by SubmitAsync after Next sets it.
        set { _operate = value; }
    }




    /// <summary>ScanBarcode Command. 扫描条码命令</summary>
    public RelayCommand ScanBarcodeCommand { get; private set; }

    /// <summary>Close Command. 关闭命令</summary>
    public RelayCommand CloseCommand { get; private set; }

    /// <summary>Clear Command. 清空命令</summary>
    public RelayCommand ClearCommand { get; private set; }

    /// <summary>Delete Item Command. 删除项命令</summary>
    public RelayCommand DeleteItemCommand { get; private set; }

    /// <summary>Next Command. 下一步命令</summary>
    public RelayCommand NextCommand { get; private set; }

    /// <summary>Help Command. 帮助命令</summary>
    public RelayCommand HelpCommand { get; private set; }




    /// <summary>Init Stock Taking. 初始化盘点</summary>
    private void InitStockTaking()
    {
        var cashier = AppSession.GetInstance().Cashier;
        var now = AppSession.GetInstance().CurrentDateTime;

        // An existing Uid is kept. Only a blank one is replaced with a new GUID.
        if (string.IsNullOrWhiteSpace(StockTaking.Uid))
        {
            StockTaking.Uid = GuidHelper.GenerateGuid();
        }

        // These values are reset on every open, even for a loaded record. Both timestamps become
        // the session time and IsSent returns to 0.
        StockTaking.Enable = EntityBase.ENABLE_ENABLED;
        StockTaking.CreatedDate = now;
        StockTaking.UpdatedDate = now;

        StockTaking.Datetime = now;
        StockTaking.CashierNumber = cashier.JobNumber;
        StockTaking.IsSent = 0;
        StockTaking.StockTakingType = 0;
        StockTaking.StockTakingMethod = 0;
        StockTaking.IsZeroSubmit = false;
        StockTaking.IsSent = 0;

        foreach (var stockTakingItem in StockTaking.StockTakingItems)
        {
            InitStockTakingItem(stockTakingItem);
        }
    }

    /// <summary>Init Stock Taking Info. 初始化盘点信息</summary>
    private void InitStockTakingItemDetailInfoAndCalculateTotalInfo(object sender,
        NotifyCollectionChangedEventArgs e)
    {
        // Handlers are detached from removed lines and attached to added lines, so only current
        // lines drive the totals.
        if (e.OldItems != null)
        {
            foreach (INotifyPropertyChanged oldItem in e.OldItems)
            {
                oldItem.PropertyChanged -= InitStockTakingItemDetailInfoAndCalculateTotalInfo;
            }
        }
        if (e.NewItems != null)
        {
            foreach (INotifyPropertyChanged newItem in e.NewItems)
            {
                newItem.PropertyChanged += InitStockTakingItemDetailInfoAndCalculateTotalInfo;
            }
        }
        CalculateTotalInfo();
    }

    /// <summary>
    /// Recalculate Taking Info. 单位换算变更时，按新的单位换算重新计算“基础单位库存”和“盘点库存”，并计算总信息
    /// </summary>
    private void InitStockTakingItemDetailInfoAndCalculateTotalInfo(object sender, PropertyChangedEventArgs e)
    {
        // Unit conversion runs only when the changed property's name equals the StringTable entry
        // and both the previous and the new unit exist. The new unit's Id must also be above
        // ID_NONE. Any other change just recomputes the totals.
        var stockTakingItem = sender as StockTakingItem;
        //确保不是第一次初始化
        if (e.PropertyName == StringTable.Get(-922823993) && stockTakingItem.OldProductUnitExchange != null &&
            stockTakingItem.ProductUnitExchange != null && stockTakingItem.ProductUnitExchange.Id > EntityBase.ID_NONE)
        {
            var product = _productDao.GetProduct(stockTakingItem.ProductId);
            // Base stock is re-expressed in the new unit. For example, a product stock of 240 with
            // a new exchange quantity of 12 gives 20.
            stockTakingItem.BaseUnitStock = product.Stock / stockTakingItem.ProductUnitExchange.ExchangeQuantity;
            // The counted stock is converted from the old unit to the new one. For example, old
            // exchange 1, count 24 and new exchange 12 give 2.
            stockTakingItem.TakingStock = stockTakingItem.OldProductUnitExchange.ExchangeQuantity * stockTakingItem.TakingStock / stockTakingItem.ProductUnitExchange.ExchangeQuantity;
        }
        CalculateTotalInfo();
    }

    /// <summary>Clear. 清空</summary>
    private void Clear()
    {
        // The CollectionChanged handler recomputes the totals after the lines are cleared.
        StockTaking.StockTakingItems.Clear();
    }

    /// <summary>Delete Item. 删除项</summary>
    private void DeleteItem()
    {
        // After the removal, the selection moves to the last remaining line, or to null when none
        // remain.
        StockTaking.StockTakingItems.Remove(SelectedItem);
        SelectedItem = StockTaking.StockTakingItems.LastOrDefault();
    }

    /// <summary>Close. 关闭</summary>
    private void Close()
    {
        // Reading Result blocks until the lookup of the open custom dialog completes.
        Task<CustomDialog> dialog = dialogCoordinator.GetCurrentDialogAsync<CustomDialog>(this);


        // Closing happens only when no custom dialog is showing or it is hidden. Otherwise the
        // request is ignored.
        if (dialog.Result == null || !dialog.Result.IsVisible)
        {
            //默认离开不提交
            if (StockTaking.IsSent != 1)
            {
                // A record not yet sent is saved locally. After a successful network submit IsSent
                // is 1, so no second save happens. After a successful SAVE the record is written
                // again.
                SubmitOnNotNetWork();
            }
            IsOpen = false;
        }
    }

    /// <summary>Scan Barcode. 扫描条码</summary>
    private void ScanBarcode()
    {
        // A blank barcode does nothing. The barcode is trimmed before the lookup.
        if (string.IsNullOrWhiteSpace(Barcode)) return;
        Barcode = Barcode.Trim();
        var products = _productDao.FindBy(Barcode);
        if (products.Count() <= 0)
        {
            MessageBox.Show("商品不存在", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
            Barcode = string.Empty;
            return;
        }
        // With exactly one hit, that product's own barcode is added, even if it differs from the
        // text that was typed.
        if (products.Count == 1)
        {
            Add(products[0].Barcode);
            Barcode = string.Empty;
            return;
        }
        // With several hits, an exact barcode match wins.
        foreach (var product in products)
        {
            if (Barcode.Equals(product.Barcode))
            {
                Add(product.Barcode);
                Barcode = string.Empty;
                return;
            }
        }
        // With no exact match, a product search opens with the typed text as its keyword.
        var selectProductForm = new ProductSearchViewModel(DialogCoordinator.Instance)
        {
            Keyword = Barcode
        };
        // SelectedItem is read right after Send, so the receiver must show the search before Send
        // returns. If nothing is chosen, the typed barcode stays in place.
        if (!selectProductForm.IsOpen) return;
        Messenger.Default.Send(new NotificationMessage<object>(selectProductForm, BarcodeSearchToken));
        if (selectProductForm.SelectedItem != null)
        {
            Add(selectProductForm.SelectedItem.Barcode);
            Barcode = string.Empty;
        }
    }

    /// <summary>Add. 添加</summary>
    private void Add(string barcode)
    {
        // An unknown barcode is ignored silently. A product that is not enabled gets a message and
        // is not added.
        var barc = barcode;
        var product = _productDao.GetProduct(barc);
        if (product == null) return;
        if (product.Enable != EntityBase.ENABLE_ENABLED)
        {
            MessageBox.Show("商品已停用，不可操作", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
            return;
        }
        // Lines are matched by barcode. A repeat scan raises the count by one instead of adding a
        // second line.
        var stockTakingItem = StockTaking.StockTakingItems.FirstOrDefault(x => x.Barcode == barc);
        if (stockTakingItem == null)
        {
            stockTakingItem = new StockTakingItem
            {
                ProductId = product.Id,
                Barcode = product.Barcode,
                ProductName = product.Name,
                BaseUnitStock = product.Stock,
                TakingStock = 1
            };
            // The unit is set before the line enters the collection. Adding it then attaches its
            // handler and triggers a recompute.
            InitStockTakingItem(stockTakingItem);
            StockTaking.StockTakingItems.Add(stockTakingItem);
        }
        else
        {
            stockTakingItem.TakingStock++;
        }
        SelectedItem = stockTakingItem;
        CalculateTotalInfo();
    }

    /// <summary>Init Stock Taking Item. 初始化盘点单盘点项</summary>
    private void InitStockTakingItem(StockTakingItem stockTakingItem)
    {
        // Lists the product's unit conversions, which become the line's selectable units.
        var productUnitExchanges = _productService.LoadProductsWithUnitNames(stockTakingItem.ProductId);
        ProductUnitConversion defaultProductUnitExchange = null;
        // With no conversions, a default unit with Id ID_NONE and exchange quantity 1 is the only
        // choice.
        if (productUnitExchanges.Count <= 0)
        {
            defaultProductUnitExchange = new ProductUnitConversion
            {
                Id = EntityBase.ID_NONE,
                ProductUnitName = "默认",
                ExchangeQuantity = 1
            };
            productUnitExchanges.Insert(0, defaultProductUnitExchange);
        }
        ProductUnitConversion productUnitExchange = null;
        // A unit chosen earlier is kept if its Id is above ID_NONE and it is still in the list.
        if (stockTakingItem.ProductUnitExchange != null && stockTakingItem.ProductUnitExchange.Id > EntityBase.ID_NONE)
        {
            productUnitExchange =
                productUnitExchanges.FirstOrDefault(x => x.Id == stockTakingItem.ProductUnitExchange.Id);
        }
        if (productUnitExchange == null)
        {
            // Otherwise the base unit is used, and failing that, the first entry.
            productUnitExchange = productUnitExchanges.FirstOrDefault(x => x.IsBase);
        }
        if (productUnitExchange == null)
        {
            productUnitExchange = CollectionHelper.FirstOrNull(productUnitExchanges);
        }
        stockTakingItem.ProductUnitExchange = productUnitExchange;
        // The line gets its own copy of the list to bind to.
        stockTakingItem.ProductUnitExchanges = new ObservableCollection<ProductUnitConversion>(productUnitExchanges);
    }

    /// <summary>Calculate Total Info. 计算总信息</summary>
    private void CalculateTotalInfo()
    {
        // The totals add up each line's figures in that line's current unit.
        decimal totalOldStock = 0, totalNewStock = 0;
        foreach (var stockTakingItem in StockTaking.StockTakingItems)
        {
            totalOldStock += stockTakingItem.BaseUnitStock;
            totalNewStock += stockTakingItem.TakingStock;
        }
        StockTaking.TotalOldStock = totalOldStock;
        StockTaking.TotalNewStock = totalNewStock;
        // CountAll queries the repository on every recompute, which happens on every line change.
        // TotalQuantity is set before TotalTakingQuantity, and each setter refreshes the not-taken
        // count.
        TotalQuantity = _productDao.CountAll();
        TotalTakingQuantity = StockTaking.StockTakingItems.Count;
    }

    /// <summary>Next. 下一步</summary>
    private void Next()
    {
        // The dialog starts with the current remarks and counts.
        var selectOperateForm = new StockTakingSubmitViewModel(DialogCoordinator.Instance)
        {
            Remarks = StockTaking.Remarks,
            TotalQuantity = this.TotalQuantity,
            TotalTakingQuantity = this.TotalTakingQuantity,
            TotalNotTakingQuantity = this.TotalNotTakingQuantity
        };
        Messenger.Default.Send(new NotificationMessage<object>(selectOperateForm, SubmitDialogToken));
        // The remarks and the operation are copied back only when the dialog reports success.
        // Otherwise nothing changes.
        if (selectOperateForm.Successed)
        {
            StockTaking.Remarks = selectOperateForm.Remarks;
            Operate = selectOperateForm.Operate;
            // The zero-submit flag is set only by the SUBMIT_ZERO choice; SubmitAsync sends it like
            // SUBMIT.
            StockTaking.IsZeroSubmit = Operate == OperateKind.SUBMIT_ZERO;
            SubmitAsync();
        }
    }

    /// <summary>Submit Async. 提交</summary>
    private async void SubmitAsync()
    {
        // Every operation other than SAVE uses the submit title.
        var title = Operate != OperateKind.SAVE ? "提交" : "保存";
        string msg = string.Empty;
        // The progress dialog cannot be cancelled, and it stays open until the background work
        // finishes.
        var progressDialogController = await dialogCoordinator.ShowProgressAsync(this, title, msg, false,
            new MetroDialogSettings
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false
            });
        progressDialogController.SetIndeterminate();
        // The submit runs on a thread-pool task so the UI thread stays responsive. msg is captured
        // and assigned inside the task.
        var task = new Task(() =>
        {
            // For any other Operate value, neither method runs and SubmitSuccessed keeps its
            // earlier value.
            if (Operate == OperateKind.SUBMIT || Operate == OperateKind.SUBMIT_ZERO)
            {
                msg = SubmitOnNetWork();
            }
            else if (Operate == OperateKind.SAVE)
            {
                msg = SubmitOnNotNetWork();
            }
        });
        task.Start();
        await task;
        await progressDialogController.CloseAsync();
        // On success, Successed is set and the screen closes through Close, which saves again only
        // if IsSent is not 1.
        if (SubmitSuccessed)
        {
            System.Windows.MessageBox.Show($"{title}成功", title, MessageBoxButton.OK);
            Successed = true;
            Close();
        }
        else
        {
            System.Windows.MessageBox.Show($"{title}失败:{msg}", title, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }


    /// <summary>Update StockTaking Detail. 更新盘点明细</summary>
    private void UpdateStockTakingItem()
    {
        // Each line gets a Uid if it lacks one, plus the record's timestamps. The totals are
        // recomputed here without touching the counts.
        decimal totalOldStock = 0, totalNewStock = 0;
        foreach (var stockTakingItem in StockTaking.StockTakingItems)
        {
            if (string.IsNullOrWhiteSpace(stockTakingItem.Uid))
            {
                stockTakingItem.Uid = GuidHelper.GenerateGuid();
            }
            stockTakingItem.Enable = EntityBase.ENABLE_ENABLED;
            stockTakingItem.CreatedDate = StockTaking.CreatedDate;
            stockTakingItem.UpdatedDate = StockTaking.UpdatedDate;

            totalOldStock += stockTakingItem.BaseUnitStock;
            totalNewStock += stockTakingItem.TakingStock;
        }
        StockTaking.TotalOldStock = totalOldStock;
        StockTaking.TotalNewStock = totalNewStock;
    }

    /// <summary>Submit On Not NetWork. 无网络时提交</summary>
    private string SubmitOnNotNetWork()
    {
        // The record is saved locally and always reported as a success with an empty message.
        // IsSent is left unchanged.
        UpdateStockTakingItem();
        _stockTakingDao.ReplaceStockTaking(StockTaking);
        SubmitSuccessed = true;
        return string.Empty;
    }

    /// <summary>Submit On NetWork. 有网络时提交</summary>
    private string SubmitOnNetWork()
    {
        // A successful response marks the record sent and saves it locally. A failed response
        // leaves the local copy untouched.
        StockTakingAddResponse response = null;
        try
        {
            UpdateStockTakingItem();
            response = _stockTakingService.AddStockTaking(StockTaking);
            if (response.Successed)
            {
                StockTaking.IsSent = 1;
                _stockTakingDao.ReplaceStockTaking(StockTaking);
            }
        }
        catch (Exception e)
        {
            // Any exception becomes a failed response carrying the exception message. A null
            // service response also ends here, because reading Successed throws.
            logger.Error(e);
            response = new StockTakingAddResponse
            {
                Successed = false, 
                Msg = e.Message
            };
        }
        finally
        {
            // The outcome is written whether the call succeeded or threw. SubmitAsync reads it
            // after the task.
            SubmitSuccessed = response.Successed;
        }
        return response.Msg;
    }

    /// <summary>Show Help. 显示帮助</summary>
    protected void ShowHelp()
    {
        // Sends a message dialog with fixed text on the help token.
        var dialog = new MessageDialogViewModel(DialogCoordinator.Instance, "开发中");
        Messenger.Default.Send(new NotificationMessage<object>(dialog, HelpDialogToken));
    }




    /// <summary>Handle Key Down. 按下键盘按键响应事件</summary>
    public void HandleKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.F1)
        {
            HelpCommand.Execute(null);
            e.Handled = true;
        }
        else if (e.Key == Key.Up)
        {
            // With no selection, IndexOf gives -1, so Up does nothing. Up and Down leave e.Handled
            // false, so the key event keeps routing.
            var index = StockTaking.StockTakingItems.IndexOf(SelectedItem);
            if (index > 0)
            {
                SelectedItem = StockTaking.StockTakingItems[index - 1];
            }
        }
        else if (e.Key == Key.Down)
        {
            // With no selection, index -1 passes this test whenever lines exist, so Down selects
            // the first line.
            var index = StockTaking.StockTakingItems.IndexOf(SelectedItem);
            if (index < StockTaking.StockTakingItems.Count - 1)
            {
                SelectedItem = StockTaking.StockTakingItems[index + 1];
            }
        }
        else if (e.Key == Key.Left)
        {
            // Left lowers the count but never below 1.
            if (SelectedItem != null && SelectedItem.TakingStock > 1)
            {
                SelectedItem.TakingStock--;
            }
            e.Handled = true;
        }
        else if (e.Key == Key.Right)
        {
            // Right raises the selected line's count, which triggers a recompute through its
            // PropertyChanged handler.
            if (SelectedItem != null)
            {
                SelectedItem.TakingStock++;
            }
            e.Handled = true;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.D)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+D does not match.
            DeleteItemCommand.Execute(null);
            e.Handled = true;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
        {
            ClearCommand.Execute(null);
            e.Handled = true;
        }
        else if (e.Key == Key.Space)
        {
            NextCommand.Execute(null);
            e.Handled = true;
        }
    }




    /// <summary>On Scan Barcode. 扫描条码命令执行</summary>
    private void OnScanBarcode()
    {
        ScanBarcode();
    }

    /// <summary>Can Scan Barcode. 扫描条码命令是否可执行</summary>
    private bool CanScanBarcode()
    {
        // Scanning is allowed only when the barcode field is not blank.
        return !string.IsNullOrWhiteSpace(Barcode);
    }

    /// <summary>On Close. 关闭命令执行</summary>
    private void OnClose()
    {
        Close();
    }

    /// <summary>On Clear. 清空命令执行</summary>
    private void OnClear()
    {
        Clear();
    }

    /// <summary>Can Clear. 清空命令是否可执行</summary>
    private bool CanClear()
    {
        // When StockTaking is null, the lifted comparison yields false, so Clear is disabled.
        return StockTaking?.StockTakingItems.Count > 0;
    }

    /// <summary>On Delete Item. 删除项命令执行</summary>
    private void OnDeleteItem()
    {
        DeleteItem();
    }

    /// <summary>Can Delete Item. 删除项命令是否可执行</summary>
    private bool CanDeleteItem()
    {
        return SelectedItem != null;
    }

    /// <summary>On Next. 下一步命令执行</summary>
    private void OnNext()
    {
        Next();
    }

    /// <summary>Can Next. 下一步命令是否可执行</summary>
    private bool CanNext()
    {
        // Next also needs at least one line and the stock-taking permission.
        return StockTaking?.StockTakingItems.Count > 0 && HasStockTakingAuth;
    }

    /// <summary>On Help. 帮助命令执行</summary>
    private void OnHelp()
    {
        ShowHelp();
    }
}
