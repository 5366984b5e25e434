/*
 * Code-behind for a modal shopping card list window bound to a PassProductExpiryViewModel. When
 * that view model's notification token arrives on the default messenger, it opens a
 * ShoppingCardHistoryView over itself, and that view runs its own search on load. It closes with
 * Successed as its dialog result when IsEnabled changes and IsOpen is false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Dortetia.Pos.App.Control.KeyPad;
using App.Customers;

namespace Dortetia.Pos.App.View.Customers
{
    /// <summary>
    /// Interaction logic for ShoppingCardListView.xaml
    /// </summary>
    public partial class ShoppingCardListView
    {
        private PassProductExpiryViewModel _mViewModel;

        internal ShoppingCardListView(PassProductExpiryViewModel viewModel)
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            IsEnabledChanged += OnIsEnabledChanged;

            Messenger.Default.Register<NotificationMessage<object>>(this, OnNotificationMessageRecieved);

            _mViewModel = viewModel;
            DataContext = this._mViewModel;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a closed view model lets an enable change end the dialog.
            if (_mViewModel.IsOpen) return;
            DialogResult = _mViewModel.Successed;
            this.Close();
        }

        private void HeaderLeftRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        //接受消息处理
        private void OnNotificationMessageRecieved(NotificationMessage<object> notification)
        {
            if (notification.Notification == null) return;
            var message = notification.Notification;
            // Every view registered on the default messenger gets each
            // NotificationMessage<object>, so the token picks out the history request.
            if (PassProductExpiryViewModel.NotificationToken.Equals(message))
            {
                // Content that is not a ShoppingCardHistoryViewModel becomes null. ShowDialog
                // keeps this list blocked until the history window closes.
                Window window = new ShoppingCardHistoryView(((GenericMessage<object>)notification).Content as ShoppingCardHistoryViewModel);
                window.Owner = this;
                window.ShowDialog();
            }
        }
    }
}
