/*
 * Builds and submits a product request in a WPF dialog. The constructor checks
 * HasFrontendOrderGoodsAuth, then creates an empty ProductRequestSummary, hooks its item
 * collection, stamps it through InitRequest and copies items from an optional existing request. A
 * scanned barcode is resolved through the product repository, with a search dialog sent over the
 * Messenger as a fallback, and AddProduct either appends a line or raises an existing line's
 * quantity. Collection and item change handlers keep TotalQuantity current and drop lines whose
 * quantity falls to zero or below. Next gathers remarks through a confirmation view, then Submit
 * runs SubmitRequest on a worker task behind a progress dialog and saves the request locally once
 * the service reports success.
 */
using System;
using System.Collections.Generic;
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
using Dortetia.Pos.App.Sdk.Response.ProductRequest;

/// <summary>
/// 产品申请单视图模型
/// </summary>
sealed class ProductRequestViewModel : SettingsViewModelBase
{
    /// <summary>
    /// 扫条码选择商品的消息标识
    /// </summary>
    public static readonly string ScanBarcodeMessageKey = MethodBase.GetCurrentMethod().DeclaringType.FullName + StringTable.Get(-922823521);

    /// <summary>
    /// 备注输入的消息标识
    /// </summary>
    public static readonly string RemarksMessageKey = MethodBase.GetCurrentMethod().DeclaringType.FullName + StringTable.Get(-922823515);

    /// <summary>
    /// 操作技巧的消息标识
    /// </summary>
    public static readonly string HelpMessageKey = MethodBase.GetCurrentMethod().DeclaringType.FullName + StringTable.Get(-922831846);

    private ProductRequestRepository productRequestRepository;
    private ProductRepository3 productRepository;
    private ProductService2 productService;
    private ProductRequestService productRequestService;
    private string barcode;
    private ProductRequestSummary productRequest;
    private ProductRequestItem selectedItem;

    /// <summary>
    /// The commands are created before the permission check, so they exist even when the view
    /// closes at once. In that case ProductRequest stays null, and the ?. in the ClearCommand and
    /// NextCommand predicates turns the count test into false.
    /// </summary>
    public ProductRequestViewModel(IDialogCoordinator dialogCoordinator, ProductRequestSummary request = null) : base(dialogCoordinator)
    {
        productRequestRepository = ProductRequestRepository.GetInstance();
        productRepository = ProductRepository3.GetInstance();
        productService = ProductService2.GetInstance();
        productRequestService = ProductRequestService.GetInstance();
        ScanBarcodeCommand = new RelayCommand(() => ScanBarcode());
        CloseCommand = new RelayCommand(() => Close());
        // Clearing is enabled only while at least one line exists.
        ClearCommand = new RelayCommand(() => ClearItems(), () => ProductRequest?.ProductRequestItems.Count > 0);
        DeleteItemCommand = new RelayCommand(() => DeleteSelectedItem(), () => SelectedItem != null);
        // Next also requires the permission flag, besides at least one line.
        NextCommand = new RelayCommand(() => Next(), () => ProductRequest?.ProductRequestItems.Count > 0 && HasFrontendOrderGoodsAuth);
        HelpCommand = new RelayCommand(() => ShowHelp());
        // Without permission, a warning is shown and IsOpen is set to false before any request is
        // built.
        if (!HasFrontendOrderGoodsAuth)
        {
            MessageBox.Show(StringTable.Get(-922823437), StringTable.Get(-922823444), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            IsOpen = false;
            return;
        }
        PrintOption = SettingStore.GetPrintOption();
        ProductRequest = new ProductRequestSummary();
        // The handler is attached before LoadRequest adds items, so every loaded line gets its
        // PropertyChanged hook and the total is computed as the lines arrive.
        ProductRequest.ProductRequestItems.CollectionChanged += OnItemsCollectionChanged;
        // InitRequest runs first and LoadRequest then overwrites Uid. A loaded request keeps its
        // identity, while the dates and cashier come from the current session.
        InitRequest();
        LoadRequest(request);
    }

    /// <summary>
    /// 扫描的条码
    /// </summary>
    public string Barcode
    {
        get { return barcode; }
        set
        {
            // The equality test keeps repeated assignments of the same value from raising change
            // notifications.
            if (barcode != value)
            {
                barcode = value;
                RaisePropertyChanged(() => Barcode);
            }
        }
    }

    /// <summary>
    /// 当前申请单
    /// </summary>
    public ProductRequestSummary ProductRequest
    {
        get { return productRequest; }
        // The setter is private; the constructor is the only place that assigns it.
        private set
        {
            if (productRequest != value)
            {
                productRequest = value;
                RaisePropertyChanged(() => ProductRequest);
            }
        }
    }

    /// <summary>
    /// 选中的明细
    /// </summary>
    public ProductRequestItem SelectedItem
    {
        get { return selectedItem; }
        set
        {
            if (selectedItem != value)
            {
                selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }
    }

    /// <summary>
    /// Read from SettingStore in the constructor when the permission check passes.
    /// </summary>
    public int PrintOption { get; set; }

    /// <summary>
    /// Set from the confirmation view in Next, just before Submit runs.
    /// </summary>
    public OperateKind Operate { get; set; }

    public RelayCommand ScanBarcodeCommand { get; private set; }

    public RelayCommand CloseCommand { get; private set; }

    public RelayCommand ClearCommand { get; private set; }

    public RelayCommand DeleteItemCommand { get; private set; }

    public RelayCommand NextCommand { get; private set; }

    public RelayCommand HelpCommand { get; private set; }

    /// <summary>
    /// 初始化申请单
    /// </summary>
    private void InitRequest()
    {
        // All three date fields get the same session timestamp. IsSent 0 marks the request as
        // unsent, and SubmitRequest changes it to 1 after a successful submit.
        Operator cashier = AppSession.GetInstance().Cashier;
        string now = AppSession.GetInstance().CurrentDateTime;
        ProductRequest.Uid = GuidHelper.GenerateGuid();
        ProductRequest.Enable = EntityBase.ENABLE_ENABLED;
        ProductRequest.CreatedDate = now;
        ProductRequest.UpdatedDate = now;
        ProductRequest.Datetime = now;
        ProductRequest.CashierName = cashier.Name;
        ProductRequest.IsSent = 0;
    }

    /// <summary>
    /// Detaches the handler from each item in OldItems and attaches it to each item in NewItems,
    /// then recomputes the total. The casts require every line to implement INotifyPropertyChanged.
    /// </summary>
    private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null)
        {
            foreach (object item in e.OldItems)
            {
                ((INotifyPropertyChanged)item).PropertyChanged -= OnItemPropertyChanged;
            }
        }
        if (e.NewItems != null)
        {
            foreach (object item in e.NewItems)
            {
                ((INotifyPropertyChanged)item).PropertyChanged += OnItemPropertyChanged;
            }
        }
        UpdateTotalQuantity();
    }

