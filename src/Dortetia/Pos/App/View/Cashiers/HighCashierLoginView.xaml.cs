/*
 * Code-behind for a cashier login dialog that focuses the cashier code box on load. It closes
 * itself, returning the view model's Successed as the dialog result, once the view model has
 * cleared IsOpen and the window's IsEnabled changes. A focus trick makes a click into an unfocused
 * text box select all its text. The window is registered with the default Messenger while loaded,
 * but every message is ignored.
 */
using MahApps.Metro.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;

namespace Dortetia.Pos.App.View.Cashiers
{
	/// <summary>
	/// HighCashierLoginView.xaml 的交互逻辑
	/// </summary>
	public partial class HighCashierLoginView : MetroWindow
	{
        LoginDialogViewModel vm;

        #region "构造函数"
        internal HighCashierLoginView(LoginDialogViewModel viewModel)
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(BalanceView_Loaded);
            this.Unloaded += new RoutedEventHandler(BalanceView_Unloaded);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(BalanceView_IsEnabledChanged);

            //注册消息
            Messenger.Default.Register<NotificationMessage<Object>>(this, HandleMessageBox);

            vm = viewModel;
            this.DataContext = vm;
        }

        void BalanceView_Loaded(object sender, RoutedEventArgs e)
        {
            CashierCodeBox.Focus();
        }

        #endregion

        #region "事件"

        void BalanceView_Unloaded(object sender, RoutedEventArgs e)
        {
            //注销事件
            Messenger.Default.Unregister<NotificationMessage<Object>>(this);
        }

        /// <summary>
        /// An IsEnabled change is the cue to check IsOpen; while IsOpen stays true, the window
        /// remains open.
        /// </summary>
        void BalanceView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!vm.IsOpen)
            {
                DialogResult = vm.Successed;
                this.Close();
            }
        }
        /// <summary>
        /// Arms a one-shot preview handler on the box being left. The next click focuses the box
        /// and is marked handled, so no caret placement clears the selection; TextBoxGotFocus then
        /// selects all and disarms the handler.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            (e.Source as TextBox).PreviewMouseDown += new MouseButtonEventHandler(TextBox_PreviewMouseDown);
        }

        private void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            (e.Source as TextBox).Focus();
            e.Handled = true;
        }

        private void TextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = e.Source as TextBox;
            tb.SelectAll();
            tb.PreviewMouseDown -= new MouseButtonEventHandler(TextBox_PreviewMouseDown);
        }
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        #endregion

        #region "消息"
        /// <summary>
        /// Every notification is accepted and dropped; no token is handled.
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
