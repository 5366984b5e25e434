/*
 * Backs a dialog that shows one customer and can reload that customer from the server. The submit
 * command runs LoadCustomer on a worker thread with Task.Run. LoadCustomer fetches the customer by
 * number, maps the result back to the Customer property on the UI thread, and records the outcome
 * in SubmitSuccessed. After the await, Submit reads SubmitSuccessed to decide whether to show an
 * error toast that includes the returned message. The close command only clears IsOpen.
 */
using System;
using System.Threading.Tasks;
using App.Customers;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using MahApps.Metro.Controls.Dialogs;
using ToastNotifications.Messages;
using Dortetia.Pos.App.Sdk.Response.Customer;

/// <summary>
/// Dialog view model for one customer's history; Submit reloads the customer from the server.
/// </summary>
internal sealed class CustomerDialogViewModel : SettingsViewModelBase
{
    private CustomerClient _customerClient;

    public CustomerDialogViewModel(IDialogCoordinator dialogCoordinator, Customer2 customer)
        : base(dialogCoordinator)
    {
        _customerClient = CustomerClient.GetInstance();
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
            // PropertyChanged is raised only when the reference changes, so assigning the same
            // object again does not refresh bindings.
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
        IsOpen = false;
    }

    /// <summary>
    /// This is async void because a command starts it; exceptions are caught inside LoadCustomer
    /// and turned into a failed result, so none should escape here.
    /// </summary>
    private async void Submit()
    {
        string message = string.Empty;
        // The lambda writes to the captured local, so message holds LoadCustomer's Msg once the
        // await resumes on the calling context.
        await Task.Run(() => message = LoadCustomer());
        if (!SubmitSuccessed)
        {
            notifier.ShowError("获取会员信息失败:" + message);
        }
    }

    /// <summary>
    /// Runs on a worker thread; the reloaded customer is set on the UI thread.
    /// </summary>
    private string LoadCustomer()
    {
        CustomerGetResponse response = null;
        try
        {
            response = _customerClient.GetCustomer(Customer.Number);
            if (response.Successed)
            {
                // Customer raises PropertyChanged for bound controls, so the mapped customer is
                // assigned on the UI thread and not on this worker thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() => Customer = CustomerMapper.ToCustomer(response.SdkCustomer));
            }
        }
        catch (Exception ex)
        {
            logger.Error(ex);
            // A failed response is built from the exception, so the finally block and the return
            // below treat a thrown error the same way as a failure reported by the server.
            response = new CustomerGetResponse { Successed = false, Msg = ex.Message };
        }
        finally
        {
            SubmitSuccessed = response.Successed;
        }
        return response.Msg;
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
