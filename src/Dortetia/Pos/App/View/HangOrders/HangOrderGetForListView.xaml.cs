/*
 * User control for picking a hang order from a list. On load it focuses the search box and takes
 * its HangOrderViewModel from the inherited DataContext. A press on its grid drags the top-level
 * window reached by walking up logical parents.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dortetia.Pos.App.View.HangOrders
{
    /// <summary>
    /// HangOrderGetForListView.xaml 的交互逻辑
    /// </summary>
    public partial class HangOrderGetForListView : UserControl
    {
        HangOrderViewModel _vm;
        internal HangOrderGetForListView()
        {
            InitializeComponent();
            this.Loaded += HangOrderGetForListView_Loaded;
            
        }

        /// <summary>
        /// 控件初始化获取焦点
        /// </summary>
        void HangOrderGetForListView_Loaded(object sender, RoutedEventArgs e)
        {
            searchBox.Focus();
            // Read on Loaded because the constructor sets no DataContext; it stays null for any
            // other type.
            _vm = this.DataContext as HangOrderViewModel;
        }

        /// <summary>
        /// 取挂单界面点击鼠标左键实现拖动
        /// </summary>
        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //按住鼠标左键对窗口进行拖动操作
            FrameworkElement control = this.Parent as FrameworkElement;
            // Climbs Parent links to the root element, which must be a Window for DragMove to be
            // called.
            while (control != null && control.Parent != null)
            {
                control = control.Parent as FrameworkElement;
            }
            (control as Window).DragMove();
        }
    }
}
