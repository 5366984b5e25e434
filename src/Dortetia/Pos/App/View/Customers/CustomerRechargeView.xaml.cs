/*
 * Code-behind for a modal recharge window bound to a CustomerRechargeViewModel. It selects a text
 * box's text on click, points the number key pad at the focused text box, and stores the clicked
 * pay method on the view model's RechargeLog. When IsEnabled changes while the view model reports
 * it is not open, the window takes the view model's Successed flag as its dialog result and
 * closes. It listens on the default messenger from construction until unload.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Dortetia.Pos.App.Control.KeyPad;
using App.Customers;

namespace Dortetia.Pos.App.View.Customers
{
    /// <summary>
    /// Interaction logic for CustomerRechargeView.xaml
    /// </summary>
    public partial class CustomerRechargeView
    {
        private CustomerRechargeViewModel _mViewModel;

        internal CustomerRechargeView(CustomerRechargeViewModel viewModel)
        {
            InitializeComponent();
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            IsEnabledChanged += OnIsEnabledChanged;
            // Passing true also delivers events already marked handled; TextBox handles its own
            // left-button down, so without it the select-all handler would never run.
            AmountTextBox.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(TextBox_MouseLeftButtonDown), true);
            ReferenceTextBox.AddHandler(MouseLeftButtonDownEvent, new MouseButtonEventHandler(TextBox_MouseLeftButtonDown), true);
            // A tunnelling handler on the whole list sees a click before the item under it handles
            // it.
            PayMethodList.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(ListBoxItem_PreviewMouseLeftButtonDown);

            Messenger.Default.Register<NotificationMessage<object>>(this, OnNotificationMessageRecieved);

            _mViewModel = viewModel;
            DataContext = this._mViewModel;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // ScrollIntoView comes first so the selected row's container exists; for a row not
            // realized ContainerFromIndex gives null, which the check below turns into a silent
            // return.
            if (PayMethodList.SelectedItem != null)
            {
                PayMethodList.ScrollIntoView(PayMethodList.SelectedItem);
                var item = PayMethodList.ItemContainerGenerator.ContainerFromIndex(PayMethodList.SelectedIndex) as ListBoxItem;

                if (item == null) return;

                // Focus does nothing on a non-focusable element, so Focusable is switched on
                // first.
                item.Focusable = true;
                item.Focus();
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every enable or disable flip; the window closes only once IsOpen is false.
            if (_mViewModel.IsOpen) return;
            DialogResult = _mViewModel.Successed;
            Close();
        }

        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked element to its ListBoxItem; a click outside any item gives
            // null and changes nothing, while an item whose data is not a PaymentType sets
            // PayMethod to null.
            var item = ItemsControl.ContainerFromElement(sender as ListBox, e.OriginalSource as DependencyObject) as ListBoxItem;

            if (item != null)
            {
                _mViewModel.RechargeLog.PayMethod = item.DataContext as PaymentType;
            }
        }  
        
        
        //键盘输入数字键盘
        private void F_mKeyPad_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Whichever text box just took keyboard focus becomes the key pad's target, so its
            // keys edit that box.
            if (sender is TextBox)
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                    NumberKeyPad.TextBox = textBox;
            }
        }        
        
        //选择输入项，确保鼠标点击就能够修改输入数字值
        private void TextBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is TextBox && (sender as TextBox) != null)
                (sender as TextBox).SelectAll();
        }   
        
        
        private void HeaderLeftRectangle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        
        //接受消息处理
        private void OnNotificationMessageRecieved(NotificationMessage<object> notification)
        {
            // Null notifications are dropped, and no message is acted on in this window.
            if (notification.Notification == null) return;
        }
    }
}
