/*
 * A settings view model that shows the stored user name and the machine's IP and offers an exit
 * guarded by a password. The constructor always creates the logout command, but it loads data only
 * for users with system-manage rights; other users see a message box and the fields stay empty.
 * Exiting asks for a password in a Metro login dialog and compares it with the stored exit
 * password. After the user confirms, it backs up and then deletes the database, and it shuts the
 * application down only if both steps succeed.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;
using ToastNotifications.Messages;

internal sealed class LoginViewModel2 : SettingsViewModelBase
{
    private StockFlowRepository3 mStockFlowRepository;

    private string mUsername;

    private string mIP;

    private RelayCommand mLogoutCommand;

    /// <summary>
    /// Unlike IP, this setter raises no change notification.
    /// </summary>
    public string Username
    {
        get { return mUsername; }
        set { mUsername = value; }
    }

    public string IP
    {
        get { return mIP; }
        set { mIP = value; RaisePropertyChanged(() => IP); }
    }

    public RelayCommand LogoutCommand
    {
        get { return mLogoutCommand; }
        private set { mLogoutCommand = value; }
    }

    public LoginViewModel2(IDialogCoordinator instance)
        : base(instance)
    {
        mStockFlowRepository = StockFlowRepository3.GetInstance();
        // The command is enabled only while HasLoginAuth, that is the cancel-account right,
        // returns true.
        LogoutCommand = new RelayCommand(LogoutCommandExecute, HasLoginAuth, false);
        if (!base.HasSystemManageAuth)
        {
            MessageBox.Show("用户无此权限，请重新登录", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            return;
        }
        InitData();
    }

    private async void LogoutCommandExecute()
    {
        string newPassword = string.Empty;
        // ContinueWith copies the typed password into newPassword; when the dialog gives back no
        // data, newPassword becomes null and the method does nothing further.
        await dialogCoordinator.ShowLoginAsync(this, "退出程序", string.Empty, new LoginDialogSettings
        {
            ShouldHideUsername = true,
            PasswordWatermark = "请输入密码",
            AffirmativeButtonText = "退出",
            AnimateHide = false,
            AnimateShow = false,
            ColorScheme = MetroDialogColorScheme.Inverted
        }).ContinueWith((Task<LoginDialogData> task) => newPassword = task.Result?.Password);
        if (!string.IsNullOrEmpty(newPassword))
        {
            // The typed password is compared with the value stored under the POSEXITPASSWORD key.
            if (newPassword == mStockFlowRepository.FindByNo("POSEXITPASSWORD").Value)
            {
                if (MessageBox.Show("请注意：退出后机具将不能被POS使用，请确认是否退出？", "注意", MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.Cancel) == MessageBoxResult.OK)
                {
                    // An empty string means backup and delete both succeeded, so the app shuts
                    // down; otherwise the error text is shown and the app stays open.
                    string text = SelfServiceConsole();
                    if (string.IsNullOrEmpty(text))
                    {
                        Application.Current.Shutdown();
                    }
                    else
                    {
                        notifier.ShowError(text);
                    }
                }
            }
            else
            {
                notifier.ShowWarning("密码错误");
            }
        }
    }

    private bool HasLoginAuth()
    {
        return base.HasCancelAccountAuth;
    }

    private void InitData()
    {
        Username = mStockFlowRepository.FindByNo("USERNAME").Value;
        // The IP lookup runs on a background task so the view is not blocked; IP raises change
        // notification when it arrives.
        Task task = new Task(LoadIP);
        task.Start();
    }

    private void LoadIP()
    {
        IP = ProcessRunner2.GetMachineIP();
    }

    private string SelfServiceConsole()
    {
        string result = string.Empty;
        try
        {
            // The backup runs first, so if it throws the delete is skipped and the database is
            // kept.
            DatabaseManager.GetInstance().BackupDatabase();
            DatabaseManager.GetInstance().DeleteDatabase();
        }
        catch (Exception ex)
        {
            logger.Error(ex);
            result = ex.Message;
        }
        return result;
    }
}
