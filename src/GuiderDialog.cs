/*
 * View model for a dialog that collects a people count, a name, a Guide, remarks and a title,
 * built on SettingsViewModelBase with the injected dialog coordinator passed straight to the base.
 * The two commands are the only ways out: OK sets Successed before setting IsOpen to false, while
 * Close sets IsOpen to false alone, so a caller reading Successed afterwards can tell the two
 * apart. Bound properties raise change notifications only when their value actually changes, and
 * Title raises none.
 */
using MahApps.Metro.Controls.Dialogs;

internal sealed class GuiderDialog : SettingsViewModelBase
{
    public GuiderDialog(IDialogCoordinator dialogCoordinator)
        : base(dialogCoordinator)
    {
        // Close never touches Successed, so dismissing the dialog leaves whatever value it already
        // had.
        CloseCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => this.OnClose(), false);
        // The can-execute delegate always returns true, so this view model never disables OK.
        OkCommand = new GalaSoft.MvvmLight.Command.RelayCommand(() => this.OnOk(), () => true, false);
    }

    /// <summary>
    /// 人次
    /// </summary>
    private int peopleNum = 1;

    /// <summary>
    /// Starts at 1, and assigning the current value again raises nothing.
    /// </summary>
    public int PeopleNum
    {
        get
        {
            return peopleNum;
        }
        set
        {
            if (peopleNum != value)
            {
                peopleNum = value;
                this.RaisePropertyChanged(() => PeopleNum);
            }
        }
    }

    private string named;

    public string Named
    {
        get
        {
            return named;
        }
        set
        {
            if (named != value)
            {
                named = value;
                this.RaisePropertyChanged(() => Named);
            }
        }
    }

    private Guide guider;

    public Guide Guider
    {
        get
        {
            return guider;
        }
        set
        {
            if (guider != value)
            {
                guider = value;
                this.RaisePropertyChanged(() => Guider);
            }
        }
    }

    private string remarks;

    public string Remarks
    {
        get
        {
            return remarks;
        }
        set
        {
            if (remarks != value)
            {
                remarks = value;
                this.RaisePropertyChanged(() => Remarks);
            }
        }
    }

    private string title;

    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            // Unlike the other properties, assigning Title raises no change notification.
            title = value;
        }
    }

    private GalaSoft.MvvmLight.Command.RelayCommand okCommand;

    public GalaSoft.MvvmLight.Command.RelayCommand OkCommand
    {
        get
        {
            return okCommand;
        }
        private set
        {
            okCommand = value;
        }
    }

    private GalaSoft.MvvmLight.Command.RelayCommand closeCommand;

    public GalaSoft.MvvmLight.Command.RelayCommand CloseCommand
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

    private void Accept()
    {
        // Successed is set before Close, so it is already true by the time IsOpen becomes false.
        Successed = true;

        Close();
    }

    private void Close()
    {
        IsOpen = false;
    }

    private void OnClose()
    {
        Close();
    }

    private void OnOk()
    {
        Accept();
    }
}
