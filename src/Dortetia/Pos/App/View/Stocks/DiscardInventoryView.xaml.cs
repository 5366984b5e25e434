/*
 * Code-behind for a maximized window that hosts DiscardInventoryViewModel and passes keyboard
 * input to it. The constructor wires window and grid events, subscribes to the default messenger
 * and sets the view model as data context. From then on the view model drives the window in two
 * ways. Its notification messages open product search, confirm and help dialogs owned by this
 * window. Once its IsOpen is false, the next IsEnabled change sets DialogResult and closes the
 * window. The messenger subscription lasts from construction until Unloaded.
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

namespace Dortetia.Pos.App.View.Stocks
{
    /// <summary>
    /// DiscardInventoryView.xaml 的交互逻辑
    /// </summary>
    public partial class DiscardInventoryView : MetroWindow
    {

        /// <summary>
        /// Either the caller's view model or one built in the constructor, so it is never null once
        /// construction finishes.
        /// </summary>
        private DiscardInventoryViewModel viewModel = null;

        internal DiscardInventoryView(DiscardInventoryViewModel model = null)
        {
            InitializeComponent();

            this.Loaded += OnViewLoaded;
            this.Unloaded += OnViewUnloaded;
            this.IsEnabledChanged += OnIsEnabledChanged;
            this.ItemsGrid.SelectedCellsChanged += OnBillItemsDataGridSelectedCellsChanged;
            this.PreviewKeyDown += OnPreviewKeyDown;

            // Registered with no token, so every NotificationMessage<object> sent on the default
            // messenger reaches this window whoever sent it; the handler filters by the
            // Notification string.
            Messenger.Default.Register<NotificationMessage<object>>(this, OnCloudStorageAccountNotificationMessageReceived);
            viewModel = (model == null) ? new DiscardInventoryViewModel(DialogCoordinator.Instance) : model;
            this.DataContext = viewModel;

            FullScreenToggle();
        }

        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
            // Puts the caret in the entry box as soon as the window appears, so scanning or typing
            // can start without a click.
            this.EntryBox.Focus();
        }

        private void OnViewUnloaded(object sender, RoutedEventArgs e)
        {
            // Drops all NotificationMessage<object> registrations of this window, so an unloaded
            // window no longer opens dialogs.
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }


        /// <summary>
        /// A change of IsEnabled in either direction leads here. When IsOpen is false, Successed
        /// becomes the value returned to the ShowDialog caller and the window closes.
        /// </summary>
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!viewModel.IsOpen)
            {
                this.DialogResult = viewModel.Successed;
                this.Close();
            }
        }

        /// <summary>
        /// Both branches maximize the window and remove its standard chrome. The FullScreen setting
        /// only decides IgnoreTaskbarOnMaximize, so with it on the maximized window also covers the
        /// taskbar.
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
            // The view model sees every key first, and the view then adds focus and scrolling. For
            // example, Down goes to OnKeyDown, then the grid scrolls to the selected row and the
            // key is marked handled, so the focused control does not also act on it.
            viewModel.OnKeyDown(sender, e);

            if (e.Key == Key.F2)
            {
                EntryBox.Focus();
                e.Handled = true;
            }

            if (e.Key == Key.Return)
            {
                // Return is not marked handled, so it still reaches the focused control. Selecting
                // the whole entry means the next scan or keystroke replaces the text instead of
                // appending to it.
                EntryBox.SelectAll();
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (ItemsGrid.SelectedItem != null)
                {
                    ItemsGrid.ScrollIntoView(ItemsGrid.SelectedItem);
                }
                e.Handled = true;
            }
        }

        private void OnSearchTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.Source as TextBox;
            // Arms a one-shot click handler when the search box loads; the first GotFocus removes
            // it again.
            textBox.PreviewMouseDown += OnSearchTextBoxPreviewMouseDown;
        }

        private void OnSearchTextBoxPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox textBox = e.Source as TextBox;
            textBox.Focus();
            // The first click only focuses the box. Marking it handled keeps the mouse-down from
            // placing the caret and undoing the select-all done in GotFocus.
            e.Handled = true;
        }

        private void OnSearchTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (e.Source as TextBox);
            textBox.SelectAll();

            // After this, clicks inside the focused box place the caret normally; the handler
            // comes back only if Loaded fires again.
            textBox.PreviewMouseDown -= OnSearchTextBoxPreviewMouseDown;
        }
        private void OnViewTitlePreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be dragged by its title area, since UseNoneWindowStyle removes the
            // standard title bar.
            this.DragMove();
        }

        #region Handle dialogs events from viewModel
        /// <summary>
        /// Dispatches on the Notification string. Each match casts the message to
        /// GenericMessage&lt;object&gt;, the base of NotificationMessage&lt;object&gt;, and passes
        /// its Content to a new modal dialog owned by this window, so this call blocks until that
        /// dialog closes. Any other notification does nothing.
        /// </summary>
        private void OnCloudStorageAccountNotificationMessageReceived(NotificationMessage<object> message)
        {
            if (message.Notification == null)
            {
                return;
            }

            if (message.Notification.Equals(DiscardInventoryViewModel.BarcodeDialogToken))
            {
                // The product search dialog is asked to display the buy price field.
                Window window = new ProductSearchView(((GenericMessage<object>)message).Content as ProductSearchViewModel, ProductSearchView.DispayField.BuyPrice);
                window.Owner = this;
                window.ShowDialog();
            }
            else if (message.Notification == DiscardInventoryViewModel.RemarksDialogToken)
            {
                Window window = new DiscardInventoryConfirmView(((GenericMessage<object>)message).Content as ReportLossDialogViewModel);
                window.Owner = this;
                window.ShowDialog();
            }
            else if (message.Notification == DiscardInventoryViewModel.HelpDialogToken)
            {
                Window window = new HelpView(((GenericMessage<object>)message).Content as MessageDialogViewModel);
                window.Owner = this;
                window.ShowDialog();
            }
        }
        #endregion

    }
}
