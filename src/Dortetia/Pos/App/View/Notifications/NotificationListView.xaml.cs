/*
 * Presents a DialogViewModel as a popup that binds to it for all content. It listens on the
 * default messenger from construction until Unloaded without acting on any message. It closes when
 * the view model's IsOpen turns false and hands Successed back as the dialog result.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Dortetia.Pos.App.View.Notifications
{
    /// <summary>
    /// NotificationListView.xaml 的交互逻辑
    /// </summary>
#pragma warning disable S1118 // Utility classes should not have public constructors
    public partial class NotificationListView : MetroWindow
#pragma warning restore S1118 // Utility classes should not have public constructors
    {

        DialogViewModel _viewModel;

        /// <summary>
        /// ctor
        /// </summary>
        internal NotificationListView(DialogViewModel viewModel = null)
        {
            this.InitializeComponent();

            // The Unloaded handler is the counterpart of the Register call below; there is no
            // Loaded handler.
            this.Unloaded += NotificationListView_Unloaded;
            this.IsEnabledChanged += NotificationListView_IsEnabledChanged;


            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this, this.ReceiveMessage);

            // A null argument yields a new view model built with the shared DialogCoordinator.
            this._viewModel = viewModel is null ? new(DialogCoordinator.Instance) : viewModel;
            this.DataContext = this._viewModel;
        }



        /// <summary>
        /// when work done, the popup window will be closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationListView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Triggered by any IsEnabled change; Successed becomes ShowDialog's return value
            // before Close.
            if (this._viewModel.IsOpen is false)
            {
                this.DialogResult = this._viewModel.Successed;
                this.Close();
            }
        }



        /// <summary>
        /// window unloaded, unregister the msg instance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NotificationListView_Unloaded(object sender, RoutedEventArgs e)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this);
        }



        private void ReceiveMessage(GalaSoft.MvvmLight.Messaging.NotificationMessage<object> msg)
        {
            // Null-checked only; no notification changes this window.
            var notify = msg.Notification;
            if (notify == null) { return; }
        }

    }
}
