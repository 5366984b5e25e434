/*
 * Dialog whose constructor only loads its XAML, with no view model or close handler set here.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace Dortetia.Pos.App.View.Balances
{
    /// <summary>
    /// 配送信息界面
    /// </summary>
    public partial class BalanceDeliveryView : MetroWindow
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        internal BalanceDeliveryView()
        {
            InitializeComponent();
        }
    }
}
