/*
 * Dialog whose constructor only loads its XAML, with no view model or close handling attached
 * here.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace Dortetia.Pos.App.View.Balances
{
    /// <summary>
    /// 标记号表输入界面
    /// </summary>
    public partial class BalanceMarkNoView : MetroWindow
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        internal BalanceMarkNoView()
        {
            InitializeComponent();
        }
    }
}
