/*
 * Backs a product stock screen: a category tree, a product list filtered by the chosen category
 * and a keyword, and stock and price totals over that list. Commands search, close, sync the
 * selected product from the remote API, print labels, and open an editor for a product id. In this
 * class only Search sets Products, and it always recomputes the totals, so sync reaches the list
 * by calling Search after saving. Without edit permission the constructor loads nothing and closes
 * instead.
 */
using Dortetia.Pos.App.Sdk.Response.Product;
using App.Customers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Runtime.CompilerServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

internal sealed class ProductStockViewModel : SettingsViewModelBase
{
    /// <summary>
    /// Built in the static constructor from the type's full name, so it is set before any instance
    /// exists; recipients of the editor message must register for this same token.
    /// </summary>
    public static readonly string MessageToken;

    /// <summary>
    /// Singletons fetched in the constructor: the repository serves local searches and saves, and
    /// the API client fetches single products for sync.
    /// </summary>
    private ProductRepository3 productRepository;

    private CategoryService categoryService;

    private ProductApiClient productApiClient;

    private decimal totalStock;

    private decimal totalBuyPrice;

    private decimal totalSellPrice;

    private ObservableCollection<Product2> products;

    private ObservableCollection<CategoryNode> dataNodes;

    private string keyword;

    private CategoryNode selectedDataNode;

    private Product2 selectedItem;

    private ObservableCollection<Product2> selectedItems;

    private RelayCommand closeCommand;

    private RelayCommand searchCommand;

    private RelayCommand syncCommand;

    private RelayCommand printCommand;

    private RelayCommand<long> editCommand;

    public decimal TotalStock
    {
        get
        {
            return this.totalStock;
        }
        set
        {
            if (this.totalStock == value)
            {
                return;
            }
            this.totalStock = value;
            this.RaisePropertyChanged((Expression<Func<decimal>>)(() => this.TotalStock));
        }
    }

    public decimal TotalBuyPrice
    {
        get
        {
            return this.totalBuyPrice;
        }
        set
        {
            if (this.totalBuyPrice == value)
            {
                return;
            }
            this.totalBuyPrice = value;
            this.RaisePropertyChanged((Expression<Func<decimal>>)(() => this.TotalBuyPrice));
        }
    }

    public decimal TotalSellPrice
    {
        get
        {
            return this.totalSellPrice;
        }
        set
        {
            if (this.totalSellPrice == value)
            {
                return;
            }
            this.totalSellPrice = value;
            this.RaisePropertyChanged((Expression<Func<decimal>>)(() => this.TotalSellPrice));
        }
    }

    public ObservableCollection<Product2> Products
    {
        get
        {
            return this.products;
        }
        set
        {
            if (this.products == value)
            {
                return;
            }
            this.products = value;
            this.RaisePropertyChanged((Expression<Func<ObservableCollection<Product2>>>)(() => this.Products));
        }
    }

    public ObservableCollection<CategoryNode> DataNodes
    {
        get
        {
            return this.dataNodes;
        }
        set
        {
            if (this.dataNodes == value)
            {
                return;
            }
            this.dataNodes = value;
            this.RaisePropertyChanged((Expression<Func<ObservableCollection<CategoryNode>>>)(() => this.DataNodes));
        }
    }

    public string Keyword
    {
        get
        {
            return this.keyword;
        }
        set
        {
            if (this.keyword == value)
            {
                return;
            }
            this.keyword = value;
            this.RaisePropertyChanged((Expression<Func<string>>)(() => this.Keyword));
        }
    }

    public CategoryNode SelectedDataNode
    {
        get
        {
            return this.selectedDataNode;
        }
        set
        {
            if (this.selectedDataNode == value)
            {
                return;
            }
            this.selectedDataNode = value;
            this.RaisePropertyChanged((Expression<Func<CategoryNode>>)(() => this.SelectedDataNode));
        }
    }

    public Product2 SelectedItem
    {
        get
        {
            return this.selectedItem;
        }
        set
        {
            if (this.selectedItem == value)
            {
                return;
            }
            this.selectedItem = value;
            this.RaisePropertyChanged((Expression<Func<Product2>>)(() => this.SelectedItem));
        }
    }

