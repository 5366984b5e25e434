using App.Customers;
using GalaSoft.MvvmLight.Command;
using MahApps.Metro.Controls.Dialogs;
using ToastNotifications.Messages;

/// <summary>
/// Member password check (CustomerPasswordView): the member types the card's password, and the
/// dialog succeeds only when it equals the customer's.
/// </summary>
internal sealed class CustomerInfoDialog : SettingsViewModelBase
{
    private string password;

    public CustomerInfoDialog(IDialogCoordinator dialogCoordinator, Customer2 customer)
        : base(dialogCoordinator)
    {
        Customer = customer;
        SubmitCommand = new RelayCommand(Submit);
        CloseCommand = new RelayCommand(() => IsOpen = false);
    }

    public Customer2 Customer { get; private set; }

    public string Password
    {
        get { return password; }
        set
        {
            if (password != value)
            {
                password = value;
                RaisePropertyChanged(() => Password);
            }
        }
    }

    public RelayCommand SubmitCommand { get; private set; }

    public RelayCommand CloseCommand { get; private set; }

    private void Submit()
    {
        // A customer without a password is matched by an empty entry.
        if ((Customer.Password ?? string.Empty) != (Password ?? string.Empty))
        {
            notifier.ShowWarning("会员密码错误");
            return;
        }
        Successed = true;
        IsOpen = false;
    }
}
