/*
 * Backs one customer entry in a customer picker dialog: it fetches the customer by number, decides
 * whether to offer selecting it by comparing it with the cart's customer, and records the user's
 * choice before closing. CheckSelectionAsync runs the fetch on a worker task. LoadCustomer stores
 * the outcome in Successed and passes the mapped customer to the UI thread through ShowCustomer.
 * The edit, recharge, card-list, pass-product and history actions each build a child dialog view
 * model and send it through the MvvmLight messenger under a token of its own; most of them reload
 * the customer afterwards through LoadCommand.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using MahApps.Metro.Controls.Dialogs;
using Dortetia.Pos.App.Sdk.Response.Customer;
using App.Customers;

internal sealed partial class CustomerItemViewModel : SettingsViewModelBase
{
    /// <summary>
    /// Each token joins this type's full name with a different StringTable entry. Recipients can
    /// therefore register for one dialog kind without receiving the others, and each sender below
    /// pairs a token with its own child view model.
    /// </summary>
    public static readonly string EditCustomerMessageToken = string.Concat(MethodBase.GetCurrentMethod().DeclaringType.FullName, StringTable.Get(-922832865));
    public static readonly string RechargeMessageToken = string.Concat(MethodBase.GetCurrentMethod().DeclaringType.FullName, StringTable.Get(-922832844));
    public static readonly string BuyShoppingCardMessageToken = string.Concat(MethodBase.GetCurrentMethod().DeclaringType.FullName, StringTable.Get(-922832431));
    public static readonly string ShoppingCardListMessageToken = string.Concat(MethodBase.GetCurrentMethod().DeclaringType.FullName, StringTable.Get(-922832395));
    public static readonly string BuyPassProductMessageToken = string.Concat(MethodBase.GetCurrentMethod().DeclaringType.FullName, StringTable.Get(-922832482));
    public static readonly string PassProductListMessageToken = string.Concat(MethodBase.GetCurrentMethod().DeclaringType.FullName, StringTable.Get(-922832451));
    public static readonly string HistoryMessageToken = string.Concat(MethodBase.GetCurrentMethod().DeclaringType.FullName, StringTable.Get(-922832575));

    /// <summary>
    /// Shared client from CustomerClient.GetInstance; in this class only LoadCustomer uses it.
    /// </summary>
    private CustomerClient customerClient;
    private string number;
    private Customer2 customer;
    /// <summary>
    /// Stays null until Select or UnSelect runs. This lets a closed dialog with no choice be told
    /// apart from an explicit select (true) or unselect (false).
    /// </summary>
    private bool? isSelected;
    /// <summary>
    /// The creator supplies the cart, and only its Customer is read, to decide IsDisplaySelect.
    /// </summary>
    private Cart cart;
    /// <summary>
    /// Starts true, so selecting is offered until CheckSelectionAsync finds this customer already
    /// in the cart.
    /// </summary>
    private bool isDisplaySelect = true;

    /// <summary>
    /// Nothing is fetched here; loading starts only when LoadCommand runs. Edit and Recharge can
    /// execute only while HasEditCustomerAuth and HasCustomerRechargeAuth are true; the other
    /// commands have no CanExecute condition.
    /// </summary>
    public CustomerItemViewModel(IDialogCoordinator dialogCoordinator, Cart cart, string number) : base(dialogCoordinator)
    {
        Number = number;
        this.cart = cart;
        customerClient = CustomerClient.GetInstance();
        LoadCommand = new RelayCommand(Load);
        SelectCommand = new RelayCommand(() => Select());
        UnSelectCommand = new RelayCommand(() => UnSelect());
        EditCommand = new RelayCommand(() => EditCustomer(), () => HasEditCustomerAuth);
        RechargeCommand = new RelayCommand(() => Recharge(), () => HasCustomerRechargeAuth);
        BuyShoppingCardCommand = new RelayCommand(() => BuyShoppingCard());
        ShoppingCardListCommand = new RelayCommand(() => ShowShoppingCardList());
        BuyPassProductCommand = new RelayCommand(() => BuyPassProduct());
        PassProductListCommand = new RelayCommand(() => ShowPassProductList());
        HistoryCommand = new RelayCommand(() => ShowHistory());
        CloseCommand = new RelayCommand(() => Close());
    }

    public string Number
    {
        get
        {
            return number;
        }
        set
        {
            if (number != value)
            {
                number = value;
                RaisePropertyChanged(() => Number);
            }
        }
    }

    public Customer2 Customer
    {
        get
        {
            return customer;
        }
        set
        {
            if (customer != value)
            {
                customer = value;
                RaisePropertyChanged(() => Customer);
            }
        }
    }

    public bool? IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            if (isSelected != value)
            {
                isSelected = value;
                RaisePropertyChanged(() => IsSelected);
            }
        }
    }

    public bool IsDisplaySelect
    {
        get
        {
            return isDisplaySelect;
        }
        set
        {
            if (isDisplaySelect != value)
            {
                isDisplaySelect = value;
                RaisePropertyChanged(() => IsDisplaySelect);
            }
        }
    }

    public RelayCommand LoadCommand { get; private set; }

    public RelayCommand SelectCommand { get; private set; }

    public RelayCommand UnSelectCommand { get; private set; }

    public RelayCommand EditCommand { get; private set; }

    public RelayCommand RechargeCommand { get; private set; }

    public RelayCommand BuyShoppingCardCommand { get; private set; }

    public RelayCommand ShoppingCardListCommand { get; private set; }

    public RelayCommand BuyPassProductCommand { get; private set; }

    public RelayCommand PassProductListCommand { get; private set; }

    public RelayCommand HistoryCommand { get; private set; }

    public RelayCommand CloseCommand { get; private set; }

    /// <summary>
    /// Loads the customer on a worker task, then sets IsDisplaySelect on the awaiting context. On
    /// failure it shows the message and closes without running the cart comparison below.
    /// </summary>
    public async Task CheckSelectionAsync()
    {
        // The worker lambda writes message, and it is read only after the await, so the failure
        // text is complete when shown.
        string message = string.Empty;
        // A cold Task is built and then started, so the blocking GetCustomer call runs on the
        // thread pool while the awaiting context stays free.
        Task task = new Task(() => { message = LoadCustomer(); });
        task.Start();
        await task;
        // LoadCustomer sets Successed in its finally block, so it reflects this fetch even when
        // GetCustomer threw.
        if (!Successed)
        {
            MessageBox.Show(string.Concat(StringTable.Get(-922830875), message), StringTable.Get(-922830950), MessageBoxButton.OK, MessageBoxImage.Hand);
            Close();
            return;
        }
        // Example: if the cart has no customer, or its customer has Id 7 while this one has Id 9,
        // selecting is offered (true). If both have Id 9, it is not (false).
        if (cart.Customer == null || cart.Customer.Id != Customer.Id)
        {
            IsDisplaySelect = true;
        }
        else
        {
            IsDisplaySelect = false;
        }
    }

    /// <summary>
    /// Runs off the UI thread and returns the server's Msg, or the exception text, for the caller's
    /// failure message box.
    /// </summary>
    private string LoadCustomer()
    {
        CustomerGetResponse response = null;
        try
        {
            response = customerClient.GetCustomer(Number);
            // A null response would throw here. The catch then builds a failed response, so the
            // finally block always has a non-null response to read.
            if (response.Successed)
            {
                // When called from another thread, CheckBeginInvokeOnUI queues ShowCustomer on the
                // UI dispatcher. Customer's change notification is therefore raised on the UI
                // thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() => ShowCustomer(response));
            }
        }
        catch (Exception exception)
        {
            logger.Error(exception);
            response = new CustomerGetResponse { Successed = false, Msg = exception.Message };
        }
        finally
        {
            Successed = response.Successed;
        }
        return response.Msg;
    }

    private void ShowCustomer(CustomerGetResponse response)
    {
        // CustomerMapper converts the SDK customer into the Customer2 model that this view model
        // exposes.
        Customer = CustomerMapper.ToCustomer(response.SdkCustomer);
    }

    /// <summary>
    /// Sets Successed as well as IsSelected, then closes by clearing IsOpen.
    /// </summary>
    private void Select()
    {
        IsSelected = true;
        Successed = true;
        Close();
    }

    private void UnSelect()
    {
        IsSelected = false;
        Successed = true;
        Close();
    }

    /// <summary>
    /// The child dialog gets the customer's number rather than the object. SubmitSuccessed is read
    /// as soon as Send returns, so a reload happens only if the recipient has finished the dialog
    /// by then.
    /// </summary>
    private void EditCustomer()
    {
        CustomerEditViewModel dialog = new CustomerEditViewModel(DialogCoordinator.Instance, Customer.Number);
        if (dialog.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(dialog, EditCustomerMessageToken));
            if (dialog.SubmitSuccessed)
            {
                LoadCommand.Execute(null);
            }
        }
    }

    /// <summary>
    /// Unlike the other actions, this reloads whenever the dialog was open, without checking a
    /// success flag, so the customer is fetched again after any recharge dialog.
    /// </summary>
    private void Recharge()
    {
        CustomerRechargeViewModel dialog = new CustomerRechargeViewModel(DialogCoordinator.Instance, Customer);
        if (dialog.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(dialog, RechargeMessageToken));
            LoadCommand.Execute(null);
        }
    }

    private void BuyShoppingCard()
    {
    }

    private void ShowShoppingCardList()
    {
        PassProductExpiryViewModel dialog = new PassProductExpiryViewModel(DialogCoordinator.Instance, Customer);
        if (dialog.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(dialog, ShoppingCardListMessageToken));
            if (dialog.Successed)
            {
                LoadCommand.Execute(null);
            }
        }
    }

    private void BuyPassProduct()
    {
        PassProductViewModel2 dialog = new PassProductViewModel2(DialogCoordinator.Instance, Customer);
        if (dialog.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(dialog, BuyPassProductMessageToken));
            if (dialog.Successed)
            {
                LoadCommand.Execute(null);
            }
        }
    }

    private void ShowPassProductList()
    {
        PassProductViewModel dialog = new PassProductViewModel(DialogCoordinator.Instance, Customer);
        if (dialog.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(dialog, PassProductListMessageToken));
            if (dialog.Successed)
            {
                LoadCommand.Execute(null);
            }
        }
    }

    /// <summary>
    /// Only shows the dialog; nothing is reloaded afterwards.
    /// </summary>
    private void ShowHistory()
    {
        CustomerDialogViewModel dialog = new CustomerDialogViewModel(DialogCoordinator.Instance, Customer);
        if (dialog.IsOpen)
        {
            Messenger.Default.Send(new NotificationMessage<object>(dialog, HistoryMessageToken));
        }
    }

    /// <summary>
    /// The close path shared by CloseCommand, Select, UnSelect and a failed load.
    /// </summary>
    private void Close()
    {
        IsOpen = false;
    }

    /// <summary>
    /// async void adapts CheckSelectionAsync to RelayCommand's Action signature. The task is not
    /// observed, so the child dialog actions cannot await the reload they trigger through
    /// LoadCommand.
    /// </summary>
    private async void Load()
    {
        await CheckSelectionAsync();
    }
}
