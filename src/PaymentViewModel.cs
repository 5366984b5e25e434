/*
 * Drives a checkout dialog for a cart. It maps the cart to a sale ticket, builds the ticket's
 * payment rows from the visible payment methods, and keeps the row amounts adding up to the ticket
 * total. The discount, fixed-total, coupon and remark commands write to Cart, and all but remarks
 * then call ReloadTicket, which recalculates the cart, maps a new Ticket and rebuilds the rows.
 * Row selection and mark-number changes come back through event handlers into BalancePayments and
 * RecalculatePayments. Other dialogs are requested by Messenger notifications that carry a view
 * model and one of the static tokens, and that view model's Successed is read as soon as Send
 * returns.
 */
using App.Customers;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Documents;
using System.Windows.Input;
using ToastNotifications.Messages;
using Dortetia.Pos.App.Sdk.Response.CustomerCoupon;

internal sealed class PaymentViewModel : SettingsViewModelBase
{
	/// <summary>
	/// Each token is this class's full name plus a fixed suffix, so it is unique to this view
	/// model; it is the Messenger token for the notifications sent below.
	/// </summary>
	public static readonly string TicketReloadedToken = typeof(PaymentViewModel).FullName + ".CLOSE_ACTION";

	public static readonly string PaymentDialogToken = typeof(PaymentViewModel).FullName + ".ORDER_SUCCESSED_ACTION";

	public static readonly string CouponDialogToken = typeof(PaymentViewModel).FullName + ".QUERY_MEMBER_ACTION";

	public static readonly string HelpDialogToken = typeof(PaymentViewModel).FullName + ".QUERY_TICKET_DISCOUNT_AUTH_ACTION";

	public static readonly string PaymentAmountToken = typeof(PaymentViewModel).FullName + ".TOGGLE_FLYOUT_ACTION";

	public static readonly string TicketReloadingToken = typeof(PaymentViewModel).FullName + ".ORDER_DISCOUNT_ACTION";

	public static readonly string CustomerPickerToken = typeof(PaymentViewModel).FullName + ".SELECT_CUSTOMER_ACTION";

	/// <summary>
	/// Static, so every instance shares one list. LoadPayMethods clears and refills it on each
	/// ticket rebuild, and AddPayment accepts only codes found in it.
	/// </summary>
	public static ObservableCollection<PaymentType> VisiblePayMethods = new ObservableCollection<PaymentType>();

	private ProductRepository3 _productRepository;

	private PromotionService2 _payMethodService;

	private CustomerCouponClient _couponCodeService;

	private Cart _cart;

	private SaleTicket _ticket;

	private bool _isCombinedPayMethod;

	private RelayCommand _close;

	private RelayCommand _next;

	private RelayCommand<int> _addTicketPayment;

	private RelayCommand _combinedPayMethodSwitch;

	private RelayCommand _help;

	private RelayCommand<int> _toggleFlyout;

	private RelayCommand<string> _confirmEntireDiscount;

	private RelayCommand<decimal> _confirmEntireTotalAmount;

	private RelayCommand<string> _confirmCouponCode;

	private RelayCommand<string> _confirmRemarks;

	private bool _isWaiting;

	/// <summary>
	/// Row cap for codes 1, 2, 3 and the default branch in AddPayment: when the list is full, the
	/// oldest row (index 0) is dropped before the new row is added.
	/// </summary>
	public int MaxPaymentRows = 2;

	/// <summary>
	/// True only while ReloadTicket rebuilds the ticket; AddPayment checks it so code 2 skips the
	/// customer picker during automatic row resets.
	/// </summary>
	private bool _acceptIgnorePropertyChanged;

	private RecordService _keyCaptureService;

	public string Title
	{
		get
		{
			// Odd modes pick the refund texts and even modes the pay or exchange texts. Example:
			// SaleMode 3 is odd and returns the return-order text; 4 is even but matches neither 0
			// nor 2, so it falls through to the last return.
			if (Ticket.SaleMode % 2 == 1)
			{
				if (Ticket.SaleMode == 1)
				{
					return Localization.LANG_REFUND_ACTION;
				}
				if (Ticket.SaleMode == 3)
				{
					return Localization.LANG_REFUND_RETURN_ORDER;
				}
			}
			else
			{
				if (Ticket.SaleMode == 0)
				{
					return Localization.LANG_PAY_ACTION;
				}
				if (Ticket.SaleMode == 2)
				{
					return Localization.LANG_EXCHANGE_ORDER;
				}
			}
			return Localization.LANG_EXCHANGE_TO_ORDER;
		}
	}

