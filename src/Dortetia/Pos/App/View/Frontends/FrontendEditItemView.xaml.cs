/*
 * Code-behind for a modal item edit window. It puts focus on the quantity field when it loads.
 * When the view model's guider selection token arrives on the default messenger, it opens a
 * GuiderSearchView over itself. It closes with Successed as its dialog result when IsEnabled
 * changes and IsOpen is false. Without a passed view model it builds one with the MahApps dialog
 * coordinator.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Dortetia.Pos.App.Control;
using MahApps.Metro.Controls.Dialogs;
using Dortetia.Pos.App.View.Guiders;

namespace Dortetia.Pos.App.View.Frontends
{
    /// <summary>
    /// FrontendEditItemView.xaml
    /// </summary>
    public partial class FrontendEditItemView
    {
        private FrontendEditItemViewModel _vm;

        internal FrontendEditItemView(FrontendEditItemViewModel viewModel = null)
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            IsEnabledChanged += OnIsEnabledChanged;

            Messenger.Default.Register<NotificationMessage<object>>(this, OnNotificationMessageRecieved);

            _vm = viewModel == null ? new FrontendEditItemViewModel(DialogCoordinator.Instance) : viewModel;
            DataContext = this._vm;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Focusing the quantity control on load lets the cashier type a quantity at once.
            QuantityUpDown.Focus();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_vm.IsOpen) return;
            DialogResult = _vm.Successed;
            this.Close();
        }

        //接受消息处理
        private void OnNotificationMessageRecieved(NotificationMessage<object> notification)
        {
            if (notification.Notification == null) return;

            // The token check filters the messages every registered view receives from the default
            // messenger.
            if (FrontendEditItemViewModel.GuiderSelectionToken.Equals(notification.Notification))
            {
                // Content that is not a GuiderSelectViewModel yields null, and ShowDialog blocks
                // this window until the guider search closes.
                Window window = new GuiderSearchView(((GenericMessage<object>)notification).Content as GuiderSelectViewModel);
                window.Owner = this;
                window.ShowDialog();
            }
        }
    }
}
