/*
 * Runs the stock pull-out editor window: an item grid plus a quantity box bound to a
 * StockFlowEditorViewModel, which is created with the MahApps dialog coordinator when none is
 * passed in. Key presses reach the view model first, and then the window handles focus, scrolling
 * and per-row quantity changes. Messenger notifications from the view model open owned modal child
 * windows for product search by sell price, product add, store selection, remarks and help. Once
 * IsOpen turns false, the window closes with the view model's Successed flag.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dortetia.Pos.App.View.Products;
using Dortetia.Pos.App.View.Stores;
using App.Customers;
using GalaSoft.MvvmLight.Messaging;

namespace Dortetia.Pos.App.View.StockFlows
{
    public partial class StockFlowPullOutView : MetroWindow
    {
        private StockFlowEditorViewModel viewModel;

        internal StockFlowPullOutView(StockFlowEditorViewModel main = null)
        {
            // Must run before the handlers are attached, since itemsGrid is created here.
            InitializeComponent();
            this.Loaded += StockFlowOutWindow_Loaded;
            this.Unloaded += StockFlowOutWindow_Unloaded;
            this.IsEnabledChanged += StockFlowOutWindow_IsEnabledChanged;
            this.PreviewKeyDown += StockFlowOutWindow_PreviewKeyDown;
            this.itemsGrid.SelectionChanged += DataGridProducts_SelectionChanged;
            Messenger.Default.Register<NotificationMessage<object>>(this, Messenging_NotifyColleaguesNew);

            viewModel = main == null ? new StockFlowEditorViewModel(DialogCoordinator.Instance) : main;
            this.DataContext = viewModel;

            setWindowState();
        }

        private void StockFlowOutWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.quantityTextBox.Focus();
        }

        private void StockFlowOutWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        private void StockFlowOutWindow_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!viewModel.IsOpen)
            {
                this.DialogResult = viewModel.Successed;
                this.Close();
            }
        }

        private void setWindowState()
        {
            if (AppSession.GetInstance().FullScreen)
            {
                this.IgnoreTaskbarOnMaximize = true;
                this.WindowState = WindowState.Maximized;
                this.UseNoneWindowStyle = true;
            }
            else
            {
                this.IgnoreTaskbarOnMaximize = false;
                this.WindowState = WindowState.Maximized;
                this.UseNoneWindowStyle = true;
            }
        }

        /// <summary>
        /// Preview events tunnel, so this runs before both the focused control and the grid's own
        /// PreviewKeyDown. OnKeyDown sees every key first.
        /// </summary>
        private void StockFlowOutWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            viewModel.OnKeyDown(sender, e);

            if (e.Key == Key.F2)
            {
                quantityTextBox.Focus();
                e.Handled = true;
            }

            // Enter is left unhandled so the focused control still gets it. Selecting the quantity
            // text lets the next number typed overwrite it.
            if (e.Key == Key.Return)
            {
                quantityTextBox.SelectAll();
                return;
            }

            // Up and Down are always swallowed, which stops default grid and text-box navigation.
            // Only the scroll to the current selection happens here.
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (this.itemsGrid.SelectedItem != null)
                {
                    this.itemsGrid.ScrollIntoView(this.itemsGrid.SelectedItem);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Makes the first click on an unfocused text box select all of its text instead of placing
        /// the caret. The armed PreviewMouseDown focuses the box and marks the click handled.
        /// GotFocus then selects all and detaches it, so later clicks behave normally.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            (e.Source as TextBox).PreviewMouseDown += TextBox_PreviewMouseDown;
        }

        private void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (e.Source as TextBox).Focus();
            e.Handled = true;
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textbox = e.Source as TextBox;
            textbox.SelectAll();
            textbox.PreviewMouseDown -= TextBox_PreviewMouseDown;
        }

        private void DataGridProducts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.itemsGrid.SelectedItem != null)
            {
                this.itemsGrid.ScrollIntoView(this.itemsGrid.SelectedItem);
            }
        }

        /// <summary>
        /// Each token opens a different child window with the message content cast to its view
        /// model. Tokens that match nothing fall through without action.
        /// </summary>
        void Messenging_NotifyColleagues(NotificationMessage<object> msg)
        {
            if (msg.Notification == null)
            {
                return;
            }

            if (msg.Notification.Equals(StockFlowEditorViewModel.SelectBarcodeToken))
            {
                var window = new ProductSearchView(msg.Content as ProductSearchViewModel, ProductSearchView.DispayField.SellPrice);
                //窗口居中上层显示
                window.Owner = this;
                window.ShowDialog();
            }
            else if (msg.Notification.Equals(StockFlowEditorViewModel.SaveStatusToken))
            {
                var window = new ProductAddView(msg.Content as ProductAddViewModel);
                //窗口居中上层显示
                window.Owner = this;
                window.ShowDialog();
            }
            else if (msg.Notification.Equals(StockFlowEditorViewModel.SelectTransferTargetToken))
            {
                // Opens the store picker, so the view model can choose which store the pull-out is
                // transferred to.
                var window = new StoreSelectView(msg.Content as StoreSelectionViewModel);
                //窗口居中上层显示
                window.Owner = this;
                window.ShowDialog();
            }
            else if (msg.Notification == StockFlowEditorViewModel.EditRemarksToken)
            {
                var window = new StockFlowPullOutConfirmView(msg.Content as RemarksDialogViewModel);
                //窗口居中上层显示
                window.Owner = this;
                window.ShowDialog();
            }
            else if (msg.Notification == StockFlowEditorViewModel.ShowHelpToken)
            {
                var window = new Help.HelpView(msg.Content as MessageDialogViewModel);
                //窗口居中上层显示
                window.Owner = this;
                window.ShowDialog();
            }
        }

        /// <summary>
        /// Left and Right change the selected row's quantity by one and are always marked handled,
        /// so the grid does not move between cells. Left never goes below 1: a quantity of 2
        /// becomes 1, and a quantity of 1 stays 1. Right has no upper limit. Both do nothing when
        /// no row is selected.
        /// </summary>
        private void DataGridProducts_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                if (viewModel.SelectedItem != null && viewModel.SelectedItem.Quantity > 1)
                {
                    viewModel.SelectedItem.Quantity -= 1;
                }
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                if (viewModel.SelectedItem != null)
                {
                    viewModel.SelectedItem.Quantity += 1;
                }
                e.Handled = true;
            }
        }

        private void MainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        //通知窗口
        void Messenging_NotifyColleaguesNew(NotificationMessage<object> msg)
        {
            Messenging_NotifyColleagues(msg);
        }
    }
}
