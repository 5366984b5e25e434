/*
 * Settings view model whose constructor, after base setup with the dialog coordinator, shows a
 * blocking exclamation message box when HasSystemManageAuth is false. Construction completes
 * either way.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Windows;

internal sealed class ManageAccessViewModel : SettingsViewModelBase
{
    public ManageAccessViewModel(IDialogCoordinator dialogCoordinator) : base(dialogCoordinator)
    {
        if (!HasSystemManageAuth)
        {
            MessageBox.Show(StringTable.Get(-922820715), StringTable.Get(-922829969), MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
    }
}
