/*
 * Runs the retail return screen as a maximized window over a SalesViewModel. That view model is
 * either handed in by the caller or built new with the arguments (DialogCoordinator.Instance, 1,
 * null). The constructor wires the grid, key and enable-state handlers, registers with the
 * MvvmLight default Messenger, sets the DataContext, builds the row context menu and applies the
 * window sizing. Notifications whose text equals a FrontendMessage member name either open a modal
 * dialog owned by the main window, taking its view model from the message content, or move focus
 * to an entry text box. Key presses go to the view model first, and the Messenger registration is
 * dropped when the window unloads.
 */
using App.Customers;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dortetia.Pos.App.View.Balances;
using Dortetia.Pos.App.View.Customers;
using Dortetia.Pos.App.View.Products;
using Dortetia.Pos.App.View.SystemSettings;
using static Dortetia.Pos.App.View.Products.ProductSearchView;

namespace Dortetia.Pos.App.View.Frontends
{
    /// <summary>
    /// FrontendReturnView.xaml 的交互逻辑
    /// </summary>
    public partial class FrontendReturnView : MetroWindow
    {
        /// <summary>
        /// 零售退货界面显示主消息
        /// </summary>
        private SalesViewModel _viewModel;

        /// <summary>
        /// Built once in the constructor and shared by every row; the right-click handler attaches
        /// this same instance to whichever row is selected.
        /// </summary>
        private ContextMenu _itemContextMenu = null;
        /// <summary>
        /// 零售退货界面显示主构造
        /// </summary>
        /// <param name="RelatedId"></param>
        internal FrontendReturnView(SalesViewModel RelatedId = null)
        {
            // Must run first, because the named XAML elements such as ItemsGrid are connected here
            // and the handler wiring below dereferences them.
            InitializeComponent();
            
            this.Loaded += FrontendReturnView_Loaded;
            this.Unloaded += FrontendReturnView_Unloaded;

            //双击条目触发编辑方法
            this.ItemsGrid.SelectionChanged += FrontendReturnView_SelectionChanged;
            this.ItemsGrid.MouseDoubleClick += FrontendReturnView_MouseDoubleClick;
            this.ItemsGrid.PreviewMouseRightButtonDown += FrontendReturnView_PreviewMouseRightButtonDown;

            //注册消息
            this.IsEnabledChanged += FrontendReturnView_IsEnabledChanged;
            this.PreviewKeyDown += FrontendReturnView_PreviewKeyDown;

            //此消息用于转发MainWindow的快捷键消息
            Messenger.Default.Register<NotificationMessage<object>>(this, FrontendReturnView_Recieved);

            // A caller-supplied view model is used as is, so the return window shares that
            // caller's state; with null, a new one is built with the arguments
            // (DialogCoordinator.Instance, 1, null).
            _viewModel = RelatedId == null ? new SalesViewModel(DialogCoordinator.Instance, 1, null) : RelatedId;
            
            this.DataContext = _viewModel;

            // Must come after the _viewModel assignment, since each menu item takes its command
            // from _viewModel and would otherwise read a null reference.
            FrontendReturnView_InitContextMenu();
            FrontendReturnView_RestoreWindow();
        }

        private void FrontendReturnView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels, so the view model sees each key before the focused text box
            // or grid does; if HandleKeyDownLite sets e.Handled, the child control never receives
            // that key.
            _viewModel.HandleKeyDownLite(sender, e);
        }

