/*
 * Drives the list window for product requests. On construction it checks the front-end ordering
 * permission and closes at once without it; otherwise it loads every stored request summary and
 * selects the first. Each command pairs an Execute method with a CanExecute rule built from the
 * selection, its sent flag and the permission. Opening the manage form, copying and help are
 * passed to other views as messenger notifications tagged with this class's tokens. Submitting
 * sends the selected request through the service on a background task behind a progress dialog,
 * then deletes its stored copy on success.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using App.Customers;
using Dortetia.Pos.App.Sdk.Response.ProductRequest;

/// <summary>
/// 订货单列表页面
/// </summary>
sealed class ProductRequestViewModel2 : SettingsViewModelBase
{
    /// <summary>
    /// Each token is the declaring type's full name plus a suffix, so only receivers registered
    /// with these exact strings get this window's notifications. GetCurrentMethod runs inside the
    /// static initializer here, and that initializer's declaring type is this class.
    /// </summary>
    public static readonly string AddMessageToken = MethodBase.GetCurrentMethod().DeclaringType.FullName + ":FormUpdate";

    public static readonly string CopyMessageToken = MethodBase.GetCurrentMethod().DeclaringType.FullName + ":OpenProductRequestManageForm";

    public static readonly string HelpMessageToken = MethodBase.GetCurrentMethod().DeclaringType.FullName + ":AskSendingProductRequestStatus";

    private ProductRequestRepository productRequestRepository;
    private ProductRepository3 productRepository;
    private CategoryService categoryService;
    private EntityRepository entityRepository;
    private ProductRequestService productRequestService;

    private ProductRequestSummary selectedItem;
    /// <summary>
    /// Starts true and is only exposed for binding; nothing in this class changes it.
    /// </summary>
    private bool isReadOnlyForQuantity = true;

    /// <summary>
    /// A public field wrapped by ProductRequests. Change notification is raised only when the
    /// collection is replaced through that property.
    /// </summary>
    public ObservableCollection<ProductRequestSummary> ProductRequestList = new ObservableCollection<ProductRequestSummary>();

    public ProductRequestViewModel2(IDialogCoordinator instance)
        : base(instance)
    {
        this.productRequestRepository = ProductRequestRepository.GetInstance();
        this.productRepository = ProductRepository3.GetInstance();
        this.categoryService = CategoryService.GetInstance();
        this.entityRepository = EntityRepository.GetInstance();
        this.productRequestService = ProductRequestService.GetInstance();

        CloseCommand = new RelayCommand(Execute_CloseCommand);
        // The commands are created before the permission check, so they exist even when the window
        // closes immediately.
        AddCommand = new RelayCommand(Execute_AddCommand, CanExecute_AddCommand);
        CopyCommand = new RelayCommand(Execute_CopyCommand, CanExecute_CopyCommand);
        SubmitCommand = new RelayCommand(Execute_SubmitCommand, CanExecute_SubmitCommand);
        PrintCommand = new RelayCommand(Execute_PrintCommand, CanExecute_PrintCommand);
        HelpCommand = new RelayCommand(Execute_HelpCommand);

        // Without the permission the user is warned, the window is closed and the list is never
        // loaded, which leaves ProductRequests empty.
        if (!HasFrontendOrderGoodsAuth)
        {
            MessageBox.Show(Strings.msg287, Strings.tips3, MessageBoxButton.OK, MessageBoxImage.Warning);
            CloseIt();
            return;
        }

        getFormProductRequestItems();
    }

    public ObservableCollection<ProductRequestSummary> ProductRequests
    {
        get
        {
            return ProductRequestList;
        }
        set
        {
            if (ProductRequestList != value)
            {
                ProductRequestList = value;
                RaisePropertyChanged(() => ProductRequests);
            }
        }
    }

    public ProductRequestSummary SelectedItem
    {
        get
        {
            return selectedItem;
        }
        set
        {
            if (selectedItem != value)
            {
                selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }
    }

    public bool IsReadOnlyForQuantity
    {
        get
        {
            return isReadOnlyForQuantity;
        }
        set
        {
            if (isReadOnlyForQuantity != value)
            {
                isReadOnlyForQuantity = value;
                RaisePropertyChanged(() => IsReadOnlyForQuantity);
            }
        }
    }

    public RelayCommand CloseCommand { get; private set; }

    public RelayCommand AddCommand { get; private set; }

    public RelayCommand CopyCommand { get; private set; }

    public RelayCommand SubmitCommand { get; private set; }

    public RelayCommand PrintCommand { get; private set; }

    public RelayCommand HelpCommand { get; private set; }

    private void refreshSumView()
    {
        decimal TotalQuantity = 0; //订货数量合计
        // Sums Quantity over the selected request's items and stores the result in TotalQuantity.
        // The total is recomputed for the selected request whichever item raised the change;
        // quantities 3, 2 and 4 give 9.
        foreach (var item in this.SelectedItem.ProductRequestItems)
        {
            TotalQuantity += item.Quantity;
        }
        this.SelectedItem.TotalQuantity = TotalQuantity;
    }

    private void getFormProductRequestItems()
    {
        // The list is rebuilt from everything the repository returns. The first entry is selected
        // so that commands needing a selection are usable at once.
        this.ProductRequests = new ObservableCollection<ProductRequestSummary>(this.productRequestRepository.GetAll());
        if (this.ProductRequests.Count > 0)
        {
            this.SelectedItem = this.ProductRequests[0];

            foreach (var item in this.ProductRequests)
            {
                foreach (var item2 in item.ProductRequestItems)
                {
                    // Handlers are attached to the items of every request, not only the selected
                    // one.
                    item2.PropertyChanged += new PropertyChangedEventHandler(_PropertyChange);
                }
            }
        }
    }

    private void _PropertyChange(object sender, PropertyChangedEventArgs e)
    {
        this.refreshSumView();
    }

    /// <summary>
    /// Closing only sets IsOpen to false; nothing is disposed and event handlers stay attached.
    /// </summary>
    private void CloseIt()
    {
        this.IsOpen = false;
    }

    #region 打开订货单管理界面
    private void openProductRequestManageForm()
    {
        // Sends a notification with no payload under AddMessageToken and leaves opening the form
        // to its receiver.
        Messenger.Default.Send(new NotificationMessage<object>(null, AddMessageToken));
    }
    #endregion

    #region 复制订货单

    private void copyProductRequest()
    {
        // A JSON round trip produces a separate copy, so edits in the new view leave the listed
        // summary untouched.
        ProductRequestSummary copy = JsonExtensions.FromJson<ProductRequestSummary>(JsonExtensions.ToJson(this.SelectedItem));
        ProductRequestViewModel viewModel = new ProductRequestViewModel(MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance, copy);
        // Messenger.Default.Send runs registered handlers before it returns, so Successed reflects
        // only what those handlers did before this check. When it is set, this list window closes.
        Messenger.Default.Send(new NotificationMessage<object>(viewModel, CopyMessageToken));

        if (viewModel.Successed)
        {
            this.CloseIt();
        }
    }
    #endregion

    #region 发送订货单

    private async void ExecuteSubmitCommand()
    {
        string updateInfo = string.Empty;
        // The progress dialog cannot be cancelled and has no animations. It is set to
        // indeterminate because no progress is reported.
        var controller = await this.dialogCoordinator.ShowProgressAsync(this, Strings.msg3, updateInfo, false, new MetroDialogSettings { ColorScheme = MetroDialogColorScheme.Inverted, AnimateShow = false, AnimateHide = false });
        controller.SetIndeterminate();


        // SendProductRequest runs on a thread-pool task so the UI stays responsive. Its returned
        // message is captured in updateInfo and appended to the failure text.
        Task task = new Task(() =>
        {
            updateInfo = this.SendProductRequest();
        });
        task.Start();
        await task;


        await controller.CloseAsync();

        // SubmitSuccessed is read after the task completes; SendProductRequest sets it in its
        // finally block on every path.
        if (SubmitSuccessed)
        {
            this.Successed = true;
            MessageBox.Show(Strings.msg294, Strings.tips, MessageBoxButton.OK);
        }
        else
        {
            MessageBox.Show(Strings.msg295 + updateInfo, Strings.tips, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private string SendProductRequest()
    {
        ProductRequestAddResponse response = null;
        try
        {
            response = this.productRequestService.SubmitProductRequest(this.SelectedItem);

            if (response.Successed)
            {
                // On success the summary is flagged as sent, which disables SubmitCommand for it.
                // Its stored copy is deleted by Uid, while the summary stays in the displayed
                // list.
                this.SelectedItem.IsSent = 1;

                this.productRequestRepository.DeleteByUid(this.SelectedItem.Uid);
            }

            return response.Msg;
        }
        catch (Exception ex)
        {
            logger.Error(ex);
            // A failed response is built from the exception so the finally block can read
            // Successed and the caller receives the exception message.
            response = new ProductRequestAddResponse { Successed = false, Msg = ex.Message };
            return response.Msg;
        }
        finally
        {
            this.SubmitSuccessed = response.Successed;
        }
    }
    #endregion

    #region 打印订货单

    private void printProductRequest()
    {

    }
    #endregion

    #region 查看帮助文档
    protected void ShowHelpDialog()
    {
        // The help text is wrapped in a message dialog view model and sent to whoever listens for
        // HelpMessageToken.
        MessageDialogViewModel reportView = new MessageDialogViewModel(MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance, Strings.h2);
        Messenger.Default.Send(new NotificationMessage<object>(reportView, HelpMessageToken));
    }
    #endregion

    #region 键盘操作
    public void OnKeyDown(object sender, KeyEventArgs e)
    {

        // Only F1 and the Ctrl shortcuts mark the event handled. The Ctrl checks compare Modifiers
        // for equality, so Ctrl+Shift+N or Ctrl+Alt+C do not match.
        if (e.Key == Key.F1)
        {
            //帮助
            this.HelpCommand.Execute(null);

            e.Handled = true;
            return;
        }
        else if (e.Key == Key.Up)
        {
            // IndexOf gives -1 when nothing is selected, so Up does nothing and Down selects the
            // first entry of a non-empty list. At either end of the list the selection stays where
            // it is.
            int i = this.ProductRequests.IndexOf(this.SelectedItem);
            if (i > 0)
            {
                this.SelectedItem = this.ProductRequests[i - 1];
            }
            return;
        }
        else if (e.Key == Key.Down)
        {
            int i = this.ProductRequests.IndexOf(this.SelectedItem);
            if (i < (this.ProductRequests.Count - 1))
            {
                this.SelectedItem = this.ProductRequests[i + 1];
            }
            return;
        }

        else if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            && e.Key == Key.N)
        {
            //开单            
            this.AddCommand.Execute(null);
            e.Handled = true;
        }

        else if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control)
            && e.Key == Key.C)
        {
            //复制数据
            this.CopyCommand.Execute(null);
            e.Handled = true;
        }

    }

    #endregion

    #region Close
    private void Execute_CloseCommand()
    {
        this.CloseIt();
    }
    #endregion

    #region Add
    private void Execute_AddCommand()
    {
        this.openProductRequestManageForm();
    }

    /// <summary>
    /// Add depends only on the permission. Copy also needs a selection, and Print needs only a
    /// selection.
    /// </summary>
    private Boolean CanExecute_AddCommand()
    {
        return HasFrontendOrderGoodsAuth;
    }
    #endregion

    #region Copy
    private void Execute_CopyCommand()
    {
        this.copyProductRequest();
    }

    private Boolean CanExecute_CopyCommand()
    {
        return this.SelectedItem != null && HasFrontendOrderGoodsAuth;
    }
    #endregion

    #region Submit
    private void Execute_SubmitCommand()
    {
        ExecuteSubmitCommand();
    }

    /// <summary>
    /// A request whose IsSent is not 0 cannot be submitted again.
    /// </summary>
    private Boolean CanExecute_SubmitCommand()
    {
        return this.SelectedItem != null && this.SelectedItem.IsSent == 0 && HasFrontendOrderGoodsAuth;
    }
    #endregion
    #region Print
    private void Execute_PrintCommand()
    {
        this.printProductRequest();
    }

    private Boolean CanExecute_PrintCommand()
    {
        return this.SelectedItem != null;
    }
    #endregion
    #region Help
    private void Execute_HelpCommand()
    {
        this.ShowHelpDialog();
    }
    #endregion
}
