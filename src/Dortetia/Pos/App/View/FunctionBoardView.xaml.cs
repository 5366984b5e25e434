/*
 * Shows the function board as a dialog window and opens a modal sub-dialog for each
 * FunctionBoardItem notification its view model sends through the default Messenger. The
 * constructor uses the view model passed in by the caller (FrontendView passes the one from its
 * message) or creates one when given null, makes it the DataContext and registers for messages;
 * Unloaded drops the registration. The window closes itself when IsEnabled changes while the view
 * model reports IsOpen as false, and it hands Successed back as the dialog result.
 */
using System;
using System.Windows.Input;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using GalaSoft.MvvmLight.Messaging;
using App.Customers;
using Dortetia.Pos.App.View.Handovers;
using Dortetia.Pos.App.View.Frontends;
using System.Windows;
using Dortetia.Pos.App.View.Customers;
using Dortetia.Pos.App.View.Tickets;
using Dortetia.Pos.App.View.Products;
using Dortetia.Pos.App.View.Stocks;
using Dortetia.Pos.App.View.ProductRequests;
using Dortetia.Pos.App.View.StockFlows;
using Dortetia.Pos.App.View.SystemSettings;

namespace Dortetia.Pos.App.View
{
    /// <summary>
    /// 功能窗体
    /// </summary>
    public partial class FunctionBoardView
    {
        /// <summary>
        /// Never null after the constructor; the close handler reads IsOpen and Successed from it.
        /// </summary>
        private FunctionBoardViewModel viewModel;

        internal FunctionBoardView(FunctionBoardViewModel viewModel = null)
        {
            this.InitializeComponent();

            this.Loaded += new RoutedEventHandler(FunctionBoardView_Loaded);
            this.Unloaded += new RoutedEventHandler(FunctionBoardView_Unloaded);
            //IsEnabled值改变
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(FunctionBoardView_IsEnabledChanged);
            //注册消息
            Messenger.Default.Register<NotificationMessage<dynamic>>(this, OnNotificationMessage);
            this.viewModel = viewModel == null ? new FunctionBoardViewModel(DialogCoordinator.Instance) : viewModel;
            this.DataContext = this.viewModel;
        }

        private void FunctionBoardView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void FunctionBoardView_Unloaded(object sender, RoutedEventArgs e)
        {
            //销毁控件
            Messenger.Default.Unregister<NotificationMessage<dynamic>>(this);
        }

        /// <summary>
        /// Closing is driven by the view model. Any change of IsEnabled triggers this check, and
        /// the window closes only if IsOpen is false at that moment. Setting DialogResult requires
        /// the window to have been opened with ShowDialog, as FrontendView does; otherwise WPF
        /// throws InvalidOperationException.
        /// </summary>
        private void FunctionBoardView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.viewModel.IsOpen == false)
            {
                this.DialogResult = this.viewModel.Successed;
                this.Close();
            }
        }

        /// <summary>
        /// Lets the user move the window by pressing on the panel; DragMove throws
        /// InvalidOperationException unless the left button is down.
        /// </summary>
        private void StackPanel_Mouse_Down(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void OnNotificationMessage(NotificationMessage<dynamic> message)
        {
            if (message.Notification == null)
            {
                return;
            }

            // Matches as FrontendView does: the text is compared in order with FunctionBoardItem
            // member names, and the first match opens its window and returns. Sub-dialogs are
            // owned by this board rather than the main window, so they stay above it. No focus is
            // restored afterwards, and the board remains open underneath.
            String notificationMessage = message.Notification;
            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_Handover.ToString().Equals(notificationMessage))
            {
                Window win = new HandoverView(message.Content as HandoverViewModel) { Owner = this };
                win.ShowDialog();
                return;
            }

            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_FrontendReturn.ToString().Equals(notificationMessage))
            {
                // The return dialog takes a SalesViewModel as content, the same type FrontendView
                // uses for it.
                Window win = new FrontendReturnView(message.Content as SalesViewModel) { Owner = this };
                win.ShowDialog();
                return;
            }

            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_AddCustomer.ToString().Equals(notificationMessage))
            {
                Window win = new CustomerAddView(message.Content as CustomerAddDialogViewModel) { Owner = this };
                win.ShowDialog();
                return;
            }

            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_TicketHistory.ToString().Equals(notificationMessage))
            {
                Window win = new TicketHistoryView(message.Content as TicketRefundViewModel) { Owner = this };
                win.ShowDialog();
                return;
            }

            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_ProductManage.ToString().Equals(notificationMessage))
            {
                Window win = new ProductManageView(message.Content as ProductStockViewModel) { Owner = this };
                win.ShowDialog();
                return;
            }

            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_AddProduct.ToString().Equals(notificationMessage))
            {
                Window win = new ProductAddView(message.Content as ProductAddViewModel) { Owner = this };
                win.ShowDialog();
                return;
            }

            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_StockTaking.ToString().Equals(notificationMessage))
            {
                Window win = new StockTakingView(message.Content as StockTakingViewModel) { Owner = this };
                win.ShowDialog();
                return;
            }

            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_DiscardInventory.ToString().Equals(notificationMessage))
            {
                Window win = new DiscardInventoryView(message.Content as DiscardInventoryViewModel) { Owner = this };
                win.ShowDialog();
                return;
            }

            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_ProductRequestList.ToString().Equals(notificationMessage))
            {
                Window win = new ProductRequestListView(message.Content as ProductRequestViewModel2) { Owner = this };
                win.ShowDialog();
                return;
            }

            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_StockFlowPullOut.ToString().Equals(notificationMessage))
            {
                Window win = new StockFlowPullOutView(message.Content as StockFlowEditorViewModel) { Owner = this };
                win.ShowDialog();
                return;
            }

            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_StockFlowIn.ToString().Equals(notificationMessage))
            {
                Window win = new StockFlowInView(message.Content as StockFlowViewModel) { Owner = this };
                win.ShowDialog();
                return;
            }

            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_StockFlowNotice.ToString().Equals(notificationMessage))
            {
                // Stock flow notice is opened only from here; FrontendView's handler has no branch
                // for it.
                Window win = new StockFlowNoticeView(message.Content as StockFlowConfirmViewModel) { Owner = this };
                win.ShowDialog();
                return;
            }

            if (FunctionBoardViewModel.FunctionBoardItem.FunctionBoard_SystemSetting.ToString().Equals(notificationMessage))
            {
                Window win = new SystemSettingView(message.Content as PlainSettingsViewModel) { Owner = this };
                win.ShowDialog();
                return;
            }
        }
    }
}
