/*
 * Drives a pass product list window bound to a PassProductViewModel that opens a history dialog or
 * a password dialog from messenger notifications. The constructor registers with the default
 * messenger and the unload handler removes that registration. An IsEnabled change closes the
 * window with Successed as its dialog result once the view model clears IsOpen. Child windows are
 * modal and owned by this window, each built from the message content cast to its view model type.
 */
using App.Customers;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Input;

namespace Dortetia.Pos.App.View.Customers
{
    /// <summary>
    /// CustomerPassProductListView.xaml
    /// </summary>
    public partial class CustomerPassProductListView
    {
        private PassProductViewModel mViewModel;

        internal CustomerPassProductListView(PassProductViewModel viewModel)
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(this.CustomerPassProductListView_Loaded);
            Unloaded += CustomerPassProductListView_Unloaded;
            IsEnabledChanged += this.OnIsEnabledChanged;
            Messenger.Default.Register<NotificationMessage<object>>(this, this.Messenger_Notification);
            this.mViewModel = viewModel;
            DataContext = mViewModel;
        }

        /// <summary>
        /// Subscribed in the constructor but empty, so loading runs nothing on the view model.
        /// </summary>
        private void CustomerPassProductListView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void CustomerPassProductListView_Unloaded(object sender, RoutedEventArgs e)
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
        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Messenger_Notification(NotificationMessage<object> m)
        {
            if (m.Notification == null)            
                return;            

            string message = m.Notification;
            // Any other window registered at the same time also receives this notification, and
            // each one tests the text against its own tokens.
            if (PassProductViewModel.HistoryMessageToken.Equals(message))
            {
                Window win = new CustomerPassProductHistoryView(m.Content as PassProductHistoryViewModel);
                win.Owner = this;
                win.ShowDialog();
            }      
            else if(PassProductViewModel.PasswordMessageToken.Equals(message))
            {
                // A content that is not a CustomerInfoDialog becomes null through the as cast.
                // ShowDialog blocks until the password window closes.
                Window win = new CustomerPasswordView(m.Content as CustomerInfoDialog);
                win.Owner = this;
                win.ShowDialog();
            }
        }

    }
}
