using MahApps.Metro.Controls.Dialogs;

/// <summary>
/// 无附加内容的设置对话框ViewModel
/// </summary>
sealed class PlainSettingsViewModel : SettingsViewModelBase
{
    /// <summary>
    /// 构造对象
    /// </summary>
    /// <param name="dialogCoordinator">对话框协调服务对象</param>
    /// <param name="flag">未使用的标志</param>
    public PlainSettingsViewModel(IDialogCoordinator dialogCoordinator, bool flag = true) : base(dialogCoordinator)
    {
    }
}
