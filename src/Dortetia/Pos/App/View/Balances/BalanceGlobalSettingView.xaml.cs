/*
 * Global settings dialog bound to a new PopupViewModel. It closes itself, with Successed as
 * DialogResult, when IsEnabled changes while the view model is not open.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace Dortetia.Pos.App.View.Balances
{
    /// <summary>
    /// 系统全局参数调整界面
    /// </summary>
    public partial class BalanceGlobalSettingView : MetroWindow
    {
        private PopupViewModel m_ViewModel;

        /// <summary>
        /// 构造函数
        /// </summary>
        internal BalanceGlobalSettingView()
        {
            InitializeComponent();
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(isEnabled_Changed);
            m_ViewModel = new PopupViewModel();
            this.DataContext = m_ViewModel;
        }

        /// <summary>
        /// Runs on a change of IsEnabled in either direction, and the IsOpen check decides whether
        /// to close.
        /// </summary>
        private void isEnabled_Changed(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!m_ViewModel.IsOpen)
            {
                this.DialogResult = m_ViewModel.Successed;
                this.Close();
            }
        }
    }
}
