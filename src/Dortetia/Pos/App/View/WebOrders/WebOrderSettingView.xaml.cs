/*
 * Code-behind for a WPF window that loads its XAML layout and adds no logic.
 */
using System.Windows;

namespace Dortetia.Pos.App.View.WebOrders {
    /// <summary>
    /// WebOrderSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class WebOrderSettingView : Window {
        /// <summary>
        /// The constructor is internal, so only code in the same assembly can create this window.
        /// </summary>
        internal WebOrderSettingView() {
            InitializeComponent();
        }
    }
}
