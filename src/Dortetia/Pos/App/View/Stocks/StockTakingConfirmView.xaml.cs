/*
 * Code-behind for a maximized confirmation window over a StockTakingSubmitViewModel, which
 * StockTakingView opens modally when its view model sends SubmitDialogToken. On load the count box
 * gets focus with its text selected. The window closes with the view model's Successed as
 * DialogResult on an IsEnabled change once IsOpen is false.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using GalaSoft.MvvmLight.Messaging;


using GalaSoft.MvvmLight;

namespace Dortetia.Pos.App.View.Stocks
{
    /// <summary>
    /// StockTakingConfirmView.xaml 的交互逻辑
    /// </summary>
    public partial class StockTakingConfirmView : MetroWindow
    {

        private StockTakingSubmitViewModel viewModel;
        /// <summary>
        /// Uses the caller's view model as is; unlike the other stock windows, this one builds no
        /// default view model.
        /// </summary>
        internal StockTakingConfirmView(StockTakingSubmitViewModel model)
        {
            InitializeComponent();

            this.Loaded += OnViewLoaded;
            this.Unloaded += OnViewUnloaded;
            this.IsEnabledChanged += OnIsEnabledChanged;
            this.PreviewKeyDown += OnPreviewKeyDown;

            Messenger.Default.Register<NotificationMessage<object>>(this, OnCloudStorageAccountNotificationMessageReceived);

            viewModel = model;
            this.DataContext = viewModel;
            FullScreenToggle();
        }

        #region Events handler
        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            // Selecting before focusing means the first keystroke replaces the current count
            // instead of appending to it.
            CountBox.SelectAll();
            CountBox.Focus();
        }

        private void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!viewModel.IsOpen)
            {
                this.DialogResult = viewModel.Successed;
                this.Close();
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Always maximized without standard chrome. The session's FullScreen flag only decides
        /// whether the maximized window also covers the taskbar.
        /// </summary>
        private void FullScreenToggle()
        {
            if (AppSession.GetInstance().FullScreen)
            {
                this.IgnoreTaskbarOnMaximize = true;
                this.WindowState = System.Windows.WindowState.Maximized;
                this.UseNoneWindowStyle = true;
            }
            else
            {
                this.IgnoreTaskbarOnMaximize = false;
                this.WindowState = System.Windows.WindowState.Maximized;
                this.UseNoneWindowStyle = true;
            }
        }
        
        private void OnViewTitlePreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging by the title area moves the window, which has no standard title bar here.
            this.DragMove();
        }

        #endregion

        #region Handle dialogs events from viewModel
        /// <summary>
        /// Receives NotificationMessage&lt;object&gt; traffic between construction and Unloaded but
        /// acts on none of it.
        /// </summary>
        private void OnCloudStorageAccountNotificationMessageReceived(NotificationMessage<object> message)
        {
            if (message.Notification == null)
            {
                return;
            }
        }
        #endregion
    }
}