    public ObservableCollection<Product2> SelectedItems
    {
        get
        {
            return this.selectedItems;
        }
        set
        {
            if (this.selectedItems == value)
            {
                return;
            }
            this.selectedItems = value;
            this.RaisePropertyChanged((Expression<Func<ObservableCollection<Product2>>>)(() => this.SelectedItems));
        }
    }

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

    public RelayCommand SearchCommand
    {
        get
        {
            return searchCommand;
        }
        private set
        {
            searchCommand = value;
        }
    }

    public RelayCommand SyncCommand
    {
        get
        {
            return syncCommand;
        }
        private set
        {
            syncCommand = value;
        }
    }

    public RelayCommand PrintCommand
    {
        get
        {
            return printCommand;
        }
        private set
        {
            printCommand = value;
        }
    }

    public RelayCommand<long> EditCommand
    {
        get
        {
            return editCommand;
        }
        private set
        {
            editCommand = value;
        }
    }

    public ProductStockViewModel(MahApps.Metro.Controls.Dialogs.IDialogCoordinator e)
        : base(e)
    {
        products = new ObservableCollection<Product2>();
        dataNodes = new ObservableCollection<CategoryNode>();
        // SelectedItem starts as an empty Product2 rather than null, so the null checks in sync
        // and print pass until the view sets it.
        selectedItem = new Product2();
        selectedItems = new ObservableCollection<Product2>();
        productRepository = ProductRepository3.GetInstance();
        categoryService = CategoryService.GetInstance();
        productApiClient = ProductApiClient.Instance();
        // The commands are created before the permission check, so they exist even when the view
        // model closes itself straight away.
        SearchCommand = new RelayCommand(ExecuteSearch);
        CloseCommand = new RelayCommand(ExecuteClose);
        SyncCommand = new RelayCommand(ExecuteSync);
        PrintCommand = new RelayCommand(ExecutePrint);
        EditCommand = new RelayCommand<long>(ExecuteEdit, CanExecuteEdit);
        // Without edit permission the message box blocks here, then IsOpen becomes false and the
        // category tree stays empty.
        if (!HasEditProductAuth)
        {
            MessageBox.Show("您没有编辑商品的权限", "编辑商品", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            Close();
        }
        else
        {
            LoadCategories();
        }
    }

    static ProductStockViewModel()
    {
        MessageToken = typeof(ProductStockViewModel).FullName + ".MERGE_PRODUCT_COMPARE";
    }

    /// <summary>
    /// Reads all categories and replaces DataNodes with a fresh tree whose first entry is the Id 0
    /// node.
    /// </summary>
    private void LoadCategories()
    {
        List<Category> list = categoryService.GetAll();
        ObservableCollection<CategoryNode> dataNodes = CategoryNode.BuildTreeFromDtos(list);
        DataNodes = dataNodes;
    }

    private void Search()
    {
        // No selection and the Id 0 node both search with category 0.
        long num = ((SelectedDataNode != null) ? SelectedDataNode.Id : 0);
        List<Product2> list = productRepository.FindByCategoryAndKeyword(num, Keyword);
        // Replaces the collection instead of refilling it, and leaves SelectedItems as it was.
        Products = new ObservableCollection<Product2>(list);
        UpdateTotals();
    }

    /// <summary>
    /// Plain sums over each row, not weighted by quantity: rows with BuyPrice 2 and 3 give
    /// TotalBuyPrice 5 whatever their Stock values. An empty list gives 0 for all three.
    /// </summary>
    private void UpdateTotals()
    {
        TotalStock = Enumerable.Sum<Product2>((IEnumerable<Product2>)Products, (Func<Product2, decimal>)((Product2 product) => product.Stock));
        TotalBuyPrice = Enumerable.Sum<Product2>((IEnumerable<Product2>)Products, (Func<Product2, decimal>)((Product2 product) => product.BuyPrice));
        TotalSellPrice = Enumerable.Sum<Product2>((IEnumerable<Product2>)Products, (Func<Product2, decimal>)((Product2 product) => product.SellPrice));
    }

    /// <summary>
    /// An async void method, started from the sync command. It shows an indeterminate progress
    /// dialog, runs SyncProduct on a task after a two-second pause, closes the dialog, then shows
    /// the returned message if Successed is false. The dialog's own message stays empty, because
    /// the message variable is only read after the task ends.
    /// </summary>
    public async void RunSyncAsync()
    {
        if (SelectedItem != null)
        {
            string message = string.Empty;
            var progress = await base.dialogCoordinator.ShowProgressAsync(this, "同步普通话", message, false, new MetroDialogSettings
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false
            });
            progress.SetIndeterminate();
            // SelectedItem is read inside the task after the pause, not when the command fired, so
            // the product synced is whichever row is selected at that moment.
            Task task = new Task((Action)delegate
            {
                Thread.Sleep(2000);
                message = SyncProduct(SelectedItem.Id);
            });
            task.Start();
            await task;
            await progress.CloseAsync();
            // Successed was set by SyncProduct's finally block before the task finished.
            if (!Successed)
            {
                MessageBox.Show("操作失败\r\n" + message, "商品详情", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }

    /// <summary>
    /// Fetches product e from the API on the calling thread. On success it queues the save and a
    /// fresh Search on the UI thread without waiting for them, so the progress dialog can close
    /// before the list refreshes. Any exception is logged and turned into a failed response that
    /// carries the exception text. Returns the response's Msg either way.
    /// </summary>
    private string SyncProduct(long e)
    {
        Dortetia.Pos.App.Sdk.Response.Product.ProductGetResponse n = null;
        try
        {
            n = productApiClient.GetProduct(e);
            if (n.Successed)
            {
                // Search replaces the bound collection, so both steps are marshalled to the UI
                // thread.
                DispatcherHelper.CheckBeginInvokeOnUI((Action)delegate
                {
                    productRepository.Save(SdkModelMapper.ConvertProduct(n.SdkProduct));
                    Search();
                });
            }
        }
        catch (Exception @as)
        {
            logger.Error((object)@as);
            n = new Dortetia.Pos.App.Sdk.Response.Product.ProductGetResponse();
            n.Successed = false;
            n.Msg = @as.Message;
        }
        finally
        {
            // Runs on success and failure alike, so Successed reflects the latest call.
            Successed = n.Successed;
        }
        return n.Msg;
    }

    private void Print()
    {
        // The checked rows get a label each; with none checked, the selected row does.
        List<Product2> list = Products.Where(p => p.IsSelected).ToList();
        if (list.Count == 0 && SelectedItem != null)
        {
            list.Add(SelectedItem);
        }
        // Failures are logged like the other PrintService documents.
        try
        {
            // The try wraps the whole loop, so one failed label stops the labels after it, and
            // labels already sent are not retried.
            foreach (Product2 product in list)
            {
                PrintService.GetInstance().SendToConfiguredPrinter(new ProductLabelText(product).GetDescription());
            }
        }
        catch (Exception ex)
        {
            logger.Error(ex);
        }
    }

    /// <summary>
    /// Builds an editor for product id e using the shared DialogCoordinator instance, not this view
    /// model's coordinator. It sends the editor as a NotificationMessage under MessageToken only if
    /// the editor reports IsOpen after construction; otherwise the editor is discarded.
    /// </summary>
    private void OpenEditor(long e)
    {
        ProductEditViewModel editor = new ProductEditViewModel(DialogCoordinator.Instance, e);
        if (editor.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>((object)editor, MessageToken));
        }
    }

    /// <summary>
    /// Only clears IsOpen; it calls nothing else.
    /// </summary>
    private void Close()
    {
        IsOpen = false;
    }

    private void ExecuteSearch()
    {
        Search();
    }

    private void ExecuteClose()
    {
        Close();
    }

    /// <summary>
    /// Returns as soon as RunSyncAsync reaches its first await.
    /// </summary>
    private void ExecuteSync()
    {
        RunSyncAsync();
    }

    private void ExecutePrint()
    {
        Print();
    }

    private void ExecuteEdit(long e)
    {
        OpenEditor(e);
    }

    /// <summary>
    /// Enabled only for ids above EntityBase.ID_NONE and when HasEditProductAuth holds;
    /// RelayCommand checks this before ExecuteEdit runs and to set the view's enabled state.
    /// </summary>
    private bool CanExecuteEdit(long e)
    {
        return e > EntityBase.ID_NONE && HasEditProductAuth;
    }
}
