/*
 * Runs the stock-in editor window: an item grid plus a quantity box bound to a StockFlowViewModel,
 * which is created with the MahApps dialog coordinator when none is passed in. Key presses go to
 * the view model first, and then the window adjusts focus and scrolling. Requests from the view
 * model arrive as messenger notifications. Each notification opens an owned modal child window:
 * product search priced by buy price, product add, payment confirmation or help. The window closes
 * with the view model's Successed flag once IsOpen turns false.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Dortetia.Pos.App.View.Products;
using App.Customers;
using GalaSoft.MvvmLight.Messaging;

namespace Dortetia.Pos.App.View.StockFlows
{
    public partial class StockFlowInView : MetroWindow
    {
        private StockFlowViewModel viewModel;

        internal StockFlowInView(StockFlowViewModel main = null)
        {
            // Must come before the event wiring, because itemsGrid and quantityTextBox are created
            // here and subscribing to itemsGrid.SelectionChanged earlier would fail.
            InitializeComponent();

            this.Loaded += StockFlowInWindow_Loaded;
            this.Unloaded += StockFlowInWindow_Unloaded;
            this.IsEnabledChanged += StockFlowInWindow_IsEnabledChanged;
            this.itemsGrid.SelectionChanged += DataGridProducts_SelectionChanged;
            this.PreviewKeyDown += StockFlowInWindow_PreviewKeyDown;
            Messenger.Default.Register<NotificationMessage<object>>(this, Messenging_NotifyColleaguesNew);

            viewModel = main == null ? new StockFlowViewModel(DialogCoordinator.Instance) : main;
            this.DataContext = viewModel;

            setWindowState();
        }

        private void StockFlowInWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.quantityTextBox.Focus();
            this.quantityTextBox.SelectAll();
        }

        private void StockFlowInWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        private void StockFlowInWindow_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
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
        /// Keeps whichever row the view model selects in view. A null selection, such as after the
        /// list is cleared, is skipped.
        /// </summary>
        private void DataGridProducts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.itemsGrid.SelectedItem != null)
            {
                this.itemsGrid.ScrollIntoView(this.itemsGrid.SelectedItem);
            }
        }

        /// <summary>
        /// This is a preview event, so it tunnels from the window before the focused control sees
        /// the key. The view model's OnKeyDown runs first with the same arguments and can act on
        /// any key before the checks below.
        /// </summary>
        private void StockFlowInWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            viewModel.OnKeyDown(sender, e);

            if (e.Key == Key.F2)
            {
                quantityTextBox.Focus();
                e.Handled = true;
            }

            // Enter is deliberately left unhandled and the method returns early, so the focused
            // control still receives it. The quantity text is selected so the next typed number
            // replaces it.
            if (e.Key == Key.Return)
            {
                quantityTextBox.SelectAll();
                return;
            }

            // Up and Down are always marked handled, so neither the grid nor the text box moves on
            // its own. This method does not change the selection; it only scrolls to whatever is
            // selected after OnKeyDown ran.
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
        /// Together with the two handlers below, this makes the first click on an unfocused text
        /// box select all of its text. Losing focus arms a PreviewMouseDown handler that focuses
        /// the box and swallows the click, so the caret is not placed. Gaining focus selects all
        /// the text and disarms the handler, so later clicks place the caret normally.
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

        private void MainGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// The default messenger delivers every NotificationMessage&lt;object&gt; to this window,
        /// so the token decides which child window opens. Tokens that match nothing are ignored.
        /// </summary>
        void Messenging_NotifyColleagues(NotificationMessage<object> msg)
        {
            if (msg.Notification == null)
            {
                return;
            }

            if (msg.Notification == StockFlowViewModel.LookupMessageToken)
            {
                // Stock-in searches show buy prices; the pull-out window opens the same search
                // with sell prices.
                var window = new ProductSearchView(msg.Content as ProductSearchViewModel, ProductSearchView.DispayField.BuyPrice);
                //窗口居中上层显示
                window.Owner = this;
                // ShowDialog blocks here, and the messenger calls recipients synchronously, so the
                // view model's Send does not return until the child window closes.
                window.ShowDialog();
            }
            else if (msg.Notification == StockFlowViewModel.ReceiptMessageToken)
            {
                var window = new ProductAddView(msg.Content as ProductAddViewModel);
                //窗口居中上层显示
                window.Owner = this;
                window.ShowDialog();
            }
            else if (msg.Notification == StockFlowViewModel.PaymentMessageToken)
            {
                var window = new StockFlowInConfirmView(msg.Content as PaymentDialogViewModel);
                //窗口居中上层显示
                window.Owner = this;
                window.ShowDialog();
            }
            else if (msg.Notification == StockFlowViewModel.HelpMessageToken)
            {
                var window = new Help.HelpView(msg.Content as MessageDialogViewModel);
                //窗口居中上层显示
                window.Owner = this;
                window.ShowDialog();
            }

        }

        //通知窗口
        void Messenging_NotifyColleaguesNew(NotificationMessage<object> msg)
        {
            Messenging_NotifyColleagues(msg);
        }
    }
}
