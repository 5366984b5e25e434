/*
 * Code-behind for a WPF user control, whose constructor only builds the layout declared in its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Dortetia.Pos.App.ViewModel.SystemSettings;

namespace Dortetia.Pos.App.View.SystemSettings
{
    /// <summary>
    /// FunctionSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class FunctionSettingView : UserControl
    {
        /// <summary>
        /// 初始化<see cref="T:Dortetia.Pos.App.View.SystemSettings.FunctionSettingView" />.
        /// </summary>
        public FunctionSettingView()
        {
            // Loads the compiled XAML and assigns its named elements, so any code using those
            // elements must come after this call.
            InitializeComponent();
        }
    }
}
