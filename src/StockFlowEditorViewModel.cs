/*
 * Drives the editor for an outbound stock-flow record: it scans barcodes into line items, keeps
 * totals in step with item changes, and walks the user through store selection and remarks before
 * saving locally or sending the record through the stock-flow service. The constructor loads the
 * record of type 13, or starts a new one, restamps its header in ResetStockFlow and attaches
 * change handlers to the item collection and each item. Item changes funnel into ResetTotal.
 * Dialogs are opened by sending their view models through the Messenger with this class's tokens,
 * and their results are read as soon as Send returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;
using App.Customers;
using Dortetia.Pos.App.Sdk.Response.StockFlow;

/// <summary>
/// 出库单 命令
/// </summary>
partial class StockFlowEditorViewModel : SettingsViewModelBase
{
    /// <summary>
    /// 选择条码消息
    /// </summary>
    public static readonly string SelectBarcodeToken = typeof(StockFlowEditorViewModel).FullName + StringTable.Get(-922823521);
    /// <summary>
    /// Each token is this type's full name plus a suffix, so a listener registered for one token
    /// receives only that dialog's messages.
    /// </summary>
    public static readonly string SaveStatusToken = typeof(StockFlowEditorViewModel).FullName + StringTable.Get(-922824388);
    public static readonly string SelectTransferTargetToken = typeof(StockFlowEditorViewModel).FullName + ".customer.or.supplier";
    /// <summary>
    /// 选择备注消息
    /// </summary>
    public static readonly string EditRemarksToken = typeof(StockFlowEditorViewModel).FullName + ".remarks";
    /// <summary>
    /// 显示帮助消息
    /// </summary>
    public static readonly string ShowHelpToken = typeof(StockFlowEditorViewModel).FullName + ".show.help";
    /// <summary>
    /// Singleton services, taken once in the constructor and kept for the life of the view model.
    /// </summary>
    private StockFlowRepository stockFlowDao;
    private ProductRepository3 productDao;
    private CategoryService categoryService;
    private EntityRepository entityRepository;
    private ProductService2 productUnitExchangeDao;
    private StockFlowService stockFlowSdk;
    private string barcode;
    /// <summary>
    /// Only the constructor assigns StockFlow, because its setter is private, so the handlers
    /// attached to this record's item collection stay on the collection in use.
    /// </summary>
    private StockFlowRecord stockFlow;
    private StockFlowItem selectedItem;
    private OperateKind operate;
    private RelayCommand scanBarcodeCommand;
    private RelayCommand closeCommand;
    private RelayCommand clearCommand;
    private RelayCommand deleteItemCommand;
    private RelayCommand nextCommand;
    private RelayCommand helpCommand;
    public StockFlowEditorViewModel(IDialogCoordinator dialogCoordinator) : base(dialogCoordinator)
    {
        this.stockFlowDao = StockFlowRepository.GetInstance();
        this.productDao = ProductRepository3.GetInstance();
        this.categoryService = CategoryService.GetInstance();
        this.entityRepository = EntityRepository.GetInstance();
        this.productUnitExchangeDao = ProductService2.GetInstance();
        this.stockFlowSdk = StockFlowService.GetInstance();
        this.scanBarcodeCommand = new RelayCommand(ScanBarcodeCommandEvent);
        this.closeCommand = new RelayCommand(CloseCommandEvent);
        this.clearCommand = new RelayCommand(ClearCommandEvent, ClearCommandEnabledEvent);
        this.deleteItemCommand = new RelayCommand(DeleteItemCommandEvent, DeleteItemCommandEnabledEvent);
        this.nextCommand = new RelayCommand(NextCommandEvent, NextCommandEnabledEvent);
        this.helpCommand = new RelayCommand(HelpUserGuideCommandEvent);
        // 13 is the same value ResetStockFlow stamps into StockFlowType.
        this.StockFlow = this.stockFlowDao.GetStockFlow(13);
        if (null == this.StockFlow)
        {
            this.StockFlow = new StockFlowRecord();
        }
        // Runs before any handler is attached, so restamping the header and refreshing units on
        // loaded items neither recomputes totals nor runs the quantity checks.
        ResetStockFlow();
        // Only later additions raise CollectionChanged, so items already loaded get their
        // PropertyChanged handler in the loop below.
        this.StockFlow.StockFlowItems.CollectionChanged += ResetStockFlow;
        foreach (System.ComponentModel.INotifyPropertyChanged item in this.StockFlow.StockFlowItems)
        {
            item.PropertyChanged += ResetStockFlow;
        }
        // Starts on the first row, or with no selection when the record has no items.
        this.SelectedItem = (this.StockFlow.StockFlowItems.Count > 0 ? this.StockFlow.StockFlowItems[0] : null);
    }

	#region 三个数据绑定的属性
	/// <summary>
	/// 扫描或输入的条码
	/// </summary>
	public string Barcode
    {
        get
        {
            return this.barcode;
        }
        set
        {
            // Notifies only on a real change, so assigning the same barcode raises no event.
            if (this.barcode != value)
            {
                this.barcode = value;
                RaisePropertyChanged("Barcode");
            }
        }
    }

    /// <summary>
    /// 出库单
    /// </summary>
    public StockFlowRecord StockFlow
    {
        get
        {
            return this.stockFlow;
        }
        private set
        {
            if (this.stockFlow != value)
            {
                this.stockFlow = value;
                RaisePropertyChanged("StockFlow");
            }
        }
    }

    /// <summary>
    /// 出库单条目
    /// </summary>
    public StockFlowItem SelectedItem
    {
        get
        {
            return this.selectedItem;
        }
        set
        {
            if(this.selectedItem != value)
            {
                this.selectedItem = value;
                RaisePropertyChanged("SelectedItem");
            }
            
        }
    }
    #endregion

    /// <summary>
    /// Plain property with no change notification, set from the remarks dialog; ADD sends
    /// SaveStockIn down the local-save path and any other value down the send path.
    /// </summary>
    public OperateKind Operate
    {
        get { return operate; }
        set { this.operate = value; }
    }

    /// <summary>
    /// 扫描条码命令
    /// </summary>
    public RelayCommand ScanBarcodeCommand
    {
        get
        {
            return scanBarcodeCommand;
        }
        private set
        {
            scanBarcodeCommand = value;
        }
    }

    /// <summary>
    /// 关闭进货单命令
    /// </summary>
    public RelayCommand CloseCommand
    {
        get
        {
            return closeCommand;
        }
        private set
        {
            closeCommand = value;
        }
    }

    /// <summary>
    /// 清空命令
    /// </summary>
    public RelayCommand ClearCommand
    {
        get
        {
            return clearCommand;
        }
        private set
        {
            clearCommand = value;
        }
    }
    /// <summary>
    /// 删除命令
    /// </summary>
    public RelayCommand DeleteItemCommand
    {
        get
        {
            return deleteItemCommand;
        }
        private set
        {
            deleteItemCommand = value;
        }
    }

    /// <summary>
    /// 下一步命令
    /// </summary>
    public RelayCommand NextCommand
    {
        get
        {
            return nextCommand;
        }
        private set
        {
            nextCommand = value;
        }
    }

    /// <summary>
    /// 帮助命令
    /// </summary>
    public RelayCommand HelpCommand
    {
        get
        {
            return helpCommand;
        }
        private set
        {
            helpCommand = value;
        }
    }

    #region 私有方法
    /// <summary>
    /// 初始化单据
    /// </summary>
    private void ResetStockFlow()
    {
        // Header fields come from the current session: the cashier's name fills both creator and
        // confirmer, and the session time fills every date.
        Operator pos = AppSession.GetInstance().Cashier;
        string now = AppSession.GetInstance().CurrentDateTime;
        // An existing Uid is kept, while Id is reset to ID_NONE every time this runs.
        if (string.IsNullOrWhiteSpace(StockFlow.Uid))
        {
            StockFlow.Uid = GuidHelper.GenerateGuid();
        }
        StockFlow.Id = EntityBase.ID_NONE;
        StockFlow.Enable = EntityBase.ENABLE_ENABLED;
        StockFlow.CreatedDate = now;
        StockFlow.UpdatedDate = now;
        StockFlow.Datetime = now;
        StockFlow.CashierName = pos.Name;
        StockFlow.IsSent = 0;
        StockFlow.StockFlowType = 13;
        StockFlow.NeedConfirm = 0;
        StockFlow.ConfirmedCashierName = pos.Name;
        StockFlow.ConfirmedDatetime = now;
        StockFlow.Status = 1;
        StockFlow.IsSent = 0;
        // Works over a ToList snapshot and recomputes each item's unit list and selected unit.
        StockFlow.StockFlowItems.ToList().ForEach((item) =>
        {
            UpdateItemPurchaserStock(item);
        });
    }

    /// <summary>
    /// 监听数据集合项改变事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ResetStockFlow(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        //移除旧项事件
        if (e.OldItems != null)
        {
            // Removed items are unhooked and added ones hooked, so only items in the collection
            // drive the totals.
            foreach (System.ComponentModel.INotifyPropertyChanged item in e.OldItems)
            {
                item.PropertyChanged -= ResetStockFlow;
            }
        }
        //添加项事件
        if (e.NewItems != null)
        {
            foreach (System.ComponentModel.INotifyPropertyChanged item in e.NewItems)
            {
                item.PropertyChanged += ResetStockFlow;
            }
        }
        ResetTotal();
    }

    /// <summary>
    /// 监听数据属性改变事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ResetStockFlow(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        StockFlowItem item = sender as StockFlowItem;
        // Any change that leaves Quantity at zero or below drops the item; Remove raises
        // CollectionChanged, which unhooks this handler from it and recomputes totals.
        if (item.Quantity <= 0)
        {
            StockFlow.StockFlowItems.Remove(item);
        }

        //当销售单位发生变化时
        if (e.PropertyName == "ProductUnitExchange" && item.OldProductUnitExchange != null && item.ProductUnitExchange != null)
        {
            //数量 = （原销售单位转换数量*数量）/现销售单位转换数量
            decimal newQty = item.OldProductUnitExchange.ExchangeQuantity * item.Quantity / item.ProductUnitExchange.ExchangeQuantity;
            // Worked example: switching from a unit with ExchangeQuantity 12 to one with 6 turns
            // quantity 2 into 12 * 2 / 6 = 4, which keeps the same number of base units.
            item.Quantity = newQty;
        }

        // Stock is re-read on each item change and shown in the item's current unit: a base stock
        // of 24 with ExchangeQuantity 12 gives 2. Nothing changes if the product is not found or
        // the item has no unit.
        Product2 pi = productDao.FindByProductId(item.Product.Id);
        if (null != pi && null != item.ProductUnitExchange)
        {
            decimal stock = pi.Stock;
            stock /= item.ProductUnitExchange.ExchangeQuantity;
            item.Stock = stock;
        }
        // Totals are recomputed on every property change, including ones that touch neither
        // quantity nor price.
        ResetTotal();
    }
    /// <summary>
    /// 清空单据
    /// </summary>
    private void Clear()
    {
        // Clearing raises CollectionChanged, which recomputes totals to zero.
        StockFlow.StockFlowItems.Clear();
    }

    /// <summary>
    /// 删除
    /// </summary>
    private void ResetPurchaser()
    {
        // Removes the selected row and moves the selection to the new last row, or to null once
        // the list is empty; removal raises CollectionChanged, which recomputes totals.
        StockFlow.StockFlowItems.Remove(SelectedItem);
        SelectedItem = StockFlow.StockFlowItems.LastOrDefault();
    }

    /// <summary>
    /// 关闭
    /// </summary>
    private void Close()
    {
        // Reads Result synchronously; the window closes only when no custom dialog is showing.
        Task<CustomDialog> dialog = dialogCoordinator.GetCurrentDialogAsync<CustomDialog>(this);
        if (null == dialog.Result || !dialog.Result.IsVisible)
        {
            // A record not yet marked sent is saved locally before the window closes; a record
            // marked sent skips this.
            if (StockFlow.IsSent != 1)
            {
                //保存
                _SaveStockIn();
            }
            //关闭窗口
            IsOpen = false;
        }
    }

    /// <summary>
    /// 扫描条码
    /// </summary>
    private void ScanBarcode()
    {
        if (string.IsNullOrWhiteSpace(Barcode))
        {
            return;
        }
        // The trimmed value is written back through the property, so the bound input shows it too.
        Barcode = Barcode.Trim();
        List<Product2> skus = productDao.FindProductEnableByBarcode(Barcode);
        //除了单品还有.如果一无所有,弹出提醒
        int skuCount = skus.Count();
        if (skuCount <= 0)
        {
            MessageBox.Show("该商品标签不存在,或者该商品已被下架,禁止出库!", "温馨提醒", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
            Barcode = string.Empty;
            return;
        }
        //有一个.而且唯一,直接添加
        else if (skuCount == 1)
        {
            AddItemByBarcode(skus[0].Barcode);
            Barcode = string.Empty;
        }
        else
        {
            //扫到一个,则直接添加
            foreach (Product2 item in skus)
            {
                // An exact barcode match among several results is added without asking.
                if (Barcode.Equals(item.Barcode))
                {
                    AddItemByBarcode(item.Barcode);
                    Barcode = string.Empty;
                    return;
                }
            }
            //反之未中,多个供挑选
            ProductSearchViewModel chooseBarcode = new ProductSearchViewModel(DialogCoordinator.Instance);
            chooseBarcode.Keyword = Barcode;
            // The chooser is sent only when its view model reports IsOpen; its SelectedItem is
            // read right after Send returns, and a null selection adds nothing and leaves the
            // barcode in place.
            if (chooseBarcode.IsOpen)
            {
                Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(chooseBarcode, SelectBarcodeToken));
                if (chooseBarcode.SelectedItem != null)
                {
                    AddItemByBarcode(chooseBarcode.SelectedItem.Barcode);
                    Barcode = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// 根据条码获取商品销售单位信息并放入出库项中
    /// </summary>
    /// <param name="code"></param>
    private void AddItemByBarcode(string code)
    {
        string barcode = code;
        // The product is looked up again by the exact barcode; no result means nothing is added
        // and no message is shown.
        Product2 product = productDao.FindEnableProductByBarcode(barcode);
        if(null == product)
        {
            return;
        }
        //判定商品如果已下架则不能销售
        if(product.Enable != EntityBase.ENABLE_ENABLED)
        {
            MessageBox.Show("该商品已被下架,禁止出库!", "温馨提醒", MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
            return;
        }
        
        // Rows are matched by product barcode, so scanning the same product again adds 1 to the
        // existing row instead of creating a second one.
        StockFlowItem item = StockFlow.StockFlowItems.FirstOrDefault(x => { return x.Product.Barcode == barcode; });
        if (null == item)
        {
            // Each new row gets a placeholder supplier with Id ID_NONE.
            Supplier supplier = new Supplier()
            {
                Id = EntityBase.ID_NONE,
                Name = StringTable.Get(-923074964)
            };
            decimal price = product.SellPrice;
            item = new StockFlowItem()
            {
                Product = product,
                Supplier = supplier,
                Price = price,
                Quantity = 1,
            };
            // Units are filled in before Add, so the item already has ProductUnitExchange when the
            // collection handler hooks its PropertyChanged.
            UpdateItemPurchaserStock(item);

            StockFlow.StockFlowItems.Add(item);
            item.Stock = product.Stock;
        }
        else
        {
            item.Quantity += 1;
            
        }
        // The added or incremented row becomes the selection, and totals are recomputed explicitly
        // in both cases.
        SelectedItem = item;
        ResetTotal();
    }

    /// <summary>
    /// 通过条码实时获取商品的销售单位
    /// </summary>
    /// <param name="item"></param>
    private void UpdateItemPurchaserStock(StockFlowItem item)
    {
        // Loads the product's unit conversions; when there are none, a placeholder unit with
        // ExchangeQuantity 1 is inserted so the item always ends up with a unit.
        List<ProductUnitConversion> pues = productUnitExchangeDao.LoadProductsWithUnitNames(item.Product.Id);
        ProductUnitConversion unit = null;
        //没有拿到对应的销售单位,生成一个
        if (pues.Count <= 0)
        {
            unit = new ProductUnitConversion()
            {
                Id = EntityBase.ID_NONE,
                ProductUnitName = StringTable.Get(-923074964),
                ExchangeQuantity = 1
            };
            pues.Insert(0, unit);
        }
        ProductUnitConversion selected = null;
        // 读单据里存的 没有就读之前存的 没有找个是1的
        if (null != item.ProductUnitExchange && item.ProductUnitExchange.Id > EntityBase.ID_NONE)
        {
            // Choice order: the unit already on the item, matched by Id and only when that Id is
            // above ID_NONE, then the base unit, then one flagged IsRequest, then the first in the
            // list.
            selected = pues.FirstOrDefault(pue => pue.Id == item.ProductUnitExchange.Id);
        }
        if (null == selected)
        {
            selected = pues.FirstOrDefault(p => p.IsBase);
        }
        if (null == selected)
        {
            selected = pues.FirstOrDefault(p => p.IsRequest);
        }
        if (null == selected)
        {
            selected = CollectionHelper.FirstOrNull(pues);
        }
        item.ProductUnitExchange = selected;
        // The item gets a new collection built from the list, including the placeholder when one
        // was added.
        item.ProductUnitExchanges = new System.Collections.ObjectModel.ObservableCollection<ProductUnitConversion>(pues);
    }

    /// <summary>
    /// 重置统计指标
    /// </summary>
    private void ResetTotal()
    {
        // Example: rows of 4 at 2.5 and 1 at 10 give TotalQuantity 5 and TotalAmount 20; an empty
        // list gives 0 and 0.
        decimal totalQuantity = decimal.Zero;
        decimal totalAmount = decimal.Zero;
        foreach (StockFlowItem item in StockFlow.StockFlowItems)
        {
            totalQuantity = totalQuantity + item.Quantity;
            totalAmount = totalAmount + (item.Price * item.Quantity);
        }
        StockFlow.TotalQuantity = totalQuantity;
        StockFlow.TotalAmount = totalAmount;
    }

    /// <summary>
    /// 选择供应商弹窗
    /// </summary>
    private void ShowSupplierAndFromRemarks()
    {
        // The store chooser is shown by sending its view model, and its result is read as soon as
        // Send returns.
        StoreSelectionViewModel openSuppiler = new StoreSelectionViewModel(DialogCoordinator.Instance);
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(openSuppiler, SelectTransferTargetToken));
        if (openSuppiler.Successed && openSuppiler.SelectedItem != null)
        {
            StockFlow.FromUserId = openSuppiler.FromStore.Id;
            StockFlow.FromCompany = openSuppiler.FromStore.Company;
            StockFlow.ToUserId = openSuppiler.SelectedItem.Id;
            StockFlow.ToCompany = openSuppiler.SelectedItem.Company;
            //供应商为子商铺时
            if (StockFlow.ToUserId > 0L)
            {
                // Remarks, and with them saving, are reached only when the chosen target has an Id
                // above 0; otherwise the flow stops after the stores are recorded.
                ShowTheStockFlowRemarks();
            }
        }
        else
        {
            // A cancelled or empty choice clears both stores, so NextCommand must run again before
            // anything is saved.
            StockFlow.FromUserId = 0L;
            StockFlow.FromCompany = string.Empty;
            StockFlow.ToUserId = 0L;
            StockFlow.ToCompany = string.Empty;
        }
    }

    /// <summary>
    /// 选择备注
    /// </summary>
    private void ShowTheStockFlowRemarks()
    {
        // The dialog starts from the current remarks; only a successful result replaces them, sets
        // Operate and starts the save.
        RemarksDialogViewModel chooseRemarks = new RemarksDialogViewModel(DialogCoordinator.Instance,StockFlow.Remarks);
        Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(chooseRemarks, EditRemarksToken));
        if (chooseRemarks.Successed)
        {
            StockFlow.Remarks = chooseRemarks.Remarks;
            Operate = chooseRemarks.Operate;
            SaveStockIn();
        }
    }
    /// <summary>
    /// 保存进货单
    /// </summary>
    private async void SaveStockIn()
    {
        // Operate chooses both the title and the action: ADD saves locally, and any other value
        // sends through the service.
        string title = (Operate == OperateKind.ADD ? StringTable.Get(-922830971) : StringTable.Get(-922824383));
        string message = string.Empty;
        ProgressDialogController controller =await dialogCoordinator.ShowProgressAsync(this, title, message, false, new MetroDialogSettings
        {
            ColorScheme = MetroDialogColorScheme.Inverted,
            AnimateShow = false,
            AnimateHide = false
        });
        
        controller.SetIndeterminate();
        //启动任务
        Task task = new Task(() =>
        {
            // Runs on a pool task so the save or service call does not block the UI thread;
            // message receives the text that the failure box appends.
            message = (Operate == OperateKind.ADD ? _SaveStockIn() : _SendStockIn());
        });
        task.Start();
        await task;
        await controller.CloseAsync();
        // SubmitSuccessed is set inside the save method that ran; on success Close runs, which
        // saves locally once more if IsSent is still not 1.
        if (SubmitSuccessed)
        {
            MessageBox.Show(title + StringTable.Get(-922824326), title, MessageBoxButton.OK);
            Successed = true;
            Close();
        }
        else
        {
            MessageBox.Show(title + StringTable.Get(-922824345) + message, title, 
                MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    /// <summary>
    /// Prepares every row for persistence: fills a missing Uid, enables the row, copies the header
    /// dates, sets PaidQuantity equal to Quantity and gives a row with no unit the placeholder unit
    /// with ExchangeQuantity 1. Because PaidQuantity mirrors Quantity, TotalPaidQuantity equals
    /// TotalQuantity after this runs.
    /// </summary>
    private void ResetStockInAndOutTotal()
    {
        //重置进货总数,金额,付款数
        decimal totalQuantity = decimal.Zero;
        decimal totalAmount = decimal.Zero;
        decimal totalPaidQuantity = decimal.Zero;
        foreach (StockFlowItem item in StockFlow.StockFlowItems)
        {
            if (string.IsNullOrWhiteSpace(item.Uid))
            {
                item.Uid = GuidHelper.GenerateGuid();
            }
            item.Enable = EntityBase.ENABLE_ENABLED;
            item.CreatedDate = StockFlow.CreatedDate;
            item.UpdatedDate = StockFlow.UpdatedDate;
            item.PaidQuantity = item.Quantity;
            if(null == item.ProductUnitExchange)
            {
                item.ProductUnitExchange = new ProductUnitConversion()
                {
                    Id = EntityBase.ID_NONE,
                    ProductUnitName = StringTable.Get(-923074964),
                    ExchangeQuantity = 1
                };
            }
            totalQuantity += item.Quantity;
            totalAmount += (item.Quantity * item.Price);
            totalPaidQuantity += item.PaidQuantity;
        }
        StockFlow.TotalQuantity = totalQuantity;
        StockFlow.TotalAmount = totalAmount;
        StockFlow.TotalPaidQuantity = totalPaidQuantity;
    }

    /// <summary>
    /// Returns an empty message after setting SubmitSuccessed; an exception from UpsertStockFlow is
    /// not caught here.
    /// </summary>
    private string _SaveStockIn()
    {
        ResetStockInAndOutTotal();
        stockFlowDao.UpsertStockFlow(StockFlow);
        SubmitSuccessed = true;
        return string.Empty;
    }

    private string _SendStockIn()
    {
        // response is still null if AddStockFlow throws; the catch then builds a failed response,
        // so the finally block always has one to read.
        StockFlowAddResponse response = null;
        try
        {                 
            ResetStockInAndOutTotal();
            response = stockFlowSdk.AddStockFlow(StockFlow);
            if (response.Successed)
            {
                // Only a successful send marks the record sent and writes it locally, after which
                // Close skips its own local save.
                StockFlow.IsSent = 1;
                stockFlowDao.UpsertStockFlow(StockFlow);
            }
        }
        catch (Exception e)
        {
            logger.Error(e);
            response = new StockFlowAddResponse()
            {
                Successed = false,
                Msg = e.Message
            };
        }
        finally
        {
            SubmitSuccessed = response.Successed;
        }
        return response.Msg;
    }
    /// <summary>
    /// 显示使用帮助消息
    /// </summary>
    protected void ShowHelpMsg()
        {
            
            // The help text view model is delivered through the Messenger with ShowHelpToken.
            MessageDialogViewModel helpStockFlow = new MessageDialogViewModel(DialogCoordinator.Instance, StringTable.Get(-922823939));
            Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(helpStockFlow, ShowHelpToken));
        }

    #endregion
}
