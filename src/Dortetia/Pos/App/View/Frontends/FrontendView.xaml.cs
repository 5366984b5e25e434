/*
 * Hosts the cashier sales screen as a WPF user control whose DataContext is a SalesViewModel, and
 * turns that view model's Messenger notifications into modal dialogs or focus changes. The
 * constructor wires the grid and lifecycle events, registers for NotificationMessage through the
 * default Messenger, creates the view model and only then builds the row context menu, because the
 * menu items take their commands from it. The view model asks for a dialog by sending a
 * notification whose text is the name of a FrontendMessage member, with the dialog's view model as
 * content. OnNotificationMessage matches that name, opens the matching window owned by the main
 * window, and afterwards returns keyboard focus to an input box. The registration is dropped on
 * Unloaded and restored on Loaded.
 */
using System;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using GalaSoft.MvvmLight.Messaging;
using App.Customers;
using Dortetia.Pos.App.View.Guiders;
using Dortetia.Pos.App.View.Handovers;
using Dortetia.Pos.App.View.Customers;
using Dortetia.Pos.App.View.Tickets;
using Dortetia.Pos.App.View.SystemSettings;
using Dortetia.Pos.App.View.NetStatus;
using Dortetia.Pos.App.View.Products;
using Dortetia.Pos.App.View.Balances;
using Dortetia.Pos.App.View.HangOrders;
using Dortetia.Pos.App.View.StockFlows;
using Dortetia.Pos.App.View.Stocks;
using Dortetia.Pos.App.View.ProductRequests;
using System.Windows.Input;
using System.Windows;

namespace Dortetia.Pos.App.View.Frontends
{
    /// <summary>
    /// Logika interakcji dla klasy FrontendView.xaml
    /// </summary>
    public partial class FrontendView :  UserControl
    {
        /// <summary>
        /// Created once in the constructor and used in three places: as the DataContext, as the
        /// source of the row menu commands, and as the target of the double-click edit.
        /// </summary>
        private SalesViewModel viewModel;

        /// <summary>
        /// A single context menu that every row shares; it is hung on a row container at
        /// right-click time rather than per row.
        /// </summary>
        private ContextMenu rowMenu;

        internal FrontendView()
        {
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(FrontendView_Loaded);
            this.Unloaded += new RoutedEventHandler(FrontendView_Unloaded);
            this.ItemGrid.SelectionChanged += new SelectionChangedEventHandler(ItemGrid_SelectionChanged);
            this.ItemGrid.MouseDoubleClick += new MouseButtonEventHandler(ItemGrid_MouseDoubleClick);
            this.ItemGrid.PreviewMouseRightButtonDown += new MouseButtonEventHandler(ItemGrid_PreviewMouseRightButtonDown);
            //注册消息
            Messenger.Default.Register<NotificationMessage<object>>(this, OnNotificationMessage);
            // Must run before BuildRowMenu, which reads the commands off this instance; with the
            // field still null, building the menu would throw.
            this.viewModel = new SalesViewModel(DialogCoordinator.Instance, 0, null);
            this.DataContext = this.viewModel;

            this.BuildRowMenu();
        }

        /// <summary>
        /// Builds three items bound to the view model's edit, delete and clear commands. The key
        /// names in the headers are display text only; this method binds no keys.
        /// </summary>
        private void BuildRowMenu()
        {
            this.rowMenu = new ContextMenu();
            //Edit 
            MenuItem mnuEdit = new MenuItem();
            mnuEdit.Header = "编辑单品(F3)";
            mnuEdit.Command = this.viewModel.EditItemCommand;
            rowMenu.Items.Add(mnuEdit);

            //Delete
            MenuItem mnuDelete = new MenuItem();
            mnuDelete.Header = "删除单品(F4)";
            mnuDelete.Command = this.viewModel.DeleteItemCommand;
            rowMenu.Items.Add(mnuDelete);

            //Clear
            MenuItem mnuClear = new MenuItem();
            mnuClear.Header = "清空单品(F6)";
            mnuClear.Command = this.viewModel.ClearCommand;
            rowMenu.Items.Add(mnuClear);
        }

        /// <summary>
        /// Unregistering before registering keeps a single subscription for this control. The
        /// constructor has already registered, and a later Loaded could otherwise add a second
        /// handler for the same recipient, so each message would open its dialog twice. After an
        /// Unloaded has removed the subscription, this restores it. BarcodeBox gets focus so
        /// scanned input lands there.
        /// </summary>
        private void FrontendView_Loaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
            Messenger.Default.Register<NotificationMessage<object>>(this, OnNotificationMessage);
            this.BarcodeBox.Focus();
        }

