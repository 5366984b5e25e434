/*
 * Runs a WPF screen that collects scanned products into a DiscardRecord, keeps its LossOfQuantity
 * total current, and either saves the record locally or sends it to a server. The constructor
 * loads the repository's current record or a new one, stamps it with session data, and hooks
 * collection and row events so each add, remove or row change reruns UpdateLossQuantity. Barcode
 * entry goes through ScanBarcode to AddProductByBarcode, which merges repeat scans into one row.
 * Next opens a remarks dialog whose chosen Operate decides in ShowProgress whether SaveLocally or
 * SubmitToServer runs on a background task, and Close stores a record not yet sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using App.Customers;
using Dortetia.Pos.App.Sdk.Response.DiscardInventory;

internal sealed class DiscardInventoryViewModel : SettingsViewModelBase
{
	private DiscardOrderRepository discardOrderRepository;

	private ProductRepository3 productRepository;

	private CategoryService categoryService;

	private ProductService2 productService;

	private DiscardInventoryService discardInventoryService;

	private string barcodeText;

	private DiscardRecord discardInventory;

	private InventoryDiscard _CurrentDiscardInventoryItem;

	private OperateKind operate;

	public DiscardInventoryViewModel(MahApps.Metro.Controls.Dialogs.IDialogCoordinator coordinator)
		: base(coordinator)
	{
		discardOrderRepository = DiscardOrderRepository.Instance();
		productRepository = ProductRepository3.GetInstance();
		categoryService = CategoryService.GetInstance();
		productService = ProductService2.GetInstance();
		discardInventoryService = DiscardInventoryService.GetInstance();
		ScanBarcodeCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(ExecuteScanBarcode, false);
		CloseCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(ExecuteClose, false);
		ClearCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(ExecuteClear, CanClear, false);
		DeleteItemCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(ExecuteDeleteItem, CanDeleteItem, false);
		NextCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(ExecuteNext, CanNext, false);
		HelpCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(ExecuteHelp, false);
		// When HasDisableReportedLossAuth is true a warning is shown and the view closes before
		// any record loads, so DiscardInventory stays null and CanClear, CanNext and CanDeleteItem
		// return false.
		if (HasDisableReportedLossAuth)
		{
			MessageBox.Show(StringTable.edr(-922821146), StringTable.edr(-922827548), MessageBoxButton.OK, MessageBoxImage.Exclamation);
			IsOpen = false;
		}
		else
		{
			// Resumes the record GetCurrent returns, or starts an empty one.
			DiscardInventory = discardOrderRepository.GetCurrent();
			if (DiscardInventory == null)
			{
				DiscardInventory = new DiscardRecord();
			}
			InitializeDiscardInventory();
			// The collection event is hooked here, and rows already in the record get their
			// PropertyChanged handler directly.
			DiscardInventory.DiscardInventoryItems.CollectionChanged += new NotifyCollectionChangedEventHandler(OnItemsCollectionChanged);
			foreach (INotifyPropertyChanged existingItem in DiscardInventory.DiscardInventoryItems)
			{
				existingItem.PropertyChanged += OnItemPropertyChanged;
			}
			// Selects the first row, or nothing when the record is empty.
			SelectedItem = ((DiscardInventory.DiscardInventoryItems.Count <= 0) ? null : DiscardInventory.DiscardInventoryItems[0]);
		}
	}

	/// <summary>
	/// Ensures a Uid, marks the record enabled and unsent, and sets all its dates to the session's
	/// current time and the cashier to the session cashier, even for a resumed record; each
	/// existing row then gets its unit choices reloaded.
	/// </summary>
	private void InitializeDiscardInventory()
	{
		var cashier = AppSession.GetInstance().Cashier;
		var currentDateTime = AppSession.GetInstance().CurrentDateTime;
		
		if (string.IsNullOrWhiteSpace(DiscardInventory.Uid))
		{
			DiscardInventory.Uid = GuidHelper.GenerateGuid();
		}
		DiscardInventory.Enable = EntityBase.ENABLE_ENABLED;
		DiscardInventory.CreatedDate = currentDateTime;
		DiscardInventory.UpdatedDate = currentDateTime;
		DiscardInventory.Datetime = currentDateTime;
		DiscardInventory.CashierNumber = cashier.JobNumber;
		DiscardInventory.IsSent = 0;
		foreach (var currentDiscardInventoryItem in DiscardInventory.DiscardInventoryItems)
		{
			LoadProductUnits(currentDiscardInventoryItem);
		}
	}

	/// <summary>
	/// Moves the PropertyChanged subscription from removed rows to added rows, then refreshes the
	/// total.
	/// </summary>
	private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
	{
		if (args.OldItems?.Count > 0)
		{
			foreach (INotifyPropertyChanged oldItem in args.OldItems)
			{
				oldItem.PropertyChanged -= OnItemPropertyChanged;
			}
		}
		if (args.NewItems?.Count > 0)
		{
			foreach (INotifyPropertyChanged newItem in args.NewItems)
			{
				newItem.PropertyChanged += OnItemPropertyChanged;
			}
		}
		UpdateLossQuantity();
	}

	private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs args)
	{
		var currentDiscardInventoryItem = sender as InventoryDiscard;
		// A row whose quantity reaches zero or less removes itself from the record inside its own
		// change notification.
		if (currentDiscardInventoryItem.Quantity <= decimal.Zero)
		{
			DiscardInventory.DiscardInventoryItems.Remove(currentDiscardInventoryItem);
		}
		// For the property named by this string, when both old and new units exist and the new
		// unit's id is above ID_NONE, quantity is rescaled to keep the same base amount: old
		// factor 12, quantity 2, new factor 6 gives 12 × 2 / 6 = 4.
		if (args.PropertyName == StringTable.edr(-922823993) && currentDiscardInventoryItem.OldProductUnitExchange != null && currentDiscardInventoryItem.ProductUnitExchange != null && currentDiscardInventoryItem.ProductUnitExchange.Id > EntityBase.ID_NONE)
		{
			currentDiscardInventoryItem.Quantity = currentDiscardInventoryItem.OldProductUnitExchange.ExchangeQuantity * currentDiscardInventoryItem.Quantity / currentDiscardInventoryItem.ProductUnitExchange.ExchangeQuantity;
		}
		UpdateLossQuantity();
	}

	private void ClearItems()
	{
		DiscardInventory.DiscardInventoryItems.Clear();
	}

	private void DeleteSelectedItem()
	{
		// After a delete the last remaining row, not a neighbour, is selected; null if none
		// remain.
		DiscardInventory.DiscardInventoryItems.Remove(SelectedItem);
		SelectedItem = DiscardInventory.DiscardInventoryItems.LastOrDefault();
	}

	private void Close()
	{
		// Close waits on the dialog lookup and does nothing while a custom dialog is visible;
		// otherwise a record not yet sent is saved locally before the view closes.
		var task = dialogCoordinator.GetCurrentDialogAsync<MahApps.Metro.Controls.Dialogs.CustomDialog>(this);
		if (task.Result == null || !task.Result.IsVisible)
		{
			if (DiscardInventory != null && DiscardInventory.IsSent != 1)
			{
				SaveLocally();
			}
			IsOpen = false;
		}
	}

	private void ScanBarcode()
	{
		// Blank input does nothing; otherwise the trimmed text is matched against enabled
		// products, and no match shows a warning and clears the box.
		if (string.IsNullOrWhiteSpace(Barcode))
		{
			return;
		}
		Barcode = Barcode.Trim();
		List<Product2> list = null;
		list = productRepository.FindProductEnableByBarcode(Barcode);
		if (list.Count() <= 0)
		{
			MessageBox.Show(StringTable.edr(-922826964), StringTable.edr(-922823615), MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
			Barcode = string.Empty;
			return;
		}
		// A single match adds that product's own barcode, which can differ from the typed text.
		if (list.Count == 1)
		{
			AddProductByBarcode(list[0].Barcode);
			Barcode = string.Empty;
			return;
		}
		// With several matches an exact barcode match wins; failing that, a product search dialog
		// is sent through the messenger with the text as keyword.
		foreach (Product2 item in list)
		{
			if (Barcode.Equals(item.Barcode))
			{
				AddProductByBarcode(item.Barcode);
				Barcode = string.Empty;
				return;
			}
		}
		ProductSearchViewModel notificationMessage = new ProductSearchViewModel(MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance)
		{
			Keyword = Barcode
		};
		GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(notificationMessage, BarcodeDialogToken));
		// The choice is read as soon as Send returns; when nothing was chosen the typed text stays
		// in the box.
		if (notificationMessage.SelectedItem != null)
		{
			AddProductByBarcode(notificationMessage.SelectedItem.Barcode);
			Barcode = string.Empty;
		}
	}

	private void AddProductByBarcode(string code)
	{
		string barcode = code;
		// An unknown barcode is ignored silently, while a disabled product gets a warning and is
		// not added.
		var product = productRepository.FindByBarcode(barcode);
		if (product == null)
		{
			return;
		}
		if (product.Enable != EntityBase.ENABLE_ENABLED)
		{
			MessageBox.Show(StringTable.edr(-922828605), StringTable.edr(-922823615), MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK);
			return;
		}
		// Rows are keyed by product barcode, so scanning the same product again raises that row's
		// quantity by 1 instead of adding a row.
		InventoryDiscard item = DiscardInventory.DiscardInventoryItems.FirstOrDefault((InventoryDiscard n) => n.Product?.Barcode == barcode);
		if (item == null)
		{
			item = new InventoryDiscard
			{
				Product = product,
				Quantity = decimal.One
			};
			// Units are loaded before the row joins the collection, so its unit list is in place
			// when the collection handler subscribes to it.
			LoadProductUnits(item);
			DiscardInventory.DiscardInventoryItems.Add(item);
		}
		else
		{
			item.Quantity++;
		}
		SelectedItem = item;
		UpdateLossQuantity();
	}

	/// <summary>
	/// Picks the row's unit in this order: the unit it already had (matched by Id), then the base
	/// unit (ID_NONE), then whatever CollectionHelper.FirstOrNull returns. A product with no units gets a
	/// single base unit with factor 1.
	/// </summary>
	private void LoadProductUnits(InventoryDiscard discardItem)
	{
		List<ProductUnitConversion> list = productService.LoadProductsWithUnitNames(discardItem.Product.Id);
		ProductUnitConversion productUnitExchange = null;
		if (list.Count <= 0)
		{
			productUnitExchange = new ProductUnitConversion
			{
				Id = EntityBase.ID_NONE,
				ProductUnitName = StringTable.edr(-923074964),
				ExchangeQuantity = decimal.One
			};
			list.Insert(0, productUnitExchange);
		}
		if (discardItem.ProductUnitExchange != null && discardItem.ProductUnitExchange.Id > EntityBase.ID_NONE)
		{
			// If the previous unit id is not in the list this yields null, and the base-unit and
			// first-entry fallbacks below take over.
			productUnitExchange = list.FirstOrDefault((ProductUnitConversion n) => n.Id == discardItem.ProductUnitExchange.Id);
		}
		if (productUnitExchange == null)
		{
			productUnitExchange = list.FirstOrDefault((ProductUnitConversion n) => n.Id == EntityBase.ID_NONE);
		}
		if (productUnitExchange == null)
		{
			productUnitExchange = CollectionHelper.FirstOrNull(list);
		}
		discardItem.ProductUnitExchange = productUnitExchange;
		discardItem.ProductUnitExchanges = new ObservableCollection<ProductUnitConversion>(list);
	}

	/// <summary>
	/// The total is a plain sum of row quantities in each row's chosen unit, not converted: 2 in a
	/// box unit plus 3 in a piece unit gives 5.
	/// </summary>
	private void UpdateLossQuantity()
	{
		decimal quantity = default(decimal);
		foreach (var currentDiscardInventoryItem in DiscardInventory.DiscardInventoryItems)
		{
			quantity += currentDiscardInventoryItem.Quantity;
		}
		DiscardInventory.LossOfQuantity = quantity;
	}

	/// <summary>
	/// Remarks and the chosen Operate are copied back and ShowProgress started only when the dialog
	/// reports success; otherwise the record is left as it was.
	/// </summary>
	private void ShowRemarksDialog()
	{
		ReportLossDialogViewModel yaViewModel = new ReportLossDialogViewModel(MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance);
		yaViewModel.Remarks = DiscardInventory.Remarks;
		GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(yaViewModel, RemarksDialogToken));
		if (yaViewModel.Successed)
		{
			DiscardInventory.Remarks = yaViewModel.Remarks;
			Operate = yaViewModel.Operate;
			ShowProgress();
		}
	}

	/// <summary>
	/// Being async void, it hands control back to ShowRemarksDialog at the first await and cannot
	/// be awaited by it.
	/// </summary>
	private async void ShowProgress()
	{
		string task = Operate == OperateKind.Save ? 
			StringTable.edr(-922830971) : StringTable.edr(-922824383);
		string error = string.Empty;

		var progressDialogController = await dialogCoordinator.ShowProgressAsync(this, task, 
			error, isCancelable: false, new MahApps.Metro.Controls.Dialogs.MetroDialogSettings
			{
				ColorScheme = MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme.Inverted,
				AnimateShow = false, AnimateHide = false
			});
		
		progressDialogController.SetIndeterminate();

		// The save or submit runs on a thread-pool task while the indeterminate progress dialog
		// shows; error is captured by the lambda and read after the await, and SubmitSuccessed,
		// set inside SaveLocally or SubmitToServer, picks the message.
		var submitTask = new Task(() =>
		{
			error = Operate == OperateKind.Save ? SaveLocally() : SubmitToServer();
		});
		submitTask.Start();
		await submitTask;

		await progressDialogController.CloseAsync();

		if (SubmitSuccessed)
		{
			// On success Close runs, which saves locally once more unless IsSent is 1, as it is
			// after a successful submit.
			MessageBox.Show(string.Concat(task, StringTable.edr(-922824326)), task, MessageBoxButton.OK);
			Successed = true;
			Close();
		}
		else
		{
			MessageBox.Show(string.Concat(task, StringTable.edr(-922824345), error), task, MessageBoxButton.OK, 
				MessageBoxImage.Error);
		}
	}

	/// <summary>
	/// Gives each row without a Uid a new one, copies the record's enabled flag and dates onto
	/// every row, and recomputes LossOfQuantity, so rows match the header before they are stored or
	/// sent.
	/// </summary>
	private void PrepareItems()
	{
		decimal quantity = default(decimal);
		foreach (var currentDiscardInventoryItem in DiscardInventory.DiscardInventoryItems)
		{
			if (string.IsNullOrWhiteSpace(currentDiscardInventoryItem.Uid))
			{
				currentDiscardInventoryItem.Uid = GuidHelper.GenerateGuid();
			}
			currentDiscardInventoryItem.Enable = EntityBase.ENABLE_ENABLED;
			currentDiscardInventoryItem.CreatedDate = DiscardInventory.CreatedDate;
			currentDiscardInventoryItem.UpdatedDate = DiscardInventory.UpdatedDate;
			quantity += currentDiscardInventoryItem.Quantity;
		}

		DiscardInventory.LossOfQuantity = quantity;
	}

	/// <summary>
	/// Always reports success with an empty error, leaving IsSent at 0.
	/// </summary>
	private string SaveLocally()
	{
		PrepareItems();
		discardOrderRepository.ReplaceWithItems(DiscardInventory);
		SubmitSuccessed = true;
		return string.Empty;
	}

	private string SubmitToServer()
	{
		// Only a successful response marks the record sent and stores it locally; an exception is
		// logged and turned into a failed response whose message becomes the error text shown by
		// ShowProgress.
		DiscardInventoryAddResponse resp = null;
		try
		{
			PrepareItems();
			resp = discardInventoryService.AddDiscardInventory(DiscardInventory);
			if (resp.Successed)
			{
				DiscardInventory.IsSent = 1;
				discardOrderRepository.ReplaceWithItems(DiscardInventory);
			}
		}
		catch (Exception e)
		{
			logger.Error(e);
			resp = new DiscardInventoryAddResponse
			{
				Successed = false,
				Msg = e.Message
			};
		}
		finally
		{
			SubmitSuccessed = resp.Successed;
		}

		return resp.Msg;
	}

	protected void ShowHelp()
	{
		MessageDialogViewModel notificationMessage = new MessageDialogViewModel(MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance, StringTable.edr(-922823604));
		GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(notificationMessage, HelpDialogToken));
	}

	public void OnKeyDown(object sender, KeyEventArgs e)
	{
		if (e.Key == Key.F1)
		{
			HelpCommand.Execute(null);
			e.Handled = true;
		}
		else if (e.Key == Key.Up)
		{
			// Up and Down move the selection one row within bounds and leave the key unhandled;
			// with no selection IndexOf gives -1, so Down selects the first row and Up does
			// nothing.
			int num = DiscardInventory.DiscardInventoryItems.IndexOf(SelectedItem);
			if (num > 0)
			{
				SelectedItem = DiscardInventory.DiscardInventoryItems[num - 1];
			}
		}
		else if (e.Key == Key.Down)
		{
			int num2 = DiscardInventory.DiscardInventoryItems.IndexOf(SelectedItem);
			if (num2 < DiscardInventory.DiscardInventoryItems.Count - 1)
			{
				SelectedItem = DiscardInventory.DiscardInventoryItems[num2 + 1];
			}
		}
		else
		{
			if (e.Key == Key.Left)
			{
				// Left lowers the quantity by 1 but never below 1, so a row cannot be emptied this
				// way; Right has no upper limit.
				if (SelectedItem != null && SelectedItem.Quantity > decimal.One)
				{
					SelectedItem.Quantity--;
				}
				e.Handled = true;
				return;
			}
			if (e.Key == Key.Right)
			{
				if (SelectedItem != null)
				{
					SelectedItem.Quantity++;
				}
				e.Handled = true;
				return;
			}
			// Ctrl+D deletes the selected row, Ctrl+Z clears all rows and Space opens the remarks
			// step, each through its command.
			if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.D)
			{
				DeleteItemCommand.Execute(null);
				e.Handled = true;
				return;
			}
			if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
			{
				ClearCommand.Execute(null);
				e.Handled = true;
				return;
			}
			if (e.Key == Key.Space)
			{
				NextCommand.Execute(null);
				e.Handled = true;
			}
		}
	}

	private void ExecuteScanBarcode()
	{
		ScanBarcode();
	}

	private void ExecuteClose()
	{
		Close();
	}

	private void ExecuteClear()
	{
		ClearItems();
	}

	private bool CanClear()
	{
		return DiscardInventory?.DiscardInventoryItems.Count > 0;
	}

	private void ExecuteDeleteItem()
	{
		DeleteSelectedItem();
	}

	private bool CanDeleteItem()
	{
		return SelectedItem != null;
	}

	private void ExecuteNext()
	{
		ShowRemarksDialog();
	}

	private bool CanNext()
	{
		// Next needs at least one row and HasDisableReportedLossAuth to be false.
		if (DiscardInventory?.DiscardInventoryItems.Count > 0)
		{
			return !HasDisableReportedLossAuth;
		}
		return false;
	}

	private void ExecuteHelp()
	{
		ShowHelp();
	}
	
	public string Barcode {
		get  => barcodeText;
		set
		{
			if (!(barcodeText == value))
			{
				barcodeText = value;
				RaisePropertyChanged(() => Barcode);
			}
		}
	}

	public DiscardRecord DiscardInventory
	{
		get
		{
			return discardInventory;
		}
		private set
		{
			if (discardInventory != value)
			{
				discardInventory = value;
				RaisePropertyChanged(() => DiscardInventory);
			}
		}
	}

	public InventoryDiscard SelectedItem
	{
		get
		{
			return _CurrentDiscardInventoryItem;
		}
		set
		{
			if (_CurrentDiscardInventoryItem != value)
			{
				_CurrentDiscardInventoryItem = value;
				RaisePropertyChanged(() => SelectedItem);
			}
		}
	}

	/// <summary>
	/// Operate raises no change notification; the remarks dialog sets it and ShowProgress reads it.
	/// </summary>
	public OperateKind Operate
	{
		get
		{
			return operate;
		}
		set
		{
			operate = value;
		}
	}

	public GalaSoft.MvvmLight.CommandWpf.RelayCommand ScanBarcodeCommand { get; private set; }

	public GalaSoft.MvvmLight.CommandWpf.RelayCommand CloseCommand { get; private set; }

	public GalaSoft.MvvmLight.CommandWpf.RelayCommand ClearCommand { get; private set; }

	public GalaSoft.MvvmLight.CommandWpf.RelayCommand DeleteItemCommand { get; private set; }

	public GalaSoft.MvvmLight.CommandWpf.RelayCommand NextCommand { get; private set; }

	public GalaSoft.MvvmLight.CommandWpf.RelayCommand HelpCommand { get; private set; }

	/// <summary>
	/// Each token is the class's full name plus a suffix, giving the barcode search, remarks and
	/// help messages distinct tokens.
	/// </summary>
	public static readonly string BarcodeDialogToken = string.Concat(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, StringTable.edr(-922823521));

	public static readonly string RemarksDialogToken = string.Concat(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, StringTable.edr(-922823515));

	public static readonly string HelpDialogToken = string.Concat(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, StringTable.edr(-922831846));
}
