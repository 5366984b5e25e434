/*
 * Code-behind for a WPF user control that only loads its XAML layout in the constructor.
 */
namespace Dortetia.Pos.App.View.SystemSettings {
    /// <summary>
    /// TicketSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class TicketSettingView : System.Windows.Controls.UserControl {
        public TicketSettingView() {
            InitializeComponent();
        }
    }
}