	public string MarkNo
	{
		get
		{
			return Cart.MarkNo;
		}
		set
		{
			// Both objects are written because the bound value is read from Cart and the payment
			// logic reads Ticket; if Ticket raises a MarkNo change, Ticket_PropertyChanged
			// recalculates the rows.
			Cart.MarkNo = value;
			Ticket.MarkNo = value;
		}
	}

	/// <summary>
	/// These four read straight through to Cart and raise no change of their own;
	/// RaiseAmountChanged refreshes them after Cart is edited.
	/// </summary>
	public string Remarks => Cart.Remarks;

	public decimal EntireDiscount => Cart.WholeDiscount;

	public decimal EntireTotalAmount => Cart.TotalAmount;

	public string CouponCode => Cart.CouponCode;

	public Cart Cart
	{
		get
		{
			return _cart;
		}
		set
		{
			if (_cart != value)
			{
				_cart = value;
				RaisePropertyChanged(() => Cart);
			}
		}
	}

	public SaleTicket Ticket
	{
		get
		{
			return _ticket;
		}
		private set
		{
			if (_ticket != value)
			{
				_ticket = value;
				RaisePropertyChanged(() => Ticket);
			}
		}
	}

	public bool IsCombinedPayMethod
	{
		get
		{
			return _isCombinedPayMethod;
		}
		set
		{
			if (_isCombinedPayMethod != value)
			{
				_isCombinedPayMethod = value;
				RaisePropertyChanged(() => IsCombinedPayMethod);
			}
		}
	}

	public RelayCommand CloseCommand
	{
		get
		{
			return _close;
		}
		private set
		{
			_close = value;
		}
	}

	public RelayCommand NextCommand
	{
		get
		{
			return _next;
		}
		private set
		{
			_next = value;
		}
	}

	public RelayCommand<int> AddTicketPaymentCommand
	{
		get
		{
			return _addTicketPayment;
		}
		private set
		{
			_addTicketPayment = value;
		}
	}

	public RelayCommand CombinedPayMethodSwitchCommand
	{
		get
		{
			return _combinedPayMethodSwitch;
		}
		private set
		{
			_combinedPayMethodSwitch = value;
		}
	}

	public RelayCommand HelpCommand
	{
		get
		{
			return _help;
		}
		private set
		{
			_help = value;
		}
	}

	public RelayCommand<int> ToggleFlyoutCommand
	{
		get
		{
			return _toggleFlyout;
		}
		private set
		{
			_toggleFlyout = value;
		}
	}

	public RelayCommand<string> ConfirmEntireDiscountCommand
	{
		get
		{
			return _confirmEntireDiscount;
		}
		private set
		{
			_confirmEntireDiscount = value;
		}
	}

	public RelayCommand<decimal> ConfirmEntireTotalAmountCommand
	{
		get
		{
			return _confirmEntireTotalAmount;
		}
		private set
		{
			_confirmEntireTotalAmount = value;
		}
	}

	public RelayCommand<string> ConfirmCouponCodeCommand
	{
		get
		{
			return _confirmCouponCode;
		}
		private set
		{
			_confirmCouponCode = value;
		}
	}

	public RelayCommand<string> ConfirmRemarksCommand
	{
		get
		{
			return _confirmRemarks;
		}
		private set
		{
			_confirmRemarks = value;
		}
	}

	public bool IsWaiting
	{
		get
		{
			return _isWaiting;
		}
		set
		{
			if (_isWaiting != value)
			{
				_isWaiting = value;
				RaisePropertyChanged(() => IsWaiting);
			}
		}
	}

