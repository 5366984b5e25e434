/*
 * User control for retrieving a hang order by table. On load it takes its HangOrderViewModel from
 * the DataContext, scrolls to the selected table and focuses that table's container. Clicking a
 * table makes it the view model's selected table and executes SelectTableCommand. Pressing its
 * grid drags the enclosing window found by climbing logical parents.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dortetia.Pos.App.View.HangOrders
{
    /// <summary>
    /// HangOrderGetForTableNumberView.xaml 的交互逻辑
    /// </summary>
    public partial class HangOrderGetForTableNumberView : UserControl
    {
        HangOrderViewModel _vm;
        internal HangOrderGetForTableNumberView()
        {
            InitializeComponent();
            this.Loaded += HangOrderGetForTableNumberView_Loaded;
            tableListBox.PreviewMouseLeftButtonDown += lb_table_PreviewMouseLeftButtonDown;
        }

        /// <summary>
        /// 实现用户鼠标左键点击进行整个界面拖动
        /// </summary>
        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //按住鼠标左键对窗口进行拖动操作
            FrameworkElement control = this.Parent as FrameworkElement;
            while (control != null && control.Parent != null)
            {
                control = control.Parent as FrameworkElement;
            }
            (control as Window).DragMove();
        }

        void HangOrderGetForTableNumberView_Loaded(object sender, RoutedEventArgs e)
        {
            // The table click handler relies on this assignment, since it dereferences _vm.
            _vm = this.DataContext as HangOrderViewModel;
            //滚动到选中的桌台并获取焦点
            if (tableListBox.SelectedItem != null)
            {
                 tableListBox.ScrollIntoView(tableListBox.SelectedItem); 
                // The container can still be null if it has not been generated yet; focus is then
                // skipped.
                ListBoxItem item = tableListBox.ItemContainerGenerator.ContainerFromIndex(tableListBox.SelectedIndex) as ListBoxItem;
                if (item != null)
                {
                    item.Focusable = true;
                    item.Focus();
                }
            }
        }

        void lb_table_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks outside any item yield null and do nothing; otherwise the table is selected
            // and SelectTableCommand runs with a null parameter.
            ListBoxItem item = ItemsControl.ContainerFromElement(sender as ListBox, e.OriginalSource as DependencyObject) as ListBoxItem;
            if (item != null)
            {
                _vm.SelectedRestaurantTable = item.DataContext as RestaurantTable;
                _vm.SelectTableCommand.Execute(null);
            }
        }
    }
}
