/*
 * Shows a modal window for confirming a stock-in payment, opened by the stock-in window when it
 * receives its payment message. The window binds to the given payment view model, opens maximized
 * without a title bar, and selects the text in the quantity box. Each time its IsEnabled value
 * changes, it checks the view model. Once IsOpen is false, it returns Successed as the dialog
 * result and closes. It registers on the default messenger when constructed and unregisters when
 * unloaded.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;

namespace Dortetia.Pos.App.View.StockFlows
{
    public partial class StockFlowInConfirmView : MetroWindow
    {
        PaymentDialogViewModel viewModel;

        /// <summary>
        /// The view model is required here and is not created when missing. InitializeComponent
        /// must run first so that quantityBox exists before Loaded uses it.
        /// </summary>
        internal StockFlowInConfirmView(PaymentDialogViewModel main)
        {
            InitializeComponent();

            this.Loaded += StockFlowInConfirmWindow_Loaded;
            this.Unloaded += StockFlowInConfirmWindow_Unloaded;
            this.IsEnabledChanged += StockFlowInConfirmWindow_IsEnabledChanged;
            Messenger.Default.Register<NotificationMessage<object>>(this, Messenging_NotifyColleaguesNew);

            viewModel = main;
            this.DataContext = viewModel;

            setWindowState();
        }

        private void StockFlowInConfirmWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.quantityBox.SelectAll();
            this.quantityBox.Focus();
        }

        private void StockFlowInConfirmWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        /// <summary>
        /// Runs on every IsEnabled change in either direction but acts only when IsOpen is false.
        /// Setting DialogResult works because the owner shows this window with ShowDialog.
        /// </summary>
        private void StockFlowInConfirmWindow_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!viewModel.IsOpen)
            {
                this.DialogResult = viewModel.Successed;
                this.Close();
            }
        }

        /// <summary>
        /// Both branches maximize the window and remove the MahApps title bar. FullScreen only
        /// decides whether the maximized window also covers the taskbar.
        /// </summary>
        private void setWindowState()
        {
            if (AppSession.GetInstance().FullScreen)
            {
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
        /// Without a title bar, dragging the grid is how the window is moved. DragMove needs the
        /// left button held, which is true inside this handler.
        /// </summary>
        private void MainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        void Messenging_NotifyColleagues(NotificationMessage<object> msg)
        {
            if (msg.Notification == null)
            {
                return;
            }
        }

        //通知窗口
        void Messenging_NotifyColleaguesNew(NotificationMessage<object> msg)
        {
            Messenging_NotifyColleagues(msg);
        }
    }
}
