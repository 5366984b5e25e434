/*
 * Hosts the hang-order retrieval window, which swaps its whole Content between two child views: a
 * table-number view created on Loaded and a list view created on demand. The view model, either
 * passed in or built with the shared DialogCoordinator, switches views by sending a
 * NotificationMessage<object> whose text is a ViewKind member name. ReceiveMessage picks the
 * matching cached child and also opens modal help windows for two message keys. One window-level
 * PreviewKeyDown sends keys to a handler chosen by the current Content, and the view model sees
 * most keys before the local focus and scrolling rules apply.
 */
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dortetia.Pos.App.View.HangOrders
{
    /// <summary>
    /// HangOrderGetView.xaml 的交互逻辑
    /// </summary>
#pragma warning disable S1118 // Utility classes should not have public constructors
    public partial class HangOrderGetView : MetroWindow
#pragma warning restore S1118 // Utility classes should not have public constructors
    {

        HangOrderViewModel _viewModel;
        /// <summary>
        /// Cached child views that ReceiveMessage reuses, so switching back keeps their control
        /// state; the key handlers read their named controls.
        /// </summary>
        HangOrderGetForTableNumberView _forTableNumberView;

        HangOrderGetForListView _forListView;


        /// <summary>
        /// ctor
        /// </summary>
        internal HangOrderGetView(HangOrderViewModel viewModel = null)
        {
            this.InitializeComponent();

            this.Loaded += HangOrderGetView_Loaded;
            this.Unloaded += HangOrderGetView_Unloaded;
            this.IsEnabledChanged += HangOrderGetView_IsEnabledChanged;
            this.PreviewKeyDown += HangOrderGetView_PreviewKeyDown;


            // Subscribes to every NotificationMessage<object> on the default messenger; the
            // Unloaded handler removes this subscription.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this, this.ReceiveMessage);

            // A null argument gives a new view model built with the shared DialogCoordinator; as
            // DataContext it is inherited by whichever child view is set as Content.
            _viewModel = viewModel is null ? new(DialogCoordinator.Instance) : viewModel;
            this.DataContext = _viewModel;

            // Called in the constructor, so the window is already maximized and chrome-less when
            // it is first shown.
            ResizeViewer();
        }



        /// <summary>
        /// window loaded, show the table number view
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HangOrderGetView_Loaded(object sender, RoutedEventArgs e)
        {
            // Replaces any table-number view cached earlier, so the window always starts on this
            // view when it loads.
            this._forTableNumberView = new HangOrderGetForTableNumberView();
            this.Content = this._forTableNumberView;
        }


        /// <summary>
        /// window unloaded, unregister the msg instance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HangOrderGetView_Unloaded(object sender, RoutedEventArgs e)
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this);
        }


        /// <summary>
        /// when work done, the popup window will be closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HangOrderGetView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every IsEnabled change in either direction; only IsOpen false closes the
            // window, and no DialogResult is set.
            if (this._viewModel.IsOpen is false)
            {
                this.Close();
            }
        }



        private void ResizeViewer()
        {


            // Both branches maximize without window chrome; full-screen mode also lets the
            // maximized window cover the taskbar.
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

        private void GoodsPopWin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left mouse button to be down and moves the window with the
            // pointer.
            this.DragMove();
        }

        private void HangOrderGetView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the list view gets the list rules; any other Content falls to the table-number
            // rules.
            if(this.Content is HangOrderGetForListView hangOrderGetForListView)
            {
                HangOrderGetForListView_PreviewKeyDown(sender, e);
            }
            else
            {
                HangOrderGetForTableNumberView_PreviewKeyDown(sender, e);
            }
        }

        private void HangOrderGetForTableNumberView_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            TextBox tb = this._forTableNumberView.searchBox;
            ListBox lb = this._forTableNumberView.itemListBox;
            ListBox tableListBox = this._forTableNumberView.tableListBox; 
            // Enter in the search box runs the table-number search and returns before the view
            // model sees the key (Key.Enter and Key.Return are the same enum value).
            if (tb.IsFocused)
            {
                if (e.Key == Key.Enter || e.Key == Key.Return)
                {
                    this._viewModel.SearchTableNumberCommand.Execute(null);

                    e.Handled = true;
                    return;
                }
            }

            // The view model gets first chance at every other key; if it marks the key handled,
            // none of the rules below run.
            this._viewModel.OnTableKeyDown(sender, e);
            if (e.Handled) { return; }

            if (e.Key == Key.F2)
            {
                tb.Focus();
                e.Handled = true;
                return;
            }

            // Up/Down only scroll the selected item into view and consume the key; with no
            // selection they fall through to the later checks.
            if (e.Key == Key.Up || e.Key == Key.Down)
            {

                if (lb.SelectedItem != null)
                {
                    lb.ScrollIntoView(lb.SelectedItem);
                    e.Handled = true;
                    return;
                }

            }

            // Left/Right copy the view model's SelectedRestaurantTable into the table list, scroll
            // it into view and put keyboard focus on its container so further arrows start from
            // that item.
            if (e.Key == Key.Left || e.Key == Key.Right)
            {

                if (this._viewModel.SelectedRestaurantTable != null)
                {
                    tableListBox.SelectedItem = this._viewModel.SelectedRestaurantTable;
                    tableListBox.ScrollIntoView(tableListBox.SelectedItem);
                    // The container is null if the item has not been generated yet, in which case
                    // focusing is skipped; ScrollIntoView above is what usually realizes it.
                    ListBoxItem lbi = tableListBox.ItemContainerGenerator.ContainerFromIndex(tableListBox.SelectedIndex) as ListBoxItem;
                    if (lbi != null)
                    {
                        lbi.Focusable = true;
                        lbi.Focus();
                    }
                    e.Handled = true;
                    return;
                }

            }

            // Space or Enter outside the search box selects the current table through the view
            // model's command.
            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                this._viewModel.SelectTableCommand.Execute(null);

                e.Handled = true;
            }
        }


        private void HangOrderGetForListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {


            TextBox tb = this._forListView.searchBox;
            ListBox lb = this._forListView.orderListBox;
            if (tb.IsFocused)
            {
                if (e.Key == Key.Enter || e.Key == Key.Return)
                {
                    this._viewModel.SearchTableNumberCommand.Execute(null);

                    e.Handled = true;
                    return;
                }
            }

            // Local rules run only when the view model's list handler leaves the key unhandled.
            this._viewModel.OnListKeyDown(sender, e);
            if (e.Handled) { return; }

            if (e.Key == Key.F2)
            {
                tb.Focus();
                e.Handled = true;
                return;
            }

            // With Control held, Up/Down scroll the selected order into view and consume the key;
            // with no selection they reach the plain arrow check below.
            if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Up) ||
                (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Down))
            {
                if (lb.SelectedItem != null)
                {
                    lb.ScrollIntoView(lb.SelectedItem);
                    e.Handled = true;
                    return;
                }
            }

            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (lb.SelectedItem != null)
                {
                    lb.ScrollIntoView(lb.SelectedItem);
                    e.Handled = true;
                    return;
                }
            }
            
        }

        private void ReceiveMessage(GalaSoft.MvvmLight.Messaging.NotificationMessage<object> msg)
        {
            // Null notifications are ignored; otherwise the text is tested against the ViewKind
            // names and then the two help keys, and the first match wins.
            if (msg.Notification is null) { return; }
            var notify = msg.Notification;

            if (HangOrderViewModel.ViewKind.SelectGetForTableNumberView.ToString().Equals(notify))
            {
                // Created lazily and cached, so later switches restore the same instance.
                if (this._forTableNumberView is null)
                {
                    this._forTableNumberView = new HangOrderGetForTableNumberView();
                }

                this.Content = this._forTableNumberView;
            }
            else if (HangOrderViewModel.ViewKind.SelectGetForListView.ToString().Equals(notify))
            {
                if (this._forListView is null)
                {
                    this._forListView = new HangOrderGetForListView();
                }

                this.Content = this._forListView;
            }
            else if (msg.Notification == HangOrderViewModel.MessageKey)
            {
                // The message must be a GenericMessage<object>; its content, or null if it is not
                // a MessageDialogViewModel, goes to a modal HelpView owned by this window, and
                // ShowDialog blocks until that window closes.
                GenericMessage<object> objHelpMessage = (GenericMessage<object>)msg;
                Window popWin = new Help.HelpView(objHelpMessage.Content as MessageDialogViewModel);
                popWin.Owner = this;
                popWin.ShowDialog();

            }
            else if (msg.Notification == HangOrderViewModel.HangOrderKeyPrefix)
            {
                // HangOrderKeyPrefix opens the same modal HelpView in the same way.
                GenericMessage<object> objHelpMessage = (GenericMessage<object>)msg;
                Window popWin = new Help.HelpView(objHelpMessage.Content as MessageDialogViewModel);
                popWin.Owner = this;
                popWin.ShowDialog();
            }
        }

    }
}
