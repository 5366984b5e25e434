/*
 * Code-behind for a modal shopping card history window. It runs the view model's search as soon as
 * it loads. It closes with the view model's Successed flag once IsEnabled changes while IsOpen is
 * false. It subscribes to the default messenger until unload but acts on no message.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Dortetia.Pos.App.Control.KeyPad;
using App.Customers;

namespace Dortetia.Pos.App.View.Customers
{
    public partial class ShoppingCardHistoryView
    {
        private ShoppingCardHistoryViewModel _mViewModel;

        internal ShoppingCardHistoryView(ShoppingCardHistoryViewModel viewModel)
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            IsEnabledChanged += OnIsEnabledChanged;            

            Messenger.Default.Register<NotificationMessage<object>>(this, OnNotificationMessageRecieved);

            _mViewModel = viewModel;
            this.DataContext = this._mViewModel;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loading the window fills the list at once, with no click needed, and the command
            // gets no parameter.
            _mViewModel.SearchCommand.Execute(null);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }  
        
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any IsEnabled flip while the view model is still open leaves the window up.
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
        }
    }
}
