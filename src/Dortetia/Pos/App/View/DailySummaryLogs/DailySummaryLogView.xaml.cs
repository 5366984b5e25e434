/*
 * Code-behind for a modal cashier daily summary window. When no view model is passed in, it makes
 * its own with the MahApps dialog coordinator. It closes with the view model's Successed flag once
 * IsEnabled changes while IsOpen is false. It subscribes to the default messenger until unload but
 * ignores every message.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;

namespace Dortetia.Pos.App.View.DailySummaryLogs
{
    /// <summary>
    /// Interaction logic for DailySummaryLogView.xaml
    /// </summary>
    public partial class DailySummaryLogView
    {
        private CashierDailySummaryViewModel _mViewModel;
 
        internal DailySummaryLogView(CashierDailySummaryViewModel viewModel = null)
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            IsEnabledChanged += OnIsEnabledChanged;

            Messenger.Default.Register<NotificationMessage<object>>(this, OnNotificationMessageRecieved);

            // A view model created here gets DialogCoordinator.Instance, which lets it show
            // MahApps dialogs for this window.
            _mViewModel = viewModel == null ? new CashierDailySummaryViewModel(DialogCoordinator.Instance) : viewModel;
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
            if (_mViewModel.IsOpen) return;
            // Setting DialogResult needs the window to have been opened with ShowDialog.
            DialogResult = _mViewModel.Successed;
            this.Close();
        }

        private void HeaderLeftRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void OnNotificationMessageRecieved(NotificationMessage<object> notification)
        {
            if (notification.Notification == null) return;
        }
    }
}
