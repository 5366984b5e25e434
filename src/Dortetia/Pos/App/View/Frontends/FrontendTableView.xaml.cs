/*
 * Runs the main sales table as a user control over its own SalesViewModel, built with the
 * arguments (DialogCoordinator.Instance, 0, null). Grid events drive the view model's edit command
 * and a shared right-click menu. Shortcut notifications forwarded through the MvvmLight default
 * Messenger are dispatched by their text. Most of them open a modal dialog owned by the main
 * window, with its view model taken from the message content, and then put focus back on an entry
 * box; a few only move focus. The registration is made in the constructor, renewed on every Loaded
 * and dropped on Unloaded, and each Loaded also reloads the view model's categories.
 */
using App.Customers;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dortetia.Pos.App.View.Balances;
using Dortetia.Pos.App.View.Customers;
using Dortetia.Pos.App.View.Guiders;
using Dortetia.Pos.App.View.Handovers;
using Dortetia.Pos.App.View.HangOrders;
using Dortetia.Pos.App.View.Products;
using Dortetia.Pos.App.View.StockFlows;
using Dortetia.Pos.App.View.Stocks;
using Dortetia.Pos.App.View.SystemSettings;
using Dortetia.Pos.App.View.Tickets;
using static Dortetia.Pos.App.View.Products.ProductSearchView;

namespace Dortetia.Pos.App.View.Frontends
{
    /// <summary>
    /// FrontendTableView.xaml 的交互逻辑
    /// </summary>
    public partial class FrontendTableView : UserControl
    {
        /// <summary>
        /// viewModel用于绑定数据
        /// </summary>
        private SalesViewModel _viewModel;
        /// <summary>
        /// Built once and shared by every row; the right-click handler attaches this instance to
        /// the selected row's container.
        /// </summary>
        private ContextMenu _itemContextMenu = null;
        /// <summary>
        /// 零售表主页面构造
        /// </summary>
        internal FrontendTableView()
        {
            // Must run first, because ItemsGrid and the text boxes are connected here and are used
            // immediately below.
            InitializeComponent();

            this.Loaded += FrontendTableView_Loaded;
            this.Unloaded += FrontendTableView_Unloaded;

            //双击条目触发编辑方法
            this.ItemsGrid.SelectionChanged += FrontendTableView_SelectionChanged;
            // Double-clicking a selected row runs the edit command. Right-button preview attaches
            // the shared context menu before the grid's own right-click handling.
            this.ItemsGrid.MouseDoubleClick += FrontendTableView_MouseDoubleClick;
            this.ItemsGrid.PreviewMouseRightButtonDown += FrontendTableView_PreviewMouseRightButtonDown;

            //此消息用于转发MainWindow的快捷键消息
            Messenger.Default.Register<NotificationMessage<object>>(this, FrontendTableView_Recieved);

            // Unlike the return window, this control always builds its own view model and passes 0
            // as the second argument.
            _viewModel = new SalesViewModel(DialogCoordinator.Instance, 0, null);
            this.DataContext = _viewModel;

            // Must follow the _viewModel assignment, because each menu item reads its command from
            // _viewModel.
            FrontendTableView_InitContextMenu();
        }

        /// <summary>
        /// Three separate MenuItem objects are created through one reassigned variable. Their
        /// enabled state follows each bound command's CanExecute. The Ctrl shortcuts in the headers
        /// are display text, not key bindings.
        /// </summary>
        private void FrontendTableView_InitContextMenu()
        {
            //订单条目右键菜单
            _itemContextMenu = new ContextMenu();
            MenuItem itemQg = new MenuItem();
            itemQg.Header = "修改商品(Ctrl+E)";
            itemQg.Command = _viewModel.EditItemCommand;
            _itemContextMenu.Items.Add(itemQg);

            itemQg = new MenuItem();
            itemQg.Header = "删除商品(Ctrl+D)";
            itemQg.Command = _viewModel.DeleteItemCommand;
            _itemContextMenu.Items.Add(itemQg);

            itemQg = new MenuItem();
            itemQg.Header = "清空购物车(Ctrl+C)";
            itemQg.Command = _viewModel.ClearCommand;
            _itemContextMenu.Items.Add(itemQg);
        }

        private void FrontendTableView_Loaded(object sender, RoutedEventArgs e)
        {
            //初始化收银界面加载执行动作方法
            BarcodeTextBox.Focus();
            // Registers again after an unload; dropping any existing registration first avoids
            // duplicate delivery.
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
            Messenger.Default.Register<NotificationMessage<object>>(this, FrontendTableView_Recieved);
            // Runs on every Loaded, so categories are fetched again each time the control is
            // shown, not only once.
            _viewModel.LoadCategories();
        }

