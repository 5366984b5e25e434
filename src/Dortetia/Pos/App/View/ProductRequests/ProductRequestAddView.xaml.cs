/*
 * Runs a maximized product-request window over ProductRequestViewModel, built around an input text
 * box and a product data grid. Each key goes to the view model's OnKeyDown first, and then local
 * rules handle F2, Return and arrow scrolling. The view model asks for sub-dialogs through
 * messenger notifications, and ReceiveMessage opens a product search, a confirmation or a help
 * window as a modal child owned by this window. A focus handler pair on the text box makes the
 * first click into it select all its text instead of placing the caret.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Dortetia.Pos.App.View.ProductRequests
{
    /// <summary>
    /// ProductRequestAddView.xaml 的交互逻辑
    /// </summary>
#pragma warning disable S1118 // Utility classes should not have public constructors
    public partial class ProductRequestAddView : MetroWindow
#pragma warning restore S1118 // Utility classes should not have public constructors
    {

        ProductRequestViewModel _viewModel;

        /// <summary>
        /// ctor
        /// </summary>
        internal ProductRequestAddView(ProductRequestViewModel viewModel = null)
        {
            this.InitializeComponent();

            this.Loaded += ProductRequestAddView_Loaded;
            this.Unloaded += ProductRequestAddView_Unloaded;
            this.IsEnabledChanged += ProductRequestAddView_IsEnabledChanged;
            // Keeps the newly selected grid row visible whether the selection changes by key, by
            // click or from the view model.
            this.ProductDataGrid.SelectionChanged += SearchGrid_SelectionChanged;
            this.PreviewKeyDown += ProductRequestAddView_PreviewKeyDown;


            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this, this.ReceiveMessage);

            // When the window creates its own view model, the second constructor argument is null.
            this._viewModel = viewModel is null ? new(DialogCoordinator.Instance, null) : viewModel;
            this.DataContext = this._viewModel;

            ResizeViewer();
        }



        /// <summary>
        /// window loaded, focus the input box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductRequestAddView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focuses the input box and puts the caret at its end; for example, a 5-character text
            // gives SelectionStart 5, so typing appends.
            this.InputTextBox.Focus();
            InputTextBox.SelectionStart = InputTextBox.Text.Length;
        }


        /// <summary>
        /// window unloaded, unregister the msg instance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductRequestAddView_Unloaded(object sender, RoutedEventArgs e)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this);
        }


        /// <summary>
        /// when work done, the popup window will be closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProductRequestAddView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Checked on every IsEnabled change; once the view model closes, Successed is what
            // ShowDialog returns.
            if (this._viewModel.IsOpen is false)
            {
                this.DialogResult = this._viewModel.Successed;
                this.Close();
            }
        }



        private void ResizeViewer()
        {


            // Both branches maximize without window chrome; only full-screen mode covers the
            // taskbar.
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

        private void SearchGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Parsed as (SelectedItem is null) == false, that is a non-null selection; a cleared
            // selection scrolls nothing.
            if (this.ProductDataGrid.SelectedItem is null == false)
            {
                this.ProductDataGrid.ScrollIntoView(this.ProductDataGrid.SelectedItem);
            }
        }

        private void ProductRequestAddView_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // The view model sees each key first; the rules below run whether or not it marked the
            // key handled.
            this._viewModel.OnKeyDown(sender, e);

            // F2 focuses the input box and marks the key handled, then still goes on to the checks
            // below.
            if (e.Key == Key.F2)
            {
                InputTextBox.Focus();
                e.Handled = true;
            }

            // Return selects the whole input text, so the next typed value replaces it, and leaves
            // e.Handled unchanged.
            if (e.Key == Key.Return)
            {
                InputTextBox.SelectAll();
                return;
            }


            // Up and Down are always consumed here, whether or not a row is selected; a selected
            // row is scrolled into view first.
            if (e.Key == Key.Up || e.Key == Key.Down)
            {

                if (ProductDataGrid.SelectedItem != null)
                {
                    ProductDataGrid.ScrollIntoView(ProductDataGrid.SelectedItem);
                }
                e.Handled = true;
                return;
            }


        }

        private void SearchBok_LostFocus(object sender, RoutedEventArgs e)
        {

            // On losing focus the box gets a mouse handler, so the next click into it can be
            // intercepted.
            var iTarget = e.Source as TextBox;
            iTarget.PreviewMouseDown += Tb_PreviewMouseDown;

        }
        private void Tb_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

            // Focuses the box and swallows the click, so the click does not move the caret and the
            // SelectAll from GotFocus stays.
            var iTarget = e.Source as TextBox;
            iTarget.Focus();
            e.Handled = true;

        }

        private void SearchBok_GotFocus(object sender, RoutedEventArgs e)
        {


            // Selects all text, then detaches the click handler, so only the first click after
            // focus was lost is intercepted.
            var iTarget = (e.Source as TextBox);
            iTarget.SelectAll();
            iTarget.PreviewMouseDown -= Tb_PreviewMouseDown;


        }



        private void MainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left mouse button to be down; it moves the window with the
            // pointer.
            this.DragMove();
        }

        private void ReceiveMessage(GalaSoft.MvvmLight.Messaging.NotificationMessage<object> msg)
        {
            if (msg.Notification is null) { return; }
            var notify = msg.Notification;

            // Each key opens a different modal child owned by this window, and ShowDialog blocks
            // here until it closes; the cast requires a GenericMessage<object>, and content of
            // another type reaches the child as null.
            if (ProductRequestViewModel.ScanBarcodeMessageKey.Equals(notify))
            {
                GenericMessage<object> productRequestMessage = (GenericMessage<object>)msg;
                Window popWin = new Products.ProductSearchView(productRequestMessage.Content as ProductSearchViewModel, Products.ProductSearchView.DispayField.AllNo);
                popWin.Owner = this;
                popWin.ShowDialog();

            }
            else if (msg.Notification == ProductRequestViewModel.RemarksMessageKey)
            {
                GenericMessage<object> confirmMessage = (GenericMessage<object>)msg;
                // The confirmation window gets its ProductRequestConfirmViewModel from the message
                // content.
                Window popWin = new ProductRequestConfirmView(confirmMessage.Content as ProductRequestConfirmViewModel);
                popWin.Owner = this;
                popWin.ShowDialog();

            }
            else if (msg.Notification == ProductRequestViewModel.HelpMessageKey)
            {
                GenericMessage<object> objHelpMessage = (GenericMessage<object>)msg;
                Window popWin = new Help.HelpView(objHelpMessage.Content as MessageDialogViewModel);
                popWin.Owner = this;
                popWin.ShowDialog();

            }

        }

    }
}
