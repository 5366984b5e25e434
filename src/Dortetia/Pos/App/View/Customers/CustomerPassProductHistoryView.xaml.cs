/*
 * Drives a pass product history window bound to a PassProductHistoryViewModel. On load the view
 * model's SearchCommand runs, which fills the window without user input. The constructor registers
 * with the default messenger and the unload handler removes that registration. An IsEnabled change
 * closes the window with Successed as its dialog result once the view model clears IsOpen, and the
 * window can be dragged by the left mouse button.
 */
using App.Customers;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Input;

namespace Dortetia.Pos.App.View.Customers
{
    /// <summary>
    /// CustomerPassProductHistoryView.xaml
    /// </summary>
    public partial class CustomerPassProductHistoryView
    {
        private PassProductHistoryViewModel mViewModel;

        internal CustomerPassProductHistoryView(PassProductHistoryViewModel viewModel)
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(this.CustomerPassProductHistoryView_Loaded);
            Unloaded += CustomerPassProductHistoryView_Unloaded;
            IsEnabledChanged += this.OnIsEnabledChanged;
            Messenger.Default.Register<NotificationMessage<object>>(this, this.Messenger_Notification);
            this.mViewModel = viewModel;
            DataContext = mViewModel;
        }

        /// <summary>
        /// 初始化视图
        /// </summary>
        private void CustomerPassProductHistoryView_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs SearchCommand rather than a load command, with a null parameter.
            mViewModel.SearchCommand.Execute(null);
        }

        private void CustomerPassProductHistoryView_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsEnabled changes while IsOpen stays true leave the window open.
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
        }

    }
}
