/*
 * Backs a function board whose commands each open one feature screen. Every command except Close
 * builds a fresh feature view model. If that view model reports IsOpen after construction, the
 * command publishes it through the MvvmLight default messenger as a NotificationMessage tagged
 * with the matching FunctionBoardItem name, and whatever receiver listens for that tag handles the
 * display. Whether a command is enabled comes from the authorization flag read in its CanExecute
 * delegate, and Close only clears IsOpen on this board.
 */
using App.Customers;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls.Dialogs;

internal sealed class FunctionBoardViewModel : SettingsViewModelBase
{
    public FunctionBoardViewModel(IDialogCoordinator dialogCoordinator) : base(dialogCoordinator)
    {
        // Commands whose guard is a constant true are always enabled. The others re-read a
        // permission flag whenever WPF re-queries CanExecute, so their enabled state follows the
        // current flag. The false argument is keepTargetAlive, so each command refers to this view
        // model weakly rather than keeping it alive.
        HandoverCommand = new RelayCommand(() => Handover(), () => true, false);
        CashboxCommand = new RelayCommand(() => OpenCashbox(), () => HasOpenMoneyBoxAuth, false);
        FrontendReturnCommand = new RelayCommand(() => FrontendReturn(), () => HasFrontendReturnGoodsAuth, false);
        // The guard is negated, so having HasDisableNewCustomerAuth turns this command off, unlike
        // the positive permission flags around it.
        AddCustomerCommand = new RelayCommand(() => AddCustomer(), () => !HasDisableNewCustomerAuth, false);
        TicketHistoryCommand = new RelayCommand(() => TicketHistory(), () => true, false);
        ProductManageCommand = new RelayCommand(() => ProductManage(), () => HasEditProductAuth, false);
        AddProductCommand = new RelayCommand(() => AddProduct(), () => HasEditProductAuth, false);
        StockTakingCommand = new RelayCommand(() => StockTaking(), () => HasStockTakingAuth, false);
        // This is also a negated guard: the command is disabled when HasDisableReportedLossAuth is
        // set.
        DiscardInventoryCommand = new RelayCommand(() => DiscardInventory(), () => !HasDisableReportedLossAuth, false);
        ProductRequestListCommand = new RelayCommand(() => ProductRequestList(), () => HasFrontendOrderGoodsAuth, false);
        StockFlowPullOutCommand = new RelayCommand(() => StockFlowPullOut(), () => true, false);
        StockFlowInCommand = new RelayCommand(() => StockFlowIn(), () => HasFrontendPurchaseAuth, false);
        StockFlowNoticeCommand = new RelayCommand(() => StockFlowNotice(), () => true, false);
        SystemSettingCommand = new RelayCommand(() => SystemSetting(), () => HasSystemManageAuth, false);
        CloseCommand = new RelayCommand(() => Close(), () => true, false);
    }

    public RelayCommand HandoverCommand { get; private set; }

    public RelayCommand CashboxCommand { get; private set; }

    public RelayCommand FrontendReturnCommand { get; private set; }

    public RelayCommand AddCustomerCommand { get; private set; }

    public RelayCommand TicketHistoryCommand { get; private set; }

    public RelayCommand ProductManageCommand { get; private set; }

    public RelayCommand AddProductCommand { get; private set; }

    public RelayCommand StockTakingCommand { get; private set; }

    public RelayCommand DiscardInventoryCommand { get; private set; }

    public RelayCommand ProductRequestListCommand { get; private set; }

    public RelayCommand StockFlowPullOutCommand { get; private set; }

    public RelayCommand StockFlowInCommand { get; private set; }

    public RelayCommand StockFlowNoticeCommand { get; private set; }

    public RelayCommand SystemSettingCommand { get; private set; }

    public RelayCommand CloseCommand { get; private set; }

