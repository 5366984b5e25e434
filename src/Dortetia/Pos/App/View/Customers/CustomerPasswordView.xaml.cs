/*
 * Drives a customer password window bound to a CustomerInfoDialog, the view model that the pass
 * product list window passes in. On load keyboard focus moves to PasswordInput. The constructor
 * registers with the default messenger and the unload handler removes that registration. When the
 * enabled state changes and the view model reports IsOpen as false, the window closes with
 * Successed as its dialog result.
 */
using GalaSoft.MvvmLight.Messaging;
using System.Windows;

namespace Dortetia.Pos.App.View.Customers
{
    /// <summary>
    /// CustomerPasswordView.xaml
    /// </summary>
    public partial class CustomerPasswordView
    {
        private CustomerInfoDialog mViewModel;

        internal CustomerPasswordView(CustomerInfoDialog viewModel)
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(this.CustomerPasswordView_Loaded);
            Unloaded += CustomerPasswordView_Unloaded;
            IsEnabledChanged += this.OnIsEnabledChanged;
            Messenger.Default.Register<NotificationMessage<object>>(this, this.Messenger_Notification);
            this.mViewModel = viewModel;
            DataContext = mViewModel;
        }

        /// <summary>
        /// 初始化视图
        /// </summary>
        private void CustomerPasswordView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is set in Loaded rather than the constructor because the element can only take
            // focus once the window is shown.
            PasswordInput.Focus();
        }

        private void CustomerPasswordView_Unloaded(object sender, RoutedEventArgs e)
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
