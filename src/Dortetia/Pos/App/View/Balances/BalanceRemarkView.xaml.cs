/*
 * Remark input dialog that seeds ConfirmDialogViewModel2 with the existing remark and exposes the
 * edited text through Remark. It closes with the view model's Successed result once the view model
 * is no longer open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace Dortetia.Pos.App.View.Balances
{
    /// <summary>
    /// 备注输入界面
    /// </summary>
    public partial class BalanceRemarkView : MetroWindow
    {
        private ConfirmDialogViewModel2 m_ViewModel;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="remark"></param>
        internal BalanceRemarkView(string remark)
        {
            InitializeComponent();
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(IsEnabled_Changed);
            m_ViewModel = new ConfirmDialogViewModel2(remark);
            this.DataContext = m_ViewModel;
        }

        private void IsEnabled_Changed(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!m_ViewModel.IsOpen)
            {
                this.DialogResult = m_ViewModel.Successed;
                this.Close();
            }
        }

        /// <summary>
        /// 备注文本
        /// </summary>
        public String Remark
        {
            get
            {
                // Reads through to the view model, so the caller can still get the text after the
                // dialog closes, typically after checking DialogResult.
                return m_ViewModel.Remark;
            }
        }
    }
}
