/*
 * Drives a dialog that downloads the store list from the server, sets aside the store whose id
 * matches the configured POS store id, and lets the user pick one of the rest. RunSelectionAsync
 * shows a progress dialog while LoadStores runs on a background task and fills FromStore, Stores,
 * SelectedItem and Successed. On failure the dialog closes after an error message. Otherwise
 * OkCommand, enabled only while a store is selected, closes it with Successed true, and
 * CloseCommand closes it with Successed false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using App.Customers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Views;
using MahApps.Metro.Controls.Dialogs;

/// <summary>
/// 门店选择对话框ViewModel
/// </summary>
sealed class StoreSelectionViewModel : SettingsViewModelBase
{
    /// <summary>
    /// Sdk连接服务对象
    /// </summary>
    private StoreGateway _sdk;

    /// <summary>
    /// 解决方案配置SQLite服务对象
    /// </summary>
    private StockFlowRepository3 _solutionConfigSqlite;

    /// <summary>
    /// 源数据源
    /// </summary>
    private Store2 _fromStore;
    /// <summary>
    /// 源数据源
    /// </summary>
    public Store2 FromStore
    {
        get { return this._fromStore; }
        set { this._fromStore = value; }
    }

    /// <summary>
    /// 选中的门店
    /// </summary>
    private Store2 _selectedItem;
    /// <summary>
    /// 选中的门店
    /// </summary>
    public Store2 SelectedItem
    {
        get { return this._selectedItem; }
        set
        {
            // PropertyChanged is raised only when the reference actually changes, so assigning the
            // same store again does not notify the view.
            if (this._selectedItem != value)
            {
                this._selectedItem = value;
                this.RaisePropertyChanged(() => this.SelectedItem);
            }
        }
    }

    /// <summary>
    /// 目标数据列表源
    /// </summary>
    private ObservableCollection<Store2> _stores = new ObservableCollection<Store2>();
    /// <summary>
    /// 目标数据列表源
    /// </summary>
    public ObservableCollection<Store2> Stores
    {
        get { return this._stores; }
        private set
        {
            if (this._stores != value)
            {
                this._stores = value;
                this.RaisePropertyChanged(() => this.Stores);
            }
        }
    }

    /// <summary>
    /// 获取或设置对话框服务对象
    /// </summary>
    public IDialogService DialogService { get; set; }

    /// <summary>
    /// 应用配置指令对象
    /// </summary>
    private RelayCommand _okCommand;

    /// <summary>
    /// 取消配置指令对象
    /// </summary>
    private RelayCommand _closeCommand;

    /// <summary>
    /// 构造对象
    /// </summary>
    /// <param name="dialogCoordinator">对话框协调服务对象</param>
    public StoreSelectionViewModel(IDialogCoordinator dialogCoordinator) : base(dialogCoordinator)
    {
        this._sdk = StoreGateway.Instance();
        this._solutionConfigSqlite = StockFlowRepository3.GetInstance();
        // The can-execute check reads Stores and SelectedItem, so OK stays disabled until a load
        // has selected a store.
        this.OkCommand = new RelayCommand(() =>
        {
            this.OnOkCommandExecute();
        }, this.OnOkCommandCanExecute);
        this.CloseCommand = new RelayCommand(() => 
        {
            this.OnCloseCommandExecute();
        });
    }

    /// <summary>
    /// 加载门店列表
    /// </summary>
    public async void RunSelectionAsync()
    {
        string errMsg = string.Empty;
        // errMsg is still empty when passed here; the task below fills it in, and it is read only
        // after the task completes.
        var controller = await this.dialogCoordinator.ShowProgressAsync(this, "请稍等...", errMsg, 
                        settings: new MetroDialogSettings()
                        {
                            ColorScheme = MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme.Inverted,
                            AnimateShow = false,
                            AnimateHide = false
                        });
        controller.SetIndeterminate();
        // LoadStores runs on a separate task so the server call does not hold up this method while
        // the progress dialog stays indeterminate.
        Task task = new Task(() =>
        {
            errMsg = this.LoadStores();
        });
        task.Start();
        await task;
        await controller.CloseAsync();
        // LoadStores sets Successed in its finally block, so every path through it, including an
        // exception, reaches this check with a value.
        if (this.Successed == false)
        {
            System.Windows.MessageBox.Show("参数下载失败!失败原因:" + errMsg, "提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            this.OnCloseCommandExecute();
        }
    }

    /// <summary>
    /// 从服务器获取门店列表
    /// </summary>
    /// <returns>服务器返回的消息</returns>
    private string LoadStores()
    {
        Dortetia.Pos.App.Sdk.Response.Store.StoreGetsResponse response = null;
        try
        {
            response = this._sdk.GetStores();
            if (response.Successed)
            {
                List<Store2> dataSource = StoreMapper.ToStoreList(response.SdkStores);
                dataSource.RemoveAll((source) => source == null);
                // The configured store id must parse as a long; if it does not, the exception is
                // caught below and the load counts as failed.
                long id = long.Parse(this._solutionConfigSqlite.FindByNo(SolutionConfigKey.POS_STORE_ID).Value);
                // If no store has that id, _fromStore becomes null and the Remove below finds
                // nothing, because nulls were already removed.
                this._fromStore = dataSource.Find((source) => (source.Id == id));
                dataSource.Remove(this._fromStore);
                this.Stores = new ObservableCollection<Store2>(dataSource);
                // Example: four stores with one matching the configured id leave three in Stores,
                // and the first of those is selected; an empty list leaves no selection.
                this.SelectedItem = this.Stores.Count > 0 ? this.Stores[0] : null;
            }
        }
        catch (Exception ex)
        {
            logger.Error(ex);
            // Replaces the response so that the finally block and the return both see Successed
            // false and the exception message.
            response = new Dortetia.Pos.App.Sdk.Response.Store.StoreGetsResponse() { Successed = false, Msg = ex.Message };
        }
        finally
        {
            this.Successed = response.Successed;
        }
        return response.Msg;
    }


    #region 指令相关

    /// <summary>
    /// 关闭操作
    /// </summary>
    private void DoClose()
    {
        // Successed records which way the dialog closed; this path marks it as cancelled or
        // failed.
        this.Successed = false;
        this.IsOpen = false;
    }
    /// <summary>
    /// 处理成功操作
    /// </summary>
    private void DoSucceeded()
    {
        this.Successed = true;
        this.IsOpen = false;
    }
    #endregion

    #region 命令相关
    /// <summary>
    /// 获取或设置应用配置指令
    /// </summary>
    public RelayCommand OkCommand
    {
        get { return this._okCommand; }
        private set { this._okCommand = value; }
    }
    /// <summary>
    /// 应用配置执行
    /// </summary>
    private void OnOkCommandExecute()
    {
        this.DoSucceeded();
    }
    /// <summary>
    /// 应用配置指令是否可执行
    /// </summary>
    /// <returns></returns>
    private bool OnOkCommandCanExecute()
    {
        // Enabled only when the list has stores and one is selected, so OK never closes the dialog
        // without a choice.
        return this.Stores.Count > 0 && this.SelectedItem != null;
    }

    /// <summary>
    /// 获取或设置关闭指令
    /// </summary>
    public RelayCommand CloseCommand
    {
        get { return this._closeCommand; }
        private set { this._closeCommand = value; }
    }
    /// <summary>
    /// 关闭执行
    /// </summary>
    private void OnCloseCommandExecute()
    {
        this.DoClose();
    }
    #endregion
}
