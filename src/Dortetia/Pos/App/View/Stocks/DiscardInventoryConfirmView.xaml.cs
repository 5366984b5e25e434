/*
 * Shows a modal window for confirming an inventory discard, bound to a report-loss dialog view
 * model. It opens maximized without a title bar and selects the quantity box text on load. Each
 * time its IsEnabled value changes and the view model reports it is no longer open, the window
 * returns Successed as the dialog result and closes. It registers on the default messenger when
 * constructed and unregisters when unloaded.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;

namespace Dortetia.Pos.App.View.Stocks
{
    public partial class DiscardInventoryConfirmView : MetroWindow
    {
        ReportLossDialogViewModel viewModel;

        /// <summary>
        /// The view model is required and is not replaced when missing. InitializeComponent runs
        /// first so quantityTextBox exists before Loaded.
        /// </summary>
        internal DiscardInventoryConfirmView(ReportLossDialogViewModel main)
        {
            InitializeComponent();

            this.Loaded += StockFlowInConfirmWindow_Loaded;
            this.Unloaded += StockFlowInConfirmWindow_Unloaded;
            this.IsEnabledChanged += StockFlowInConfirmWindow_IsEnabledChanged;
            this.PreviewKeyDown += Messenging_PreviewKeyDown;
            Messenger.Default.Register<NotificationMessage<object>>(this, Messenging_NotifyColleaguesNew);

            viewModel = main;
            this.DataContext = viewModel;

            setWindowState();
        }

        /// <summary>
        /// Unregistering here keeps the static default messenger from delivering broadcasts to this
        /// window after it closes.
        /// </summary>
        private void StockFlowInConfirmWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        /// <summary>
        /// Selecting before focusing still leaves the text selected once the box gains focus, so a
        /// typed quantity replaces it.
        /// </summary>
        private void StockFlowInConfirmWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.quantityTextBox.SelectAll();
            this.quantityTextBox.Focus();
        }

        private void Messenging_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            
        }

        /// <summary>
        /// DialogResult can only be set on a window shown with ShowDialog. The value passed back is
        /// the view model's Successed flag.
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
        /// Both branches maximize and remove the title bar; only covering the taskbar depends on
        /// FullScreen.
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
