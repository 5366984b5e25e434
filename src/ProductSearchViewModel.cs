/*
 * Backs a product lookup dialog: changing Keyword or running SearchCommand refills Products from
 * two repository queries, and the select and close commands end the dialog through the base
 * class's Successed and IsOpen flags. Queries run on a worker task. Only the final collection
 * update is sent back to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using MahApps.Metro.Controls.Dialogs;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using App.Customers;

internal sealed partial class ProductSearchViewModel : SettingsViewModelBase
{
    // Field
    private string _Keyword;
    private Product2 _SelectedItem;
    private ProductRepository3 _productRepository;
    private ObservableCollection<Product2> _Products = new ObservableCollection<Product2>();

    // Special Constructor
    public ProductSearchViewModel(MahApps.Metro.Controls.Dialogs.IDialogCoordinator instance) : base(instance)
    {
        _productRepository = ProductRepository3.GetInstance();
        //Initialize Command
        this.SearchCommand = new RelayCommand<string>((keyword) => this.OnSearch(keyword), (keyword) => true);
        // SelectCommand can run only while SelectedItem is non-null; SearchCommand can always run.
        this.SelectCommand = new RelayCommand(() => this.OnSelect(), () => this.CanSelect());
        this.CloseCommand = new RelayCommand(() => this.OnClose());
    }

    //Function
    public string Keyword
    {
        get { return _Keyword; }
        set
        {
            if (_Keyword != value)
            {
                _Keyword = value;
                // Each real change of the text starts a search before the change is announced;
                // assigning the same value again does nothing.
                this.SearchProducts(_Keyword);
                this.RaisePropertyChanged(() => Keyword);
            }
        }
    }

    public Product2 SelectedItem
    {
        get { return _SelectedItem; }
        set
        {
            if (_SelectedItem != value)
            {
                _SelectedItem = value;
                this.RaisePropertyChanged(() => SelectedItem);
            }
        }
    }

    public ObservableCollection<Product2> Products
    {
        get { return _Products; }
        private set
        {
            if (_Products != value)
            {
                _Products = value;
                this.RaisePropertyChanged(() => Products);
            }
        }
    }

    // Command
    public RelayCommand<String> SearchCommand { get; private set; }
    public RelayCommand SelectCommand { get; private set; }
    public RelayCommand CloseCommand { get; private set; }

    // Methods
    private void ClearAndClose()
    {
        // Closes without setting Successed and with the selection cleared, so a cancelled dialog
        // hands back no product.
        SelectedItem = null;
        this.IsOpen = false;
    }

    private void Confirm()
    {
        // Successed is set before IsOpen is cleared, so the outcome is in place by the time the
        // dialog closes.
        this.Successed = true;
        this.IsOpen = false;
    }

    private async void SearchProducts(String keyword)
    {
        // Null or whitespace text empties the list at once on the calling thread and runs no
        // query.
        if (String.IsNullOrWhiteSpace(keyword))
        {
            this.Products.Clear();
            return;
        }
        // LoadProducts runs on a pool thread. Overlapping searches are not cancelled, so the
        // search that finishes last writes the list.
        Task t = new Task(() => this.LoadProducts(keyword));
        t.Start();
        await t;
    }

    /// <summary>
    /// 按名称关键字或条码开头查启用商品，结果在界面线程放入列表
    /// </summary>
    private void LoadProducts(String keyword)
    {
        List<Product2> products = _productRepository.FindByCategoryAndKeyword(EntityBase.ID_NONE, keyword);
        // Barcode hits are appended only when their Id is not already in the keyword results;
        // keyword ids 1,2 plus barcode ids 2,3 give 1,2,3.
        products.AddRange(_productRepository.FindProductEnableByBarcode(keyword).FindAll(p => !products.Exists(o => o.Id == p.Id)));
        // The local list is not changed after this point, so the dispatched callback can read it
        // without a lock.
        DispatcherHelper.CheckBeginInvokeOnUI(() =>
        {
            this.Products.Clear();
            products.ForEach(this.Products.Add);
        });
    }

    private void OnSearch(String keyword)
    {
        this.SearchProducts(keyword);
    }

    private void OnSelect()
    {
        this.Confirm();
    }

    private bool CanSelect()
    {
        return this.SelectedItem != null;
    }

    private void OnClose()
    {
        this.ClearAndClose();
    }
}
