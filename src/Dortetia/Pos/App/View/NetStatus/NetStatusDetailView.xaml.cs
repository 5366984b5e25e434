/*
 * Shows a DialogViewModel3 in a popup window and closes it once the view model reports IsOpen
 * false. It registers for NotificationMessage<object> on the default messenger, but its Loaded and
 * Unloaded handlers have empty bodies, and incoming messages are only null-checked. Unlike the
 * other dialogs here, closing sets no DialogResult.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Dortetia.Pos.App.View.NetStatus
{
    /// <summary>
    /// NetStatusDetailView.xaml 的交互逻辑
    /// </summary>
#pragma warning disable S1118 // Utility classes should not have public constructors
    public partial class NetStatusDetailView : MetroWindow
#pragma warning restore S1118 // Utility classes should not have public constructors
    {

        DialogViewModel3 _viewModel;

        /// <summary>
        /// ctor
        /// </summary>
        internal NetStatusDetailView(DialogViewModel3 viewModel)
        {
            this.InitializeComponent();

            this.Loaded += NetStatusDetailView_Loaded;
            this.Unloaded += NetStatusDetailView_Unloaded;
            this.IsEnabledChanged += NetStatusDetailView_IsEnabledChanged;


            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this, this.ReceiveMessage);

            // A null view model is replaced by a new one built with the shared DialogCoordinator
            // before it becomes DataContext.
            this._viewModel = viewModel is null ? new(DialogCoordinator.Instance) : viewModel;
            this.DataContext = this._viewModel;
        }





        /// <summary>
        /// window loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NetStatusDetailView_Loaded(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// window unloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NetStatusDetailView_Unloaded(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// enabled state changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NetStatusDetailView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Fires on every IsEnabled change; the window closes only while IsOpen is false, with
            // no DialogResult assigned.
            if (!this._viewModel.IsOpen)
            {
                this.Close();
            }
        }



        private void ReceiveMessage(GalaSoft.MvvmLight.Messaging.NotificationMessage<object> msg)
        {
            // Every notification is accepted; null ones return early and the rest trigger nothing.
            var notify = msg.Notification;
            if (notify == null) { return; }

        }

    }
}
