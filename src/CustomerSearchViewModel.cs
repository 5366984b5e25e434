/*
 * Backs a customer search dialog: the keyword drives a background lookup through the customer
 * client, and the results fill an observable list that the view binds to. Search clears the old
 * results and selection, then runs the lookup off the UI thread behind a progress dialog. The
 * results reach the list through the dispatcher. Choosing a customer opens a detail view model
 * over the messenger, and its outcome sets SelectedItem, IsSelected and Successed before the
 * dialog closes. SearchOrDetail goes to the detail step when a row is selected and runs a search
 * otherwise.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using App.Customers;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using MahApps.Metro.Controls.Dialogs;
using Dortetia.Pos.App.Sdk.Business;
using Dortetia.Pos.App.Sdk.Response.Customer;

internal sealed class CustomerSearchViewModel : SettingsViewModelBase
{
	/// <summary>
	/// Token that identifies the detail-request message: the declaring type's full name followed by
	/// ".SelectionMessage", so a recipient must register with this same token.
	/// </summary>
	public static readonly string SelectionMessageToken = string.Concat(MethodBase.GetCurrentMethod().DeclaringType.FullName, ".SelectionMessage");

	private CustomerClient customerClient;

	private Cart cart;

	private string keyword;

	private Customer2 selectedItem;

	private ObservableCollection<Customer2> customers = new ObservableCollection<Customer2>();

	/// <summary>
	/// Starts as false, not null, so the dialog begins in the not-selected state.
	/// </summary>
	private bool? isSelected = new bool?(false);

	private bool isWaiting;

	private RelayCommand searchCommand;

	private RelayCommand searchOrDetailCommand;

	private RelayCommand detailCommand;

	private RelayCommand closeCommand;

	public string Keyword
	{
		get
		{
			return this.keyword;
		}
		set
		{
			if (this.keyword != value)
			{
				this.keyword = value;
				base.RaisePropertyChanged<string>(() => this.Keyword);
			}
		}
	}

	public Customer2 SelectedItem
	{
		get
		{
			return this.selectedItem;
		}
		set
		{
			if (this.selectedItem != value)
			{
				this.selectedItem = value;
				base.RaisePropertyChanged<Customer2>(() => this.SelectedItem);
			}
		}
	}

	public ObservableCollection<Customer2> Customers
	{
		get
		{
			return this.customers;
		}
		private set
		{
			if (this.customers != value)
			{
				this.customers = value;
				base.RaisePropertyChanged<ObservableCollection<Customer2>>(() => this.Customers);
			}
		}
	}

	public bool? IsSelected
	{
		get
		{
			return this.isSelected;
		}
		set
		{
			bool? nullable = this.isSelected;
			bool? flag = value;
			// Raises a change when either the value or its presence differs; for example, going
			// from null to false gives equal GetValueOrDefault results (false, false), but
			// HasValue differs, so the change is still raised.
			if (nullable.GetValueOrDefault() != flag.GetValueOrDefault() || nullable.HasValue != flag.HasValue)
			{
				this.isSelected = value;
				base.RaisePropertyChanged<bool?>(() => this.IsSelected);
			}
		}
	}

	public bool IsWaiting
	{
		get
		{
			return this.isWaiting;
		}
		set
		{
			if (this.isWaiting != value)
			{
				this.isWaiting = value;
				base.RaisePropertyChanged<bool>(() => this.IsWaiting);
			}
		}
	}

	public RelayCommand SearchCommand
	{
		get
		{
			return this.searchCommand;
		}
		private set
		{
			this.searchCommand = value;
		}
	}

	public RelayCommand SearchOrDetailCommand
	{
		get
		{
			return this.searchOrDetailCommand;
		}
		private set
		{
			this.searchOrDetailCommand = value;
		}
	}

	public RelayCommand DetailCommand
	{
		get
		{
			return this.detailCommand;
		}
		private set
		{
			this.detailCommand = value;
		}
	}

	public RelayCommand CloseCommand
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

	/// <summary>
	/// The cart is only kept here and passed on to each detail view model; each command is built
	/// with its can-execute check.
	/// </summary>
	public CustomerSearchViewModel(MahApps.Metro.Controls.Dialogs.IDialogCoordinator dialogCoordinator, Cart cart) : base(dialogCoordinator)
	{
		this.cart = cart;
		this.customerClient = CustomerClient.GetInstance();
		this.SearchCommand = new RelayCommand(new Action(this.ExecuteSearch), new Func<bool>(this.CanSearch));
		this.SearchOrDetailCommand = new RelayCommand(new Action(this.ExecuteSearchOrDetail), new Func<bool>(this.CanSearchOrDetail));
		this.DetailCommand = new RelayCommand(new Action(this.ExecuteDetail), new Func<bool>(this.CanShowDetail));
		this.CloseCommand = new RelayCommand(new Action(this.ExecuteClose));
	}

	/// <summary>
	/// Executing through the commands rather than calling the methods directly means the commands
	/// are what run the detail or search step.
	/// </summary>
	private void SearchOrDetail()
	{
		if (this.SelectedItem != null)
		{
			this.DetailCommand.Execute(null);
			return;
		}
		this.SearchCommand.Execute(null);
	}

	/// <summary>
	/// Results and selection are cleared even when the keyword is blank, in which case no search is
	/// started.
	/// </summary>
	private async void Search()
	{
		this.Customers.Clear();
		this.SelectedItem = null;
		if (!string.IsNullOrWhiteSpace(this.Keyword))
		{
			this.IsWaiting = true;
			// Captured by the task lambda, which overwrites it with the message that
			// SearchCustomers returns; it is shown only when the search fails.
			string empty = string.Empty;
			ProgressDialogController progressDialogController = await this.dialogCoordinator.ShowProgressAsync(this, "搜索消费者", empty, false, new MetroDialogSettings()
			{
				ColorScheme = MetroDialogColorScheme.Inverted,
				AnimateShow = false,
				AnimateHide = false
			});
			progressDialogController.SetIndeterminate();
			// The Task is created and then started, so SearchCustomers runs on the thread pool
			// while the progress dialog stays responsive.
			Task task = new Task(() => empty = this.SearchCustomers());
			task.Start();
			await task;
			await progressDialogController.CloseAsync();
			// Successed is set in SearchCustomers' finally block, so it reflects this search once
			// the task completes; on failure the error is shown and the dialog closes.
			if (!this.Successed)
			{
				System.Windows.MessageBox.Show(string.Concat("获取消费者信息失败： ", empty), "错误", MessageBoxButton.OK, MessageBoxImage.Hand);
				this.Close();
			}
			this.IsWaiting = false;
		}
	}

	/// <summary>
	/// Returns the response message and sets Successed for both outcomes; a thrown exception
	/// becomes a failed response that carries the exception's message.
	/// </summary>
	public string SearchCustomers()
	{
		CustomersGetResponse customersGetResponse = null;
		string msg;
		try
		{
			customersGetResponse = this.customerClient.GetCustomers(this.Keyword);
			if (customersGetResponse.Successed)
			{
				// Runs off the UI thread, so the list is replaced on the dispatcher rather than
				// filled in place.
				DispatcherHelper.CheckBeginInvokeOnUI(() => {
					this.Customers = new ObservableCollection<Customer2>(CustomerMapper.ToCategoryList(customersGetResponse.SdkCustomers));
				});
			}
		}
		catch (Exception exception)
		{
			logger.Error(exception);
			customersGetResponse = new CustomersGetResponse()
			{
				Successed = false,
				Msg = exception.Message
			};
		}
		finally
		{
			// Runs whether or not the call threw, because the catch block replaces the response
			// first.
			this.Successed = customersGetResponse.Successed;
		}
		msg = customersGetResponse.Msg;
		return msg;
	}

	private void ShowDetail()
	{
		if (this.SelectedItem == null)
		{
			return;
		}
		CustomerItemViewModel customerItemViewModel = new CustomerItemViewModel(DialogCoordinator.Instance, this.cart, this.SelectedItem.Number);
		// MVVM Light's Messenger calls recipients synchronously, so the lines below read the item
		// view model's state after the recipient has handled it.
		Messenger.Default.Send<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(customerItemViewModel, CustomerSearchViewModel.SelectionMessageToken));
		this.IsSelected = customerItemViewModel.IsSelected;
		if (customerItemViewModel.Successed && customerItemViewModel.IsSelected.HasValue)
		{
			// A true selection takes the customer returned by the detail view model; a false
			// selection clears it. In both cases the search dialog closes as successful.
			this.SelectedItem = (!customerItemViewModel.IsSelected.Value ? null : customerItemViewModel.Customer);
			this.Successed = true;
			this.Close();
		}
	}

	private void Close()
	{
		base.IsOpen = false;
	}

	private void ExecuteSearch()
	{
		this.Search();
	}

	private bool CanSearch()
	{
		return !string.IsNullOrWhiteSpace(this.Keyword);
	}

	private void ExecuteSearchOrDetail()
	{
		this.SearchOrDetail();
	}

	/// <summary>
	/// A blank keyword still allows the command when a row is selected, because the command then
	/// opens its detail.
	/// </summary>
	private bool CanSearchOrDetail()
	{
		if (string.IsNullOrWhiteSpace(this.Keyword))
		{
			return this.SelectedItem != null;
		}
		return true;
	}

	private void ExecuteDetail()
	{
		this.ShowDetail();
	}

	private bool CanShowDetail()
	{
		return this.SelectedItem != null;
	}

	private void ExecuteClose()
	{
		this.Close();
	}
}
