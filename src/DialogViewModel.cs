/// <summary>
/// View model for a dialog shown through a MahApps dialog coordinator: it exposes an open flag, a
/// success flag and a close command, and raises change notifications so bound views follow both
/// flags. Running CloseCommand only sets IsOpen to false.
/// </summary>
internal sealed class DialogViewModel : GalaSoft.MvvmLight.ViewModelBase
{
    private readonly MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialogCoordinator;
    protected log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Starts true, so the dialog counts as open from construction until it is closed.
    /// </summary>
    private bool isOpen = true;
    private bool successed;
    private GalaSoft.MvvmLight.Command.RelayCommand closeCommand;
    public DialogViewModel(MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialogCoordinator)
	{
        this.dialogCoordinator = dialogCoordinator;
        // The false argument is RelayCommand's keepTargetAlive flag, so the command holds its
        // action through a weak reference.
        this.CloseCommand = new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ExecuteClose), false);
	}
    public bool IsOpen
    {
        get
        {
            return this.isOpen;
        }
        set
        {
            // Notifies only on a real change, so setting the same value twice raises one event.
            if (this.isOpen != value)
            {
                this.isOpen = value;
                this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<System.Func<bool>>)(() => this.IsOpen));
            }
        }
    }
    public bool Successed
    {
        get
        {
            return this.successed;
        }
        set
        {
            if (this.successed != value)
            {
                this.successed = value;
                this.RaisePropertyChanged<bool>((System.Linq.Expressions.Expression<System.Func<bool>>)(() => this.Successed));
            }
        }
    }
    public GalaSoft.MvvmLight.Command.RelayCommand CloseCommand
    {
        get
        {
            return this.closeCommand;
        }
        private set
        {
            this.closeCommand = value;
        }
    }
	private void Close()
	{
        this.IsOpen = false;
	}
	private void ExecuteClose()
	{
        this.Close();
	}
}