	/// <summary>
	/// Commands are built before ReloadTicket(true), which maps the first Ticket and fills its
	/// rows; NextCommand stays disabled until CanNext passes.
	/// </summary>
	public PaymentViewModel(IDialogCoordinator instance, Cart cart)
		: base(instance)
	{
		Cart = cart;
		_productRepository = ProductRepository3.GetInstance();
		_payMethodService = PromotionService2.GetInstance();
		_keyCaptureService = RecordService.GetInstance();
		_couponCodeService = CustomerCouponClient.GetInstance();
		CloseCommand = new RelayCommand(Close, () => true);
		NextCommand = new RelayCommand(Next, CanNext);
		AddTicketPaymentCommand = new RelayCommand<int>(AddTicketPayment, (int n) => true);
		CombinedPayMethodSwitchCommand = new RelayCommand(delegate
		{
			CombinedPayMethodSwitch();
		}, () => true);
		HelpCommand = new RelayCommand(Help);
		ToggleFlyoutCommand = new RelayCommand<int>(ToggleFlyout);
		ConfirmEntireDiscountCommand = new RelayCommand<string>(OnConfirmEntireDiscount);
		ConfirmEntireTotalAmountCommand = new RelayCommand<decimal>(OnConfirmEntireTotalAmount);
		ConfirmCouponCodeCommand = new RelayCommand<string>(OnConfirmCouponCode);
		ConfirmRemarksCommand = new RelayCommand<string>(OnConfirmRemarks);
		ReloadTicket(true);
	}