    private void Handover()
    {
        // Each feature method uses the static DialogCoordinator.Instance rather than the
        // coordinator passed to this board's constructor. If the new view model's IsOpen is false,
        // nothing is sent and the command ends silently.
        HandoverViewModel viewModel = new HandoverViewModel(DialogCoordinator.Instance);
        if (viewModel.IsOpen)
        {
            // The view model is the message content, and the enum member's name, for example
            // "FunctionBoard_Handover", is the notification string. Receivers must compare against
            // that exact text, so renaming an enum member changes what they receive.
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_Handover.ToString()));
        }
    }

    private void OpenCashbox()
    {
        PrintService.GetInstance().PrintTestPage();
    }

    private void FrontendReturn()
    {
        // Unlike the other feature methods, this one passes extra arguments (1 and null) to its
        // view model, so a change to that SalesViewModel constructor affects this call.
        SalesViewModel viewModel = new SalesViewModel(DialogCoordinator.Instance, 1, null);
        if (viewModel.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_FrontendReturn.ToString()));
        }
    }

    private void AddCustomer()
    {
        CustomerAddDialogViewModel viewModel = new CustomerAddDialogViewModel(DialogCoordinator.Instance);
        if (viewModel.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_AddCustomer.ToString()));
        }
    }

    private void TicketHistory()
    {
        TicketRefundViewModel viewModel = new TicketRefundViewModel(DialogCoordinator.Instance);
        if (viewModel.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_TicketHistory.ToString()));
        }
    }

    private void ProductManage()
    {
        ProductStockViewModel viewModel = new ProductStockViewModel(DialogCoordinator.Instance);
        if (viewModel.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_ProductManage.ToString()));
        }
    }

    private void AddProduct()
    {
        ProductAddViewModel viewModel = new ProductAddViewModel(DialogCoordinator.Instance);
        if (viewModel.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_AddProduct.ToString()));
        }
    }

    private void StockTaking()
    {
        StockTakingViewModel viewModel = new StockTakingViewModel(DialogCoordinator.Instance);
        if (viewModel.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_StockTaking.ToString()));
        }
    }

    private void DiscardInventory()
    {
        DiscardInventoryViewModel viewModel = new DiscardInventoryViewModel(DialogCoordinator.Instance);
        if (viewModel.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_DiscardInventory.ToString()));
        }
    }

    private void ProductRequestList()
    {
        ProductRequestViewModel2 viewModel = new ProductRequestViewModel2(DialogCoordinator.Instance);
        if (viewModel.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_ProductRequestList.ToString()));
        }
    }

    private void StockFlowPullOut()
    {
        // Pull-out uses StockFlowEditorViewModel, while StockFlowIn uses StockFlowViewModel. Each
        // message carries its own enum name, so receivers tell the two apart only by tag.
        StockFlowEditorViewModel viewModel = new StockFlowEditorViewModel(DialogCoordinator.Instance);
        if (viewModel.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_StockFlowPullOut.ToString()));
        }
    }

    private void StockFlowIn()
    {
        StockFlowViewModel viewModel = new StockFlowViewModel(DialogCoordinator.Instance);
        if (viewModel.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_StockFlowIn.ToString()));
        }
    }

    private void StockFlowNotice()
    {
        StockFlowConfirmViewModel viewModel = new StockFlowConfirmViewModel(DialogCoordinator.Instance);
        if (viewModel.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_StockFlowNotice.ToString()));
        }
    }

    private void SystemSetting()
    {
        PlainSettingsViewModel viewModel = new PlainSettingsViewModel(DialogCoordinator.Instance);
        if (viewModel.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(viewModel, FunctionBoardItem.FunctionBoard_SystemSetting.ToString()));
        }
    }

    private void Close()
    {
        // Closing only clears IsOpen and sends no message, so any reaction to the board closing
        // must come from observers of IsOpen.
        IsOpen = false;
    }

    /// <summary>
    /// Members serve as message tags through ToString, so the shown code depends only on their
    /// names and not their numeric order. Adding a feature needs a member, a command and a method
    /// that follow the same pattern.
    /// </summary>
    public enum FunctionBoardItem
    {
        FunctionBoard_Handover,//交班
        FunctionBoard_FrontendReturn,//前台退货
        FunctionBoard_AddCustomer,//会员
        FunctionBoard_TicketHistory,//小票查看
        FunctionBoard_ProductManage,//商品管理
        FunctionBoard_AddProduct,//商品新增
        FunctionBoard_StockTaking,//库存盘点
        FunctionBoard_DiscardInventory, //库存报损
        FunctionBoard_ProductRequestList,//商品请货
        FunctionBoard_StockFlowPullOut,//调出单
        FunctionBoard_StockFlowIn,//调入单
        FunctionBoard_StockFlowNotice,//调拨通知单
        FunctionBoard_SystemSetting //系统设置
    }
}