        private void FrontendTableView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloaded drops every NotificationMessage registration for this control; Loaded
            // registers again when the control is shown again.
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        /// <summary>
        /// 右键选中条目触发右键菜单
        /// </summary>
        private void FrontendTableView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // SelectedIndex is read when the preview event fires; -1 means no selection, so no
            // menu is attached.
            if (ItemsGrid.SelectedIndex == -1) return;
            // ContainerFromIndex gives null when the selected row has no generated container, for
            // example when it is virtualized away off screen; the next check covers that.
            DataGridRow row = (DataGridRow)ItemsGrid.ItemContainerGenerator.ContainerFromIndex(ItemsGrid.SelectedIndex);
            if (row == null) return;
            row.ContextMenu = _itemContextMenu;
        }

        /// <summary>
        /// 双击进入修改商品界面
        /// </summary>
        private void FrontendTableView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ItemsGrid.SelectedIndex == -1) return;
            // Executes the edit command directly with a null parameter, without checking
            // CanExecute, whenever some row is selected.
            _viewModel.EditItemCommand.Execute(null);
        }

        /// <summary>
        /// 选中条目时滚动窗口到选中项
        /// </summary>
        private void FrontendTableView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ItemsGrid.SelectedItem != null)
            {
                // Scrolls so that a selection made by keyboard or by the view model beyond the
                // visible rows stays on screen.
                ItemsGrid.ScrollIntoView(ItemsGrid.SelectedItem);
            }
        }

        /// <summary>
        /// 订阅的信息事件,用于主窗口传过来的信息源
        /// </summary>
        private void FrontendTableView_Recieved(NotificationMessage<object> e)
        {
            // Messages without text are ignored. Every matching branch below returns, so each
            // message triggers at most one action, compared by exact case-sensitive equality with
            // a FrontendMessage member name.
            if (e.Notification == null) return;

            string s = e.Notification;
            if (SalesViewModel.FrontendMessage.Frontend_FunctionBoard.ToString().Equals(s))
            {
                // NotificationMessage<T> derives from GenericMessage<T> in MvvmLight, so this cast
                // holds and exposes Content. The as-cast passes null to the dialog when Content
                // has a different type. ShowDialog blocks until the dialog closes, and only then
                // is focus returned to the barcode box.
                Window wd = (new FunctionBoardView(((GenericMessage<object>)e).Content as FunctionBoardViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_Handover.ToString().Equals(s))
            {
                Window wd = (new HandoverView(((GenericMessage<object>)e).Content as HandoverViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //添加会员操作
            if (SalesViewModel.FrontendMessage.Frontend_AddCustomer.ToString().Equals(s))
            {
                // After adding a customer, focus goes to the customer box instead of the barcode
                // box, unlike the other dialog branches.
                Window wd = (new CustomerAddView(((GenericMessage<object>)e).Content as CustomerAddDialogViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                CustomerTextBox.Focus();
                return;
            }

            //打印列表
            if (SalesViewModel.FrontendMessage.Frontend_TicketHistory.ToString().Equals(s))
            {
                // The ticket history dialog expects its content as a TicketRefundViewModel;
                // content of any other type reaches it as null.
                Window wd = (new TicketHistoryView(((GenericMessage<object>)e).Content as TicketRefundViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_SystemSetting.ToString().Equals(s))
            {
                Window wd = (new SystemSettingView(((GenericMessage<object>)e).Content as PlainSettingsViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //新增商品操作
            if (SalesViewModel.FrontendMessage.Frontend_AddProduct.ToString().Equals(s))
            {
                Window wd = (new ProductAddView(((GenericMessage<object>)e).Content as ProductAddViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //选择会员操作
            if (SalesViewModel.FrontendMessage.Frontend_SelectCustomer.ToString().Equals(s))
            {
                Window wd = (new CustomerSearchView(((GenericMessage<object>)e).Content as CustomerSearchViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //会员详情
            if (SalesViewModel.FrontendMessage.Frontend_DetailCustomer.ToString().Equals(s))
            {
                Window wd = (new CustomerDetailView(((GenericMessage<object>)e).Content as CustomerItemViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //会员充值
            if (SalesViewModel.FrontendMessage.Frontend_Recharge.ToString().Equals(s))
            {
                Window wd = (new CustomerRechargeView(((GenericMessage<object>)e).Content as CustomerRechargeViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //换货
            if (SalesViewModel.FrontendMessage.Frontend_Exchange.ToString().Equals(s))
            {
                // Exchange messages are consumed here with no action and no focus change.
                return;
            }

            //查询商品操作
            if (SalesViewModel.FrontendMessage.Frontend_SearchProduct.ToString().Equals(s))
            {
                Window wd = (new ProductSearchView(((GenericMessage<object>)e).Content as ProductSearchViewModel, DispayField.SellPrice));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //编辑条目操作
            if (SalesViewModel.FrontendMessage.Frontend_EditItem.ToString().Equals(s))
            {
                Window wd = (new FrontendEditItemView(((GenericMessage<object>)e).Content as FrontendEditItemViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //结账操作
            if (SalesViewModel.FrontendMessage.Frontend_Next.ToString().Equals(s))
            {
                Window wd = (new BalanceView(((GenericMessage<object>)e).Content as PaymentViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //添加挂单
            if (SalesViewModel.FrontendMessage.Frontend_AddHangOrder.ToString().Equals(s))
            {
                // The hang-order dialog takes its content as a TableMergeViewModel, not as a
                // HangOrderViewModel like the retrieval branch below.
                Window wd = (new HangOrderAddView(((GenericMessage<object>)e).Content as TableMergeViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //提示挂单
            if (SalesViewModel.FrontendMessage.Frontend_GetHangOrder.ToString().Equals(s))
            {
                Window wd = (new HangOrderGetView(((GenericMessage<object>)e).Content as HangOrderViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //根据员工工号选搜索导购员
            if (SalesViewModel.FrontendMessage.Frontend_SelectGuider.ToString().Equals(s))
            {
                Window wd = (new GuiderSearchView(((GenericMessage<object>)e).Content as GuiderSelectViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //表格模式下打开单据录入界面
            if (SalesViewModel.FrontendMessage.Frontend_StockFlowIn.ToString().Equals(s))
            {
                Window wd = (new StockFlowInView(((GenericMessage<object>)e).Content as StockFlowViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return ;
            }

            //表格模式下打开单据录入界面
            if (SalesViewModel.FrontendMessage.Frontend_StockTaking.ToString().Equals(s))
            {
                Window wd = (new StockTakingView(((GenericMessage<object>)e).Content as StockTakingViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //表格模式下打开退货界面
            if (SalesViewModel.FrontendMessage.Frontend_ReturnGoods.ToString().Equals(s))
            {
                // The message's SalesViewModel goes to FrontendReturnView, which uses it as is. If
                // Content is not a SalesViewModel, the as-cast yields null and the return window
                // builds its own view model. The return window registers its own Messenger
                // recipient for the same message type while it is open.
                Window wd = (new FrontendReturnView(((GenericMessage<object>)e).Content as SalesViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //调用商品管理界面
            if (SalesViewModel.FrontendMessage.Frontend_ProductManage.ToString().Equals(s))
            {
                Window wd = (new ProductManageView(((GenericMessage<object>)e).Content as ProductStockViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //无条码商品入口文本框获取焦点
            if (SalesViewModel.FrontendMessage.Frontend_NoBarcodeProductTextFocus.ToString().Equals(s))
            {
                // The focus branches open no dialog; selecting all text lets the next entry
                // replace the current value.
                NoBarcodeProductTextBox.Focus();
                NoBarcodeProductTextBox.SelectAll();
                return;
            }

            //会员文本框获取焦点
            if (SalesViewModel.FrontendMessage.Frontend_CustomerTextFocus.ToString().Equals(s))
            {
                CustomerTextBox.Focus();
                CustomerTextBox.SelectAll();
                return;
            }

            //条码入口文本框获取焦点
            if (SalesViewModel.FrontendMessage.Frontend_BarcodeTextFocus.ToString().Equals(s))
            {
                BarcodeTextBox.Focus();
                BarcodeTextBox.SelectAll();
                return;
            }

            //转发锁屏
            if (SalesViewModel.FrontendMessage.Frontend_LockScreen.ToString().Equals(s))
            {
                // The lock dialog is built without message content; after sign-in closes it, focus
                // returns to the barcode box.
                Window wd = (new ClientSignInView());
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //转发消息热键帮助
            if (SalesViewModel.FrontendMessage.Frontend_HotKeyHelp.ToString().Equals(s))
            {
                // After the hotkey help dialog closes, focus returns to the barcode box like the
                // other dialog branches.
                Window wd = (new HotKeySettingView(true));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }

            //收银端收支
            if (SalesViewModel.FrontendMessage.Frontend_CashInOut.ToString().Equals(s))
            {
                // The view type is written fully qualified here because its namespace is not among
                // the using directives.
                Window wd = (new Dortetia.Pos.App.View.IncomeExpenses.IncomeExpensesRecordAddView(((GenericMessage<object>)e).Content as IncomeExpensesViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
                BarcodeTextBox.Focus();
                return;
            }
        }

        #region ==================================文本框输入框文字全选==================================
        /// <summary>
        /// Adds the mouse handler to each text box that raises this Loaded event, making the first
        /// click on it only give focus.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            ((TextBox)e.Source).PreviewMouseDown += TextBox_Event_PreviewMouseDown;
        }
        /// <summary>
        /// Handling the click stops the caret from being placed, which would otherwise clear the
        /// select-all done on GotFocus.
        /// </summary>
        private void TextBox_Event_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ((TextBox)e.Source).Focus();
            e.Handled = true;
        }
        /// <summary>
        /// Selects all text, then detaches the mouse handler, so only the first click after Loaded
        /// is swallowed and later clicks position the caret. The as-cast has no null check, so
        /// e.Source must be a TextBox.
        /// </summary>
        private void TextBox_Event_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.Source as TextBox;
            textBox.SelectAll();
            textBox.PreviewMouseDown -= TextBox_Event_PreviewMouseDown;
        }
        #endregion

    }
}
