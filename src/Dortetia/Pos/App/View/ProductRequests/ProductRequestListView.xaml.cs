/*
 * Code-behind for a full-screen window that lists product requests, driven by a
 * ProductRequestViewModel2 that is either passed in or created with the MahApps dialog
 * coordinator. The view model talks back through the MvvmLight default messenger. The window
 * registers for NotificationMessage<object> when it is built and unregisters on Unloaded, and
 * Notification opens add, copy or help dialogs owned by this window depending on the token.
 * Closing is also driven by the view model: on every IsEnabled change the window checks IsOpen,
 * and once it is false it returns Successed as its DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Input;
using Dortetia.Pos.App.View.Help;

namespace Dortetia.Pos.App.View.ProductRequests
{
    /// <summary>
    /// ProductRequestListView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductRequestListView : MetroWindow
    {
        /// <summary>
        /// Set once in the constructor and read by the key, enable and notification handlers.
        /// </summary>
        private ProductRequestViewModel2 _dataContext;

        internal ProductRequestListView(ProductRequestViewModel2 vm = null)
        {
            InitializeComponent();
            #region --Window fix --
            this.Loaded += Window_Loaded;
            this.Unloaded += Window_Unloaded;
            this.PreviewKeyDown += Window_PreviewKeyDown;
            this.IsEnabledChanged += Window_IsEnabledChanged;
            #endregion
            // While this registration stands, every NotificationMessage<object> sent on the
            // default messenger reaches Notification; Window_Unloaded removes it again.
            Messenger.Default.Register<NotificationMessage<object>>(this, m => Notification(m), false);
            // When no view model is supplied, a new one is built over the shared MahApps dialog
            // coordinator.
            this._dataContext = vm == null ? new ProductRequestViewModel2(DialogCoordinator.Instance) : vm;
            DataContext = this._dataContext;

            // Runs inside the constructor, so the window is already maximized and borderless
            // before it is first shown.
            ToggleButtonFullScreen();
        }

        #region -- Window Fix --
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The view model sees the key first, so any selection change it makes is already in
            // place when the grid is scrolled below.
            _dataContext.OnKeyDown(sender, e);
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // Scrolls the upper grid to the request the view model has just selected, and marks
                // the key handled only when there is a selection, so without one the arrow keys keep
                // their default grid behaviour.
                if (itemsGrid.SelectedItem != null)
                {
                    this.itemsGrid.ScrollIntoView(itemsGrid.SelectedItem);
                    e.Handled = true;
                }
            }

        }
        void Window_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The IsEnabled change is only a cue to poll the view model; the new enabled value
            // itself is never read.
            if (!_dataContext.IsOpen)
            {
                // Setting DialogResult hands Successed back to the code that called ShowDialog on
                // this window.
                DialogResult = _dataContext.Successed;
                this.Close();
            }
        }





        /// <summary>
        /// 打开全屏
        /// </summary>
        void ToggleButtonFullScreen()
        {
            // Both branches maximize the window with no window chrome; the session's FullScreen
            // flag only decides whether the maximized window also covers the taskbar.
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

        void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With UseNoneWindowStyle there is no title bar, so dragging this panel is how the
            // window is moved.
            this.DragMove();
        }

        #endregion

        private void Notification(NotificationMessage<object> message)
        {
            // A message with no notification string carries no token and is ignored.
            if (message.Notification == null)
            {
                return;
            }
            if (message.Notification.Equals(ProductRequestViewModel2.AddMessageToken))
            {
                var addView = new ProductRequestAddView();
                addView.Owner = this;
                addView.ShowDialog();
                // Only a confirmed add (DialogResult true) runs the list's CloseCommand; a dialog
                // that ends with false or null leaves the list alone.
                if (addView.DialogResult.HasValue && addView.DialogResult.Value)
                {
                    this._dataContext.CloseCommand.Execute(null);
                }
            }
            else if (message.Notification.Equals(ProductRequestViewModel2.CopyMessageToken))
            {
                // NotificationMessage<T> derives from GenericMessage<T>, so this cast reaches the
                // payload; a payload that is not a ProductRequestViewModel reaches the add view as
                // null.
                var addView = new ProductRequestAddView(((GenericMessage<object>)message).Content as ProductRequestViewModel);
                addView.Owner = this;
                addView.ShowDialog();
            }
            else if (message.Notification == ProductRequestViewModel2.HelpMessageToken)
            {
                var addView = new HelpView(((GenericMessage<object>)message).Content as MessageDialogViewModel);
                addView.Owner = this;
                addView.ShowDialog();
            }
        }
    }
}
