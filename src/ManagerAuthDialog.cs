/*
 * Sets up a settings view model; when the user lacks system-management rights, it shows an
 * exclamation message box and returns early.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Windows;

internal sealed class ManagerAuthDialog : SettingsViewModelBase
{
    public ManagerAuthDialog(IDialogCoordinator instance, bool isCheckAdmin = true) : base(instance)
    {
        if (!HasSystemManageAuth)
        {
            MessageBox.Show(StringTable.edr(-922820715), StringTable.edr(-922829969), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            return;
        }
    }
}