        /// <summary>
        /// NotificationMessage&lt;dynamic&gt; is the same runtime type as the
        /// NotificationMessage&lt;object&gt; registered above, so this removes that registration. A
        /// view taken out of the tree then no longer opens dialogs until Loaded registers again.
        /// </summary>
        private void FrontendView_Unloaded(object sender, RoutedEventArgs e)
        {
            //销毁控件
            Messenger.Default.Unregister<NotificationMessage<dynamic>>(this);
        }

        /// <summary>
        /// Runs on the tunnelling preview of the right-button press, before the context menu opens,
        /// and hangs the shared menu on the row at SelectedIndex.
        /// </summary>
        private void ItemGrid_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // -1 means no row is selected; in that case no row receives the menu.
            if (this.ItemGrid.SelectedIndex == -1)
            {
                return;
            }

            // ContainerFromIndex returns null when no container has been generated for that index,
            // for example a virtualized row off screen; the menu is then not attached.
            DataGridRow row = (DataGridRow)this.ItemGrid.ItemContainerGenerator.ContainerFromIndex(this.ItemGrid.SelectedIndex);

            if (row != null)
            {
                row.ContextMenu = this.rowMenu;
            }
        }

        /// <summary>
        /// A double click anywhere in the grid edits the selected line through the same command as
        /// the menu's first item, but only when a line is selected.
        /// </summary>
        private void ItemGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.ItemGrid.SelectedIndex == -1)
            {
                return;
            }

            this.viewModel.EditItemCommand.Execute(null);
        }

        /// <summary>
        /// Scrolls each new non-null selection into view so the selected line stays visible; a
        /// cleared selection (null) is ignored.
        /// </summary>
        private void ItemGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ItemGrid.SelectedItem != null)
            {
                this.ItemGrid.ScrollIntoView(this.ItemGrid.SelectedItem);
            }
        }

        /// <summary>
        /// Works as a pair with BourseTextBoxSelect_GotFocus. On focus it hooks the preview
        /// mouse-down of the box, so a click that follows cannot move the caret and undo a
        /// select-all.
        /// </summary>
        private void BourseTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = e.Source as TextBox;
            tb.PreviewMouseDown += new MouseButtonEventHandler(BourseTextBox_PreviewMouseDown);
        }

        /// <summary>
        /// Marking the press handled stops the TextBox from placing the caret at the click point;
        /// the Focus call keeps the box active.
        /// </summary>
        private void BourseTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = e.Source as TextBox;
            tb.Focus();
            e.Handled = true;
        }

        /// <summary>
        /// Selects the whole text, then removes the mouse-down hook added by BourseTextBox_GotFocus
        /// so that later clicks place the caret as usual.
        /// </summary>
        private void BourseTextBoxSelect_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = e.Source as TextBox;
            tb.SelectAll();
            tb.PreviewMouseDown -= BourseTextBox_PreviewMouseDown;
        }

        /*
        * 在窗体的构造函数中添加该方法中的语句，则该方法就会在Messanger实例接收到NotificationMessage时执行！
        */
        private void OnNotificationMessage(NotificationMessage<dynamic> message)
        {
            // Notifications without text are ignored. Otherwise the text is compared in order with
            // FrontendMessage member names (an enum's ToString gives the member name), and the
            // first match handles the message and returns. Text that matches no member does
            // nothing.
            if (message.Notification == null)
            {
                return;
            }

            String notificationMessage = message.Notification;
            // Every dialog branch follows the same pattern. It casts Content with `as` to the view
            // model type the window takes, so content of another type becomes null. It shows the
            // window modally, owned by the main window, and after the window closes it refocuses
            // BarcodeBox for the next scan.
            if (SalesViewModel.FrontendMessage.Frontend_FunctionBoard.ToString().Equals(notificationMessage))
            {
                // ShowDialog blocks until the window closes, so the focus call after it runs only
                // once the dialog is gone; the owner keeps the dialog above the main window.
                Window win = new FunctionBoardView(message.Content as FunctionBoardViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_Handover.ToString().Equals(notificationMessage))
            {
                Window win = new HandoverView(message.Content as HandoverViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_AddCustomer.ToString().Equals(notificationMessage))
            {
                // After adding a customer, focus goes to CustomerBox instead of BarcodeBox.
                Window win = new CustomerAddView(message.Content as CustomerAddDialogViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.CustomerBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_TicketHistory.ToString().Equals(notificationMessage))
            {
                Window win = new TicketHistoryView(message.Content as TicketRefundViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_SystemSetting.ToString().Equals(notificationMessage))
            {
                Window win = new SystemSettingView(message.Content as PlainSettingsViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_NetStatusDetail.ToString().Equals(notificationMessage))
            {
                Window win = new NetStatusDetailView(message.Content as DialogViewModel3) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_AddProduct.ToString().Equals(notificationMessage))
            {
                Window win = new ProductAddView(message.Content as ProductAddViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_SelectCustomer.ToString().Equals(notificationMessage))
            {
                Window win = new CustomerSearchView(message.Content as CustomerSearchViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_DetailCustomer.ToString().Equals(notificationMessage))
            {
                Window win = new CustomerDetailView(message.Content as CustomerItemViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_Recharge.ToString().Equals(notificationMessage))
            {
                Window win = new CustomerRechargeView(message.Content as CustomerRechargeViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_Exchange.ToString().Equals(notificationMessage))
            {
                Window win = new CustomerExchangeView(message.Content as SubmitDialogViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_SearchProduct.ToString().Equals(notificationMessage))
            {
                // Product search is the only dialog given a second argument here: SellPrice as its
                // display field.
                Window win = new ProductSearchView(message.Content as ProductSearchViewModel, ProductSearchView.DispayField.SellPrice) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_EditItem.ToString().Equals(notificationMessage))
            {
                Window win = new FrontendEditItemView(message.Content as FrontendEditItemViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_Next.ToString().Equals(notificationMessage))
            {
                Window win = new BalanceView(message.Content as PaymentViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_AddHangOrder.ToString().Equals(notificationMessage))
            {
                Window win = new HangOrderAddView(message.Content as TableMergeViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_GetHangOrder.ToString().Equals(notificationMessage))
            {
                Window win = new HangOrderGetView(message.Content as HangOrderViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_SelectGuider.ToString().Equals(notificationMessage))
            {
                Window win = new GuiderSearchView(message.Content as GuiderSelectViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_StockFlowIn.ToString().Equals(notificationMessage))
            {
                Window win = new StockFlowInView(message.Content as StockFlowViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_StockTaking.ToString().Equals(notificationMessage))
            {
                Window win = new StockTakingView(message.Content as StockTakingViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_DiscardInventory.ToString().Equals(notificationMessage))
            {
                Window win = new DiscardInventoryView(message.Content as DiscardInventoryViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_ProductRequest.ToString().Equals(notificationMessage))
            {
                Window win = new ProductRequestListView(message.Content as ProductRequestViewModel2) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_ReturnGoods.ToString().Equals(notificationMessage))
            {
                // The return dialog receives a SalesViewModel as content rather than a view model
                // of its own.
                Window win = new FrontendReturnView(message.Content as SalesViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_StockFlowPullOut.ToString().Equals(notificationMessage))
            {
                Window win = new StockFlowPullOutView(message.Content as StockFlowEditorViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_ProductManage.ToString().Equals(notificationMessage))
            {
                Window win = new ProductManageView(message.Content as ProductStockViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_NoBarcodeProductTextFocus.ToString().Equals(notificationMessage))
            {
                // The three focus messages open no window. Each moves focus to its box and selects
                // the text, so typing replaces it.
                this.NoBarcodeProductBox.Focus();
                this.NoBarcodeProductBox.SelectAll();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_CustomerTextFocus.ToString().Equals(notificationMessage))
            {
                this.CustomerBox.Focus();
                this.CustomerBox.SelectAll();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_BarcodeTextFocus.ToString().Equals(notificationMessage))
            {
                this.BarcodeBox.Focus();
                this.BarcodeBox.SelectAll();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_LockScreen.ToString().Equals(notificationMessage))
            {
                // Lock screen and hot key help ignore Content and build their windows without a
                // view model from the message.
                Window win = new ClientSignInView() { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }

            if (SalesViewModel.FrontendMessage.Frontend_HotKeyHelp.ToString().Equals(notificationMessage))
            {
                Window win = new HotKeySettingView(true) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }


            //收银端收支
            if (SalesViewModel.FrontendMessage.Frontend_CashInOut.ToString().Equals(notificationMessage))
            {
                // The window shows the view model that SalesViewModel sent with the message.
                Window win = new Dortetia.Pos.App.View.IncomeExpenses.IncomeExpensesRecordAddView(message.Content as IncomeExpensesViewModel) { Owner = Application.Current.MainWindow };
                win.ShowDialog();
                this.BarcodeBox.Focus();
                return;
            }
        }
    }
}
