/*
 * Dialog view model holding an optional paid amount and a remark, with close, save and submit
 * commands. Save and Submit record the chosen action in Operate, set Successed and close the
 * dialog, so callers read Operate and Successed once it has closed. Close on its own leaves both
 * unchanged. Submit can run only while HasFrontendPurchaseAuth is true.
 */
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;

/// <summary>
/// 付款对话框
/// </summary>
internal sealed class PaymentDialogViewModel : SettingsViewModelBase
{
    #region 字段
    private decimal? paidMoney;
    private string remarks;
    private OperateKind operate;
    #endregion

    public PaymentDialogViewModel(IDialogCoordinator coordinator, decimal? paidMoney, string remarks)
        : base(coordinator)
    {
        this.PaidMoney = paidMoney;
        this.Remarks = remarks;
        this.CloseCommand = new RelayCommand(CloseDialog);
        this.SaveCommand = new RelayCommand(Save);
        this.SubmitCommand = new RelayCommand(Submit, CanSubmit);
    }

    #region 属性
    /// <summary>
    /// 实付金额。
    /// </summary>
    public decimal? PaidMoney
    {
        get { return this.paidMoney; }
        set
        {
            // Change notification is raised only when the value actually changes, nullable
            // comparison included, so setting the same amount twice notifies once.
            if (this.paidMoney != value)
            {
                this.paidMoney = value;
                this.RaisePropertyChanged(() => PaidMoney);
            }
        }
    }

    /// <summary>
    /// 备注。
    /// </summary>
    public string Remarks
    {
        get { return this.remarks; }
        set
        {
            if (this.remarks != value)
            {
                this.remarks = value;
                this.RaisePropertyChanged(() => Remarks);
            }
        }
    }

    /// <summary>
    /// 选择的操作。
    /// </summary>
    public OperateKind Operate
    {
        get { return this.operate; }
        // Unlike PaidMoney and Remarks, Operate raises no change notification.
        set { this.operate = value; }
    }
    #endregion

    #region 命令
    /// <summary>
    /// 关闭。
    /// </summary>
    public RelayCommand CloseCommand { get; private set; }

    /// <summary>
    /// 保存。
    /// </summary>
    public RelayCommand SaveCommand { get; private set; }

    /// <summary>
    /// 提交。
    /// </summary>
    public RelayCommand SubmitCommand { get; private set; }
    #endregion

    #region 方法
    private void CloseDialog()
    {
        this.IsOpen = false;
    }

    private void Save()
    {
        // Operate and Successed are set before closing, so they are already in place when IsOpen
        // turns false.
        this.Operate = OperateKind.Save;
        this.Successed = true;
        this.CloseDialog();
    }

    private void Submit()
    {
        this.Operate = OperateKind.Submit;
        this.Successed = true;
        this.CloseDialog();
    }

    private bool CanSubmit()
    {
        return this.HasFrontendPurchaseAuth;
    }
    #endregion
}
