/*
 * Drives a customer detail window bound to a CustomerItemViewModel and opens child dialogs when
 * the view model sends messenger notifications. The constructor wires the load, unload and
 * enabled-change handlers, registers with the default MvvmLight messenger, and sets the view model
 * as DataContext. On load the view model's LoadCommand runs, and on unload the messenger
 * registration is removed. Each known notification text opens a modal child window owned by this
 * one, built from the message content cast to that child's view model type.
 */
using App.Customers;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Input;

namespace Dortetia.Pos.App.View.Customers
{
    /// <summary>
    /// CustomerDetailView.xaml
    /// </summary>
    public partial class CustomerDetailView
    {
        private CustomerItemViewModel mViewModel;

        internal CustomerDetailView(CustomerItemViewModel viewModel)
        {
            InitializeComponent();
            Unloaded += CustomerDetailView_Unloaded;
            IsEnabledChanged += this.OnIsEnabledChanged;
            // The registration has no token, so this window receives every
            // NotificationMessage<object> sent through the default messenger and must filter by
            // the notification text.
            Messenger.Default.Register<NotificationMessage<object>>(this, this.Messenger_Notification);
            this.mViewModel = viewModel;
            DataContext = mViewModel;
            Loaded += new RoutedEventHandler(this.CustomerDetailView_Loaded);
        }

        /// <summary>
        /// 初始化视图
        /// </summary>
        private void CustomerDetailView_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs after DataContext is set, so the view model loads its data while the window is
            // first shown.
            mViewModel.LoadCommand.Execute(null);
        }

        private void CustomerDetailView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes all NotificationMessage<object> handlers registered for this window, so a
            // closed window no longer opens dialogs.
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The view model signals closing by clearing IsOpen, and an enabled change prompts
            // this check; while IsOpen stays true nothing happens.
            if (!mViewModel.IsOpen)
            {
                this.DialogResult = mViewModel.Successed;
                this.Close();
            }
        }
        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moves the window while the left mouse button is held down on the element that raised
            // this event.
            this.DragMove();
        }

        private void Messenger_Notification(NotificationMessage<object> m)
        {
            if (m.Notification == null)            
                return;            

            string message = m.Notification;

            // Tokens are checked in order and at most one branch runs; an unmatched text does
            // nothing.
            if (CustomerItemViewModel.EditCustomerMessageToken.Equals(message))
            {
                // If the content is not a CustomerEditViewModel, the as cast yields null and the
                // child window receives null. ShowDialog blocks here until the child closes.
                Window win = new CustomerEditView(m.Content as CustomerEditViewModel);
                win.Owner = this;
                win.ShowDialog();
            }
            else if (CustomerItemViewModel.RechargeMessageToken.Equals(message))
            {
                Window win = new CustomerRechargeView(m.Content as CustomerRechargeViewModel);
                win.Owner = this;
                win.ShowDialog();
            }
            else if (CustomerItemViewModel.ShoppingCardListMessageToken.Equals(message))
            {
                Window win = new ShoppingCardListView(m.Content as PassProductExpiryViewModel);
                win.Owner = this;
                win.ShowDialog();
            }
            else if (CustomerItemViewModel.BuyPassProductMessageToken.Equals(message))
            {
                Window win = new CustomerBuyPassProductView(m.Content as PassProductViewModel2);
                win.Owner = this;
                win.ShowDialog();
            }
            else if (CustomerItemViewModel.PassProductListMessageToken.Equals(message))
            {
                Window win = new CustomerPassProductListView(m.Content as PassProductViewModel);
                win.Owner = this;
                win.ShowDialog();
            } 
            else if (CustomerItemViewModel.HistoryMessageToken.Equals(message))
            {
                Window win = new CustomerHistoryView(m.Content as CustomerDialogViewModel);
                win.Owner = this;
                win.ShowDialog();
            }
        }

    }
}