        /// <summary>
        /// Fires on both enable and disable transitions; whenever IsOpen on the view model is false
        /// at that moment, the window closes itself.
        /// </summary>
        private void FrontendReturnView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //关闭数据权限查询弹窗时,窗口自行关闭
            if (!_viewModel.IsOpen) this.Close();
        }

        /// <summary>
        /// 根据系统设置调整窗口全屏显示
        /// </summary>
        private void FrontendReturnView_RestoreWindow()
        {
            //判断窗口是否设置成全屏
            if (AppSession.GetInstance().FullScreen)
            {
                // Both branches maximize the window without chrome; only IgnoreTaskbarOnMaximize
                // differs. True lets the maximized window cover the taskbar, false keeps it inside
                // the work area.
                this.IgnoreTaskbarOnMaximize = true;
                this.WindowState = WindowState.Maximized;
                this.UseNoneWindowStyle = true;
            }
            else
            {
                this.IgnoreTaskbarOnMaximize = false;
                this.WindowState = WindowState.Maximized;
                this.UseNoneWindowStyle = true;
            }
        }

        /// <summary>
        /// 订单条目右键菜单
        /// </summary>
        private void FrontendReturnView_InitContextMenu()
        {
            // One MenuItem variable is reassigned for each of the three items. Each item is bound
            // to a view-model command, so its enabled state follows that command's CanExecute. The
            // Ctrl shortcuts in the headers are display text only; no key binding is created here.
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

        private void FrontendReturnView_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts keyboard focus on the barcode box once the window is shown, so barcode input
            // lands there without a click.
            BarcodeTextBox.Focus();
        }

        private void FrontendReturnView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes every NotificationMessage<object> registration for this window. The only
            // registration is made in the constructor, so after unloading the window no longer
            // receives forwarded messages.
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        /// <summary>
        /// 右键选中条目触发右键菜单
        /// </summary>
        private void FrontendReturnView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // SelectedIndex is read when the preview event fires; -1 means nothing is selected, so
            // no menu is attached.
            if (ItemsGrid.SelectedIndex == -1) return;
            // ContainerFromIndex returns null when the selected row has no generated container,
            // for example when it is scrolled out of a virtualized grid; the next check covers
            // that.
            DataGridRow row = (DataGridRow)ItemsGrid.ItemContainerGenerator.ContainerFromIndex(ItemsGrid.SelectedIndex);
            if (row == null) return;
            row.ContextMenu = _itemContextMenu;
        }

        /// <summary>
        /// 双击进入修改商品界面
        /// </summary>
        private void FrontendReturnView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Runs the edit command directly with a null parameter whenever a row is selected,
            // without consulting CanExecute first.
            if (ItemsGrid.SelectedIndex == -1) return;
            _viewModel.EditItemCommand.Execute(null);
        }

        /// <summary>
        /// 选中条目时滚动窗口到选中项
        /// </summary>
        private void FrontendReturnView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ItemsGrid.SelectedItem != null)
            {
                // Keeps the selection visible when it moves past the visible rows, for example
                // through keyboard navigation or a change made by the view model.
                ItemsGrid.ScrollIntoView(ItemsGrid.SelectedItem);
            }
        }

        /// <summary>
        /// 拖动窗口
        /// </summary>
        private void FrontendReturnView_DragMove(object sender, MouseButtonEventArgs e)
        {
            // Window.DragMove throws InvalidOperationException unless the left mouse button is
            // down, so this handler belongs on a left-button-down event only.
            this.DragMove();
        }

        /// <summary>
        /// 订阅的信息事件,用于主窗口传过来的信息源
        /// </summary>
        private void FrontendReturnView_Recieved(NotificationMessage<object> e)
        {
            // Messages without notification text are ignored. Each check below is an exact,
            // case-sensitive comparison of the text with a FrontendMessage member name.
            if (e.Notification == null) return;

            string s = e.Notification;
            //添加会员操作
            if (SalesViewModel.FrontendMessage.FrontendReturn_AddCustomer.ToString().Equals(s))
            {
                // The cast to GenericMessage<object> holds because MvvmLight's
                // NotificationMessage<T> derives from GenericMessage<T>. The as-cast hands the
                // dialog null when Content has another type. ShowDialog blocks until the dialog
                // closes. The dialog branches do not return, so the remaining comparisons still
                // run afterwards.
                Window wd = (new CustomerAddView(((GenericMessage<object>)e).Content as CustomerAddDialogViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
            }

            //选择会员操作
            if (SalesViewModel.FrontendMessage.FrontendReturn_SelectCustomer.ToString().Equals(s))
            {
                Window wd = (new CustomerSearchView(((GenericMessage<object>)e).Content as CustomerSearchViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
            }

            //会员详情
            if (SalesViewModel.FrontendMessage.FrontendReturn_DetailCustomer.ToString().Equals(s))
            {
                Window wd = (new CustomerDetailView(((GenericMessage<object>)e).Content as CustomerItemViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
            }

            //查询商品操作
            if (SalesViewModel.FrontendMessage.FrontendReturn_SearchProduct.ToString().Equals(s))
            {
                Window wd = (new ProductSearchView(((GenericMessage<object>)e).Content as ProductSearchViewModel, DispayField.SellPrice));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
            }

            //编辑条目操作
            if (SalesViewModel.FrontendMessage.FrontendReturn_EditItem.ToString().Equals(s))
            {
                Window wd = (new FrontendEditItemView(((GenericMessage<object>)e).Content as FrontendEditItemViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
            }

            //结账操作
            if (SalesViewModel.FrontendMessage.FrontendReturn_Next.ToString().Equals(s))
            {
                Window wd = (new BalanceView(((GenericMessage<object>)e).Content as PaymentViewModel));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
            }

            //无条码商品入口文本框获取焦点
            if (SalesViewModel.FrontendMessage.Frontend_NoBarcodeProductTextFocus.ToString().Equals(s))
            {
                // The focus branches return at once. Selecting all text means the next typed value
                // replaces the old one.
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
                // The lock dialog takes no content from the message; the sign-in view is built
                // without arguments.
                Window wd = (new ClientSignInView());
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
            }

            //转发消息热键帮助
            if (SalesViewModel.FrontendMessage.Frontend_HotKeyHelp.ToString().Equals(s))
            {
                Window wd = (new HotKeySettingView(true));
                wd.Owner = Application.Current.MainWindow;
                wd.ShowDialog();
            }
        }

        #region ==================================文本框输入框文字全选==================================
        /// <summary>
        /// Adds the mouse handler to each text box that raises this Loaded event, so the first
        /// click on that box only focuses it.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            ((TextBox)e.Source).PreviewMouseDown += TextBox_Event_PreviewMouseDown;
        }
        /// <summary>
        /// Marking the click handled stops it from placing the caret. A placed caret would undo the
        /// select-all done in the GotFocus handler.
        /// </summary>
        private void TextBox_Event_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ((TextBox)e.Source).Focus();
            e.Handled = true;
        }
        /// <summary>
        /// Selects all text and then removes the mouse handler, so after the first focus, later
        /// clicks place the caret normally. The handler returns only when the box raises Loaded
        /// again. The as-cast has no null check, so e.Source must be a TextBox.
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
