/*
 * Modal whole-order discount dialog that seeds DiscountDialogViewModel with the given amount.
 * Preset buttons set or clear that value, and the window closes itself with the view model's
 * result once it is no longer open.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace Dortetia.Pos.App.View.Balances
{
    /// <summary>
    /// 订单整单打折界面
    /// </summary>
    public partial class BalanceAllDiscountView : MetroWindow
    {
        private DiscountDialogViewModel m_ViewModel;

        /// <summary>
        /// 构造函数
        /// </summary>
        internal BalanceAllDiscountView(decimal? money)
        {
            InitializeComponent();
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(isEnabled_Changed);
            m_ViewModel = new DiscountDialogViewModel();
            m_ViewModel.Discount = money;
            this.DataContext = m_ViewModel;
        }

        /// <summary>
        /// A change of IsEnabled is the close signal, and the window closes only when IsOpen is
        /// false. Setting DialogResult requires that the window was shown with ShowDialog.
        /// </summary>
        private void isEnabled_Changed(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!m_ViewModel.IsOpen)
            {
                this.DialogResult = m_ViewModel.Successed;
                this.Close();
            }
        }
        #region 按键

        /// <summary>
        /// 点击小数位数
        /// </summary>
        private void popSalesPriceAdjust_Click(object sender, RoutedEventArgs e)
        {
            // A parameter of -1 clears the discount and sets ClearDecimal. Any other value is
            // parsed as a decimal, so "9" gives 9 with ClearDecimal false, while non-numeric text
            // throws.
            string _parameter = (sender as Button).CommandParameter.ToString();
            if ("-1" == _parameter)
            {
                this.m_ViewModel.Discount = null;
                this.m_ViewModel.ClearDecimal = true;
            }
            else
            {
                decimal _value = decimal.Parse(_parameter);
                this.m_ViewModel.Discount = _value;
                this.m_ViewModel.ClearDecimal = false;
            }
        }
        #endregion 按键
    }
}
