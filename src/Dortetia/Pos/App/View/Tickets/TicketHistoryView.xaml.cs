using System;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using MahApps.Metro.Controls;
using Dortetia.Pos.App.View.Cashiers;
using Dortetia.Pos.App.View.Help;

namespace Dortetia.Pos.App.View.Tickets
{
    /// <summary>
    /// 小票查询界面：撤单、退款、补打
    /// </summary>
    public partial class TicketHistoryView : MetroWindow
    {
        private TicketRefundViewModel m_ViewModel;

        internal TicketHistoryView(TicketRefundViewModel viewModel)
        {
            InitializeComponent();
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(TicketHistoryView_IsEnabledChanged);
            this.Unloaded += new RoutedEventHandler(TicketHistoryView_Unloaded);
            this.PreviewKeyDown += new KeyEventHandler(TicketHistoryView_PreviewKeyDown);

            Messenger.Default.Register<NotificationMessage<Object>>(this, HandleMessage);
            m_ViewModel = viewModel;
            this.DataContext = m_ViewModel;
        }

        private void TicketHistoryView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!m_ViewModel.IsOpen)
            {
                this.Close();
            }
        }

        private void TicketHistoryView_Unloaded(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Unregister<NotificationMessage<Object>>(this);
        }

        private void TicketHistoryView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            m_ViewModel.HandleKeyDown(sender, e);
        }

        /// <summary>
        /// The view model waits on Send for the manager check and the help, so both open modally.
        /// </summary>
        private void HandleMessage(NotificationMessage<Object> message)
        {
            if (TicketRefundViewModel.AuthDialogToken.Equals(message.Notification))
            {
                new HighCashierLoginView(message.Content as LoginDialogViewModel) { Owner = this }.ShowDialog();
            }
            else if (TicketRefundViewModel.OpenDialogToken.Equals(message.Notification))
            {
                new HelpView(message.Content as MessageDialogViewModel) { Owner = this }.ShowDialog();
            }
        }
    }
}
