/*
 * Lets the user view and manage hang orders grouped by restaurant area and table. On construction
 * it loads tables, areas and hang orders from their services. It links each order to its table and
 * area and rolls the order figures up onto each table. The master AllHangOrders collection holds
 * every order, and HangOrders is the filtered subset the list shows, rebuilt from the area, table
 * and table-number filters. Table mode has two workflows that cannot both be on: moving orders to
 * another table, and choosing several tables for merged checkout. Add-item, cash and merge-cash
 * set OperateHangOrder(s), HangOrderOperate and Successed, then close; a one-second timer updates
 * service times until then.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using App.Customers;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls.Dialogs;

internal sealed partial class HangOrderViewModel : SettingsViewModelBase
{
    #region Fields

    /// <summary>
    /// The filtered list the user sees. The refresh methods clear and refill it with the same
    /// HangOrder instances that AllHangOrders holds, so removing an order means removing it from
    /// both collections.
    /// </summary>
    private ObservableCollection<HangOrder> _hangOrders = new ObservableCollection<HangOrder>();
    private HangOrder _selectedHangOrder;
    private HangOrderItem _selectedHangOrderItem;
    /// <summary>
    /// Output of the window, set just before it closes. Add-item and cash fill OperateHangOrder
    /// with one order, and merge-cash fills OperateHangOrders with a list.
    /// </summary>
    private HangOrder _operateHangOrder;
    private List<HangOrder> _operateHangOrders;

    //注意UID格式化
    public static readonly string HangOrderKeyPrefix = typeof(HangOrderViewModel).FullName;
    //注意UID格式化
    public static readonly string MessageKey = typeof(HangOrderViewModel).FullName;

    /// <summary>
    /// Tells whoever reads OperateHangOrder(s) which action chose them. It is set only on the paths
    /// that also set Successed.
    /// </summary>
    private HangOrderOperateType _hangOrderOperate;

    private RelayCommand _selectGetForTableNumberViewCommand;
    private RelayCommand _searchTableNumberCommand;
    private RelayCommand _closeCommand;
    private RelayCommand _printCommand;

    private RestaurantArea _selectedRestaurantArea;
    private RestaurantTable _selectedRestaurantTable;

    private string _tableNumber;

    /// <summary>
    /// Master collections. AllRestaurantAreas and AllRestaurantTables are replaced with new
    /// instances by RefreshAll. AllHangOrders is cleared and refilled in place.
    /// </summary>
    private ObservableCollection<RestaurantArea> _allRestaurantAreas = new ObservableCollection<RestaurantArea>();
    private ObservableCollection<RestaurantTable> _allRestaurantTables = new ObservableCollection<RestaurantTable>();
    /// <summary>
    /// Tables of the current search, derived from AllRestaurantTables by area and table-number
    /// filters in RefreshSelectedRestaurantTable_ByTableCommand.
    /// </summary>
    private ObservableCollection<RestaurantTable> _restaurantTables = new ObservableCollection<RestaurantTable>();
    private ObservableCollection<HangOrder> _allHangOrders = new ObservableCollection<HangOrder>();

    /// <summary>
    /// Ticks every 1000 ms from construction until OnCloseCommandExecute stops and disposes it.
    /// </summary>
    private Timer _updateTimer;

    /// <summary>
    /// Singletons fetched in the constructor. _hangOrderItemService is used only to reload an
    /// item's stored quantity after a declined deletion.
    /// </summary>
    private RestaurantService _restaurantAreaService;
    private SqliteRecordStore _restaurantTableService;
    private HangOrderService _hangOrderService;
    private DataAccessService _hangOrderItemService;

    #endregion

    #region 转台

    private RelayCommand _selectTableCommand;
    private RelayCommand _startChangeTableCommand;
    private RelayCommand _endChangeTableCommand;
    private RelayCommand _cancelChangeTableCommand;

    /// <summary>
    /// Change-table mode state. FromRestaurantTable is the table whose orders will move and
    /// ToRestaurantTable is the table receiving them.
    /// </summary>
    private bool _isChangeTable;
    private RestaurantTable _fromRestaurantTable;
    private RestaurantTable _toRestaurantTable;

    #endregion

    #region 合并结账

    private RelayCommand _startMergeCashCommand;
    private RelayCommand _endMergeCashCommand;
    private RelayCommand _cancelMergeCashCommand;

    private bool _isMergeCash;
    /// <summary>
    /// Tables picked for merged checkout. Entries are toggled by SelectTableForMergeCash, and
    /// finishing needs more than one.
    /// </summary>
    private ObservableCollection<RestaurantTable> _selectedRestaurantTables = new ObservableCollection<RestaurantTable>();

    #endregion

    #region 快捷键帮助

    private RelayCommand _tableHelpCommand;

    #endregion


    /// <summary>
    /// The services must be fetched before RefreshAll, which reads from them. The commands are
    /// created first so the view finds them ready once loading has set the selections.
    /// </summary>
    public HangOrderViewModel(IDialogCoordinator instance)
        : base(instance)
    {
        _restaurantAreaService = RestaurantService.GetInstance();
        _restaurantTableService = SqliteRecordStore.GetInstance();
        _hangOrderService = HangOrderService.GetInstance();
        _hangOrderItemService = DataAccessService.GetInstance();

        CloseCommand = new RelayCommand(OnCloseCommandExecute);
        SearchTableNumberCommand = new RelayCommand(RefreshSelectedRestaurantTable_ByTableCommand);
        PrintCommand = new RelayCommand(OnPrintCommandExecute, OnPrintCommandCanExecute);

        InitializeCommand_RestaurantTable();
        InitializeCommand_ListHangOrder();
        // The PropertyChanged handler is attached only after this call, so the selection changes
        // made during the initial load do not start a second search.
        RefreshAll();

        PropertyChanged += ViewModel_PropertyChanged;

        // ServiceTime values are recomputed once per second by RefreshTimestamp.
        _updateTimer = new Timer(1000);
        _updateTimer.Elapsed += _updateTimer_Elapsed;
        _updateTimer.Start();
    }

    /// <summary>
    /// Each value's ToString() is used as the Messenger token that tells the view which of the two
    /// views to show.
    /// </summary>
    public enum ViewKind
    {
        SelectGetForListView = 0,
        SelectGetForTableNumberView = 1,
    }

    #region List

    /// <summary>
    /// The setter swaps the whole collection and notifies. The refresh code never uses it; it
    /// mutates the existing instance instead.
    /// </summary>
    public ObservableCollection<HangOrder> HangOrders
    {
        get { return _hangOrders; }
        set
        {
            if (_hangOrders != value)
            {
                _hangOrders = value;
                RaisePropertyChanged(() => HangOrders);
            }
        }
    }

    /// <summary>
    /// Only stores and notifies. Choosing the first item of a newly selected order is done by
    /// RefreshSelectedRestaurantTable_ByListCommand, not here.
    /// </summary>
    public HangOrder SelectedHangOrder
    {
        get { return _selectedHangOrder; }
        set
        {
            if (_selectedHangOrder != value)
            {
                _selectedHangOrder = value;
                RaisePropertyChanged(() => SelectedHangOrder);
            }
        }
    }

    public HangOrderItem SelectedHangOrderItem
    {
        get { return _selectedHangOrderItem; }
        set
        {
            if (_selectedHangOrderItem != value)
            {
                _selectedHangOrderItem = value;
                // Unsubscribing first keeps an item that is selected again from getting a second
                // handler. Earlier items are not unsubscribed when the selection moves, so their
                // Quantity edits still reach SelectedHangOrderItem_PropertyChanged.
                if (SelectedHangOrderItem != null)
                {
                    SelectedHangOrderItem.PropertyChanged -= SelectedHangOrderItem_PropertyChanged;
                    SelectedHangOrderItem.PropertyChanged += SelectedHangOrderItem_PropertyChanged;
                }
                RaisePropertyChanged(() => SelectedHangOrderItem);
            }
        }
    }

    /// <summary>
    /// Plain properties with no change notification. They are read after the window closes rather
    /// than bound.
    /// </summary>
    public HangOrder OperateHangOrder
    {
        get { return _operateHangOrder; }
        set { _operateHangOrder = value; }
    }

    public List<HangOrder> OperateHangOrders
    {
        get { return _operateHangOrders; }
        set { _operateHangOrders = value; }
    }

    public RelayCommand SelectGetForListViewCommand { get; private set; }

    public RelayCommand CancelOrderCommand { get; private set; }

    public RelayCommand AddOrderItemCommand { get; private set; }

    public RelayCommand DeleteOrderItemCommand { get; private set; }
    public RelayCommand CashCommand { get; private set; }
    public RelayCommand ListHelpCommand { get; private set; }

    private void InitializeCommand_ListHangOrder()
    {
        // Passing true makes the list ignore the selected area and table and show every order,
        // still filtered by TableNumber if one is typed.
        SelectGetForListViewCommand = new RelayCommand(() => RefreshGetForListView(true));
        CancelOrderCommand = new RelayCommand(OnCancelOrderCommandExecute, OncancelOrderCommandCanExecute);
        AddOrderItemCommand = new RelayCommand(OnAddOrderItemCommandExecute, OnAddOrderItemCommandCanExecute);
        // A null argument makes the delete use SelectedHangOrderItem and SelectedHangOrder instead
        // of looking the order up from an item.
        DeleteOrderItemCommand = new RelayCommand(() => OnDeleteOrderItemCommandExecute(null), OnDeleteOrderItemCommandCanExecute);
        CashCommand = new RelayCommand(OnCashCommandExecute, OnCashCommandCanExecute);
        ListHelpCommand = new RelayCommand(ShowListHelp);
    }

    /// <summary>
    /// 向消息面板发送消息，刷小票页面
    /// </summary>
    private void RefreshGetForListView(bool e)
    {
        // The list is rebuilt before the message is sent, so the view switches to data that is
        // already filtered.
        RefreshSelectedRestaurantTable_ByListCommand(e);
        //向消息面板发消息，刷新小票页面
        Messenger.Default.Send(new NotificationMessage<object>(null, ViewKind.SelectGetForListView.ToString()));
    }

    /// <summary>
    /// Voids the whole selected order after a confirmation whose default button is Cancel. It
    /// deletes the order from the store by Uid and from both collections, then recomputes the
    /// summary of the order's table. Example: a table holding orders for 2 and 3 people shows
    /// PeopleNum 5. After the 3-person order is voided, it shows 2. If that was the last order, Min
    /// over the empty list gives null Datetime, the sums give 0 and HasHangOrder becomes false.
    /// </summary>
    private void OnCancelOrderCommandExecute()
    {
        var hangOrder = SelectedHangOrder;

        if (MessageBox.Show("确认整单作废？", "提示",
                            MessageBoxButton.OKCancel, MessageBoxImage.Question,
                            MessageBoxResult.Cancel) != MessageBoxResult.OK) return;

        _hangOrderService.DeleteByUid(hangOrder.Uid);

        HangOrders.Remove(hangOrder);
        AllHangOrders.Remove(hangOrder);

        var rTable = hangOrder.RestaurantTable;
        // Orders that RefreshAll could not link to a table have no summary to update, so the
        // method ends here.
        if (rTable == null) return;
        var currentHangOrders = AllHangOrders.Where(hr => hr.RestaurantTable == rTable).ToList();
        //更新RestaurantTable
        rTable.Datetime = currentHangOrders.Min(hangOrderTemp => hangOrderTemp.Datetime);
        rTable.PeopleNum = currentHangOrders.Sum(hangOrderTemp => hangOrderTemp.PeopleNum);
        rTable.TotalAmount = currentHangOrders.Sum(hangOrderTemp => hangOrderTemp.TotalAmount);
        rTable.HasHangOrder = currentHangOrders.Count > 0;
    }

    private bool OncancelOrderCommandCanExecute()
    {
        // Besides a selection, voiding needs the HasDeletePendingTicketAuth flag from the base
        // class.
        return SelectedHangOrder != null && HasDeletePendingTicketAuth;
    }

    /// <summary>
    /// Hands the selected order out for adding items and closes the window. The pending state is
    /// set first so it is in place when IsOpen turns false.
    /// </summary>
    private void OnAddOrderItemCommandExecute()
    {
        OperateHangOrder = SelectedHangOrder;
        HangOrderOperate = HangOrderOperateType.AddOrderItem;
        Successed = true;
        OnCloseCommandExecute();
    }

    private bool OnAddOrderItemCommandCanExecute()
    {
        return SelectedHangOrder != null;
    }

    /// <summary>
    /// Deletes one item. When called with an item from the Quantity handler, the owning order is
    /// looked up in AllHangOrders by HangOrderUid, because that item may not belong to
    /// SelectedHangOrder. It returns true only if the item was actually removed. It returns false
    /// for a missing order or item, an item not in the order, or a declined confirmation, and the
    /// Quantity handler uses false to restore the stored quantity.
    /// </summary>
    private bool OnDeleteOrderItemCommandExecute(HangOrderItem isSingleItemOrder)
    {
        HangOrder hangOrder;

        var orderItem = isSingleItemOrder ?? SelectedHangOrderItem;

        hangOrder = isSingleItemOrder != null ? AllHangOrders.FirstOrDefault(o => o.Uid == isSingleItemOrder.HangOrderUid) : SelectedHangOrder;

        if (hangOrder == null || orderItem == null || !hangOrder.HangOrderItems.Contains(orderItem))
        {
            return false;
        }

        if (MessageBox.Show("确认删除该条款项？", "提示",
                            MessageBoxButton.OKCancel, MessageBoxImage.Question,
                            MessageBoxResult.Cancel) == MessageBoxResult.OK)
        {

            hangOrder.HangOrderItems.Remove(orderItem);

            //删除单条后判断挂单项是否为空 
            if (hangOrder.HangOrderItems.Count <= 0)
            {
                _hangOrderService.DeleteByUid(hangOrder.Uid);

                AllHangOrders.Remove(hangOrder);
                HangOrders.Remove(hangOrder);
            }
            else
            {
                hangOrder.TotalQuantity = hangOrder.HangOrderItems.Sum(d => d.Quantity);
                hangOrder.TotalOriginalAmount = hangOrder.HangOrderItems.Sum(d => d.SubOriginalAmount);
                //更新单条HangOrderItem表挂单信息
                _hangOrderService.SaveChanges(hangOrder);
            }

            //更新RestaurantTable
            var rTable = hangOrder.RestaurantTable;
            // Same table roll-up as voiding. Once the table has no orders left, Datetime becomes
            // null and HasHangOrder false.
            if (rTable != null)
            {
                var currentHangOrders = AllHangOrders
                                        .Where(hr => hr.RestaurantTable == rTable)
                                        .ToList();

                rTable.Datetime = currentHangOrders.Min(hangOrderTemp => hangOrderTemp.Datetime);
                rTable.PeopleNum = currentHangOrders.Sum(hangOrderTemp => hangOrderTemp.PeopleNum);
                rTable.TotalAmount = currentHangOrders.Sum(hangOrderTemp => hangOrderTemp.TotalAmount);
                rTable.HasHangOrder = currentHangOrders.Count > 0;
            }

            return true;
        }

        return false;
    }

    private bool OnDeleteOrderItemCommandCanExecute()
    {
        // Requires both selections because the null-argument path reads both.
        return SelectedHangOrder != null && SelectedHangOrderItem != null;
    }

    /// <summary>
    /// Hands the selected order out for checkout and closes, in the same order of steps as
    /// add-item.
    /// </summary>
    private void OnCashCommandExecute()
    {
        OperateHangOrder = SelectedHangOrder;
        HangOrderOperate = HangOrderOperateType.Cash;
        Successed = true;
        OnCloseCommandExecute();
    }

    private bool OnCashCommandCanExecute()
    {
        // An order with zero items cannot be checked out.
        return SelectedHangOrder != null && SelectedHangOrder.HangOrderItems.Count > 0;
    }

    #region 帮助内容

    /// <summary>
    /// Builds a dialog model with the "ListShortKeys" key and publishes it under MessageKey, for
    /// whichever listener shows dialogs.
    /// </summary>
    protected void ShowListHelp()
    {
        var vm = new MessageDialogViewModel(DialogCoordinator.Instance, "ListShortKeys");
        Messenger.Default.Send(new NotificationMessage<object>(vm, MessageKey));
    }

    #endregion

    #endregion

    #region 快捷键管理

    /// <summary>
    /// Ctrl+Up and Ctrl+Down are tested before plain Up and Down. With Ctrl held they step through
    /// the selected order's items, and without it they step through the orders. Moves that would go
    /// past either end do nothing, and navigation branches leave Handled false. Escape closes
    /// without setting Successed, so no action is handed out.
    /// </summary>
    public void OnListKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.F1)
        {
            ListHelpCommand.Execute(null);
            e.Handled = true;
            return;
        }

        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Up)//↓组合键↓
        {
            if (SelectedHangOrder == null) return;
            // IndexOf returns -1 when no item is selected. Ctrl+Up then does nothing, while
            // Ctrl+Down selects index 0 because -1 is less than Count - 1.
            var currentSelectIndex = SelectedHangOrder.HangOrderItems.IndexOf(SelectedHangOrderItem);
            if (currentSelectIndex > 0)
            {
                SelectedHangOrderItem = SelectedHangOrder.HangOrderItems[currentSelectIndex - 1];
                return;
            }
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Down)//↓组合键↓
        {
            if (SelectedHangOrder == null) return;
            var currentSelectIndex = SelectedHangOrder.HangOrderItems.IndexOf(SelectedHangOrderItem);
            if (currentSelectIndex < SelectedHangOrder.HangOrderItems.Count - 1)
            {
                SelectedHangOrderItem = SelectedHangOrder.HangOrderItems[currentSelectIndex + 1];
                return;
            }
        }
        else if (e.Key == Key.Up)
        {
            // Same -1 rule for orders: with nothing selected, Up does nothing and Down picks the
            // first order.
            var currentSelectIndex = HangOrders.IndexOf(SelectedHangOrder);

            if (currentSelectIndex > 0)
            {
                SelectedHangOrder = HangOrders[currentSelectIndex - 1];
                return;
            }
        }
        else if (e.Key == Key.Down)
        {
            var currentSelectIndex = HangOrders.IndexOf(SelectedHangOrder);

            if (currentSelectIndex < HangOrders.Count - 1)
            {
                SelectedHangOrder = HangOrders[currentSelectIndex + 1];
                return;
            }
        }
        else if (e.Key == Key.Left)
        {
            // Left only moves the table selection. It does not run SelectTableCommand, so the
            // order list is not refiltered.
            var currentSelectIndex = RestaurantTables.IndexOf(SelectedRestaurantTable);
            if (currentSelectIndex > 0)
            {
                SelectedRestaurantTable = RestaurantTables[currentSelectIndex - 1];
                return;
            }
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.D2)//↓组合键↓
        {
            SelectGetForTableNumberViewCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.A)//↓组合键↓
        {
            AddOrderItemCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.B)//↓组合键↓
        {
            CashCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.C)//↓组合键↓
        {
            CancelOrderCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.D)//↓组合键↓
        {
            DeleteOrderItemCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.Key == Key.Cancel || e.Key == Key.Escape)
        {
            CloseCommand.Execute(null);
        }
    }

    #endregion

    #region 小票搜索

    /// <summary>
    /// Substring filter on table Number, using the ordinal, case-sensitive string.Contains.
    /// Example: "1" matches "1", "10" and "A1". Setting it does not refresh by itself;
    /// SearchTableNumberCommand or an area change applies it.
    /// </summary>
    public string TableNumber
    {
        get { return _tableNumber; }
        set
        {
            if (_tableNumber != value)
            {
                _tableNumber = value;
                RaisePropertyChanged(() => TableNumber);
            }
        }
    }

    public ObservableCollection<RestaurantArea> AllRestaurantAreas
    {
        get { return _allRestaurantAreas; }
        set
        {
            if (_allRestaurantAreas != value)
            {
                _allRestaurantAreas = value;
                RaisePropertyChanged(() => AllRestaurantAreas);
            }
        }
    }

    public ObservableCollection<RestaurantTable> AllRestaurantTables
    {
        get { return _allRestaurantTables; }
        set
        {
            if (_allRestaurantTables != value)
            {
                _allRestaurantTables = value;
                RaisePropertyChanged(() => AllRestaurantTables);
            }
        }
    }

    /// <summary>
    /// 当前活动区域的桌子
    /// </summary>
    public ObservableCollection<RestaurantTable> RestaurantTables
    {
        get { return _restaurantTables; }
        set
        {
            if (_restaurantTables != value)
            {
                _restaurantTables = value;
                RaisePropertyChanged(() => RestaurantTables);
            }
        }
    }

    public ObservableCollection<HangOrder> AllHangOrders
    {
        get { return _allHangOrders; }
        set
        {
            if (_allHangOrders != value)
            {
                _allHangOrders = value;
                RaisePropertyChanged(() => AllHangOrders);
            }
        }
    }

    /// <summary>
    /// Plain property with no notification, read together with the Operate properties.
    /// </summary>
    public HangOrderOperateType HangOrderOperate
    {
        get { return _hangOrderOperate; }
        set { _hangOrderOperate = value; }
    }



    public RelayCommand CloseCommand
    {
        get { return _closeCommand; }
        private set { _closeCommand = value; }
    }

    public RelayCommand SearchTableNumberCommand
    {
        get { return _searchTableNumberCommand; }
        private set { _searchTableNumberCommand = value; }
    }

    public RelayCommand PrintCommand
    {
        get { return _printCommand; }
        private set { _printCommand = value; }
    }


    /// <summary>
    /// Listens to this view model's own notifications. Changing the area through the view or the Up
    /// and Down keys re-runs the table search, which also clears the order and item selections.
    /// </summary>
    private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Only a property named exactly "SelectedRestaurantArea" triggers a re-search, and only while an
        // area is selected.
        if (e.PropertyName == "SelectedRestaurantArea" && SelectedRestaurantArea != null)
        {
            RefreshSelectedRestaurantTable_ByTableCommand();
        }
    }

    //在wifi断开的情况下，update方法不能正常工作，设置这个方法每秒去更新datagrid
    private void _updateTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        RefreshTimestamp();
    }

    /// <summary>
    /// 刷新所有挂单的服务时间
    /// </summary>
    private void RefreshTimestamp()
    {
        foreach (var it in AllHangOrders)
        {
            var time = DateTime.Parse(it.Datetime);
            it.ServiceTime = (DateTime.Now.Subtract(time).TotalMinutes);
        }

        foreach (var restaurantTable in AllRestaurantTables)
        {
            if (!string.IsNullOrWhiteSpace(restaurantTable.Datetime))
            {
                var time = DateTime.Parse(restaurantTable.Datetime);
                restaurantTable.ServiceTime = Math.Round(DateTime.Now.Subtract(time).TotalMinutes, 1);
            }
        }
    }

    /// <summary>
    /// The change-table and merge commands each pair with can-execute methods that read
    /// IsChangeTable and IsMergeCash, so at most one of the two modes can be started.
    /// </summary>
    private void InitializeCommand_RestaurantTable()
    {
        SelectGetForTableNumberViewCommand = new RelayCommand(OnSelectGetForTableNumberViewCommandExecute);

        SelectTableCommand = new RelayCommand(RefreshSelectedRestaurantTable);
        StartChangeTableCommand = new RelayCommand(OnStartChangeTableCommandExecute, OnStartChangeTableCommandCanExecute);

        EndChangeTableCommand = new RelayCommand(OnEndChangeTableCommandExecute, OnEndChangeTableCommandCanExecute);
        CancelChangeTableCommand = new RelayCommand(OnCancelChangeTableCommandExecute, OnCancelChangeTableCommandCanExecute);

        StartMergeCashCommand = new RelayCommand(OnStartMergeCashCommandExecute, OnStartMergeCashCommandCanExecute);
        EndMergeCashCommand = new RelayCommand(OnEndMergeCashCommandExecute, OnEndMergeCashCommandCanExecute);
        CancelMergeCashCommand = new RelayCommand(OnCancelMergeCashCommandExecute, OnCancelMergeCashCommandCanExecute);

        TableHelpCommand = new RelayCommand(ShowTableHelp);
    }

    /// <summary>
    /// Reloads everything from the services and applies the current search. Order links must exist
    /// before the per-table roll-up, which matches orders to tables by reference.
    /// </summary>
    private void RefreshAll()
    {
        AllRestaurantTables = new ObservableCollection<RestaurantTable>(_restaurantTableService.GetAll());
        AllRestaurantAreas = new ObservableCollection<RestaurantArea>(_restaurantAreaService.GetAll());

        var hangOrdersTemp = _hangOrderService.RetrieveHangOrders();
        AllHangOrders.Clear();
        foreach (var hangOrderTemp in hangOrdersTemp)
        {
            var hangOrder = hangOrderTemp;
            // Orders are matched to a table by comparing the table Uid with the order's
            // TableIdStrings. An order without a match keeps null table and area, so it appears
            // only in unfiltered list views and never when TableNumber is set.
            var restaurantTable = AllRestaurantTables.FirstOrDefault(rt => rt.Uid == hangOrder.TableIdStrings);
            RestaurantArea restaurantArea = null;
            if (restaurantTable != null)
            {
                restaurantArea = AllRestaurantAreas.FirstOrDefault(ra => ra.Id == restaurantTable.RestaurantAreaId);
            }

            hangOrder.RestaurantArea = restaurantArea;
            hangOrder.RestaurantTable = restaurantTable;

            AllHangOrders.Add(hangOrder);
        }

        foreach (var restaurantArea in AllRestaurantAreas)
        {
            var area = restaurantArea;
            // Each area gets its own collection of the same table instances, chosen by
            // RestaurantAreaId.
            area.RestaurantTables = new ObservableCollection<RestaurantTable>(AllRestaurantTables.Where(rt => rt.RestaurantAreaId == area.Id).ToList());
        }

        //添加每个餐桌的挂单数据
        foreach (var restaurantTable in AllRestaurantTables)
        {
            // Tables without orders get null Datetime, 0 people and amount, and HasHangOrder
            // false. RefreshTimestamp then skips them.
            var currentHangOrders = AllHangOrders.Where(hr => hr.RestaurantTable == restaurantTable).ToList();
            restaurantTable.Datetime = currentHangOrders.Min(hangOrder => hangOrder.Datetime);
            restaurantTable.PeopleNum = currentHangOrders.Sum(hangOrder => hangOrder.PeopleNum);
            restaurantTable.TotalAmount = currentHangOrders.Sum(hangOrder => hangOrder.TotalAmount);
            restaurantTable.HasHangOrder = currentHangOrders.Count > 0;
        }
        //刷新小票后选择“制定的餐桌的”小票
        RefreshSelectedRestaurantTable_ByTableCommand();
    }

    /// <summary>
    /// 根据搜索条件刷新RestaurantTables和HangOrders
    /// </summary>
    private void RefreshSelectedRestaurantTable_ByTableCommand()
    {
        RestaurantTables.Clear();
        HangOrders.Clear();
        SelectedRestaurantTable = null;
        SelectedHangOrder = null;
        SelectedHangOrderItem = null;

        var allRestaurantTables = AllRestaurantTables.ToList();

        if (SelectedRestaurantArea != null)
        {
            allRestaurantTables = allRestaurantTables.FindAll(rt => rt.RestaurantAreaId == SelectedRestaurantArea.Id);
        }

        if (!string.IsNullOrWhiteSpace(TableNumber))
        {
            allRestaurantTables = allRestaurantTables.FindAll(rt => rt.Number.Contains(TableNumber));
        }

        allRestaurantTables.ForEach(rt => RestaurantTables.Add(rt));

        // The table selection was just cleared. The order list therefore has to be built before
        // choosing a table, and passing true keeps it from depending on that selection.
        RefreshSelectedRestaurantTable_ByListCommand(true);

        SelectedRestaurantTable = RestaurantTables.FirstOrDefault(r => r.HasHangOrder);
    }



    /// <summary>
    /// 根据AllHangOrders刷新HangOrders
    /// </summary>
    private void RefreshSelectedRestaurantTable_ByListCommand(bool e)
    {
        HangOrders.Clear();
        SelectedHangOrder = null;
        SelectedHangOrderItem = null;

        var allHangOrders = AllHangOrders.ToList();
        if (!e)
        {
            if (SelectedRestaurantArea != null)
            {
                allHangOrders = allHangOrders.FindAll(hr => (hr.RestaurantArea != null && hr.RestaurantArea == SelectedRestaurantArea));
            }
            if (SelectedRestaurantTable != null)
            {
                allHangOrders = allHangOrders.FindAll(hr => (hr.RestaurantTable != null && hr.RestaurantTable == SelectedRestaurantTable));
            }
        }

        if (!string.IsNullOrWhiteSpace(TableNumber))
        {
            allHangOrders =
                allHangOrders.FindAll(
                    hr => (hr.RestaurantTable != null && hr.RestaurantTable.Number.Contains(TableNumber)));
        }

        allHangOrders.ForEach(hr => HangOrders.Add(hr));
        HangOrders.OrderByDescending(r => r.ServiceTime);

        // The first order in the rebuilt list is selected together with its first item. An empty
        // list leaves both selections null.
        SelectedHangOrder = HangOrders.FirstOrDefault();
        if (SelectedHangOrder != null)
        {
            SelectedHangOrderItem = SelectedHangOrder.HangOrderItems.FirstOrDefault();
        }
        else
        {
            SelectedHangOrder = null;
        }
    }

    /// <summary>
    /// A Quantity of zero or less asks to delete the item. If the delete does not happen, the
    /// stored quantity is reloaded from _hangOrderItemService by Uid and written back. A positive
    /// quantity recomputes and saves the order totals.
    /// </summary>
    private void SelectedHangOrderItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        var hangOrderItem = sender as HangOrderItem;

        if (e.PropertyName == "Quantity")
        {
            if (hangOrderItem.Quantity <= 0)
            {
                if (!OnDeleteOrderItemCommandExecute(hangOrderItem))
                {
                    var hangOrderItemTemp = _hangOrderItemService.FindByUid(hangOrderItem.Uid);
                    hangOrderItem.Quantity = hangOrderItemTemp.Quantity;
                }
            }
            else
            {
                ModifyHangOrderItemTotalAmount(hangOrderItem);
            }
        }
    }

    /// <summary>
    /// Recomputes the owning order's totals from its items, saves them, then refreshes the table
    /// summary. Example: quantities 3 and 2 give TotalQuantity 5. HasHangOrder is not touched
    /// because the order still exists. Items whose order is not in AllHangOrders are ignored.
    /// </summary>
    private void ModifyHangOrderItemTotalAmount(HangOrderItem hangOrderItem)
    {
        if (hangOrderItem == null)
        {
            return;
        }

        var hangOrder = AllHangOrders.FirstOrDefault(ho => ho.Uid == hangOrderItem.HangOrderUid);
        if (hangOrder == null)
        {
            return;
        }

        hangOrder.TotalQuantity = hangOrder.HangOrderItems.Sum(d => d.Quantity);
        hangOrder.TotalOriginalAmount = hangOrder.HangOrderItems.Sum(d => d.SubOriginalAmount);
        _hangOrderService.SaveChanges(hangOrder);

        //更新RestaurantTable
        var rTable = hangOrder.RestaurantTable;
        if (rTable != null)
        {

            var currentHangOrders = AllHangOrders
                                    .Where(hr => hr.RestaurantTable == rTable)
                                    .ToList();

            rTable.Datetime = currentHangOrders.Min(hangOrderTemp => hangOrderTemp.Datetime);
            rTable.PeopleNum = currentHangOrders.Sum(hangOrderTemp => hangOrderTemp.PeopleNum);
            rTable.TotalAmount = currentHangOrders.Sum(hangOrderTemp => hangOrderTemp.TotalAmount);
        }
    }

    /// <summary>
    /// 按结账时的计价打印选中的挂单
    /// </summary>
    private void OnPrintCommandExecute()
    {
        Cart cart = ModelMapper.ToCart(SelectedHangOrder);
        SalesViewModel.RecalculateCart(cart);
        PrintService.GetInstance().PrintDocument(ModelMapper.ToTicket(cart));
    }

    private bool OnPrintCommandCanExecute()
    {
        return SelectedHangOrder != null;
    }

    /// <summary>
    /// Stops and disposes the timer before closing. Successed is not touched here; callers that
    /// hand out a result set it before calling.
    /// </summary>
    private void OnCloseCommandExecute()
    {
        _updateTimer.Stop();
        _updateTimer.Dispose();
        IsOpen = false;
    }

    #endregion

    #region 小票搜索转台和结账快捷键管理

    /// <summary>
    /// 当前选择的区域
    /// </summary>
    public RestaurantArea SelectedRestaurantArea
    {
        get { return _selectedRestaurantArea; }
        set
        {
            if (_selectedRestaurantArea != value)
            {
                _selectedRestaurantArea = value;
                RaisePropertyChanged(() => SelectedRestaurantArea);
            }
        }
    }

    /// <summary>
    /// 当前选择的餐桌
    /// </summary>
    public RestaurantTable SelectedRestaurantTable
    {
        get { return _selectedRestaurantTable; }
        set
        {
            if (_selectedRestaurantTable != value)
            {
                _selectedRestaurantTable = value;
                RaisePropertyChanged(() => SelectedRestaurantTable);
            }
        }
    }


    /// <summary>
    /// Turning change-table mode on forces IsMergeCash off and clears both tables, so the two modes
    /// exclude each other. Turning it off only clears the flag. The prompt text is re-raised
    /// because ChangeTableString depends on this flag.
    /// </summary>
    public bool IsChangeTable
    {
        get { return _isChangeTable; }
        set
        {
            if (_isChangeTable != value)
            {
                _isChangeTable = value;
                if (IsChangeTable)
                {
                    IsMergeCash = false;
                    FromRestaurantTable = null;
                    ToRestaurantTable = null;
                }
                RaisePropertyChanged(() => IsChangeTable);
                RaisePropertyChanged(() => ChangeTableString);
            }
        }
    }

    public RestaurantTable FromRestaurantTable
    {
        get { return _fromRestaurantTable; }
        set
        {
            if (_fromRestaurantTable != value)
            {
                _fromRestaurantTable = value;
                RaisePropertyChanged(() => FromRestaurantTable);
                RaisePropertyChanged(() => ChangeTableString);
            }
        }
    }

    public RestaurantTable ToRestaurantTable
    {
        get { return _toRestaurantTable; }
        set
        {
            if (_toRestaurantTable != value)
            {
                _toRestaurantTable = value;
                RaisePropertyChanged(() => ToRestaurantTable);
                RaisePropertyChanged(() => ChangeTableString);
            }
        }
    }

    /// <summary>
    /// Prompt for each stage: empty outside the mode, then a request for the source table, then
    /// "source to:", then "source to target".
    /// </summary>
    public string ChangeTableString
    {
        get
        {
            if (!IsChangeTable) return string.Empty;
            if (FromRestaurantTable == null) return "请选择起始餐桌。";
            if (ToRestaurantTable == null) return string.Format("将 {0} 转到：", FromRestaurantTable.Number);
            return string.Format("将 {0} 转到 {1}。", FromRestaurantTable.Number, ToRestaurantTable.Number);
        }
    }

    /// <summary>
    /// Mirror of IsChangeTable. Turning merge on switches change-table off and empties the table
    /// picks; that inner call does not come back here because it sets false.
    /// </summary>
    public bool IsMergeCash
    {
        get { return _isMergeCash; }
        set
        {
            if (_isMergeCash != value)
            {
                _isMergeCash = value;
                if (IsMergeCash)
                {
                    IsChangeTable = false;
                    SelectedRestaurantTables.Clear();
                }
                RaisePropertyChanged(() => IsMergeCash);
                RaisePropertyChanged(() => MergeCashString);
            }
        }
    }

    public ObservableCollection<RestaurantTable> SelectedRestaurantTables
    {
        get { return _selectedRestaurantTables; }
        set
        {
            if (_selectedRestaurantTables != value)
            {
                _selectedRestaurantTables = value;
                RaisePropertyChanged(() => SelectedRestaurantTables);
                RaisePropertyChanged(() => MergeCashString);
            }
        }
    }

    /// <summary>
    /// 合并结账
    /// </summary>
    public string MergeCashString
    {
        get
        {
            if (!IsMergeCash) return string.Empty;
            if (SelectedRestaurantTables.Count <= 0) return "请选择需要合并结账的餐桌";
            return string.Format("需要合并结账：{0}", string.Join("；", SelectedRestaurantTables.Select(rt => rt.Number).ToList()));
        }
    }

    public RelayCommand SelectGetForTableNumberViewCommand
    {
        get { return _selectGetForTableNumberViewCommand; }
        private set { _selectGetForTableNumberViewCommand = value; }
    }

    public RelayCommand SelectTableCommand
    {
        get { return _selectTableCommand; }
        private set { _selectTableCommand = value; }
    }

    public RelayCommand StartChangeTableCommand
    {
        get { return _startChangeTableCommand; }
        private set { _startChangeTableCommand = value; }
    }

    public RelayCommand EndChangeTableCommand
    {
        get { return _endChangeTableCommand; }
        private set { _endChangeTableCommand = value; }
    }

    public RelayCommand CancelChangeTableCommand
    {
        get { return _cancelChangeTableCommand; }
        private set { _cancelChangeTableCommand = value; }
    }

    public RelayCommand StartMergeCashCommand
    {
        get { return _startMergeCashCommand; }
        private set { _startMergeCashCommand = value; }
    }

    public RelayCommand EndMergeCashCommand
    {
        get { return _endMergeCashCommand; }
        private set { _endMergeCashCommand = value; }
    }

    public RelayCommand CancelMergeCashCommand
    {
        get { return _cancelMergeCashCommand; }
        private set { _cancelMergeCashCommand = value; }
    }

    public RelayCommand TableHelpCommand
    {
        get { return _tableHelpCommand; }
        private set { _tableHelpCommand = value; }
    }




    /// <summary>
    /// 为了弥补左右键的空缺
    /// </summary>
    public void OnTableKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.F1)
        {
            TableHelpCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.Key == Key.Up)
        {
            var currentSelectIndex = AllRestaurantAreas.IndexOf(SelectedRestaurantArea);
            if (currentSelectIndex > 0)
            {
                SelectedRestaurantArea = AllRestaurantAreas[currentSelectIndex - 1];
                return;
            }
        }
        else if (e.Key == Key.Down)
        {
            var currentSelectIndex = AllRestaurantAreas.IndexOf(SelectedRestaurantArea);
            if (currentSelectIndex < AllRestaurantAreas.Count - 1)
            {
                SelectedRestaurantArea = AllRestaurantAreas[currentSelectIndex + 1];
                return;
            }
        }
        else if (e.Key == Key.Left)
        {
            // Left and Right only move the selection among RestaurantTables. Picking a table for a
            // move or merge still goes through SelectTableCommand.
            var currentSelectIndex = RestaurantTables.IndexOf(SelectedRestaurantTable);
            if (currentSelectIndex > 0)
            {
                SelectedRestaurantTable = RestaurantTables[currentSelectIndex - 1];
                return;
            }
        }
        else if (e.Key == Key.Right)
        {
            var currentSelectIndex = RestaurantTables.IndexOf(SelectedRestaurantTable);
            if (currentSelectIndex < RestaurantTables.Count - 1)
            {
                SelectedRestaurantTable = RestaurantTables[currentSelectIndex + 1];
                return;
            }
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.D1)//↓组合键↓
        {
            SelectGetForListViewCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.D2)//↓组合键↓
        {
            SelectGetForTableNumberViewCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.A)//↓组合键↓
        {
            StartChangeTableCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.B)//↓组合键↓
        {
            StartMergeCashCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.Key == Key.Return)
        {
            if (IsMergeCash)
            {
                EndMergeCashCommand.Execute(null);
                e.Handled = true;
                return;
            }

            if (IsChangeTable)
            {
                EndChangeTableCommand.Execute(null);
                e.Handled = true;
                return;
            }
        }
        else if (e.Key == Key.Cancel || e.Key == Key.Escape)
        {
            if (IsMergeCash)
            {
                CancelMergeCashCommand.Execute(null);
                e.Handled = true;
                return;
            }

            if (IsChangeTable)
            {
                CancelChangeTableCommand.Execute(null);
                e.Handled = true;
                return;
            }

            CloseCommand.Execute(null);
        }

    }

    private void OnSelectGetForTableNumberViewCommandExecute()
    {
        RefreshGetForTableNumberView();
    }

    /// <summary>
    /// The content is null. Only the token says which view to show, and no list refresh is done
    /// here, unlike RefreshGetForListView.
    /// </summary>
    private void RefreshGetForTableNumberView()
    {
        Messenger.Default.Send(new NotificationMessage<object>(null, ViewKind.SelectGetForTableNumberView.ToString()));
    }

    /// <summary>
    /// 改变小条
    /// </summary>
    private void RefreshSelectedRestaurantTable()
    {
        if (IsChangeTable)
        {
            OnSelectTable(SelectedRestaurantTable);
            return;
        }

        if (IsMergeCash)
        {
            SelectTableForMergeCash(SelectedRestaurantTable);
            return;
        }

        if (AllHangOrders.Count(e => e.RestaurantTable == SelectedRestaurantTable) <= 0)
        {
            SelectedRestaurantTable = null;
            MessageBox.Show("该餐桌没有挂单。", "提示");
            return;
        }

        RefreshGetForListView(false);
    }

    /// <summary>
    /// The Clear after the setter also empties the picks when merge mode was already on, where the
    /// setter changes nothing.
    /// </summary>
    private void OnStartMergeCashCommandExecute()
    {
        IsMergeCash = true;
        SelectedRestaurantTables.Clear();
    }

    private bool OnStartMergeCashCommandCanExecute()
    {
        return !IsMergeCash && !IsChangeTable;
    }

    /// <summary>
    /// Gathers every order on each picked table, matching by table Uid rather than by reference. If
    /// none are found, it returns while merge mode stays on. Example: picked tables holding 2 and 1
    /// orders hand out 3 orders with MergeCash.
    /// </summary>
    private void OnEndMergeCashCommandExecute()
    {
        OperateHangOrders = new List<HangOrder>();
        foreach (var restaurantTableTemp in SelectedRestaurantTables)
        {
            var restaurantTable = restaurantTableTemp;
            OperateHangOrders.AddRange(AllHangOrders.Where(hr => hr.RestaurantTable != null && hr.RestaurantTable.Uid == restaurantTable.Uid).ToList());
        }
        if (OperateHangOrders.Count <= 0) return;

        HangOrderOperate = HangOrderOperateType.MergeCash;
        IsMergeCash = false;
        SelectedRestaurantTables.Clear();
        Successed = true;
        OnCloseCommandExecute();
    }

    private bool OnEndMergeCashCommandCanExecute()
    {
        // Merged checkout needs at least two tables.
        return IsMergeCash && SelectedRestaurantTables.Count > 1;
    }

    private void OnCancelMergeCashCommandExecute()
    {
        IsMergeCash = false;
        SelectedRestaurantTables.Clear();
    }

    private bool OnCancelMergeCashCommandCanExecute()
    {
        return IsMergeCash;
    }

    /// <summary>
    /// 多选餐桌合并结账
    /// </summary>
    /// <param name="restaurantTable"></param>
    private void SelectTableForMergeCash(RestaurantTable restaurantTable)
    {
        if (!IsMergeCash) return;
        if (restaurantTable == null) return;
        if (AllHangOrders.Count(hr => hr.RestaurantTable == restaurantTable) <= 0)
        {
            MessageBox.Show("该餐桌没有挂单，无需合并结账。", "提示");
            return;
        }

        if (SelectedRestaurantTables.Contains(restaurantTable))
        {
            SelectedRestaurantTables.Remove(restaurantTable);
        }
        else
        {
            SelectedRestaurantTables.Add(restaurantTable);
        }

        RaisePropertyChanged(() => MergeCashString);
    }

    /// <summary>
    /// Same reset as the IsChangeTable setter, repeated so it also applies when the flag was
    /// already on.
    /// </summary>
    private void OnStartChangeTableCommandExecute()
    {
        IsChangeTable = true;
        FromRestaurantTable = null;
        ToRestaurantTable = null;
    }

    private bool OnStartChangeTableCommandCanExecute()
    {
        return !IsMergeCash && !IsChangeTable;
    }

    /// <summary>
    /// Moves every order from the source table to the target. Each order takes the target's area,
    /// the table instance and a TableIds list holding only the target Id, and is saved one by one.
    /// The target summary is then recomputed over old and moved orders together. Example: a target
    /// holding 2 people receiving 4 shows 6. The source summary is reset directly to empty values
    /// before the mode is left.
    /// </summary>
    private void OnEndChangeTableCommandExecute()
    {
        var fromTableHangOrders = AllHangOrders.Where(hr => hr.RestaurantTable == FromRestaurantTable).ToList();
        fromTableHangOrders.ForEach(hr =>
        {
            hr.RestaurantArea = AllRestaurantAreas.FirstOrDefault(ra => ra.Id == ToRestaurantTable.RestaurantAreaId);
            hr.RestaurantTable = ToRestaurantTable;

            hr.TableIds = new List<long> { ToRestaurantTable.Id };
            _hangOrderService.SaveChanges(hr);
        });

        var hangOrdersTemp = AllHangOrders.Where(hr => hr.RestaurantTable == ToRestaurantTable).ToList();

        ToRestaurantTable.Datetime = hangOrdersTemp.Min(hr => hr.Datetime);
        ToRestaurantTable.PeopleNum = hangOrdersTemp.Sum(hr => hr.PeopleNum);
        ToRestaurantTable.TotalAmount = hangOrdersTemp.Sum(hr => hr.TotalAmount);
        ToRestaurantTable.HasHangOrder = true;

        FromRestaurantTable.Datetime = string.Empty;
        FromRestaurantTable.PeopleNum = 0;
        FromRestaurantTable.TotalAmount = 0;
        FromRestaurantTable.ServiceTime = 0;
        FromRestaurantTable.HasHangOrder = false;

        IsChangeTable = false;
        FromRestaurantTable = null;
        ToRestaurantTable = null;
    }

    private bool OnEndChangeTableCommandCanExecute()
    {
        // The source must still have orders and the target must be a different table. The target
        // may already hold orders, in which case they merge.
        return IsChangeTable
               && FromRestaurantTable != null
               && FromRestaurantTable.HasHangOrder
               && ToRestaurantTable != null
               && FromRestaurantTable != ToRestaurantTable;
    }

    private void OnCancelChangeTableCommandExecute()
    {
        IsChangeTable = false;
        FromRestaurantTable = null;
        ToRestaurantTable = null;
    }

    private bool OnCancelChangeTableCommandCanExecute()
    {
        return IsChangeTable;
    }

    /// <summary>
    /// 选择餐桌
    /// </summary>
    /// <param name="restaurantTable"></param>
    private void OnSelectTable(RestaurantTable restaurantTable)
    {
        if (!IsChangeTable || restaurantTable == null) return;

        if (FromRestaurantTable == null)
        {
            if (!restaurantTable.HasHangOrder)
            {
                MessageBox.Show("该餐桌没有挂单，无需转台。", "提示");
                return;
            }

            FromRestaurantTable = restaurantTable;
        }
        else if (FromRestaurantTable == restaurantTable)
        {
            FromRestaurantTable = null;
            ToRestaurantTable = null;
        }
        else if (ToRestaurantTable != null && ToRestaurantTable == restaurantTable)
        {
            ToRestaurantTable = null;
        }
        else
        {
            if (restaurantTable.HasHangOrder)
            {
                if (MessageBox.Show("该餐桌有挂单，确认转台，确认后会合并两张餐桌的挂单。", "提示",
                    MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            ToRestaurantTable = restaurantTable;
        }
    }

    /// <summary>
    /// Same publishing as ShowListHelp, with the "SearchShortKeys" key for the table view's
    /// shortcuts.
    /// </summary>
    protected void ShowTableHelp()
    {
        var vm = new MessageDialogViewModel(DialogCoordinator.Instance, "SearchShortKeys");
        Messenger.Default.Send(new NotificationMessage<object>(vm, MessageKey));
    }

    #endregion
}
