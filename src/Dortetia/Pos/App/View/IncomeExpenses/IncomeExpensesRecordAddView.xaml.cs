/*
 * Hosts an IncomeExpensesViewModel as a popup dialog that works through data binding, with almost
 * no logic of its own. The window registers on the default messenger when constructed and
 * unregisters on Unloaded, but received notifications are only null-checked. It closes itself when
 * the view model turns IsOpen off, returning Successed as DialogResult, and a mouse-down handler
 * lets the user drag it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using App.Customers;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Dortetia.Pos.App.View.IncomeExpenses
{
    /// <summary>
    /// IncomeExpensesRecordAddView.xaml 的交互逻辑
    /// </summary>
#pragma warning disable S1118 // Utility classes should not have public constructors
    public partial class IncomeExpensesRecordAddView : MetroWindow
#pragma warning restore S1118 // Utility classes should not have public constructors
    {

        IncomeExpensesViewModel _viewModel;

        /// <summary>
        /// ctor
        /// </summary>
        internal IncomeExpensesRecordAddView(IncomeExpensesViewModel viewModel = null)
        {
            this.InitializeComponent();

            this.Loaded += IncomeExpensesRecordAddView_Loaded;
            this.Unloaded += IncomeExpensesRecordAddView_Unloaded;
            this.IsEnabledChanged += IncomeExpensesRecordAddView_IsEnabledChanged;


            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this, this.ReceiveMessage);

            // With no argument the window builds its own view model with the shared
            // DialogCoordinator before making it DataContext.
            _viewModel = viewModel is null ? new(DialogCoordinator.Instance) : viewModel;
            this.DataContext = _viewModel;
        }





        /// <summary>
        /// window loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IncomeExpensesRecordAddView_Loaded(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// window unloaded, unregister the msg instance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IncomeExpensesRecordAddView_Unloaded(object sender, RoutedEventArgs e)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this);
        }


        /// <summary>
        /// when work done, the popup window will be closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void IncomeExpensesRecordAddView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Checked on every IsEnabled change; DialogResult is set before Close and is only
            // valid for a window opened with ShowDialog.
            if (this._viewModel.IsOpen is false)
            {
                this.DialogResult = this._viewModel.Successed;
                this.Close();
            }
        }

        private void MainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left mouse button to be pressed; it moves the window by
            // dragging the element wired to this handler.
            this.DragMove();
        }

        private void ReceiveMessage(GalaSoft.MvvmLight.Messaging.NotificationMessage<object> msg)
        {
            // Apart from the null check, no notification causes any action here.
            var notify = msg.Notification;
            if (notify == null) { return; }

        }

    }
}
