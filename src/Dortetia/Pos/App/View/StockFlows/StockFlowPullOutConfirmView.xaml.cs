/*
 * Shows a modal remarks window for a stock pull-out, opened by the pull-out editor when it
 * receives its edit-remarks message. The window binds to the given remarks view model, opens
 * maximized without a title bar, and focuses the quantity text box on load. Whenever its IsEnabled
 * value changes and the view model reports it is no longer open, it returns Successed as the
 * dialog result and closes. Its messenger registration lasts from construction until the window
 * unloads.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;

namespace Dortetia.Pos.App.View.StockFlows
{
    public partial class StockFlowPullOutConfirmView : MetroWindow
    {
        private RemarksDialogViewModel viewModel;

        /// <summary>
        /// The remarks view model is required. InitializeComponent must run before quantityTextBox
        /// is used on load.
        /// </summary>
        internal StockFlowPullOutConfirmView(RemarksDialogViewModel main)
        {
            InitializeComponent();

            this.Loaded += StockFlowPullOutConfirmWindow_Loaded;
            this.Unloaded += StockFlowPullOutConfirmWindow_Unloaded;
            this.IsEnabledChanged += StockFlowPullOutConfirmWindow_IsEnabledChanged;
            Messenger.Default.Register<NotificationMessage<object>>(this, Messenging_NotifyColleaguesNew);

            viewModel = main;
            this.DataContext = viewModel;

            setWindowState();
        }

        /// <summary>
        /// Focus alone leaves the text unselected, unlike the stock-in confirmation, which also
        /// selects it.
        /// </summary>
        private void StockFlowPullOutConfirmWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.quantityTextBox.Focus();
        }

        /// <summary>
        /// Removes this window from the default messenger so a closed dialog stops receiving
        /// broadcasts.
        /// </summary>
        private void StockFlowPullOutConfirmWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        /// <summary>
        /// Setting DialogResult depends on this window being shown with ShowDialog, as the pull-out
        /// editor does.
        /// </summary>
        private void StockFlowPullOutConfirmWindow_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!viewModel.IsOpen)
            {
                this.DialogResult = viewModel.Successed;
                this.Close();
            }
        }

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
