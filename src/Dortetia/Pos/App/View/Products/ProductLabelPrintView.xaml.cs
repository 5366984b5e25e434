/*
 * WPF window whose only logic is loading its XAML-defined layout.
 */
using System.Windows;

namespace Dortetia.Pos.App.View.Products
{
    /// <summary>
    /// ProductLabelPrintView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductLabelPrintView : Window
    {
        /// <summary>
        /// Internal, so only this assembly can create the window.
        /// </summary>
        internal ProductLabelPrintView()
        {
            InitializeComponent();
        }

    }
}
