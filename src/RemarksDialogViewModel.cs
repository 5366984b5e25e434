/*
 * Backs a dialog that edits a remarks string and reports how it was closed. The constructor seeds
 * Remarks and wires three commands; every one hides the dialog by setting IsOpen to false. Save
 * and Submit also set Operate and mark Successed true before hiding, so the caller can read both
 * once the dialog has closed, while Close only hides.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Command;
using MahApps.Metro.Controls.Dialogs;

internal sealed class RemarksDialogViewModel : SettingsViewModelBase
{
    private string remarks;
    private OperateKind operate;
    public RemarksDialogViewModel(IDialogCoordinator instance, string remarks)
        : base(instance)
    {
        this.Remarks = remarks;
        CloseCommand = new RelayCommand(CloseAction);
        SaveCommand = new RelayCommand(SaveAction);
        SubmitCommand = new RelayCommand(SubmitAction);
    }

    public string Remarks
    {
        get { return remarks; }
        set
        {
            // Notifies only on a real change, so assigning the same text raises no
            // PropertyChanged.
            if (remarks != value)
            {
                remarks = value;
                RaisePropertyChanged(() => Remarks);
            }
        }
    }

    public OperateKind Operate
    {
        set { operate = value; }
        get { return operate; }
    }

    public RelayCommand CloseCommand { private set; get; }
    public RelayCommand SaveCommand { private set; get; }
    public RelayCommand SubmitCommand { private set; get; }

    private void _HideDialog()
    {
        IsOpen = false;
    }
    private void SubmitInternal()
    {
        Operate = OperateKind.SAVE;
        Successed = true;
        _HideDialog();
    }
    private void SaveInternal()
    {
        Operate = OperateKind.CANCEL;
        Successed = true;
        _HideDialog();
    }
    private void CloseAction()
    {
        _HideDialog();
    }
    private void SaveAction()
    {
        SubmitInternal();
    }
    private void SubmitAction()
    {
        SaveInternal();
    }
}
