using App.Customers;
using GalaSoft.MvvmLight.Command;
using MahApps.Metro.Controls.Dialogs;

/// <summary>
/// Dialog view model for one customer; Submit does nothing yet, so only closing has an effect.
/// </summary>
internal sealed class CustomerDialogViewModel : SettingsViewModelBase
{
    private CustomerClient _customerClient;

    public CustomerDialogViewModel(IDialogCoordinator dialogCoordinator, Customer2 customer)
        : base(dialogCoordinator)
    {
        _customerClient = CustomerClient.GetInstance();
        // The second argument is keepTargetAlive in MVVM Light, here false.
        CloseCommand = new RelayCommand(ExecuteClose, false);
        SubmitCommand = new RelayCommand(ExecuteSubmit, false);
        Customer = customer;
    }

    private Customer2 _customer;

    public Customer2 Customer
    {
        get { return _customer; }
        set
        {
            // Skips the notification when the same reference is assigned again.
            if (_customer != value)
            {
                _customer = value;
                this.RaisePropertyChanged(() => Customer);
            }
        }
    }

    public RelayCommand CloseCommand { get; private set; }
    public RelayCommand SubmitCommand { get; private set; }

    private void Close()
    {
        // Setting IsOpen to false hides the dialog; the base class handles the binding.
        IsOpen = false;
    }

    private void Submit()
    {
    }

    private void ExecuteClose()
    {
        Close();
    }

    private void ExecuteSubmit()
    {
        Submit();
    }
}
