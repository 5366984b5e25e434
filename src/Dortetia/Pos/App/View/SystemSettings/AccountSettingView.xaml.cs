/*
 * Code-behind for a settings panel that creates its own LoginViewModel2 as data context. It
 * listens on the default messenger until unloaded and takes no action on the messages it receives.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;

using log4net;

namespace Dortetia.Pos.App.View.SystemSettings
{
    public partial class AccountSettingView : System.Windows.Controls.UserControl
    {
        private LoginViewModel2 viewModel;

        public AccountSettingView()
        {
            InitializeComponent();

            this.Unloaded += OnViewUnloaded;

            // Registration happens only here, so if the control is loaded again after Unloaded, it
            // is no longer subscribed.
            Messenger.Default.Register<NotificationMessage<object>>(this, OnCloudStorageAccountNotificationMessageReceived);

            viewModel = new LoginViewModel2(DialogCoordinator.Instance);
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
