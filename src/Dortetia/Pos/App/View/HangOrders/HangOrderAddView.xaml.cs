/*
 * Window for adding a hang order at a table, bound to a TableMergeViewModel supplied by the
 * caller. Both a click on the table list and the Space or Return keys end in DoHangOrder, which
 * runs one of three view-model commands chosen by the mode flags. Each key press first goes to the
 * view model's OnPreviewKeyDown; the view then handles F2, the arrow keys, Space and Return for
 * focus, scrolling and ordering. Messages from the view model open a people-count dialog or a help
 * window, and the window closes when IsEnabled changes while IsOpen is false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;

namespace Dortetia.Pos.App.View.HangOrders
{
    /// <summary>
    /// HangOrderAddView.xaml 的交互逻辑
    /// </summary>
    public partial class HangOrderAddView : MetroWindow
    {

        /// <summary>
        /// Unlike the handover views there is no fallback instance; every handler dereferences vm,
        /// so the caller must pass one.
        /// </summary>
        TableMergeViewModel vm;

        internal  HangOrderAddView(TableMergeViewModel vm)
        {
            InitializeComponent();
            this.Loaded += HangOrderAddView_Loaded;
            this.Unloaded += HangOrderAddView_Unloaded;
            this.IsEnabledChanged += HangOrderAddView_IsEnabledChanged;
            this.PreviewKeyDown += HangOrderAddView_KeyDown;
            // The preview event sees the click before the ListBox processes it, and the handler
            // sets the selected table itself from the clicked container.
            tableListBox.PreviewMouseLeftButtonDown += lb_table_PreviewMouseLeftButtonDown;

            this.vm = vm;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this, this.ReceiveNotificationMessage);

            this.DataContext = vm;
            // Sets the maximized, chromeless window state before the window is shown.
            SetTableSelect();
            
        }

        /// <summary>
        /// 加载时滚动到选中的桌台并获取焦点
        /// </summary>
        void HangOrderAddView_Loaded(object sender, RoutedEventArgs e)
        {
            // ScrollIntoView runs first so the selected item's container can be generated; if
            // ContainerFromIndex still returns null, focus is skipped.
            if (tableListBox.SelectedItem != null)
            {
                tableListBox.ScrollIntoView(tableListBox.SelectedItem);
                ListBoxItem item = tableListBox.ItemContainerGenerator.ContainerFromIndex(tableListBox.SelectedIndex) as ListBoxItem; 
                if (item != null)
                {
                    item.Focusable = true;
                    item.Focus();
                }
            }
        }
        void HangOrderAddView_Unloaded(object sender, RoutedEventArgs e)
        {
            //退出注册消息通知
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>>(this);
        }
        void HangOrderAddView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unlike HandoverView, no DialogResult is set; the window just closes.
            if (!vm.IsOpen)
            {
                this.Close();
            }
        }

        /// <summary>
        /// 全屏收银根据状态显示相应界面
        /// </summary>
        void SetTableSelect()
        {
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

        /// <summary>
        /// 接收消息，打开就餐人数界面或帮助界面
        /// </summary>
        /// <param name="obj"></param>
        void ReceiveNotificationMessage(GalaSoft.MvvmLight.Messaging.NotificationMessage<object> obj)
        {
            if (obj.Notification == null)
            {
                return;
            }
            var noticationType = obj.Notification as string;
            // The notification string is compared with the enum member's name, for example the
            // text of HangOrderAdd_PeopleNum.
            if (TableMergeViewModel.MessageToken.HangOrderAdd_PeopleNum.ToString().Equals(noticationType))
            {
                Window w = new HangOrderPeopleNumView(((GalaSoft.MvvmLight.Messaging.GenericMessage<object>)obj).Content as GuiderDialog);
                w.Owner = Application.Current.MainWindow;
                w.ShowDialog();
                return; 
            }     

            // Reached only when the people-count key did not match; the help window receives the
            // payload as MessageDialogViewModel, or null for any other type, and is owned by this
            // window rather than the main window.
            if (obj.Notification==TableMergeViewModel.MessageKey)
            {
                Window w = new View.Help.HelpView(((GalaSoft.MvvmLight.Messaging.GenericMessage<object>)obj).Content as MessageDialogViewModel);
                w.Owner = this;
                w.ShowDialog();
            }
        }

        /// <summary>
        /// 实现用户鼠标左键进行整个挂单添加界面的拖动
        /// </summary>
        void HangOrderAddView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //按住鼠标左键对窗口进行拖动操作
            DragMove();
        }

        #region 对界面键盘事件的实现

        /// <summary>
        /// 挂单界面实现对方向键,空格键,回车键,F2键响应
        /// </summary>
        void HangOrderAddView_KeyDown(object sender, KeyEventArgs e)
        {
            // The view model sees every key first, and the checks below run even if it has already
            // set e.Handled.
            vm.OnPreviewKeyDown(sender, e);

            //通过用户单击F2键，使输入框获取焦点
            if (e.Key == Key.F2)
            {
                searchTextBox.Focus();
                e.Handled = true;
                return;
            }

            //实现对用户单击上下键左右选择列表项和餐台对象消息响应
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                //列表有选中项时
                if (itemListBox.SelectedItem != null)
                {
                    //滚动到选中项
                    itemListBox.ScrollIntoView(itemListBox.SelectedItem);
                    // When nothing is selected, Up and Down match no later check and stay
                    // unhandled.
                    e.Handled = true;
                    return;
                }
            }

            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                // Copies the view model's selected table into the table list, scrolls to it and
                // focuses its container; without a selected table, Left and Right stay unhandled.
                if (vm.SelectedRestaurantTable != null)
                {
                    tableListBox.SelectedItem = vm.SelectedRestaurantTable;
                    tableListBox.ScrollIntoView(tableListBox.SelectedItem);
                    ListBoxItem item = tableListBox.ItemContainerGenerator.ContainerFromIndex(tableListBox.SelectedIndex) as ListBoxItem;
                    if (item != null)
                    {
                        item.Focusable = true;
                        item.Focus();
                    }
                    e.Handled = true;
                    return;
                }

            }

            //用户单击空格或回车键时进行下单
            if (e.Key == Key.Space || e.Key == Key.Return)
            {
                // This runs in the window's tunnelling PreviewKeyDown, so Space and Return are
                // consumed here even while the search box has focus.
                DoHangOrder();
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// 通过用户点击桌台按当前场景进行下单
        /// </summary>
        void lb_table_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ContainerFromElement climbs from the clicked visual to its ListBoxItem; a click on
            // empty list space yields null and is ignored.
            ListBoxItem item = ItemsControl.ContainerFromElement(sender as ListBox, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (item != null)
            {
                // A data item that is not a RestaurantTable becomes null here, and DoHangOrder
                // still runs with that null selection.
                vm.SelectedRestaurantTable=item.DataContext as RestaurantTable;
                DoHangOrder();
            }
        }

        /// <summary>
        /// 进入下单功能实现判断
        /// </summary>
        void DoHangOrder()
        {
            // The flags are tested in order and the first true one wins; if none is set nothing
            // happens. Only the multi-table command receives the selected table as its parameter.
            if (vm.IsMultiTableSingleOrder)
            {
                vm.MultiTableSingleOrderAddCommand.Execute(vm.SelectedRestaurantTable);
            }
            else if (vm.IsSingleTableMultiOrder)
            {
                vm.SingleTableMultiOrderAddCommand.Execute(null);
            }
            else if (vm.IsSingleTable)
            {
                vm.SingleTableAddCommand.Execute(null);
            }

        }
        #endregion

    }
}
