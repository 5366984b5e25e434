/*
 * Builds the shift-handover window and fills it with progress rows summarizing the view model's
 * Handover data. The constructor wires the unload, enable and button events and subscribes to
 * notification messages. It then takes or creates the view model, makes it the DataContext and
 * sizes the window. Last, through FreshDate, it appends HandoverItemView rows to four panels, each
 * row plotting a value against a maximum such as OddNum or RealCash. FreshDate is called only from
 * the constructor, so the panels show the data as it stood then. The view model decides when the
 * window closes, and a matching message opens a modal daily summary log window.
 */
using log4net;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Dortetia.Pos.App.View.Handovers
{
    /// <summary>
    /// HandoverView.xaml 的交互逻辑
    /// </summary>
    public partial class HandoverView
    {
        /// <summary>
        /// Read by every panel builder and by the close handler; assigned once in the constructor.
        /// </summary>
        readonly HandoverViewModel _vm;
        
        internal HandoverView(HandoverViewModel e = null)
        {
            InitializeComponent();
            // Unloaded removes the messenger registration made below, so the messenger stops
            // calling this view after it leaves the tree.
            this.Unloaded += HandoverView_Unloaded;
            this.IsEnabledChanged += HandoverView_IsEnabledChanged;
            productSaleButton.Click += HandoverView_Click;

            //订阅消息通知
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this, this.ReceiveNotificationMessage);

            // A caller may pass its own view model; otherwise one is created with
            // DialogCoordinator.Instance.
            _vm = e ?? new HandoverViewModel(DialogCoordinator.Instance);

            this.DataContext = _vm;

            SetWindowStates();

            #region 创建交班信息详情页面
            // Must run after _vm is assigned, because every panel builder reads _vm.Handover
            // directly rather than through bindings.
            FreshDate();
            #endregion
        }

       

        #region 创建交班数据页面
        /// <summary>
        /// 生成交班详情界面
        /// </summary>
        void FreshDate()
        {
            FreshHandoverItem();

            FreshTicketPaymentPanel();

            FreshRealCashPanel();

            FreshRechargeCashPanel();
        }

        /// <summary>
        /// 生成交班基础信息
        /// </summary>
        void FreshHandoverItem()
        {
            HandoverItemView v = null;

            // All three rows share OddNum, cast to decimal, as their maximum; for example OddNum
            // 40 and StoreOddNum 30 gives a row at 30 of 40.
            v = new HandoverItemView(new ProgressItem { Title = "整单数量", Maximum = (decimal)_vm.Handover.OddNum, Value = _vm.Handover.StoreOddNum });
            oddNumPanel.Children.Add(v);

            v = new HandoverItemView(new ProgressItem { Title = "原价数量", Maximum = (decimal)_vm.Handover.OddNum, Value = _vm.Handover.NetOddNum });
            oddNumPanel.Children.Add(v);

            v = new HandoverItemView(new ProgressItem { Title = "退菜数量", Maximum = (decimal)_vm.Handover.OddNum, Value = _vm.Handover.BackOddNum });
            oddNumPanel.Children.Add(v);
        }

        /// <summary>
        /// 生成交班结算方式待汇总现金信息
        /// </summary>
        void FreshTicketPaymentPanel()
        {
            HandoverItemView v = null;

            // One row per summary entry; payments are matched by Code against the entry Code, and
            // an entry with no matching payments shows zero amount and zero count.
            foreach (var item in _vm.ticketSummaries)
            {
                // Example: two payments carrying the entry's Code, with amounts 50 and 30 and
                // counts 2 and 1, give Value 80 and Count 3, plotted against SaleAmount.
                v = new HandoverItemView(new ProgressItem
                {
                    Title = item.Name,
                    Maximum = _vm.Handover.SaleAmount,
                    Value = _vm.Handover.CashierTicketPayments.Where(ctp => ctp.Code == item.Code).Sum(ctp => ctp.Amount),
                    Count = _vm.Handover.CashierTicketPayments.Where(ctp => ctp.Code == item.Code).Sum(ctp => ctp.Count),
                });
                cashierPaymentsPanel.Children.Add(v);
            }
            
        }

        /// <summary>
        /// 生成交班实收现金信息
        /// </summary>
        void FreshRealCashPanel()
        {
            HandoverItemView v = null;

            // Every row in this panel uses RealCash as its maximum, and each takes its amounts
            // only from payments of one business type.
            v = new HandoverItemView(new ProgressItem
            {
                Title = "一般收入",
                Maximum = _vm.Handover.RealCash,
                Value = _vm.Handover.CashierTicketPayments.Where(u => u.BussinessType == ModBussinessType.ONLINE_TICKET).Sum(u => u.Amount),
                Count = _vm.Handover.CashierTicketPayments.Where(u => u.BussinessType == ModBussinessType.ONLINE_TICKET).Sum(u => u.Count)
            });
            cashCountPanel.Children.Add(v);
            
            // No count is kept for this amount, so Count is fixed at 0; the income/expense row
            // below does the same.
            v = new HandoverItemView(new ProgressItem { Title = "流水提成", Maximum = _vm.Handover.RealCash, Value = _vm.Handover.RevolvingAmount, Count = 0 });
            cashCountPanel.Children.Add(v);

            v = new HandoverItemView(new ProgressItem
            {
                Title = "充值收入",
                Maximum = _vm.Handover.RealCash,
                Value = _vm.Handover.RechargePayments.Where(u => u.BussinessType == ModBussinessType.ONLINE_RECHARGE).Sum(u => u.Amount),
                Count = _vm.Handover.RechargePayments.Where(u => u.BussinessType == ModBussinessType.ONLINE_RECHARGE).Sum(u => u.Count)
            });
            cashCountPanel.Children.Add(v);
            v = new HandoverItemView(new ProgressItem
            {
                Title = "活动收入",
                Maximum = _vm.Handover.RealCash,
                Value = _vm.Handover.BuyPassProductPayments.Where(u => u.BussinessType == ModBussinessType.ONLINE_BUYPOSS).Sum(u => u.Amount),
                Count = _vm.Handover.BuyPassProductPayments.Where(u => u.BussinessType == ModBussinessType.ONLINE_BUYPOSS).Sum(u => u.Count)}
            );
            cashCountPanel.Children.Add(v);
            v = new HandoverItemView(new ProgressItem { Title = "出入金收入", Maximum = _vm.Handover.RealCash, Value = _vm.Handover.IncomeExpenseAmount, Count = 0 });
            cashCountPanel.Children.Add(v);

        }

        /// <summary>
        /// 生成充值统计信息
        /// </summary>
        void FreshRechargeCashPanel()
        {
            HandoverItemView v = null;
            // One row per recharge payment with no grouping, so payments sharing a Name appear as
            // separate rows, each plotted against ChargeAmount.
            foreach (var item in _vm.Handover.RechargePayments)
            {
                v = new HandoverItemView(new ProgressItem { Title = item.Name, Maximum = _vm.Handover.ChargeAmount, Value = item.Amount, Count = item.Count });
                rechargePanel.Children.Add(v);
            }
        }
        #endregion
        
        #region 界面事件
        /// <summary>
        /// 打开商品销售明细窗口
        /// </summary>
        void HandoverView_Click(object sender, RoutedEventArgs e)
        {
            // No view model is passed, so the product sale window creates its own; ShowDialog
            // blocks here until that window closes.
            Window w = new ProductSaleListView();
            w.Owner = Application.Current.MainWindow;
            w.ShowDialog();
        }

        /// <summary>
        /// 视图模型关闭时设置结果并关闭窗口
        /// </summary>
        void HandoverView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler runs on every IsEnabled change in either direction, but acts only once
            // the view model reports IsOpen false.
            if (!_vm.IsOpen)
            {
                // Setting DialogResult requires that the window was shown with ShowDialog; WPF
                // throws InvalidOperationException for a non-modal window.
                this.DialogResult = _vm.Successed;
                this.Close();
            }
        }

        /// <summary>
        /// 界面卸载时退出消息注册
        /// </summary>
        void HandoverView_Unloaded(object sender, RoutedEventArgs e)
        {
            //退出注册消息通知
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this);
        }
        #endregion


        #region 根据收银终端是否为全屏模式设置界面大小

        /// <summary>
        /// 窗口按照全屏方式展示
        /// </summary>
        void SetWindowStates()
        {
            // Both branches maximize the window and remove its chrome; they differ only in whether
            // the maximized window covers the taskbar.
            if (AppSession.GetInstance().FullScreen)
            {
                IgnoreTaskbarOnMaximize = true;
                this.WindowState = WindowState.Maximized;
                UseNoneWindowStyle = true;
            }
            else
            {
                IgnoreTaskbarOnMaximize = false;
                this.WindowState = WindowState.Maximized;
                UseNoneWindowStyle = true;
            }
        }
        #endregion


        #region 接收消息通知响应事件
        /// <summary>
        /// 接收对补登界面打开消息响应
        /// </summary>
        /// <param name="obj"></param>
        void ReceiveNotificationMessage(GalaSoft.MvvmLight.Messaging.NotificationMessage<object> obj)
        {
            if (obj.Notification == null)
            {
                return;
            }
            // A non-string notification becomes null here, and Equals against null is false, so
            // such messages are ignored.
            var noticationType = obj.Notification as string;
            //打开流水补登界面接收消息
            if (HandoverViewModel.HandoverMessageKey.HandoverViewModel_DailySummaryLog.ToString().Equals(noticationType))
            {
                // The payload is read through GenericMessage<object>.Content; a payload of any
                // other type reaches the log view as null, and that view is owned by this window.
                Window w = new DailySummaryLogs.DailySummaryLogView(((GalaSoft.MvvmLight.Messaging.GenericMessage<object>)obj).Content as CashierDailySummaryViewModel);
                w.Owner = this;
                w.ShowDialog();
                return;
            }
        }
        #endregion


    }
}