    /// <summary>
    /// Any property change on a line lands here. A quantity of zero or less removes the line, which
    /// also raises CollectionChanged and a recount there. The Left key never goes below 1, so such
    /// removals come from other edits.
    /// </summary>
    private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        ProductRequestItem item = sender as ProductRequestItem;
        if (item.Quantity <= 0)
        {
            ProductRequest.ProductRequestItems.Remove(item);
        }
        UpdateTotalQuantity();
    }

    /// <summary>
    /// 载入已有申请单的明细
    /// </summary>
    /// <param name="request"></param>
    public void LoadRequest(ProductRequestSummary request)
    {
        // A null request means a new one, so only the InitRequest values are used.
        if (request == null) return;
        ProductRequest.Uid = request.Uid;
        foreach (ProductRequestItem item in request.ProductRequestItems)
        {
            // Lines are added as DeepCopy results instead of the passed-in request's own items.
            ProductRequestItem copy = JsonExtensions.DeepCopy<ProductRequestItem>(item);
            // An empty unit name is replaced by the same default StringTable text that AddProduct
            // uses when no unit conversion exists.
            copy.UnitName = string.IsNullOrEmpty(copy.UnitName) ? StringTable.Get(-923074964) : item.UnitName;
            ProductRequest.ProductRequestItems.Add(copy);
        }
    }

    private void ClearItems()
    {
        ProductRequest.ProductRequestItems.Clear();
    }

    private void DeleteSelectedItem()
    {
        // After removal, the selection moves to the last remaining line, or to null when the list
        // is empty.
        ProductRequest.ProductRequestItems.Remove(SelectedItem);
        SelectedItem = ProductRequest.ProductRequestItems.LastOrDefault();
    }

    private void Close()
    {
        // The task's Result is read synchronously. The view closes only when no CustomDialog is
        // shown over it, or the current one is hidden.
        Task<CustomDialog> dialog = dialogCoordinator.GetCurrentDialogAsync<CustomDialog>(this);
        if (dialog.Result == null || !dialog.Result.IsVisible)
        {
            IsOpen = false;
        }
    }

    /// <summary>
    /// 查询扫条码产品
    /// </summary>
    private void ScanBarcode()
    {
        // Blank or whitespace-only input is ignored, and the text stays as typed.
        if (string.IsNullOrWhiteSpace(Barcode))
            return;

        // The trimmed text is written back through the setter, so the bound field shows it too.
        Barcode = Barcode.Trim();

        List<Product2> products = productRepository.SearchByBarcode(Barcode);
        // With no match, a warning is shown and the input is cleared for the next scan.
        if (products.Count() <= 0)
        {
            MessageBox.Show(StringTable.Get(-922826964), StringTable.Get(-922823615), MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
            Barcode = string.Empty;
            return;
        }

        //若产品只有一笔，直接添加
        if (products.Count == 1)
        {
            // A single result is added by its own barcode, even when that barcode differs from the
            // scanned text.
            AddProduct(products[0].Barcode);
            Barcode = string.Empty;
            return;
        }

        // With several results, an exact barcode match wins. For example, "123" returning "123"
        // and "1234" adds "123".
        foreach (Product2 product in products)
        {
            if (Barcode.Equals(product.Barcode))
            {
                AddProduct(product.Barcode);
                Barcode = string.Empty;
                return;
            }
        }
        // Otherwise a search view opens with the scan as its keyword. If the view has already set
        // IsOpen to false, the method stops here.
        ProductSearchViewModel inputView = new ProductSearchViewModel(null) { Keyword = Barcode };
        if (!inputView.IsOpen) return;
        //商品查询页面（选择商品）
        Messenger.Default.Send(new NotificationMessage<object>(inputView, ScanBarcodeMessageKey));

        // SelectedItem is read right after Send, so this relies on the receiver showing the view
        // modally. If nothing was chosen, the scanned text stays in the box.
        if (null != inputView.SelectedItem)
        {
            AddProduct(inputView.SelectedItem.Barcode);
            Barcode = string.Empty;
        }
    }

    /// <summary>
    /// 增加产品数量
    /// </summary>
    /// <param name="barcode"></param>
    private void AddProduct(string barcode)
    {
        // The product is fetched again by barcode. An unknown barcode is ignored silently, and a
        // product that is not enabled triggers a warning without adding anything.
        Product2 product = productRepository.GetByBarcode(barcode);
        if (product == null) return;
        if (product.Enable != EntityBase.ENABLE_ENABLED)
        {
            MessageBox.Show(StringTable.Get(-922828605), StringTable.Get(-922823615), MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
            return;
        }
        // Lines are matched on Product.Barcode, so each barcode has one line. For example,
        // scanning the same code three times gives one line with quantity 3.
        ProductRequestItem item = ProductRequest.ProductRequestItems.FirstOrDefault(i => i.Product.Barcode == barcode);
        if (item == null)
        {
            ProductUnitConversion unit = productService.FindProduct(product.Id);
            // A new line links to the request by both Uid and Id and starts at quantity 1. Its
            // unit falls back to the default text when FindProduct returns null.
            item = new ProductRequestItem
            {
                Uid = GuidHelper.GenerateGuid(),
                ProductRequestUid = ProductRequest.Uid,
                ProductRequestId = ProductRequest.Id,
                Enable = EntityBase.ENABLE_ENABLED,
                Product = product,
                Quantity = 1,
                UnitName = unit == null ? StringTable.Get(-923074964) : unit.ProductUnitName
            };
            ProductRequest.ProductRequestItems.Add(item);
        }
        else
        {
            item.Quantity++;
        }
        // The selection follows the line just added or incremented, and the total is recounted
        // explicitly.
        SelectedItem = item;
        UpdateTotalQuantity();
    }

    /// <summary>
    /// 累加数量
    /// </summary>
    private void UpdateTotalQuantity()
    {
        // Sums the quantities as a decimal. For example, lines of 1 and 3 give a TotalQuantity of
        // 4.
        decimal total = 0;
        foreach (ProductRequestItem item in ProductRequest.ProductRequestItems)
        {
            total += item.Quantity;
        }
        ProductRequest.TotalQuantity = total;
    }

    /// <summary>
    /// 下一步：输入备注后提交
    /// </summary>
    private void Next()
    {
        // The current remarks are passed in so the confirmation view starts with them. As with
        // scanning, the result is read right after Send.
        ProductRequestConfirmViewModel inputView = new ProductRequestConfirmViewModel(DialogCoordinator.Instance, ProductRequest.Remarks);
        Messenger.Default.Send(new NotificationMessage<object>(inputView, RemarksMessageKey));
        // Remarks and Operate are taken only when the user confirmed; otherwise nothing is
        // submitted.
        if (inputView.Successed)
        {
            ProductRequest.Remarks = inputView.Remarks;
            Operate = inputView.Operate;
            Submit();
        }
    }

    /// <summary>
    /// 提交申请单
    /// </summary>
    private async void Submit()
    {
        // The lambda below assigns this variable on the worker thread, and it is read only after
        // the task has been awaited.
        string message = string.Empty;
        // The false argument makes the progress dialog non-cancelable, so the user waits for the
        // submit to finish.
        ProgressDialogController controller = await dialogCoordinator.ShowProgressAsync(this, StringTable.Get(-922830971), message, false, new MetroDialogSettings
        {
            ColorScheme = MetroDialogColorScheme.Inverted,
            AnimateShow = false,
            AnimateHide = false
        });
        controller.SetIndeterminate();
        // SubmitRequest runs on a separate task, so the UI thread stays free while the service
        // call reads and changes ProductRequest.
        Task task = new Task(() => message = SubmitRequest());
        task.Start();
        await task;
        await controller.CloseAsync();
        // SubmitSuccessed is set in SubmitRequest's finally block, so it reflects this attempt.
        if (SubmitSuccessed)
        {
            Successed = true;
            MessageBox.Show(StringTable.Get(-922830932), StringTable.Get(-922831011), MessageBoxButton.OK);
            Close();
        }
        else
        {
            // On failure, the message returned by the service or the exception is appended to the
            // error text.
            MessageBox.Show(StringTable.Get(-922831032) + message, StringTable.Get(-922831011), MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }

    /// <summary>
    /// Lines that already have a Uid keep it, and missing ones get a new one. Each line also takes
    /// Enable and the request's created and updated dates.
    /// </summary>
    private void PrepareItems()
    {
        foreach (ProductRequestItem item in ProductRequest.ProductRequestItems)
        {
            if (string.IsNullOrWhiteSpace(item.Uid))
            {
                item.Uid = GuidHelper.GenerateGuid();
            }
            item.Enable = EntityBase.ENABLE_ENABLED;
            item.CreatedDate = ProductRequest.CreatedDate;
            item.UpdatedDate = ProductRequest.UpdatedDate;
        }
    }

    private string SubmitRequest()
    {
        // If SubmitProductRequest returns null, reading Successed throws, and the catch branch
        // supplies a failed response instead.
        ProductRequestAddResponse response = null;
        try
        {
            PrepareItems();
            response = productRequestService.SubmitProductRequest(ProductRequest);
            // Only a successful submit marks the request as sent and saves it locally; a failure
            // saves nothing.
            if (response.Successed)
            {
                ProductRequest.IsSent = 1;
                productRequestRepository.Save(ProductRequest);
            }
        }
        catch (Exception ex)
        {
            // Exceptions become a failed response carrying the exception message, so the caller
            // always gets a message and SubmitSuccessed is always assigned.
            logger.Error(ex);
            response = new ProductRequestAddResponse { Successed = false, Msg = ex.Message };
        }
        finally
        {
            SubmitSuccessed = response.Successed;
        }
        return response.Msg;
    }

    /// <summary>
    /// 操作技巧
    /// </summary>
    protected void ShowHelp()
    {
        // Shows help text from StringTable in a message dialog, sent through the Messenger.
        MessageDialogViewModel dialog = new MessageDialogViewModel(DialogCoordinator.Instance, StringTable.Get(-922823604));
        Messenger.Default.Send(new NotificationMessage<object>(dialog, HelpMessageKey));
    }

    /// <summary>
    /// 键盘操作
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnKeyDown(object sender, KeyEventArgs e)
    {
        // F1 opens help. Handled keys set e.Handled, which stops the key from reaching other
        // handlers.
        if (e.Key == Key.F1)
        {
            HelpCommand.Execute(null);
            e.Handled = true;
            return;
        }
        // Up and Down move the selection and never set e.Handled. At the list edges they do
        // nothing. With no selection, IndexOf returns -1, so Up does nothing and Down selects the
        // first line.
        if (e.Key == Key.Up)
        {
            int index = ProductRequest.ProductRequestItems.IndexOf(SelectedItem);
            if (index > 0)
            {
                SelectedItem = ProductRequest.ProductRequestItems[index - 1];
                return;
            }
        }
        else if (e.Key == Key.Down)
        {
            int index = ProductRequest.ProductRequestItems.IndexOf(SelectedItem);
            if (index < ProductRequest.ProductRequestItems.Count - 1)
            {
                SelectedItem = ProductRequest.ProductRequestItems[index + 1];
                return;
            }
        }
        else if (e.Key == Key.Left)
        {
            // Left stops at 1, so it never removes a line.
            if (SelectedItem != null && SelectedItem.Quantity > 1)
            {
                SelectedItem.Quantity--;
            }
            e.Handled = true;
            return;
        }
        else if (e.Key == Key.Right)
        {
            if (SelectedItem != null)
            {
                // Right has no upper limit.
                SelectedItem.Quantity++;
            }
            e.Handled = true;
            return;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.D)
        {
            // The modifier test uses equality, so Ctrl alone matches and Ctrl+Shift+D does not.
            DeleteItemCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
        {
            // Ctrl+Z clears every line through ClearCommand.
            ClearCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.Key == Key.Space)
        {
            // Space goes through NextCommand, whose predicate requires at least one line and the
            // permission flag.
            NextCommand.Execute(null);
            e.Handled = true;
        }
    }
}