	private void ReloadTicket(bool isInit)
	{
		// Set for the whole rebuild so that AddPayment(2), reached through LoadPayMethods and
		// ResetPayments, does not open the customer picker mid-reload.
		_acceptIgnorePropertyChanged = true;
		// On the first call Ticket is still null, so no handlers are detached and no reload
		// notifications are sent.
		if (!isInit)
		{
			Ticket.PropertyChanged -= Ticket_PropertyChanged;
			Ticket.TicketPayments.CollectionChanged -= TicketPayments_CollectionChanged;
			Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(null, TicketReloadingToken));
		}
		SalesViewModel.RecalculateCart(Cart);
		Ticket = ModelMapper.ToTicket(Cart);
		// Handlers attach before LoadPayMethods so the rows that ResetPayments adds get their
		// per-row IsSelected handler.
		Ticket.PropertyChanged += Ticket_PropertyChanged;
		Ticket.TicketPayments.CollectionChanged += TicketPayments_CollectionChanged;
		LoadPayMethods();
		if (!isInit)
		{
			Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(null, TicketReloadedToken));
		}
		_acceptIgnorePropertyChanged = false;
	}

	/// <summary>
	/// The index is forwarded with PaymentAmountToken; callers here pass 0 after discount or total
	/// edits, 1 after a coupon and 2 after remarks, and ToggleFlyout passes its own argument.
	/// </summary>
	private void RaiseAmountChanged(int index)
	{
		RaisePropertyChanged(() => EntireDiscount);
		RaisePropertyChanged(() => EntireTotalAmount);
		RaisePropertyChanged(() => CouponCode);
		RaisePropertyChanged(() => Remarks);
		Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(index, PaymentAmountToken));
	}

	private void ConfirmEntireDiscount(string discount)
	{
		// Without whole-ticket discount rights the edit is refused, and RaiseAmountChanged(0)
		// pushes the unchanged Cart values back to the bound fields.
		if (!HasWholeTicketDiscountAuth)
		{
			notifier.ShowWarning(Localization.LANG_NO_AUTH_WARING_MSG_ON_ORDER_DISCOUNT);
			RaiseAmountChanged(0);
			return;
		}
		if (string.IsNullOrWhiteSpace(discount))
		{
			return;
		}
		decimal result;
		// Matching this localized text rounds the total down to a whole amount, e.g. 123.45
		// becomes 123, and applies it as a fixed total instead of a discount value.
		if (discount == Localization.LANG_WHOLE_DISCOUNT_CHINA)
		{
			decimal value = decimal.Truncate(Cart.TotalAmount);
			ConfirmEntireTotalAmount(value);
		}
		else if (decimal.TryParse(discount, out result) && result >= 0m)
		{
			// A parsed non-negative value becomes the whole discount and clears any fixed total,
			// so only one of the two is in force; unparsable or negative text gets a warning
			// instead.
			Cart.WholeDiscount = result;
			Cart.EntireTotalAmount = null;
			RaiseAmountChanged(0);
			ReloadTicket(false);
		}
		else
		{
			notifier.ShowWarning(Localization.LANG_INVALID_INPUT_ALERT);
		}
	}

	private void ConfirmEntireTotalAmount(decimal? totalAmount)
	{
		if (!HasWholeTicketDiscountAuth)
		{
			notifier.ShowWarning(Localization.LANG_NO_AUTH_WARING_MSG_ON_ORDER_DISCOUNT);
			RaiseAmountChanged(0);
		}
		else if (totalAmount.HasValue && totalAmount.Value >= 0m)
		{
			// The fixed total and a WholeDiscount of 100 are set together, which is the reverse of
			// ConfirmEntireDiscount clearing EntireTotalAmount; a null or negative total is
			// refused with a warning.
			Cart.EntireTotalAmount = totalAmount;
			Cart.WholeDiscount = 100m;
			ReloadTicket(false);
			RaiseAmountChanged(0);
		}
		else
		{
			notifier.ShowWarning(Localization.LANG_INVALID_ENTIRE_DISCOUNT_MSG);
		}
	}

	private async void ConfirmCouponCode(string couponCode)
	{
		if (string.IsNullOrWhiteSpace(couponCode))
		{
			notifier.ShowError(Localization.PLEASE_INPUT_COUPON_CODE);
			return;
		}
		// IsWaiting stays true until the check ends, and OnPreviewKeyDown swallows every key in
		// the meantime.
		IsWaiting = true;
		CustomerCouponCheckResponse customerCouponCheckResponse = null;
		ProgressDialogController progressDialogController = await dialogCoordinator.ShowProgressAsync(this, Localization.CHECKING_LOADING_TEXT, string.Empty, false, new MetroDialogSettings
		{
			ColorScheme = MetroDialogColorScheme.Inverted,
			AnimateShow = false,
			AnimateHide = false
		});
		progressDialogController.SetIndeterminate();
		// The check runs on a worker task while the progress dialog shows. With no customer on the
		// cart, no check is made and the result is a failure with an empty message.
		Task task = new Task(delegate
		{
			customerCouponCheckResponse = (Cart.Customer == null) ? new CustomerCouponCheckResponse
			{
				Successed = false,
				Msg = string.Empty
			} : CheckCouponCode(Cart.Customer.Id, couponCode);
		});
		task.Start();
		await task;
		await progressDialogController.CloseAsync();
		// On success the code and its coupon id go into Cart and the ticket is rebuilt; on failure
		// the response message is appended to the error text.
		if (customerCouponCheckResponse.Successed)
		{
			Cart.CouponCode = couponCode;
			Cart.PromotionCouponId = customerCouponCheckResponse.GetCouponId();
			ReloadTicket(false);
			RaiseAmountChanged(1);
		}
		else
		{
			notifier.ShowError(Localization.LANG_COUPON_CODE_BB86 + customerCouponCheckResponse.Msg);
		}
		IsWaiting = false;
	}

	/// <summary>
	/// Any exception from the client is logged and returned as a failed response that carries the
	/// exception message, so ConfirmCouponCode shows it rather than throwing.
	/// </summary>
	private CustomerCouponCheckResponse CheckCouponCode(long customerId, string couponCode)
	{
		CustomerCouponCheckResponse result = null;
		try
		{
			result = _couponCodeService.CheckCustomerCoupon(customerId, couponCode);
			return result;
		}
		catch (Exception ex)
		{
			logger.Error(ex);
			return new CustomerCouponCheckResponse
			{
				Successed = false,
				Msg = ex.Message
			};
		}
	}

	private void ConfirmRemarks(string remarks)
	{
		// Remarks change no amounts, so the ticket is updated in place without a reload.
		Cart.Remarks = remarks;
		Ticket.Remarks = remarks;
		RaiseAmountChanged(2);
	}

	private void Ticket_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		// A mark-number change redistributes the amounts through RecalculatePayments.
		if (e.PropertyName == "MarkNo")
		{
			RecalculatePayments();
		}
	}

	private void TicketPayments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		// Removed rows lose the IsSelected handler and added rows gain it; a Clear reports neither
		// old nor new items, so it changes no subscriptions.
		if (e.OldItems != null)
		{
			foreach (object oldItem in e.OldItems)
			{
				((System.ComponentModel.INotifyPropertyChanged)oldItem).PropertyChanged -= TicketPayment_PropertyChanged;
			}
		}
		if (e.NewItems == null)
		{
			return;
		}
		foreach (object newItem in e.NewItems)
		{
			((System.ComponentModel.INotifyPropertyChanged)newItem).PropertyChanged += TicketPayment_PropertyChanged;
		}
	}

	private void TicketPayment_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		TicketPayment payMethod = sender as TicketPayment;
		// Selecting or unselecting a row rebalances the other rows around that row's pay method.
		if (e.PropertyName == "IsSelected")
		{
			BalancePayments(payMethod.PayMethod.Code);
		}
	}

	private void ResetPayments()
	{
		// Code 2 is tried first, and AddPayment itself falls back to code 1 when the customer
		// cannot pay that way; the check below also covers code 2 being absent from
		// VisiblePayMethods.
		ObservableCollection<TicketPayment> ticketPayments = Ticket.TicketPayments;
		ticketPayments.Clear();
		AddPayment(2);
		if (ticketPayments.Count <= 0)
		{
			AddPayment(1);
		}
	}

	private void SwitchCombinedPayMethod()
	{
		ObservableCollection<TicketPayment> ticketPayments = Ticket.TicketPayments;
		// Acts only in single-method mode: the last row's pay method is re-added through
		// AddPayment as the sole row, which recomputes its amount.
		if (IsCombinedPayMethod)
		{
			return;
		}
		TicketPayment payMethod = ticketPayments.LastOrDefault();
		ticketPayments.Clear();
		AddPayment(payMethod.PayMethod.Code);
	}

	private void AddPayment(int code)
	{
		ObservableCollection<TicketPayment> ticketPayments = Ticket.TicketPayments;
		// A code that already has a row, or that is not in VisiblePayMethods, leaves the rows
		// untouched.
		if (ticketPayments.FirstOrDefault((TicketPayment n) => n.PayMethod.Code == code) != null)
		{
			return;
		}
		PaymentType handpayType = VisiblePayMethods.FirstOrDefault((PaymentType n) => n.Code == code);
		if (handpayType == null)
		{
			return;
		}
		// In single-method mode, every row is dropped except one whose code equals
		// Ticket.SaleType.
		if (!IsCombinedPayMethod)
		{
			TicketPayment payMethod = ticketPayments.FirstOrDefault((TicketPayment n) => n.PayMethod.Code == Ticket.SaleType);
			ticketPayments.Clear();
			if (payMethod != null)
			{
				ticketPayments.Add(payMethod);
			}
		}
		// Rows whose method is flagged combined are removed in both modes before the new row goes
		// in.
		foreach (TicketPayment t in ticketPayments.Where((TicketPayment n) => n.PayMethod.IsCombined).ToList())
		{
			ticketPayments.Remove(t);
		}
		TicketPayment payMethod2 = new TicketPayment
		{
			Uid = GuidHelper.GenerateGuid(),
			TicketUid = Ticket.Uid,
			TicketId = Ticket.Id,
			PayMethod = handpayType,
			Amount = Ticket.TotalAmount
		};
		if (handpayType.Code == 1)
		{
			if (ticketPayments.Count >= MaxPaymentRows)
			{
				ticketPayments.RemoveAt(0);
			}
			// Code 1 takes whatever the other rows leave: a total of 100 with one row of 30 gives
			// 70.
			payMethod2.Amount = Ticket.TotalAmount - ticketPayments.Sum((TicketPayment n) => n.Amount);
			ticketPayments.Add(payMethod2);
		}
		else if (handpayType.Code == 2)
		{
			// The picker opens only outside a reload and when the ticket has no real customer.
			// Messenger.Send runs its handlers synchronously, so Successed and SelectedItem are
			// read after the picker's handler has returned.
			if (!_acceptIgnorePropertyChanged && (Ticket.Customer == null || Ticket.Customer.Id <= EntityBase.ID_NONE))
			{
				CustomerSearchViewModel selectCustomerViewModel = new CustomerSearchViewModel(DialogCoordinator.Instance, Cart)
				{
					Keyword = string.Empty
				};
				Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(selectCustomerViewModel, CustomerPickerToken));
				if (selectCustomerViewModel.Successed && selectCustomerViewModel.SelectedItem != null)
				{
					Cart.Customer = selectCustomerViewModel.SelectedItem;
					// ReloadTicket replaces Ticket and rebuilds its payment list, which already tries
					// code 2 first, so nothing more is added here.
					ReloadTicket(false);
					return;
				}
			}
			// Code 2 needs a real customer and, for even SaleMode, a positive Money balance;
			// otherwise nothing is added, and an empty list falls back to code 1.
			if (Ticket.Customer == null || Ticket.Customer.Id <= EntityBase.ID_NONE || (Ticket.SaleMode % 2 == 0 && Ticket.Customer.Money <= 0m))
			{
				if (ticketPayments.Count <= 0)
				{
					AddPayment(1);
				}
				return;
			}
			if (ticketPayments.Count >= MaxPaymentRows)
			{
				ticketPayments.RemoveAt(0);
			}
			// An odd SaleMode, or a balance that covers the total, puts the full total on this row
			// and zeroes every other row. Example: total 100 and balance 150 give 100 here.
			if (Ticket.SaleMode % 2 > 0 || Ticket.Customer.Money >= Ticket.TotalAmount)
			{
				payMethod2.Amount = Ticket.TotalAmount;
				foreach (TicketPayment ticketPayment in Ticket.TicketPayments)
				{
					ticketPayment.Amount = 0m;
				}
				ticketPayments.Add(payMethod2);
			}
			else
			{
				// A balance below the total is used in full, and the remainder goes to the last
				// existing row. Example: total 100, balance 40 gives 40 on code 2 and 60 on the
				// other row. With no other row, code 1 is added to take the 60; the ticket's SaleType
				// is then code 2, so that adding keeps this row.
				payMethod2.Amount = Ticket.Customer.Money;
				foreach (TicketPayment ticketPayment2 in Ticket.TicketPayments)
				{
					ticketPayment2.Amount = 0m;
				}
				if (ticketPayments.Count > 0)
				{
					ticketPayments.Last().Amount = Ticket.TotalAmount - payMethod2.Amount;
					ticketPayments.Add(payMethod2);
				}
				else
				{
					ticketPayments.Add(payMethod2);
					Ticket.SaleType = handpayType.Code;
					AddPayment(1);
				}
			}
		}
		else if (handpayType.Code == 3)
		{
			// Code 3, like the default branch, takes the full total and zeroes the remaining rows
			// after the cap is applied.
			payMethod2.Amount = Ticket.TotalAmount;
			if (ticketPayments.Count >= MaxPaymentRows)
			{
				ticketPayments.RemoveAt(0);
			}
			foreach (TicketPayment ticketPayment3 in Ticket.TicketPayments)
			{
				ticketPayment3.Amount = 0m;
			}
			ticketPayments.Add(payMethod2);
		}
		else if (handpayType.Code == 11)
		{
			// Codes 11 and 12 replace every row, even in combined mode, so they never share the
			// ticket with another method.
			payMethod2.Amount = Ticket.TotalAmount;
			ticketPayments.Clear();
			ticketPayments.Add(payMethod2);
		}
		else if (handpayType.Code == 12)
		{
			payMethod2.Amount = Ticket.TotalAmount;
			ticketPayments.Clear();
			ticketPayments.Add(payMethod2);
		}
		else
		{
			payMethod2.Amount = Ticket.TotalAmount;
			if (ticketPayments.Count >= MaxPaymentRows)
			{
				ticketPayments.RemoveAt(0);
			}
			foreach (TicketPayment ticketPayment4 in Ticket.TicketPayments)
			{
				ticketPayment4.Amount = 0m;
			}
			ticketPayments.Add(payMethod2);
		}
		// TakeMoney sums every row as it stands, and ChangeMoney is its excess over the total:
		// rows of 70 and 30 on a total of 100 give 100 and 0.
		Ticket.TakeMoney = Ticket.TicketPayments.Sum((TicketPayment n) => n.Amount);
		Ticket.ChangeMoney = Ticket.TakeMoney - Ticket.TotalAmount;
	}

	private void RecalculatePayments()
	{
		ObservableCollection<TicketPayment> ticketPayments = Ticket.TicketPayments;
		// The first row not yet validated absorbs the difference, or the last row if all are
		// validated. Example: total 100 with validated rows summing 30 gives 70; if they sum 120,
		// the result is floored at 0.
		TicketPayment payMethod = ticketPayments.FirstOrDefault((TicketPayment n) => !n.IsValidated);
		if (payMethod != null)
		{
			decimal num = Ticket.TotalAmount - ticketPayments.Where((TicketPayment n) => n.IsValidated && n != payMethod).Sum((TicketPayment n) => n.Amount);
			payMethod.Amount = ((num < 0m) ? 0m : num);
			BalancePayments(payMethod.PayMethod.Code);
		}
		else if (ticketPayments.Count > 0)
		{
			payMethod = ticketPayments.Last();
			decimal num2 = Ticket.TotalAmount - ticketPayments.Where((TicketPayment n) => n.IsValidated && n != payMethod).Sum((TicketPayment n) => n.Amount);
			payMethod.Amount = ((num2 < 0m) ? 0m : num2);
			BalancePayments(payMethod.PayMethod.Code);
		}
	}

	private void BalancePayments(int code)
	{
		SaleTicket ticket = Ticket;
		ObservableCollection<TicketPayment> ticketPayments = Ticket.TicketPayments;
		// The row with this code is the anchor and keeps its amount; every other row is set from
		// the remainder. If no row has the code, nothing changes.
		TicketPayment payMethod = ticketPayments.FirstOrDefault((TicketPayment n) => n.PayMethod.Code == code);
		if (payMethod == null)
		{
			return;
		}
		foreach (TicketPayment item in ticketPayments)
		{
			PaymentType handpayType = item.PayMethod;
			if (handpayType.Code == code)
			{
				continue;
			}
			// The remainder is the total minus the anchor's current amount, floored at 0. It is
			// recomputed for each row because the code 2 case can change the anchor's amount.
			decimal num = ticket.TotalAmount - payMethod.Amount;
			num = ((num < 0m) ? 0m : num);
			switch (handpayType.Code)
			{
			// Code 1 rows keep their amount here.
			case 1:
				continue;
			case 2:
				// Without a usable balance, this row is zeroed and the anchor takes the total.
				// With enough balance, or on an odd SaleMode, this row takes the remainder;
				// otherwise it takes the whole balance and the anchor takes the rest. Example:
				// total 100, anchor 70 and balance 20 give 20 here and 80 on the anchor.
				if (ticket.Customer == null || ticket.Customer.Id <= EntityBase.ID_NONE || (ticket.SaleMode % 2 == 0 && ticket.Customer.Money <= 0m))
				{
					item.Amount = 0m;
					payMethod.Amount = ticket.TotalAmount;
				}
				else if (ticket.SaleMode % 2 > 0 || ticket.Customer.Money >= num)
				{
					item.Amount = num;
				}
				else
				{
					item.Amount = ticket.Customer.Money;
					payMethod.Amount = ticket.TotalAmount - item.Amount;
				}
				break;
			case 3:
				item.Amount = num;
				break;
			// Every row is set to 0, and then this row is set to the total.
			case 11:
				foreach (TicketPayment item2 in ticketPayments)
				{
					item2.Amount = 0m;
				}
				item.Amount = ticket.TotalAmount;
				break;
			case 12:
				foreach (TicketPayment item3 in ticketPayments)
				{
					item3.Amount = 0m;
				}
				item.Amount = ticket.TotalAmount;
				break;
			default:
				item.Amount = num;
				break;
			}
		}
		// Here negative amounts count as zero in TakeMoney, unlike the plain sum in AddPayment.
		ticket.TakeMoney = ticket.TicketPayments.Sum((TicketPayment n) => (n.Amount >= 0m) ? n.Amount : decimal.Zero);
		ticket.ChangeMoney = ticket.TakeMoney - ticket.TotalAmount;
	}

	private void LoadPayMethods()
	{
		// Only methods flagged ShowInClient become visible, and the rows are then rebuilt against
		// the new list.
		List<PaymentType> list = _payMethodService.GetAll();
		VisiblePayMethods.Clear();
		foreach (PaymentType item in list)
		{
			if (item.ShowInClient)
			{
				VisiblePayMethods.Add(item);
			}
		}
		ResetPayments();
	}

	private void CloseWindow()
	{
		IsOpen = false;
	}

	private void Pay()
	{
		// For an even SaleMode with a real customer, GetAuthState(111) decides whether the
		// customer dialog must be confirmed first; cancelling that dialog stops the payment.
		if (Ticket.SaleMode % 2 == 0 && Ticket.Customer != null && Ticket.Customer.Id > EntityBase.ID_NONE)
		{
			bool? flag = GetAuthState(111);
			if (flag.Value)
			{
				CustomerInfoDialog viewModel = new CustomerInfoDialog(DialogCoordinator.Instance, Ticket.Customer);
				Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(viewModel, CouponDialogToken));
				if (!viewModel.Successed)
				{
					return;
				}
			}
		}
		// IsNexting makes CanNext return false while the payment dialog is up; it is cleared again
		// only if that dialog does not succeed.
		IsNexting = true;
		TicketPaymentViewModel viewModel2 = new TicketPaymentViewModel(DialogCoordinator.Instance, Ticket);
		Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(viewModel2, PaymentDialogToken));
		if (viewModel2.Successed)
		{
			Successed = true;
			CloseWindow();
		}
		else
		{
			IsNexting = false;
		}
	}

	protected void ShowHelp()
	{
		MessageDialogViewModel viewModel = new MessageDialogViewModel(DialogCoordinator.Instance, Localization.SUPERINTENDENT_AUTH);
		Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(viewModel, HelpDialogToken));
	}

	public void OnPreviewKeyDown(object sender, KeyEventArgs e)
	{
		// While a coupon check runs, every key is marked handled and ignored.
		if (IsWaiting)
		{
			e.Handled = true;
			return;
		}
		// A key is consumed only when its gesture matches a stored shortcut; all other keys pass
		// through to the view.
		string text = KeyGestureFormatter.FormatGesture(e);
		if (!string.IsNullOrWhiteSpace(text))
		{
			if (HandleShortcut(text))
			{
				e.Handled = true;
			}
			else
			{
				e.Handled = false;
			}
		}
		else
		{
			e.Handled = false;
		}
	}

	private bool HandleShortcut(string gesture)
	{
		List<OptionItem> list = _keyCaptureService.FindAllByName(gesture).FindAll((OptionItem n) => n != null);
		if (list.Count <= 0)
		{
			return false;
		}
		// Only the first match counts, and only "Ensure" acts, by running NextCommand; "Close" and
		// any other matched name are consumed without any action.
		OptionItem posHandleUnit = list[0];
		if ("Close" != posHandleUnit.Name && "Ensure" == posHandleUnit.Name)
		{
			NextCommand.Execute(null);
		}
		return true;
	}

	private void Close()
	{
		CloseWindow();
	}

	private void Next()
	{
		Pay();
	}

	private bool CanNext()
	{
		ObservableCollection<TicketPayment> ticketPayments = Ticket.TicketPayments;
		// Next is allowed only when no row has an unnamed method, the rows cover the total, no
		// payment is in progress and the ticket validates. Example: rows of 40 and 50 on a total
		// of 100 keep it disabled.
		int num = ticketPayments.Count((TicketPayment n) => string.IsNullOrEmpty(n.PayMethod.Name));
		if (!IsNexting && num == 0 && ticketPayments.Sum((TicketPayment n) => n.Amount) >= Ticket.TotalAmount)
		{
			return Ticket.IsValidated;
		}
		return false;
	}

	private void AddTicketPayment(int code)
	{
		AddPayment(code);
	}

	private void CombinedPayMethodSwitch()
	{
		SwitchCombinedPayMethod();
	}

	private void Help()
	{
		ShowHelp();
	}

	/// <summary>
	/// This only re-sends the amount refresh with the given index.
	/// </summary>
	private void ToggleFlyout(int index)
	{
		RaiseAmountChanged(index);
	}

	private void OnConfirmEntireDiscount(string discount)
	{
		ConfirmEntireDiscount(discount);
	}

	private void OnConfirmEntireTotalAmount(decimal totalAmount)
	{
		ConfirmEntireTotalAmount(totalAmount);
	}

	private void OnConfirmCouponCode(string couponCode)
	{
		ConfirmCouponCode(couponCode);
	}

	private void OnConfirmRemarks(string remarks)
	{
		ConfirmRemarks(remarks);
	}
}
