/*
 * Dialog view model with two exits. Submit sets Operate to RECOVER, marks Successed and closes the
 * dialog, while close only hides it and leaves those values as they were.
 */
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;

internal sealed class ReportLossDialogViewModel : SettingsViewModelBase
{
    private string _remarks;
    private OperateKind _operate;
    private RelayCommand _submitCommand;
    private RelayCommand _closeCommand;

    public ReportLossDialogViewModel(IDialogCoordinator instance) : base(instance)
    {
        // Submit is enabled only while the base-class flag HasDisableReportedLossAuth is false.
        SubmitCommand = new RelayCommand(LayDown, CanLogon);
        CloseCommand = new RelayCommand(Close);
    }

    public string Remarks
    {
        get { return _remarks; }
        set
        {
            if (_remarks != value)
            {
                _remarks = value;
                RaisePropertyChanged(() => Remarks);
            }
        }
    }

    public OperateKind Operate
    {
        get { return _operate; }
        // Unlike Remarks, setting Operate raises no property-change notification.
        set { _operate = value; }
    }

    public RelayCommand SubmitCommand
    {
        get { return _submitCommand; }
        private set { _submitCommand = value; }
    }

    public RelayCommand CloseCommand
    {
        get { return _closeCommand; }
        private set { _closeCommand = value; }
    }

    private void Recover()
    {
        IsOpen = false;
    }

    private void Logout()
    {
        // Operate and Successed are set before IsOpen goes false, so they already hold their final
        // values when the dialog closes.
        Operate = OperateKind.RECOVER;
        Successed = true;
        Recover();
    }

    private void Close()
    {
        Recover();
    }

    private void LayDown()
    {
        Logout();
    }

    private bool CanLogon()
    {
        return !HasDisableReportedLossAuth;
    }
}
