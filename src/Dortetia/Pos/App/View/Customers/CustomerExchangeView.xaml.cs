/*
 * Drives a window bound to a SubmitDialogViewModel that registers with the default messenger while
 * loaded and unregisters when unloaded. It has no Loaded handler, so nothing runs on the view
 * model when the window first appears. When the enabled state changes and the view model reports
 * IsOpen as false, the window closes with Successed as its dialog result.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;

namespace Dortetia.Pos.App.View.Customers
{
    /// <summary>
    /// CustomerExchangeView.xaml
    /// </summary>
    public partial class CustomerExchangeView
    {
        private SubmitDialogViewModel mViewModel;

        internal CustomerExchangeView(SubmitDialogViewModel viewModel)
        {
            InitializeComponent();
            Unloaded += CustomerExchangeView_Unloaded;
            IsEnabledChanged += this.OnIsEnabledChanged;
            // Receives every untokened NotificationMessage<object>, but the handler below acts on
            // none of them.
            Messenger.Default.Register<NotificationMessage<object>>(this, this.Messenger_Notification);
            this.mViewModel = viewModel;
            DataContext = mViewModel;
        }

        private void CustomerExchangeView_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!mViewModel.IsOpen)
            {
                this.DialogResult = mViewModel.Successed;
                this.Close();
            }
        }

        private void Messenger_Notification(NotificationMessage<object> m)
        {
            if (m.Notification == null)            
                return;            

            string message = m.Notification;
        }

    }
}
