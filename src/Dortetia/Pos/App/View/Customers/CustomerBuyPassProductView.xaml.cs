/*
 * Code-behind for a dialog that picks how a pass product is paid for. A left press in the payment
 * method list writes the clicked item's PaymentType straight to the view model's PayMethod. On
 * load, the item already selected is scrolled into view and given keyboard focus. The window
 * closes with the view model's Successed value as the dialog result when IsOpen has been cleared
 * and IsEnabled changes, and its Messenger registration lasts from construction until Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;
using GalaSoft.MvvmLight.Messaging;
using App.Customers;

namespace Dortetia.Pos.App.View.Customers
{
    /// <summary>
    /// CustomerBuyPassProductView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerBuyPassProductView : MetroWindow
    {
        PassProductViewModel2 ViewModel;

        #region "构造函数"
        internal CustomerBuyPassProductView(PassProductViewModel2 viewModel)
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(this.CusPayView_Loaded);
            this.Unloaded += new RoutedEventHandler(this.CusPayView_Unloaded);
            base.IsEnabledChanged += new DependencyPropertyChangedEventHandler(this.CusPayView_IsEnabledChanged);
            // A preview handler, so the pay method is set on press, before the list itself handles
            // the click.
            this.PayMethodList.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(this.method_MouseLeftButtonDown);

            Messenger.Default.Register<NotificationMessage<object>>(this, new Action<NotificationMessage<object>>(this.HandleMessageBox));

            this.ViewModel = viewModel;
            base.DataContext = viewModel;
        }
        private void CusPayView_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.PayMethodList.SelectedItem != null)
            {
                this.PayMethodList.ScrollIntoView(this.PayMethodList.SelectedItem);
                // The container exists only after ScrollIntoView has generated it; if it is still
                // null, focusing is skipped.
                ListBoxItem container = this.PayMethodList.ItemContainerGenerator.ContainerFromIndex(this.PayMethodList.SelectedIndex) as ListBoxItem;
                if (container != null)
                {
                    // The container is made focusable first so that the Focus call can take effect
                    // on it.
                    container.Focusable = true;
                    container.Focus();
                }
            }
        }

        void CusPayView_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        private void CusPayView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!this.ViewModel.IsOpen)
            {
                base.DialogResult = new bool?(this.ViewModel.Successed);
                base.Close();
            }
        }

        private void method_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks from the pressed element up to its ListBoxItem. A press on empty list space
            // gives null and leaves PayMethod as it was, and an item whose DataContext is not a
            // PaymentType sets PayMethod to null.
            ListBoxItem container = ItemsControl.ContainerFromElement(sender as ListBox, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (container != null)
            {
                this.ViewModel.PayMethod = container.DataContext as PaymentType;
            }
        }

        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion

        #region "消息"
        /// <summary>
        /// Messages are received while the window is loaded, but none is acted on.
        /// </summary>
        void HandleMessageBox(NotificationMessage<Object> message)
        {
            if (message.Notification == null)
            {
                return;
            }
        }
        #endregion
    }
}
