/*
 * Code-behind for a maximized stock-taking window bound to StockTakingViewModel. Keys go to the
 * view model first, and then the view focuses the count box and keeps the selected grid row in
 * view. Messenger notifications open product search, submit confirmation and help dialogs owned by
 * this window. Once the view model's IsOpen is false, the next IsEnabled change sets DialogResult
 * from Successed and closes the window. The subscription runs from construction until Unloaded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using GalaSoft.MvvmLight.Messaging;


using Dortetia.Pos.App.View.Help;
using Dortetia.Pos.App.View.Products;
using GalaSoft.MvvmLight;


////////////////////
/// 盘点单
///
namespace Dortetia.Pos.App.View.Stocks
{
    /// <summary>
    /// StockTakingView.xaml 的交互逻辑
    /// </summary>
    public partial class StockTakingView : MetroWindow
    {
        /// <summary>
        /// Caller's view model or a new one, so it is non-null after construction.
        /// </summary>
        private StockTakingViewModel viewModel = null;

        internal StockTakingView(StockTakingViewModel model = null)
        {
            InitializeComponent();

            this.Loaded += OnViewLoaded;
            this.Unloaded += OnViewUnloaded;
            this.IsEnabledChanged += OnIsEnabledChanged;
            this.ItemsGrid.SelectedCellsChanged += OnBillItemsDataGridSelectedCellsChanged;
            this.PreviewKeyDown += OnPreviewKeyDown;

            // Untokened, so every NotificationMessage<object> on the default messenger arrives
            // here, including messages meant for other open windows; only matching Notification
            // strings act.
            Messenger.Default.Register<NotificationMessage<object>>(this, OnCloudStorageAccountNotificationMessageReceived);
            viewModel = (model == null) ? new StockTakingViewModel(DialogCoordinator.Instance) : model;
            this.DataContext = viewModel;

            FullScreenToggle();
        }

        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            // Count entry is ready for input as soon as the window appears.
            this.CountBox.Focus();
        }

        private void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            // Ends every NotificationMessage<object> subscription of this window.
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A change of IsEnabled either way leads here; the window closes only when the view
            // model reports IsOpen false.
            if (!viewModel.IsOpen)
            {
                this.DialogResult = viewModel.Successed;
                this.Close();
            }
        }

        /// <summary>
        /// The only difference between the branches is whether the maximized, chromeless window
        /// covers the taskbar.
        /// </summary>
        private void FullScreenToggle()
        {
            if (AppSession.GetInstance().FullScreen)
            {
                this.IgnoreTaskbarOnMaximize = true;
                this.WindowState = System.Windows.WindowState.Maximized;
                this.UseNoneWindowStyle = true;
            }
            else
            {
                this.IgnoreTaskbarOnMaximize = false;
                this.WindowState = System.Windows.WindowState.Maximized;
                this.UseNoneWindowStyle = true;
            }
        }

        // 自动滚动到选中的行
        private void OnBillItemsDataGridSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (ItemsGrid.SelectedItem != null)
            {
                ItemsGrid.ScrollIntoView(ItemsGrid.SelectedItem);
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // HandleKeyDown runs before any view handling, so it sees F2, Return and the arrows
            // too. F2 then focuses the count box and is marked handled.
            viewModel.HandleKeyDown(sender, e);

            if (e.Key == Key.F2)
            {
                CountBox.Focus();
                e.Handled = true;
            }

            if (e.Key == Key.Return)
            {
                // Return stays unhandled; selecting the count text lets the next entry overwrite
                // it.
                CountBox.SelectAll();
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (ItemsGrid.SelectedItem != null)
                {
                    ItemsGrid.ScrollIntoView(ItemsGrid.SelectedItem);
                }
                // Arrow keys scroll the selected row into view and are marked handled, so the
                // focused box or grid does not act on them as well.
                e.Handled = true;
            }
        }

        private void OnSearchTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.Source as TextBox;
            // Adds a one-shot mouse handler that the first GotFocus removes.
            textBox.PreviewMouseDown += OnSearchTextBoxPreviewMouseDown;
        }

        private void OnSearchTextBoxPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = e.Source as TextBox;
            textBox.Focus();
            // Handling the first click keeps it from moving the caret and clearing the select-all
            // done on focus.
            e.Handled = true;
        }

        private void OnSearchTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (e.Source as TextBox);
            textBox.SelectAll();

            // Later clicks then behave normally until Loaded attaches the handler again.
            textBox.PreviewMouseDown -= OnSearchTextBoxPreviewMouseDown;
        }
        private void OnViewTitlePreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        #region Handle dialogs events from viewModel
        /// <summary>
        /// Casts each matching message to GenericMessage&lt;object&gt; and hands its Content to a
        /// modal dialog owned by this window; ShowDialog blocks here until that dialog closes.
        /// Unknown notifications are ignored.
        /// </summary>
        private void OnCloudStorageAccountNotificationMessageReceived(NotificationMessage<object> message)
        {
            if (message.Notification == null)
            {
                return;
            }

            if (message.Notification.Equals(StockTakingViewModel.BarcodeSearchToken))
            {
                Window window = new ProductSearchView(((GenericMessage<object>)message).Content as ProductSearchViewModel, ProductSearchView.DispayField.BuyPrice);
                window.Owner = this;
                window.ShowDialog();
            }
            else if (message.Notification == StockTakingViewModel.SubmitDialogToken)
            {
                // The submit confirmation gets the StockTakingSubmitViewModel carried by the
                // message.
                Window window = new StockTakingConfirmView(((GenericMessage<object>)message).Content as StockTakingSubmitViewModel);
                window.Owner = this;
                window.ShowDialog();
            }
            else if (message.Notification == StockTakingViewModel.HelpDialogToken)
            {
                Window window = new HelpView(((GenericMessage<object>)message).Content as MessageDialogViewModel);
                window.Owner = this;
                window.ShowDialog();
            }
        }
        #endregion

    }
}
