using System.Windows.Controls;

namespace Dortetia.Pos.App.View.Handovers
{
    /// <summary>
    /// 交班详情的一行：标题、进度条、金额与张数
    /// </summary>
    public partial class HandoverItemView : UserControl
    {
        internal HandoverItemView(ProgressItem item)
        {
            InitializeComponent();
            this.DataContext = item;
        }
    }
}
