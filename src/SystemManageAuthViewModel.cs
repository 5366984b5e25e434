/*
 * Builds a settings view model that shows a warning message box during construction when
 * HasSystemManageAuth is false; the object is created either way.
 */
using System.Windows;
using MahApps.Metro.Controls.Dialogs;

sealed class SystemManageAuthViewModel : SettingsViewModelBase
{
    public SystemManageAuthViewModel(IDialogCoordinator dialogCoordinator) : base(dialogCoordinator)
    {
        if (!HasSystemManageAuth)
        {
            MessageBox.Show(StringTable.Get(-922820715),
                StringTable.Get(-922829969),
                MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }
    }
}
