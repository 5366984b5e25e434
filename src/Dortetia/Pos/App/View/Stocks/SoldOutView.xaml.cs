/*
 * Code-behind for a window bound to a DialogViewModel2, which is either supplied by the caller or
 * created here. The window closes itself when IsEnabled changes while the view model's IsOpen is
 * false, and it returns Successed as the DialogResult.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using log4net;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using GalaSoft.MvvmLight.Messaging;


using Dortetia.Pos.App.View.Help;
using GalaSoft.MvvmLight;


////////////////////
/// 售罄商品
///

namespace Dortetia.Pos.App.View.Stocks
{
    /// <summary>
    /// SoldOutView.xaml 的交互逻辑
    /// </summary>
    public partial class SoldOutView : MetroWindow
    {
        private DialogViewModel2 viewModel = null;

        internal SoldOutView(DialogViewModel2 model = null)
        {
            InitializeComponent();

            this.Unloaded += OnViewUnloaded;
            this.IsEnabledChanged += OnIsEnabledChanged;

            // Listens on the default messenger from construction until Unloaded, but the handler
            // returns without acting on any message.
            Messenger.Default.Register<NotificationMessage<object>>(this, OnCloudStorageAccountNotificationMessageReceived);
            viewModel = (model == null) ? new DialogViewModel2(DialogCoordinator.Instance) : model;
            this.DataContext = viewModel;
        }

        private void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Either direction of an IsEnabled change leads here, but the window closes only once
            // IsOpen is false.
            if (!viewModel.IsOpen)
            {
                this.DialogResult = viewModel.Successed;
                this.Close();
            }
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
