/*
 * Drives a sign-in dialog. The login command shows a progress dialog that cannot be cancelled,
 * runs ProgressContext.Run as a separate task, then closes the view on success or shows the
 * collected message in a message box. Run signs in through userApiService and copies the account
 * and returned flags into the shared AppSession. It then saves the account settings through
 * stockFlowRepository and syncs the store through syncManager, stopping at the first step that
 * fails. loginSucceeded and syncSucceeded are written by those steps and read afterwards to choose
 * the error title and the default message.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;
using Dortetia.Pos.App.Sdk.Request.User;
using Dortetia.Pos.App.Sdk.Response.User;

/// <summary>
/// 登录视图模型
/// </summary>
internal sealed partial class LoginViewModel3 : SettingsViewModelBase
{
    private UserApiService userApiService;
    private SyncService syncService;
    private SyncManager syncManager;
    private StockFlowRepository3 stockFlowRepository;
    private string username;
    private string password;
    private RelayCommand closeCommand;
    private RelayCommand loginCommand;
    private RelayCommand createShortcutCommand;
    /// <summary>
    /// Set by Run from the sign-in response; Login reads it after the task ends to pick the message
    /// box title, one title for a failed sign-in and another for a failure after it.
    /// </summary>
    private bool loginSucceeded;
    /// <summary>
    /// Written by SyncStore, as false when the sync throws, and checked by Run right after that
    /// call.
    /// </summary>
    private bool syncSucceeded;
    private AppSession appSession = AppSession.GetInstance();

    public LoginViewModel3(IDialogCoordinator dialogCoordinator, string username = "") : base(dialogCoordinator)
    {
        Username = username;
        userApiService = UserApiService.GetInstance();
        syncService = SyncService.GetInstance();
        syncManager = SyncManager.GetInstance();
        stockFlowRepository = StockFlowRepository3.GetInstance();
        // The false argument is keepTargetAlive, so each command holds its delegate weakly; the
        // delegates point at this instance's own methods. LoginCommand also takes CanLogin, so it
        // is enabled only while IsValidated is true.
        CloseCommand = new RelayCommand(OnClose, false);
        LoginCommand = new RelayCommand(OnLogin, CanLogin, false);
        CreateShortcutCommand = new RelayCommand(OnCreateShortcut, false);
    }

    [Required(ErrorMessage = "[帐号]不能为空！")]
    public string Username
    {
        get { return username; }
        set
        {
            // Change notification is raised only on a real change. The first assignment from the
            // constructor still raises, because the field starts as null and the default argument
            // is an empty string.
            if (username != value)
            {
                username = value;
                RaisePropertyChanged(() => Username);
            }
        }
    }

    [Required(ErrorMessage = "[密码]不能为空！")]
    public string Password
    {
        get { return password; }
        set
        {
            if (password != value)
            {
                password = value;
                RaisePropertyChanged(() => Password);
            }
        }
    }

    public RelayCommand CloseCommand
    {
        get { return closeCommand; }
        private set { closeCommand = value; }
    }

    public RelayCommand LoginCommand
    {
        get { return loginCommand; }
        private set { loginCommand = value; }
    }

    public RelayCommand CreateShortcutCommand
    {
        get { return createShortcutCommand; }
        private set { createShortcutCommand = value; }
    }

    private async void Login()
    {
        var context = new ProgressContext();
        context.viewModel = this;
        var title = StringTable.edr(-922841369);
        context.message = string.Empty;
        context.progressController = await dialogCoordinator.ShowProgressAsync(this, title, context.message, false,
            new MetroDialogSettings
            {
                ColorScheme = MetroDialogColorScheme.Inverted,
                AnimateShow = false,
                AnimateHide = false
            });
        context.progressController.SetIndeterminate();
        var task = new Task(context.Run);
        task.Start();
        // Awaiting the task brings the rest of Login back to the captured UI context, where the
        // dialog is closed and the view or the message box is touched.
        await task;
        await context.progressController.CloseAsync();
        // Run sets Successed: false at a failed step, otherwise from CheckResult.
        if (Successed)
        {
            Close();
        }
        else
        {
            title = !loginSucceeded ? StringTable.edr(-922841413) : StringTable.edr(-922841472);
            MessageBox.Show(context.message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }

    private string CheckResult()
    {
        var message = string.Empty;
        try
        {
        }
        finally
        {
            // Success is defined as an empty message; setting it in finally makes it run whether
            // or not the try block throws.
            Successed = string.IsNullOrEmpty(message);
        }
        return message;
    }

    private UserSignInResponse SignIn(string account, string secret)
    {
        UserSignInResponse response = null;
        try
        {
            var request = new UserSignInRequest(account, secret, 102);
            response = userApiService.SignIn(request);
        }
        catch (Exception ex)
        {
            // Exceptions become a failed response whose Msg is the exception text, so Run reports
            // them in the message box the same way as a refused sign-in.
            logger.Error(ex);
            response = new UserSignInResponse { Successed = false, Msg = ex.Message };
        }
        return response;
    }

    private string SyncStore(string first, string second)
    {
        var message = string.Empty;
        try
        {
            // The returned message stays empty when SyncStore returns false without throwing; Run
            // then supplies its own default text.
            syncSucceeded = syncManager.SyncStore(first, second);
        }
        catch (Exception ex)
        {
            logger.Error(ex);
            syncSucceeded = false;
            message = ex.Message;
        }
        return message;
    }

    private void CreateShortcut()
    {
        ShortcutHelper.CreateLinkFile(StringTable.edr(-922841430), appSession.appLabel);
        MessageBox.Show(StringTable.edr(-923104452), StringTable.edr(-923101995));
    }

    private void Close()
    {
        IsOpen = false;
    }

    private void OnClose()
    {
        Close();
    }

    private void OnLogin()
    {
        Login();
    }

    private bool CanLogin()
    {
        return IsValidated;
    }

    private void OnCreateShortcut()
    {
        CreateShortcut();
    }

    private sealed partial class ProgressContext
    {
        public LoginViewModel3 viewModel;
        public string message;
        public ProgressDialogController progressController;

        /// <summary>
        /// 门店账号登录: signs in, keeps the account in the session and the settings, then syncs the
        /// store's data. message is left empty only when every step succeeded.
        /// </summary>
        public void Run()
        {
            var response = viewModel.SignIn(viewModel.Username, viewModel.Password);
            viewModel.loginSucceeded = response.Successed;
            if (!viewModel.loginSucceeded)
            {
                message = response.Msg;
                viewModel.Successed = false;
                return;
            }
            viewModel.appSession.Username = viewModel.Username;
            viewModel.appSession.Password = viewModel.Password;
            // Missing values in the response fall back to defaults: Vip 0, IsMaster false, UserId
            // 0.
            viewModel.appSession.Vip = response.Vip.HasValue ? response.Vip.Value : 0;
            viewModel.appSession.IsMaster = response.IsMaster.HasValue ? response.IsMaster.Value : false;
            viewModel.appSession.UserId = response.UserId.HasValue ? response.UserId.Value : 0;
            // The account settings are built only after UserId is set above, because the store id
            // entry reads it. With no UserId in the response, the saved store id is "0".
            var account = new System.Collections.Generic.List<NameValuePair>();
            account.Add(new NameValuePair(StringTable.Get(-923104185), viewModel.Username));
            account.Add(new NameValuePair(StringTable.Get(-923104138), viewModel.Password));
            // The store's id on the server, which the transfer's store list leaves out.
            account.Add(new NameValuePair(SolutionConfigKey.POS_STORE_ID, viewModel.appSession.UserId.ToString()));
            // Settings are saved before the sync starts, so they stay stored even if the sync then
            // fails.
            viewModel.stockFlowRepository.SaveAll(account);
            message = viewModel.SyncStore(viewModel.Username, viewModel.Password);
            if (!viewModel.syncSucceeded)
            {
                if (string.IsNullOrEmpty(message))
                {
                    message = "门店数据同步失败！";
                }
                viewModel.Successed = false;
                return;
            }
            // Reached only when sign-in and sync both succeeded; CheckResult sets Successed, and
            // its message becomes the final one.
            message = viewModel.CheckResult();
        }
    }
}
