/*
 * Shows a help popup bound to a MessageDialogViewModel; any key closes it, and it also closes when
 * the view model reports IsOpen false, passing Successed back as the dialog result.
 */
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.Controls;

namespace Dortetia.Pos.App.View.Help
{
    /// <summary>
    /// HelpView.xaml 的交互逻辑
    /// </summary>
#pragma warning disable S1118 // Utility classes should not have public constructors
    public partial class HelpView : MetroWindow
#pragma warning restore S1118 // Utility classes should not have public constructors
    {
        MessageDialogViewModel _viewModel;

        /// <summary>
        /// ctor
        /// </summary>
        internal HelpView(MessageDialogViewModel viewModel)
        {
            this.InitializeComponent();

            this.IsEnabledChanged += HelpView_IsEnabledChanged;
            this.PreviewKeyDown += HelpView_PreviewKeyDown;


            _viewModel = viewModel;
            this.DataContext = _viewModel;
        }

        /// <summary>
        /// Runs before any control in the window sees the key, so every key press ends the popup.
        /// </summary>
        private void HelpView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;     //鍵が押されたとき、どんなキーでも既存のObjectが反応しないように
            this.Close();
        }

        /// <summary>
        /// when work done, the popup window will be closed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpView_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Setting DialogResult requires the window to have been opened with ShowDialog, as the
            // callers shown do; the value becomes ShowDialog's return.
            if (this._viewModel.IsOpen is false)
            {
                this.DialogResult = this._viewModel.Successed;
                this.Close();
            }
        }

    }
}
