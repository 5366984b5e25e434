/*
 * A MahApps window that shows a confirmation bound to a ConfirmDialogViewModel and closes itself
 * once that view model reports it is no longer open.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Dortetia.Pos.App.Control
{
    /// <summary>
    /// MessageBoxView.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxView : MetroWindow
    {
        private ConfirmDialogViewModel vm = null;
        internal MessageBoxView(ConfirmDialogViewModel viewModel)
        {
            InitializeComponent();
            IsEnabledChanged += this.MessageBoxView_IsEnabledChanged;
            this.vm = viewModel;
            this.DataContext = this.vm;
        }

        /// <summary>
        /// Runs on any IsEnabled change. When vm.IsOpen is false, it copies vm.Successed into
        /// DialogResult, which is what the opener gets back, and closes the window.
        /// </summary>
        private void MessageBoxView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.vm.IsOpen == false)
            {
                this.DialogResult = this.vm.Successed;
                this.Close();
            }
        }

    }
}
