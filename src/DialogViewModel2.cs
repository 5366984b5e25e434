/*
 * Holds a dialog's open state in IsOpen, which starts true. Executing CloseCommand runs OnClose
 * and Hide, which set IsOpen to false. Successed carries a result flag that other code sets and
 * reads.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Reflection;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

internal sealed class DialogViewModel2 : ViewModelBase
{
    private readonly IDialogCoordinator dialogCoordinator;

    public DialogViewModel2(IDialogCoordinator instance)
    {
        this.dialogCoordinator = instance;
        CloseCommand = new RelayCommand(OnClose, false);
    }

    protected log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private bool _isOpen = true;
    public bool IsOpen
    {
        get { return _isOpen; }
        // PropertyChanged is raised only on an actual change, so setting the same value again
        // sends no notification.
        set
        {
            if (_isOpen != value)
            {
                _isOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }
    }

    private bool _successed;
    public bool Successed
    {
        get { return _successed; }
        set
        {
            if (_successed != value)
            {
                _successed = value;
                RaisePropertyChanged(() => Successed);
            }
        }
    }

    public RelayCommand CloseCommand { get; private set; }

    private void Hide()
    {
        IsOpen = false;
    }

    private void OnClose()
    {
        Hide();
    }
}
