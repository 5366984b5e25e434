/*
 * Drives a table-opening window that attaches a pending order (HangOrder) to restaurant tables in
 * one of three modes: one table, one table that already has other orders, or several tables
 * sharing one order. The constructor loads areas, tables and existing orders through Update, which
 * links each order to its first table and area and totals each table's people, amount and earliest
 * start. UpdateRestaurantTables then filters the visible tables by selected area and typed number.
 * A one-second timer recomputes elapsed service minutes. Each saving path stores through the order
 * service, sets Successed and calls Close, which stops the timer and hides the window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows.Input;
using MahApps.Metro.Controls.Dialogs;
using GalaSoft.MvvmLight.Messaging;
using System.Timers;
using ToastNotifications.Messages;

internal sealed class TableMergeViewModel : SettingsViewModelBase
{
    #region 单例模式调用
    RestaurantService restaurantAreaBll;
    SqliteRecordStore restaurantTableBll;
    HangOrderService hangOrderBll;

    /// <summary>
    /// Built from the declaring type's full name plus a suffix, so it differs per class; ShowHelp
    /// sends its dialog under this key.
    /// </summary>
    public static readonly string MessageKey = System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName + ".HangOrder_Change";
    #endregion

    public TableMergeViewModel(IDialogCoordinator instance, HangOrder hangOrder)
        : base(instance)
    {
        // The order being placed is stored before Update runs, since the later save paths write
        // table ids and guest details onto this same object.
        this.HangOrder = hangOrder;

        restaurantAreaBll = RestaurantService.GetInstance();
        restaurantTableBll = SqliteRecordStore.GetInstance();
        hangOrderBll = HangOrderService.GetInstance();

        SearchTableNumberCommand = new RelayCommand(() => Search());
        // CanMerge requires the multi-table mode and at least two chosen tables, so the command
        // stays disabled with zero or one.
        MergeTableCommand = new RelayCommand(() => Merge(), () => CanMerge());
        CloseCommand = new RelayCommand(() => Close());
        HelpCommand = new RelayCommand(() => ShowHelp());
        SingleTableAddCommand = new RelayCommand(() => SingleTableAdd(), () => CanSingleTableAdd());
        SingleTableMultiOrderAddCommand = new RelayCommand(() => SingleTableMultiOrderAdd(), () => CanSingleTableMultiOrderAdd());
        // Generic command: the table passed as parameter is toggled in or out of the selection
        // rather than saved.
        MultiTableSingleOrderAddCommand = new RelayCommand<RestaurantTable>(t => MultiTableSingleOrderAdd(t), t => CanMultiTableSingleOrderAdd(t));

        // Starting in single-table mode: the setter turns the other two modes off and clears any
        // selection.
        this.IsSingleTable = true;
        // Update loads everything and preselects the first free table; if no area or table exists
        // it warns and calls Close instead.
        Update();

        // Every property change reaches this handler, but it acts only on a TableNumber change
        // while an area is selected.
        PropertyChanged += new PropertyChangedEventHandler(RestaurantTableChanged);

        #region 更新就餐时间
        // Fires every 1000 ms on a timer thread, recomputing service minutes for all orders and
        // tables.
        timer = new Timer(1000);
        timer.Elapsed += new ElapsedEventHandler(RestaurantTableChanged);
        timer.Start();
        #endregion


    }

    #region 属性
    string tableNumber;
    public string TableNumber
    {
        get { return tableNumber; }
        set
        {
            if (tableNumber != value)
            {
                tableNumber = value;
                RaisePropertyChanged(() => TableNumber);
            }
        }
    }

    ObservableCollection<RestaurantArea> allRestaurantAreas = new ObservableCollection<RestaurantArea>();
    public ObservableCollection<RestaurantArea> AllRestaurantAreas
    {
        get { return allRestaurantAreas; }
        set
        {
            if (allRestaurantAreas != value)
            {
                allRestaurantAreas = value;
                RaisePropertyChanged(() => AllRestaurantAreas);
            }
        }
    }

    ObservableCollection<RestaurantTable> allRestaurantTables = new ObservableCollection<RestaurantTable>();
    public ObservableCollection<RestaurantTable> AllRestaurantTables
    {
        get { return allRestaurantTables; }
        set
        {
            if (allRestaurantTables != value)
            {
                allRestaurantTables = value;
                RaisePropertyChanged(() => AllRestaurantTables);
            }
        }
    }

    ObservableCollection<RestaurantTable> restaurantTables = new ObservableCollection<RestaurantTable>();
    public ObservableCollection<RestaurantTable> RestaurantTables
    {
        get { return restaurantTables; }
        set
        {
            if (restaurantTables != value)
            {
                restaurantTables = value;
                RaisePropertyChanged(() => RestaurantTables);
            }
        }
    }

    ObservableCollection<HangOrder> allHangOrders = new ObservableCollection<HangOrder>();
    public ObservableCollection<HangOrder> AllHangOrders
    {
        get { return allHangOrders; }
        set
        {
            if (allHangOrders != value)
            {
                allHangOrders = value;
                RaisePropertyChanged(() => AllHangOrders);
            }
        }
    }

    ObservableCollection<HangOrder> hangOrders = new ObservableCollection<HangOrder>();
    public ObservableCollection<HangOrder> HangOrders
    {
        get { return hangOrders; }
        set
        {
            if (hangOrders != value)
            {
                hangOrders = value;
                RaisePropertyChanged(() => HangOrders);
            }
        }
    }

    HangOrder hangOrder;
    /// <summary>
    /// 挂单头
    /// </summary>
    public HangOrder HangOrder
    {
        get { return hangOrder; }
        set
        {
            if (hangOrder != value)
            {
                hangOrder = value;
                RaisePropertyChanged(() => HangOrder);
            }
        }
    }

    RestaurantArea selectedRestaurantArea;
    public RestaurantArea SelectedRestaurantArea
    {
        get { return selectedRestaurantArea; }
        set
        {
            if (selectedRestaurantArea != value)
            {
                selectedRestaurantArea = value;
                RaisePropertyChanged(() => SelectedRestaurantArea);
            }
        }
    }

    RestaurantTable selectedRestaurantTable;
    public RestaurantTable SelectedRestaurantTable
    {
        get { return selectedRestaurantTable; }
        set
        {
            if (selectedRestaurantTable != value)
            {
                selectedRestaurantTable = value;
                RaisePropertyChanged(() => SelectedRestaurantTable);
            }
        }
    }

    /// <summary>
    /// Holds the tables chosen in multi-table mode; it is changed in place by ToggleTableSelection
    /// and cleared on every mode change.
    /// </summary>
    ObservableCollection<RestaurantTable> selectedRestaurantTables = new ObservableCollection<RestaurantTable>();
    public ObservableCollection<RestaurantTable> SelectedRestaurantTables
    {
        get { return selectedRestaurantTables; }
        set
        {
            if (selectedRestaurantTables != value)
            {
                selectedRestaurantTables = value;
                RaisePropertyChanged(() => SelectedRestaurantTablesString);
                RaisePropertyChanged(() => SelectedRestaurantTable);
            }
        }
    }
    /// <summary>
    /// 已选餐桌号
    /// </summary>
    public string SelectedRestaurantTablesString
    {
        get
        {
            // Joins chosen table numbers with a full-width comma, e.g. tables A1 and A2 give
            // 已选：A1，A2; an empty selection gives just the prefix.
            return "已选：" + String.Join("，", SelectedRestaurantTables.Select(t => t.Number).ToList());
        }
    }

    bool isSingleTable;
    public bool IsSingleTable
    {
        get { return isSingleTable; }
        set
        {
            if (isSingleTable != value)
            {
                isSingleTable = value;

                // Turning this mode on switches the other two off; turning it off leaves them as
                // they are, so all three can be false together.
                if (IsSingleTable)
                {
                    this.IsSingleTableMultiOrder = false;
                    this.IsMultiTableSingleOrder = false;
                }

                // The selection is cleared on every change of mode, on or off, so tables picked in
                // one mode never carry into another.
                SelectedRestaurantTables.Clear();
                RaisePropertyChanged(() => IsSingleTable);
            }
        }
    }

    bool isSingleTableMultiOrder;
    public bool IsSingleTableMultiOrder
    {
        get { return isSingleTableMultiOrder; }
        set
        {
            if (isSingleTableMultiOrder != value)
            {
                isSingleTableMultiOrder = value;

                if (IsSingleTableMultiOrder)
                {
                    this.IsSingleTable = false;
                    this.IsMultiTableSingleOrder = false;
                }

                SelectedRestaurantTables.Clear();
                RaisePropertyChanged(() => IsSingleTableMultiOrder);
            }
        }
    }

    bool isMultiTableSingleOrder;
    public bool IsMultiTableSingleOrder
    {
        get { return isMultiTableSingleOrder; }
        set
        {
            if (isMultiTableSingleOrder != value)
            {
                isMultiTableSingleOrder = value;

                if (IsMultiTableSingleOrder)
                {
                    this.IsSingleTableMultiOrder = false;
                    this.IsSingleTable = false;
                }

                SelectedRestaurantTables.Clear();
                RaisePropertyChanged(() => IsMultiTableSingleOrder);
                // After clearing, the summary text is raised again here so it no longer lists the
                // dropped tables.
                RaisePropertyChanged(() => SelectedRestaurantTablesString);
            }
        }
    }


    #endregion

    #region 命令
    RelayCommand helpCommand;
    /// <summary>
    /// Gets the HelpCommand.
    /// </summary>
    public RelayCommand HelpCommand
    {
        get { return helpCommand; }
        private set { helpCommand = value; }
    }

    RelayCommand searchTableNumberCommand;
    /// <summary>
    /// Gets the SearchTableNumberCommand.
    /// </summary>
    public RelayCommand SearchTableNumberCommand
    {
        get { return searchTableNumberCommand; }
        private set { searchTableNumberCommand = value; }
    }

    RelayCommand mergeTableCommand;
    /// <summary>
    /// Gets the MergeTableCommand.
    /// </summary>
    public RelayCommand MergeTableCommand
    {
        get { return mergeTableCommand; }
        private set { mergeTableCommand = value; }
    }

    RelayCommand singleTableAddCommand;
    /// <summary>
    /// Gets the SingleTableAddCommand.
    /// </summary>
    public RelayCommand SingleTableAddCommand
    {
        get { return singleTableAddCommand; }
        private set { singleTableAddCommand = value; }
    }

    RelayCommand singleTableMultiOrderAddCommand;
    /// <summary>
    /// Gets the SingleTableMultiOrderAddCommand.
    /// </summary>
    public RelayCommand SingleTableMultiOrderAddCommand
    {
        get { return singleTableMultiOrderAddCommand; }
        private set { singleTableMultiOrderAddCommand = value; }
    }

    RelayCommand<RestaurantTable> multiTableSingleOrderAddCommand;
    /// <summary>
    /// Gets the MultiTableSingleOrderAddCommand.
    /// </summary>
    public RelayCommand<RestaurantTable> MultiTableSingleOrderAddCommand
    {
        get { return multiTableSingleOrderAddCommand; }
        private set { multiTableSingleOrderAddCommand = value; }
    }




    RelayCommand closeCommand;
    /// <summary>
    /// Gets the CloseCommand.
    /// </summary>
    public RelayCommand CloseCommand
    {
        get { return closeCommand; }
        private set { closeCommand = value; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Created in the constructor and stopped and disposed only by Close.
    /// </summary>
    Timer timer;
    /// <summary>
    /// Timer adapter: ignores the event data and runs the parameterless refresh.
    /// </summary>
    void RestaurantTableChanged(object obj, ElapsedEventArgs e)
    {
        RestaurantTableChanged();
    }
    void RestaurantTableChanged()
    {
        #region 更新服务时间列表
        // Each order's Datetime is parsed again on every tick; a string DateTime.Parse cannot read
        // makes it throw. Order ServiceTime is left unrounded.
        foreach (var item in AllHangOrders)
        {
            DateTime time = DateTime.Parse(item.Datetime);
            item.ServiceTime = (DateTime.Now).Subtract(time).TotalMinutes;
        }
        foreach (var item in AllRestaurantTables)
        {
            // Tables with no orders get a null Datetime from Update, since Min over no strings
            // gives null, so they are skipped and keep their previous ServiceTime. Example: a
            // table opened 12.34 minutes ago shows 12.3.
            if (!String.IsNullOrWhiteSpace(item.Datetime))
            {
                DateTime time = DateTime.Parse(item.Datetime);
                item.ServiceTime = Math.Round((DateTime.Now).Subtract(time).TotalMinutes, 1);
            }
        }
        #endregion


    }
    void RestaurantTableChanged(object obj, PropertyChangedEventArgs e)
    {
        // PropertyName is compared as a literal string, so renaming TableNumber stops this
        // refresh; with no area chosen, typing does nothing until Search runs.
        if (e.PropertyName == "TableNumber" && SelectedRestaurantArea != null)
        {
            UpdateRestaurantTables();
        }
    }

    void Update()
    {
        #region 更新已启用的餐桌
        // New collections replace the old ones, raising change notifications for the bound lists.
        AllRestaurantTables = new ObservableCollection<RestaurantTable>(restaurantTableBll.GetAll());
        #endregion

        #region 更新餐厅区域
        AllRestaurantAreas = new ObservableCollection<RestaurantArea>(restaurantAreaBll.GetAll());
        //z 如果没有启用的餐厅区域或者餐桌，则弹窗提示并关闭
        if (AllRestaurantAreas.Count <= 0 || AllRestaurantTables.Count <= 0)
        {
            notifier.ShowWarning("没有启用的餐厅区域或者餐桌，无法进行开台操作！请到系统设置进行相关设置！");
            Close();
            return;
        }
        #endregion

        #region 更新所有挂单头
        var allHangOrders = hangOrderBll.GetAll();

        AllHangOrders.Clear();

        foreach (var item in allHangOrders)
        {
            // An order is linked only to its first table id; with no ids, FirstOrDefault gives 0,
            // which matches a table only if one has Id 0.
            var restaurantTable = AllRestaurantTables.FirstOrDefault(t => t.Id == item.TableIds.FirstOrDefault());
            RestaurantArea restaurantArea = null;
            if (restaurantTable != null)
            {
                // The area stays null when the order's table is not among the loaded tables.
                restaurantArea = AllRestaurantAreas.FirstOrDefault(t => t.Id == restaurantTable.RestaurantAreaId);
            }

            item.RestaurantArea = restaurantArea;
            item.RestaurantTable = restaurantTable;
            AllHangOrders.Add(item);
        }
        #endregion

        #region 更新餐厅区域里的餐桌，以及最早开台时间，总就餐人数，总消费金额，是否有挂单

        foreach (var area in AllRestaurantAreas)
        {
            // Each area gets a fresh collection of just its own tables, matched by
            // RestaurantAreaId.
            area.RestaurantTables = new ObservableCollection<RestaurantTable>(AllRestaurantTables.Where(t => t.RestaurantAreaId == area.Id).ToList());
        }

        foreach (RestaurantTable restaurantTable in AllRestaurantTables)
        {
            // Matches every table id of each order, so a table in a multi-table order also counts
            // that order's people and amount. Example: orders of 2 and 3 people on one table give
            // PeopleNum 5.
            var hangOrders = AllHangOrders.Where(t => t.TableIds.Contains(restaurantTable.Id)).ToList();
            // Takes the smallest string by string comparison, which is the earliest time only when
            // all values share one sortable format.
            restaurantTable.Datetime = hangOrders.Min(t => t.Datetime);
            restaurantTable.PeopleNum = hangOrders.Sum(t => t.PeopleNum);
            restaurantTable.TotalAmount = hangOrders.Sum(t => t.TotalAmount);
            restaurantTable.HasHangOrder = hangOrders.Count > 0;

        }

        #endregion

        UpdateRestaurantTables();
    }

    void UpdateRestaurantTables()
    {
        #region 更新餐桌列表
        // Clears the visible lists and selection first, then rebuilds from AllRestaurantTables
        // filtered by area and by a case-sensitive substring of the table number.
        RestaurantTables.Clear();
        HangOrders.Clear();

        SelectedRestaurantTable = null;

        List<RestaurantTable> list = AllRestaurantTables.ToList();
        if (SelectedRestaurantArea != null)
        {
            list = list.FindAll(t => t.RestaurantAreaId == SelectedRestaurantArea.Id);
        }

        if (!String.IsNullOrWhiteSpace(TableNumber))
        {
            list = list.FindAll(t => t.Number.Contains(TableNumber));
        }

        list.ForEach(t => RestaurantTables.Add(t));
        // Preselects the first table without an order; if every shown table is busy the selection
        // stays null, which disables both single-table commands.
        SelectedRestaurantTable = RestaurantTables.FirstOrDefault(t => t.HasHangOrder == false);
        #endregion
    }

    public void ToggleTableSelection(RestaurantTable restaurantTable)
    {
        //z 若该餐桌已挂单（已开台）时，弹窗提示不能进行此操作
        if (AllHangOrders.Where(t => t.TableIds.Contains(restaurantTable.Id)).Count() > 0)
        {
            notifier.ShowWarning("该餐桌已挂单，不能进行此操作！");
            return;
        }

        // Acts as a toggle: a second click on the same table removes it.
        if (SelectedRestaurantTables.Contains(restaurantTable))
        {
            SelectedRestaurantTables.Remove(restaurantTable);
        }
        else
        {
            SelectedRestaurantTables.Add(restaurantTable);
        }
        // The collection is changed in place, so the summary text must be raised explicitly.
        RaisePropertyChanged(() => SelectedRestaurantTablesString);
    }

    private void SingleTableAdd()
    {
        // The command's CanExecute has already required a selected table here.
        RestaurantTable restaurantTable = SelectedRestaurantTable;
        var restaurantArea = AllRestaurantAreas.FirstOrDefault(t => t.Id == restaurantTable.RestaurantAreaId);

        // The count of existing orders on this table picks the path: 0 opens a new order, 1 offers
        // merging into it, more than 1 warns that the table is busy.
        int num = AllHangOrders.Count(t => t.TableIds.Contains(restaurantTable.Id));
        if (num == 1)
        {
            //z 该餐桌有挂单， 若点击“合台操作”， 弹窗提示是否合台： 是否与现有的挂单 合台？  选“是”则与现有挂单合台， 选 “否“则点击“单台开台”
            var result = MessageBox.Show("是否与现有的挂单 合台？", "合台操作", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Yes);
            // Yes copies this window's items into the existing order and saves it; No falls back
            // to opening a separate order on the same table; Cancel does nothing.
            if (result == MessageBoxResult.Yes)
            {
                //合台操作：增加关联表
                var hangOrder = AllHangOrders.FirstOrDefault(t => t.TableIds.Contains(restaurantTable.Id));

                //增加对应关系
                foreach (var item in this.HangOrder.HangOrderItems)
                {
                    hangOrder.HangOrderItems.Add(item);
                }

                // Totals are recomputed over the whole combined list, e.g. existing quantities of
                // 2 plus 3 added give TotalQuantity 5.
                hangOrder.TotalQuantity = hangOrder.HangOrderItems.Sum(t => t.Quantity);
                hangOrder.TotalOriginalAmount = hangOrder.HangOrderItems.Sum(t => t.SubOriginalAmount);

                // Only the existing order is saved on this path.
                hangOrderBll.Save(hangOrder);

                this.Successed = true;
                Close();
            }
            else if (result == MessageBoxResult.No)
            {
                //单台开台
                SelectedOrderPeopleNumAndOthers();
            }
        }
        else if (num > 1)
        {
            // OK on the busy warning still opens a separate order on this table; Cancel, the
            // default button, does nothing.
            var result = MessageBox.Show("该餐桌太忙，请更换其他餐桌！", "提示信息", MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel);
            //单台开台
            if (result == MessageBoxResult.OK)
            {
                SelectedOrderPeopleNumAndOthers();
            }
        }
        else
        {
            //点击“单台开台”， 时 选择菜式规格界面 弹窗  用餐人数，备注，定席名称
            GuiderDialog dialog = new GuiderDialog(MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance)
            {
                Title = "【" + restaurantArea.Name + "-" + restaurantTable.Number,
            };
            // The dialog is handed to a messenger receiver under the people-count token, and its
            // Successed flag and fields are read as soon as Send returns.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(dialog, MessageToken.HangOrderAdd_PeopleNum.ToString()));

            if (dialog.Successed)
            {
                HangOrder.PeopleNum = dialog.PeopleNum;
                HangOrder.Named = dialog.Named;
                HangOrder.Remarks = dialog.Remarks;
                // Binds the order to exactly this one table, replacing any ids it had.
                HangOrder.TableIds = new List<Int64>() { restaurantTable.Id };

                hangOrderBll.Save(HangOrder);
                this.Successed = true;
                Close();
            }
        }

    }

    /// <summary>
    /// Same steps as the zero-order branch of SingleTableAdd, used when the table already has
    /// orders so a further separate order is opened on it.
    /// </summary>
    private void SelectedOrderPeopleNumAndOthers()
    {
        RestaurantTable restaurantTable = SelectedRestaurantTable;
        var restaurantArea = AllRestaurantAreas.FirstOrDefault(t => t.Id == restaurantTable.RestaurantAreaId);

        GuiderDialog dialog = new GuiderDialog(MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance)
        {
            Title = "【" + restaurantArea.Name + "-" + restaurantTable.Number,
        };
        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(dialog, MessageToken.HangOrderAdd_PeopleNum.ToString()));

        if (dialog.Successed)
        {
            HangOrder.PeopleNum = dialog.PeopleNum;
            HangOrder.Named = dialog.Named;
            HangOrder.Remarks = dialog.Remarks;
            HangOrder.TableIds = new List<Int64>() { restaurantTable.Id };

            hangOrderBll.Save(HangOrder);
            this.Successed = true;
            Close();
        }
    }

    private void MultiTableSingleOrderAdd()
    {
        // A copy is taken so the checks and the saved ids use one snapshot of the selection.
        var list = SelectedRestaurantTables.ToList();
        foreach (var selectedRestaurantTable in list)
        {
            var sNum = AllHangOrders.Count(t => t.TableIds.Contains(selectedRestaurantTable.Id));
            // If any chosen table already has an order, nothing is saved and the window stays
            // open.
            if (sNum > 0)
            {
                //z 该餐桌已挂单（已开台）时，弹窗提示不能进行此操作
                notifier.ShowWarning("该餐桌已挂单，不能进行此操作！");
                return;
            }
        }

        // The order lists every chosen table id, in the order the tables were selected.
        HangOrder.TableIds = list.Select(t => t.Id).ToList(); ;

        hangOrderBll.Save(HangOrder);

        this.Successed = true;
        Close();
    }

    protected void ShowHelp()
    {
        // Builds a help dialog with a fixed topic title and sends it under MessageKey; no result
        // is checked.
        MessageDialogViewModel dialog = new MessageDialogViewModel(MahApps.Metro.Controls.Dialogs.DialogCoordinator.Instance, "收银-开单窗口");

        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<NotificationMessage<object>>(new NotificationMessage<object>(dialog, MessageKey));
    }

    #endregion

    public void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
        // F1 and the four arrow keys are checked first and return early; arrow keys are not marked
        // Handled, so the focused control still receives them.
        if (e.Key == Key.F1)
        {
            this.HelpCommand.Execute(null);
            e.Handled = true;
            return;
        }
        else if (e.Key == Key.Up)
        {
            // IndexOf gives -1 when no area is selected: Up then does nothing and Down selects the
            // first area. Changing the area here does not by itself refilter tables, as the change
            // handler reacts only to TableNumber.
            int index = AllRestaurantAreas.IndexOf(SelectedRestaurantArea);
            if (index > 0)
            {
                this.SelectedRestaurantArea = AllRestaurantAreas[index - 1];
            }
            return;
        }
        else if (e.Key == Key.Down)
        {
            int index = AllRestaurantAreas.IndexOf(SelectedRestaurantArea);
            if (index < AllRestaurantAreas.Count - 1)
            {
                this.SelectedRestaurantArea = AllRestaurantAreas[index + 1];
            }
            return;
        }
        else if (e.Key == Key.Left)
        {
            // Same stepping over the visible tables; with none selected, Right picks the first
            // one.
            int index = RestaurantTables.IndexOf(SelectedRestaurantTable);
            if (index > 0)
            {
                this.SelectedRestaurantTable = RestaurantTables[index - 1];
            }
            return;
        }
        else if (e.Key == Key.Right)
        {
            int index = RestaurantTables.IndexOf(SelectedRestaurantTable);
            if (index < RestaurantTables.Count - 1)
            {
                this.SelectedRestaurantTable = RestaurantTables[index + 1];
            }
            return;
        }

        // Ctrl+1, Ctrl+2 and Ctrl+3 on the top row switch modes; the mode setters turn the others
        // off.
        if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.D1)
        {
            IsSingleTable = true;
            e.Handled = true;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.D2)
        {
            IsSingleTableMultiOrder = true;
            e.Handled = true;
        }
        else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.D3)
        {
            IsMultiTableSingleOrder = true;
            e.Handled = true;
        }
        else if (e.Key == Key.Enter)
        {
            // Enter runs the merge command only in multi-table mode; in other modes it is left
            // unhandled.
            if (this.IsMultiTableSingleOrder)
            {
                MergeTableCommand.Execute(null);
                e.Handled = true;
            }

        }
    }

    private void Search()
    {
        // Reruns the filter with the current TableNumber and selected area.
        UpdateRestaurantTables();
    }

    /// <summary>
    /// 能否合台操作
    /// </summary>
    /// <returns></returns>
    private bool CanMerge()
    {
        return IsMultiTableSingleOrder && SelectedRestaurantTables.Count > 1;
    }

    private void Merge()
    {
        MultiTableSingleOrderAdd();
    }

    private void Close()
    {
        // Close can be reached from Update while the constructor is still running, before the
        // timer exists, so the null check is needed.
        if (timer != null)
        {
            timer.Stop();
            timer.Dispose();
        }
        // Closing only clears IsOpen; Successed, set before Close on the saving paths, remains as
        // the result.
        this.IsOpen = false;
    }

    /// <summary>
    /// 能否进行单台开台
    /// </summary>
    /// <returns></returns>
    private bool CanSingleTableAdd()
    {
        // Both single-table commands also need a highlighted table, which UpdateRestaurantTables
        // preselects as the first free visible one.
        return IsSingleTable && SelectedRestaurantTable != null;
    }

    /// <summary>
    /// 能否进行单台多单
    /// </summary>
    /// <returns></returns>
    private bool CanSingleTableMultiOrderAdd()
    {
        return IsSingleTableMultiOrder && SelectedRestaurantTable != null;
    }

    /// <summary>
    /// 进行单台多单
    /// </summary>
    private void SingleTableMultiOrderAdd()
    {
        // Skips the merge prompt and opens a separate order on the highlighted table when the
        // guest dialog succeeds.
        SelectedOrderPeopleNumAndOthers();
    }


    /// <summary>
    /// 能否进行合台操作
    /// </summary>
    /// <returns></returns>
    private bool CanMultiTableSingleOrderAdd(RestaurantTable restaurantTable)
    {
        return IsMultiTableSingleOrder && restaurantTable != null;
    }

    /// <summary>
    /// 选择或取消选择合台的餐桌
    /// </summary>
    private void MultiTableSingleOrderAdd(RestaurantTable restaurantTable)
    {
        // In multi-table mode a table click only toggles it; saving happens later through Merge or
        // Enter.
        ToggleTableSelection(restaurantTable);
    }

    public enum MessageToken
    {
        /// <summary>
        /// Tokens are sent as member names via ToString, so renaming a member changes the token a
        /// receiver must match.
        /// </summary>
        HangOrderAdd_PeopleNum = 0,
        UnSelectedTables = 1,
    }
}
