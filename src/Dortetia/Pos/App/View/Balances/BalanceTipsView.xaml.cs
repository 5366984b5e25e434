/*
 * Dialog bound to a new PopupViewModel that closes with Successed as its DialogResult when
 * IsEnabled changes and IsOpen is false.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace Dortetia.Pos.App.View.Balances
{
    /// <summary>
    /// 结算提示
    /// </summary>
    public partial class BalanceTipsView : MetroWindow
    {
        private PopupViewModel m_ViewModel;

        /// <summary>
        /// 构造函数
        /// </summary>
        internal BalanceTipsView()
        {
            InitializeComponent();
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(IsEnabled_Changed);
            m_ViewModel = new PopupViewModel();
            this.DataContext = m_ViewModel;
        }

        private void IsEnabled_Changed(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A change of IsEnabled in either direction reaches this check, and nothing happens
            // while IsOpen stays true.
            if (!m_ViewModel.IsOpen)
            {
                this.DialogResult = m_ViewModel.Successed;
                this.Close();
            }
        }
    }
}
