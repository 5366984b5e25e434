using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Dortetia.Pos.App.View.SystemSettings
{
    /// <summary>
    /// 快捷键设置窗口: lists the hot keys of HotKeyViewModel. Opened read-only as the hot key help,
    /// editable from the generic settings page; each change is saved by the view model.
    /// </summary>
    public partial class HotKeySettingView : MetroWindow
    {
        private HotKeyViewModel viewModel;

        public HotKeySettingView(bool isReadOnly)
        {
            InitializeComponent();

            this.IsEnabledChanged += OnIsEnabledChanged;

            viewModel = new HotKeyViewModel(DialogCoordinator.Instance, isReadOnly);
            this.DataContext = viewModel;
        }

        /// <summary>
        /// The close command clears IsOpen, which disables the window through its binding.
        /// </summary>
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!viewModel.IsOpen)
            {
                this.Close();
            }
        }
    }
}
