/*
 * Code-behind for a settings panel bound to a new ScaleFormatSettingsViewModel. It listens on the
 * default messenger until unloaded and takes no action on what it receives.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;


namespace Dortetia.Pos.App.View.SystemSettings
{
    public partial class ElectronicScaleView : System.Windows.Controls.UserControl
    {
        private ScaleFormatSettingsViewModel viewModel;

        public ElectronicScaleView()
        {
            InitializeComponent();

            this.Unloaded += OnViewUnloaded;

            // Only the constructor subscribes, so once Unloaded has run, reloading the control
            // leaves it without a subscription.
            Messenger.Default.Register<NotificationMessage<object>>(this, OnCloudStorageAccountNotificationMessageReceived);

            viewModel = new ScaleFormatSettingsViewModel(DialogCoordinator.Instance);
            this.DataContext = viewModel;
        }

        private void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }
        #region Handle dialogs events from viewModel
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
