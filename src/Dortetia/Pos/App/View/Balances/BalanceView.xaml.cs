/*
 * Drives the checkout window for a ticket. It builds one toggle button per visible payment method,
 * plus a combined-payment check box, and keeps their checked state in line with the ticket's
 * payments after every click, reload or key press. Clicks, F1 to F12 and Ctrl+Alt go to commands
 * on the PaymentViewModel, and other keys fall through to its OnPreviewKeyDown. The view model
 * talks back over the default Messenger with notification tokens that open modal dialogs, toggle
 * flyouts, or tear down and rebuild the buttons around a ticket reload. The window closes itself
 * once the view model reports it is no longer open.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Dortetia.Pos.App.View.Customers;
using GalaSoft.MvvmLight.Command;
using log4net;
using Dortetia.Pos.App.View.Help;
using System.Reflection;

namespace Dortetia.Pos.App.View.Balances
{
    /// <summary>
    /// BalanceView.xaml 的交互逻辑
    /// </summary>
    public partial class BalanceView : MetroWindow
    {
        /// <summary>
        /// Logger keyed by the declaring type, BalanceView.
        /// </summary>
        log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        PaymentViewModel vm;
        /// <summary>
        /// The combined-payment check box, added last by RefreshPayments; the key handler keeps it
        /// out of the F-key mapping and raises its Click for Ctrl+Alt.
        /// </summary>
        CheckBox cbCombinedPayMethod;

        #region "构造函数"
        /// <summary>
        /// Hooks window events and the Messenger before the view model is stored. Loaded later
        /// builds the buttons from vm, so vm must be set by then, and SetWindowStyle runs last to
        /// maximize the window.
        /// </summary>
        internal BalanceView(PaymentViewModel viewModel)
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(BalanceView_Loaded);
            this.Unloaded += new RoutedEventHandler(BalanceView_Unloaded);
            this.IsEnabledChanged +=new DependencyPropertyChangedEventHandler(BalanceView_IsEnabledChanged);
            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(BalanceView_PreviewKeyDown);
           
            //注册消息
            Messenger.Default.Register<NotificationMessage<Object>>(this, HandleMessageBox);

            vm = viewModel;
            this.DataContext = vm;

            SetWindowStyle();
        }

        /// <summary>
        /// Works with TextBox_PreviewMouseDown and BalanceView_GotFocus so that a click on an
        /// unfocused box selects all its text. Losing focus arms a preview handler, and the next
        /// click focuses the box and swallows the mouse event so no caret placement undoes the
        /// selection. Regaining focus selects all and disarms the handler.
        /// </summary>
        void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            (e.Source as TextBox).PreviewMouseDown += new MouseButtonEventHandler(TextBox_PreviewMouseDown);
        }

        void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (e.Source as TextBox).Focus();
            e.Handled = true;
        }

        void BalanceView_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = e.Source as TextBox;
            tb.SelectAll();
            // Removing a freshly created delegate works because delegates compare equal by target
            // and method.
            tb.PreviewMouseDown -= new MouseButtonEventHandler(TextBox_PreviewMouseDown);
        }

        void BalanceView_Loaded(object sender, RoutedEventArgs e)
        {
            InitPayments();
        }

        /// <summary>
        /// Shared by Loaded and the TicketReloaded message: rebuild the buttons, sync them to the
        /// ticket, and return focus to the main input with its text selected.
        /// </summary>
        void InitPayments()
        {
            RefreshPayments();
            UpdateToggle();
            MainInputBox.Focus();
            MainInputBox.SelectAll();
        }

        /// <summary>
        /// Unhooks ToggleButton_Checked from the buttons and then empties the panel; it runs on
        /// TicketReloading, ahead of the rebuild on TicketReloaded.
        /// </summary>
        void ClearPayments()
        {
            foreach (object child in PayMethodButtonsPanel.Children)
            {
                if (child is ToggleButton)
                {
                    (child as ToggleButton).Click -= new RoutedEventHandler(ToggleButton_Checked);
                }
                else if(child is CheckBox)
                {
                    CheckBox item = new CheckBox();
                    item.Click -= new RoutedEventHandler(cbCombinedPayMethod_Checked);
                }
            }
            PayMethodButtonsPanel.Children.Clear();
        }

        /// <summary>
        /// Panel order defines the F-key mapping: VisiblePayMethods in their order, so F1 is the
        /// first method, with the check box appended last. Each button carries its PaymentType in
        /// Tag, which the click and sync code read back.
        /// </summary>
        private void RefreshPayments()
        {
            PayMethodButtonsPanel.Children.Clear();
            foreach (PaymentType pay in PaymentViewModel.VisiblePayMethods)
            {
                ToggleButton sw = new ToggleButton();
                sw.Content = pay.Name;
                sw.Tag = pay;
                sw.Click += new RoutedEventHandler(ToggleButton_Checked);
                // Neither the buttons nor the check box take keyboard focus, so clicking them
                // leaves the main input focused.
                sw.IsTabStop = false;
                sw.Focusable = false;
                PayMethodButtonsPanel.Children.Add(sw);
            }
            cbCombinedPayMethod = new CheckBox();
            cbCombinedPayMethod.Content = "复合支付";
            cbCombinedPayMethod.Click += new RoutedEventHandler(cbCombinedPayMethod_Checked);
            // The two-way binding against the DataContext keeps the check box and
            // vm.IsCombinedPayMethod in step.
            Binding bind = new Binding("IsCombinedPayMethod");
            bind.Mode = BindingMode.TwoWay;
            cbCombinedPayMethod.SetBinding(CheckBox.IsCheckedProperty, bind);
            cbCombinedPayMethod.IsTabStop = false;
            cbCombinedPayMethod.Focusable = false;
            PayMethodButtonsPanel.Children.Add(cbCombinedPayMethod);
        }

        /// <summary>
        /// Wired to Click, so it runs on both checking and unchecking. The switch command runs
        /// first so that UpdateToggle sees the payments it leaves behind.
        /// </summary>
        void cbCombinedPayMethod_Checked(object sender, RoutedEventArgs e)
        {
            vm.CombinedPayMethodSwitchCommand.Execute(null);
            UpdateToggle();
        }

        void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton tg = sender as ToggleButton;
            PaymentType pay = tg.Tag as PaymentType;
            // The click has already flipped the button's IsChecked. UpdateToggle then overwrites
            // it from the ticket, so the shown state follows the payments the command produced
            // rather than the click.
            vm.AddTicketPaymentCommand.Execute(pay.Code);
            UpdateToggle();
        }

        #endregion

        #region "付款方式"

        /// <summary>
        /// Derives UI state only from vm.Ticket.TicketPayments. With more than one payment the
        /// combined panel shows and the method row shrinks to Auto height; otherwise the panel
        /// collapses and the row takes Star. A button is checked when any payment uses its code:
        /// payments with codes A, A and B check the A and B buttons and clear the rest.
        /// </summary>
        void UpdateToggle()
        {
            ObservableCollection<TicketPayment> model = vm.Ticket.TicketPayments;

            CombinedPanel.Visibility = model.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            PayMethodRow.Height = model.Count > 1 ? new GridLength(0, GridUnitType.Auto) : new GridLength(0, GridUnitType.Star);
            ToggleButton togglebutton;
            foreach(object obj in PayMethodButtonsPanel.Children)
            {
                togglebutton = obj as ToggleButton;
                // The check box also derives from ToggleButton, but its Tag is never set, so the
                // pay check below skips it.
                if (togglebutton != null)
                {
                    PaymentType pay = togglebutton.Tag as PaymentType;

                    //判断本地绑定是否正确
                    if (pay != null)    
                    {
                        int count = model.Count(t => t.PayMethod.Code == pay.Code);
                        if (count > 0)
                        {
                            togglebutton.IsChecked = true;

                        }
                        else
                        {
                            togglebutton.IsChecked = false;
                        }
                    }
                }
                
            }
            MainInputBox.Focus();
            MainInputBox.SelectAll();
        }

        #endregion

        #region "事件"

        void BalanceView_Unloaded(object sender, RoutedEventArgs e)
        {
            //注销事件
            Messenger.Default.Unregister<NotificationMessage<Object>>(this);
        }

        /// <summary>
        /// The view model signals completion by clearing IsOpen. Any IsEnabled change then hands
        /// back its Successed value as the dialog result and closes the window.
        /// </summary>
        void BalanceView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!vm.IsOpen)
            {
                DialogResult = vm.Successed;
                this.Close();
            }
        }

        private void TextBoxBox_GotFocus(object sender, RoutedEventArgs e)
        {
            if (sender is NumericUpDown)
            {
                (sender as NumericUpDown).SelectAll();
            }
            else
            {
                TextBox value = sender as TextBox;
                if (value != null)
                {
                    value.SelectAll();
                }
            }
        }

        //处理快捷按键
        void BalanceView_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // F1 to F12 map to panel children by position: F3 gives index 2 and needs at least
            // three children. The check box is a ToggleButton too, so it is excluded explicitly
            // and its key falls through.
            if ((int)e.Key >= (int)System.Windows.Input.Key.F1 && (int)e.Key <= (int)System.Windows.Input.Key.F12 && PayMethodButtonsPanel.Children.Count >= (int)e.Key - (int)System.Windows.Input.Key.F1 + 1)
            {
                ToggleButton button = PayMethodButtonsPanel.Children[(int)e.Key - (int)System.Windows.Input.Key.F1] as ToggleButton;
                if (button != null && button != cbCombinedPayMethod)
                {
                    button.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                    e.Handled = true;
                    return;
                }
            }
            
            // Whenever Ctrl and Alt are both held, the combined flag is flipped here, because
            // raising Click does not toggle the box. Raising Click then lets
            // cbCombinedPayMethod_Checked run the switch command and resync.
            if ((e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && (e.KeyboardDevice.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
            {
                vm.IsCombinedPayMethod = !vm.IsCombinedPayMethod;
                cbCombinedPayMethod.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Button.ClickEvent));
                e.Handled = true;
                return;
            }
            // All other keys are left to the view model's own key handling.
            vm.OnPreviewKeyDown(sender, e);
        }

        /// <summary>
        /// The discount dialog's choice goes to the whole-order discount: "clear decimal" as the
        /// keyword that cuts the fraction off the total, otherwise the discount itself.
        /// </summary>
        private void AllDiscount_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts from the current whole-order discount.
            BalanceAllDiscountView wd = new BalanceAllDiscountView(vm.EntireDiscount) { Owner = this };
            if (wd.ShowDialog() == true)
            {
                DiscountDialogViewModel discount = wd.DataContext as DiscountDialogViewModel;
                vm.ConfirmEntireDiscountCommand.Execute(discount.ClearDecimal ? Localization.LANG_WHOLE_DISCOUNT_CHINA : discount.Discount.ToString());
            }
        }

        private void Remark_Click(object sender, RoutedEventArgs e)
        {
            // Remarks edited in the dialog are sent back only when the dialog is confirmed.
            BalanceRemarkView wd = new BalanceRemarkView(vm.Remarks) { Owner = this };
            if (wd.ShowDialog() == true)
            {
                vm.ConfirmRemarksCommand.Execute(wd.Remark);
            }
        }

        private void MarkNo_Click(object sender, RoutedEventArgs e)
        {
            // The mark-number dialog shares this view model, so it edits the same state directly;
            // its result is ignored.
            new BalanceMarkNoView { Owner = this, DataContext = vm }.ShowDialog();
        }

        /// <summary>
        /// This and the next two dialogs get no view model from here, and their results are
        /// ignored.
        /// </summary>
        private void Delivery_Click(object sender, RoutedEventArgs e)
        {
            new BalanceDeliveryView { Owner = this }.ShowDialog();
        }

        private void Tips_Click(object sender, RoutedEventArgs e)
        {
            new BalanceTipsView { Owner = this }.ShowDialog();
        }

        private void GlobalSetting_Click(object sender, RoutedEventArgs e)
        {
            new BalanceGlobalSettingView { Owner = this }.ShowDialog();
        }

        private void MetroWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion

        #region "消息"
        /// <summary>
        /// Dispatches view-model notifications by token; a null notification or an unknown token is
        /// ignored. Dialog tokens carry the dialog's view model as Content, and each dialog opens
        /// modally over this window.
        /// </summary>
        void HandleMessageBox(NotificationMessage<Object> message)
        {
            if (message.Notification == null)
            {
                return;
            }
            if (PaymentViewModel.PaymentDialogToken.Equals(message.Notification))
            {
                Window wd = new BalanceConfirmView(((GenericMessage<Object>)message).Content as TicketPaymentViewModel);
                wd.Owner = this;
                wd.ShowDialog();
            }
            else if (PaymentViewModel.CustomerPickerToken.Equals(message.Notification))
            {
                Window wd = new CustomerSearchView(((GenericMessage<Object>)message).Content as CustomerSearchViewModel);
                wd.Owner = this;
                wd.ShowDialog();
            }
            else if (PaymentViewModel.CouponDialogToken.Equals(message.Notification))
            {
                Window wd = new CustomerPasswordView(((GenericMessage<Object>)message).Content as CustomerInfoDialog);
                wd.Owner = this;
                wd.ShowDialog();
            }
            else if (message.Notification == PaymentViewModel.HelpDialogToken)
            {
                Window wd = new HelpView((((GenericMessage<Object>)message).Content) as MessageDialogViewModel);
                wd.Owner = this;
                wd.ShowDialog();                 
            }
            else if (message.Notification == PaymentViewModel.PaymentAmountToken)
            {
                // Content is the flyout index as text; for example, "1" toggles the second flyout.
                int row = int.Parse(((GenericMessage<Object>)message).Content.ToString());
                ShowFlyout(row);
            }
            else if (message.Notification == PaymentViewModel.TicketReloadedToken)
            {
                InitPayments();
            }
            else if (message.Notification == PaymentViewModel.TicketReloadingToken)
            {
                // Reloading empties the button panel and reloaded rebuilds it, so the two tokens
                // bracket a ticket swap.
                ClearPayments();
            }
        }
        #endregion
 
        #region "方法"
        //全屏显示处理
        void SetWindowStyle()
        {
            // Both branches maximize the window without chrome; full-screen mode differs only in
            // letting the maximized window cover the taskbar.
            if (AppSession.GetInstance().FullScreen)
            {
                IgnoreTaskbarOnMaximize = true;
                WindowState = System.Windows.WindowState.Maximized;
                UseNoneWindowStyle = true;
            }
            else
            {
                IgnoreTaskbarOnMaximize = false;
                WindowState = System.Windows.WindowState.Maximized;
                UseNoneWindowStyle = true;
            }
        }

        //显示指定行侧边栏
        private void ShowFlyout(int row)
        {
            // Each call opens a closed flyout or closes an open one; an item that is not a Flyout
            // is left alone.
            Flyout flyout = this.Flyouts.Items[row] as Flyout;
            if (flyout == null)
            {
                return;
            }
            flyout.IsOpen = !flyout.IsOpen;
        }
        #endregion
    }
}
