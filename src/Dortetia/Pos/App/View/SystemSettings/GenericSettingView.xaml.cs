/*
 * Code-behind for a settings panel bound to a new SettingsViewModel. It subscribes to the default
 * messenger until unloaded without acting on messages, and its OpenSettingsButton opens a modal
 * hot key settings window.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;

using log4net;

namespace Dortetia.Pos.App.View.SystemSettings
{
    public partial class GenericSettingView : System.Windows.Controls.UserControl
    {
        private SettingsViewModel viewModel;

        public GenericSettingView()
        {
            InitializeComponent();

            this.Unloaded += OnViewUnloaded;
            // The click handler is attached in code rather than through a view model command.
            this.OpenSettingsButton.Click += OnFastCheckOutButtonClick;

            // Only the constructor subscribes, so after Unloaded a reloaded control receives
            // nothing.
            Messenger.Default.Register<NotificationMessage<object>>(this, OnCloudStorageAccountNotificationMessageReceived);

            viewModel = new SettingsViewModel(DialogCoordinator.Instance);
            this.DataContext = viewModel;
        }

        private void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        private void OnFastCheckOutButtonClick(object sender, RoutedEventArgs e)
        {
            Window window = new HotKeySettingView(false);
            // Owned by the application's main window rather than by whatever window hosts this
            // control. ShowDialog blocks until the hot key window closes.
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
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
