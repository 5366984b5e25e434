/*
 * Maximized payment confirmation window over a TicketPaymentViewModel supplied by the caller. The
 * constructor wires the load, unload, enable and key events, registers with the default Messenger,
 * binds the view model and applies the window layout at once. Loaded shows the payment breakdown
 * only for split payments, and Unloaded drops the Messenger registration. A change of IsEnabled
 * closes the dialog with the view model's result once it is no longer open.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Windows;
using MahApps.Metro.Controls;
using Dortetia.Pos.App.Util;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Input;
using System.Windows.Controls;
using log4net;

namespace Dortetia.Pos.App.View.Balances
{
    /// <summary>
    /// 结算确认界面
    /// </summary>
    public partial class BalanceConfirmView : MetroWindow
    {
        private TicketPaymentViewModel m_ViewModel;

        private ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 构造函数
        /// </summary>
        internal BalanceConfirmView(TicketPaymentViewModel balanceConfirmViewModel)
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(BalanceConfirmView_Loaded);
            this.Unloaded += new RoutedEventHandler(BalanceConfirmView_Unloaded);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(BalanceConfirmView_IsEnabledChanged);
            this.PreviewKeyDown += new KeyEventHandler(BalanceConfirmView_PreviewKeyDown);

            Messenger.Default.Register<NotificationMessage<object>>(this, BalanceConfirmViewModel_Messenger);
            m_ViewModel = balanceConfirmViewModel;
            this.DataContext = m_ViewModel;

            // Calls the parameterless overload, not the Loaded event handler, so the window style
            // is set before the window is shown.
            BalanceConfirmView_Loaded();
        }
        #region 事件

        private void BalanceConfirmView_Loaded(object sender, RoutedEventArgs e)
        {
            System.Collections.ObjectModel.ObservableCollection<TicketPayment> _payments = m_ViewModel.Ticket.TicketPayments;
            // With zero or one payment, the panel is collapsed and its row takes no height; with
            // two or more, the row sizes to its content.
            paymentPanel.Visibility = _payments.Count <= 1 ? Visibility.Collapsed : Visibility.Visible;
            paymentRow.Height = _payments.Count <= 1 ? new GridLength(0, GridUnitType.Star) : new GridLength(0, GridUnitType.Auto);
            // Each load starts with focus on the confirm button.
            confirmButton.Focus();
        }

        private void BalanceConfirmView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Undoes the registration made in the constructor, so messages stop reaching this
            // window once it is unloaded.
            Messenger.Default.Unregister<NotificationMessage<object>>(this);
        }

        private void BalanceConfirmView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!m_ViewModel.IsOpen)
            {
                this.DialogResult = m_ViewModel.Successed;
                this.Close();
            }
        }

        private void BalanceConfirmView_Loaded()
        {
            // Both branches maximize without window chrome, and only full screen mode ignores the
            // taskbar and covers it.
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
        private void BalanceConfirmView_PreviewKeyDown(Object sender, KeyEventArgs e)
        {
            // The view model sees every key first. While it is waiting, the key is marked handled
            // so the controls never get it. Otherwise a HoldWindow state makes any key run
            // CloseConfirmCommand, and the key is left unhandled.
            m_ViewModel.OnPreviewKeyDown(sender, e);
            if (m_ViewModel.IsWaiting)
            {
                e.Handled = true;
                return;
            }
            if (m_ViewModel.HoldWindow)
            {
                m_ViewModel.CloseConfirmCommand.Execute(null);
                return;
            }
        }
        /// <summary>
        /// Drag Window
        /// </summary>
        private void DragWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        #endregion 事件
        private void BalanceConfirmViewModel_Messenger(NotificationMessage<object> _notificationMessage)
        {
            if (_notificationMessage.Notification == null)
            {
                return;
            }
        }
    }
}
