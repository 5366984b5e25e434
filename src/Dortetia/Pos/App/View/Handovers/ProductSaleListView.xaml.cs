/*
 * Runs the modal product sales list window. The constructor takes or creates a
 * ProductSaleViewModel as DataContext and registers for notification messages, which it
 * unregisters on unload. The window closes itself with the view model's Successed as DialogResult
 * once IsEnabled changes while IsOpen is false. Pressing on the grid drags the window.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dortetia.Pos.App.View.Handovers
{
    /// <summary>
    /// ProductSaleListView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductSaleListView
    {
        readonly ProductSaleViewModel _vm;
        internal ProductSaleListView(ProductSaleViewModel e = null)
        {
            InitializeComponent();
            this.Unloaded += ProductSaleListView_Unloaded;
            this.IsEnabledChanged += ProductSaleListView_IsEnabledChanged;
            //订阅消息通知
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this, this.ReceiveNotificationMessage);

            // HandoverView_Click passes no argument, so when opened from there the view model is
            // created here.
            _vm = e ?? new ProductSaleViewModel(DialogCoordinator.Instance);

            this.DataContext = _vm;
        }

        

        #region 界面事件
        /// <summary>
        /// 界面关闭设置退出状态
        /// </summary>
        void ProductSaleListView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change that leaves IsOpen false closes the window; the DialogResult then
            // tells the ShowDialog caller whether the view model succeeded.
            if (!_vm.IsOpen)
            {
                this.DialogResult = _vm.Successed;
                this.Close();
            }
        }

        /// <summary>
        /// 界面关闭销毁事件
        /// </summary>
        void ProductSaleListView_Unloaded(object sender, RoutedEventArgs e)
        {
            //退出注册消息通知
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this);
        }

        /// <summary>
        /// 鼠标拖动事件
        /// </summary>
        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //按住鼠标左键对窗口进行拖动操作
            DragMove();
        }
        #endregion


        #region 接收消息通知响应事件
        /// <summary>
        /// 接收消息通知
        /// </summary>
        /// <param name="obj">消息对象</param>
        void ReceiveNotificationMessage(GalaSoft.MvvmLight.Messaging.NotificationMessage<object> obj)
        {
            if (obj.Notification == null)
            {
                return;
            }
            var noticationType = obj.Notification as string;
        }
        #endregion       

    }



}
