/*
 * Drives the login dialog: it binds a job number and password, checks them against the stored
 * operator and the shop rules, records a settlement entry for that operator and then closes. While
 * it is being constructed, it starts a separate thread that asks the API for the shop version. A
 * newer version fills NewVersionInfo, and a non-blank message offers a download on the UI thread.
 * LoginCommand can execute only while IsValidated is true. OnLogin reduces every failure to one
 * error string, and Successed is derived from whether that string is empty before the dialog
 * either closes or shows the error.
 */
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Windows;
using App.Customers;

///  <summary>
///  登录窗口
///  </summary>
internal sealed class LoginViewModel : SettingsViewModelBase
{
    /// <summary>
    /// Settlement store that OnLogin uses to fetch or create the operator's settlement record.
    /// </summary>
    SettlementStore AttendanceDal;

    public LoginViewModel(IDialogCoordinator instance)
        : base(instance)
    {
        this.AttendanceDal = SettlementStore.GetInstance();
        CloseCommand = new RelayCommand(OnClose);
        LoginCommand = new RelayCommand(OnLogin, CanLogin);
        CreateShortcutCommand = new RelayCommand(OnCreateShortcut);
        // CanCreateShortcut is set from whether the shortcut file already exists at the app
        // shortcut path, and OnCreateShortcut refreshes it the same way.
        this.CanCreateShortcut = ShortcutHelper.ShortcutExists(Context.GetAppShortcutPath());
        // The version check runs on its own thread so that the API call does not block
        // construction; it starts last, after the commands exist, and may finish at any later
        // time.
        Thread loadNewVersionInfoThread = new Thread(new ThreadStart(LoadNewVersionInfo));
        loadNewVersionInfoThread.Start();
    }

    private bool m_canCreateShortcut;

    public bool CanCreateShortcut
    {
        get
        {
            return m_canCreateShortcut;
        }
        set
        {
            // These setters raise a change notification only when the value differs, so assigning
            // the same value again does not refresh bindings.
            if (m_canCreateShortcut != value)
            {
                m_canCreateShortcut = value;
                RaisePropertyChanged(() => CanCreateShortcut);
            }
        }
    }

    /// <summary>
    /// Backs JobNumber; the attributes allow 1 to 20 letters or digits, so A01 passes and A-01
    /// fails the pattern.
    /// </summary>
    private string m_jobNumber;
    ///  <summary>
    ///  工号
    ///  </summary>
    [Required(ErrorMessage = "[工号]不能为空！")]
    [StringLength(20, ErrorMessage = "[工号]最大允许20个字符！")]
    [RegularExpression("^[A-Za-z0-9]+$", ErrorMessage = "[工号]格式不正确！有效字符：A-Za-z0-9")]
    public string JobNumber
    {
        get
        {
            return m_jobNumber;
        }
        set
        {
            if (m_jobNumber != value)
            {
                m_jobNumber = value;
                RaisePropertyChanged(() => JobNumber);
            }
        }
    }

    /// <summary>
    /// Backs Password; the attributes require a non-empty value of at most 20 characters, with no
    /// rule on which characters are allowed.
    /// </summary>
    private string m_password;
    ///  <summary>
    ///  密码
    ///  </summary>
    [Required(ErrorMessage = "[密码]不能为空！")]
    [StringLength(20, ErrorMessage = "[密码]最大允许20个字符！")]
    public string Password
    {
        get
        {
            return m_password;
        }
        set
        {
            if (m_password != value)
            {
                m_password = value;
                RaisePropertyChanged(() => Password);
            }
        }
    }

    private Operator m_cashier;
    ///  <summary>
    ///  当前收银员
    ///  </summary>
    public Operator Cashier
    {
        get
        {
            return m_cashier;
        }
        // Assigned by OnLogin only after all checks pass and the settlement record is saved;
        // unlike the other properties, it raises no change notification.
        set
        {
            m_cashier = value;
        }
    }

    private string m_newVersionInfo;
    ///  <summary>
    ///  最新版本信息
    ///  </summary>
    public string NewVersionInfo
    {
        get
        {
            return m_newVersionInfo;
        }
        set
        {
            if (m_newVersionInfo != value)
            {
                m_newVersionInfo = value;
                RaisePropertyChanged(() => NewVersionInfo);
            }
        }
    }

    public RelayCommand CloseCommand { get; private set; }

    public RelayCommand LoginCommand { get; private set; }

    public RelayCommand CreateShortcutCommand { get; private set; }

    private void LoadNewVersionInfo()
    {
        // Runs on the thread started by the constructor; when Successed is false, nothing here
        // changes.
        var response = ApiClientProvider.GetInstance().GetShopVersionInfo();
        if (response.Successed)
        {
            // CompareTo below zero means the local AppVersion sorts before the server version, so
            // only an older local build gets the notice; NewVersionInfo is assigned from this
            // non-UI thread.
            if (AppSession.GetInstance().AppVersion.CompareTo(response.GetVersionInfo()) < 0)
            {
                this.NewVersionInfo = "发现最新版本:" + response.GetVersionInfo() + "，请更新到最新版本。";
            }
            // The download prompt depends only on Msg being non-blank, not on the version
            // comparison above, and it is dispatched to the UI thread so the message boxes open
            // there.
            if (!String.IsNullOrWhiteSpace(response.Msg))
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (MessageBox.Show("发现最新版本，是否现在开始下载？", "发现新版本", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        var downloadManager = DownloadManager.GetInstance();
                        bool exists = downloadManager.ExistsDownloadPackage();
                        // If the download manager already has a package, the user must confirm a
                        // forced stop; declining leaves that download untouched and starts nothing
                        // new.
                        if (exists)
                        {
                            MessageBoxResult dr = MessageBox.Show("已存在其他下载任务，是否强制停止并重新下载？", "存在下载任务", MessageBoxButton.YesNo);
                            if (dr == MessageBoxResult.Yes)
                            {
                                downloadManager.ForceStopDownload();
                                downloadManager.SwitchDownloadPackage(downloadManager.GetHashValue(response.DownloadUrl), response.DownloadUrl, response.GetVersionInfo());
                                downloadManager.StartDownload();
                            }
                        }
                        else
                        {
                            // The package key is the hash of the download URL, and it is
                            // registered together with the URL and the server version before
                            // StartDownload.
                            downloadManager.SwitchDownloadPackage(downloadManager.GetHashValue(response.DownloadUrl), response.DownloadUrl, response.GetVersionInfo());
                            downloadManager.StartDownload();
                        }
                    }
                });
            }
        }
    }

    private void OnLogin()
    {
        string errors = string.Empty;
        Operator cashier = null;
        string currentDateTimeStr = string.Empty;
        try
        {
            // Checks run in order and stop at the first failure: unknown job number, password
            // mismatch, Enable not equal to 1, then missing front-end permission; the
            // time-tolerance check runs only when all four pass.
            cashier = Authorizer.GetByUid(this.JobNumber);
            if (cashier == null)
            {
                errors = "该工号不存在！";
            }
            else if (!cashier.Password.Equals(this.Password))
            {
                errors = "密码错误！";
            }
            else if (cashier.Enable != 1)
            {
                errors = "该收银员被限用！";
            }
            else if (!cashier.HasFrontendAuth)
            {
                errors = "该收银员没有前台收银权限！";
            }
            else
            {
                // The same string is reused below as the created, updated and start time of a new
                // settlement record.
                currentDateTimeStr = DateHelper.FormatToday();
                //查询是否配置了容差分钟数
                CodeEntry minutesCfg = SettingStore.GetEntityByDataType(100);
                
                // The tolerance check applies only when the setting fetched with data type 100
                // exists and its value equals ENABLED_FLAG; a blank server date skips the check.
                if (minutesCfg != null && minutesCfg.Value == "ENABLED_FLAG")
                {
                    string lastSyncTimeStr = REDHelper.FetchServerDate();
                    if (!String.IsNullOrWhiteSpace(lastSyncTimeStr))
                    {
                        var currentDTime = DateTime.Parse(currentDateTimeStr);
                        var lastTime = DateTime.Parse(lastSyncTimeStr);
                        // Math.Abs makes the direction irrelevant: a gap of 12.5 minutes either
                        // way exceeds 10 and blocks login, while a gap of exactly 10 minutes
                        // passes.
                        var Minutes = Math.Abs(currentDTime.Subtract(lastTime).TotalMinutes);
                        if (Minutes > 10)
                        {
                            errors = "请先同步数据后再登录系统！";
                        }
                    }
                }

            }

            // Reached with a non-null cashier only when errors is empty, because every failed
            // check above sets errors.
            if (String.IsNullOrWhiteSpace(errors))
            {
                // An existing record keeps its start time and only gets a new UpdatedDate, while a
                // missing one is created with the current time as its start, an empty end time and
                // IsSent false; both are then saved.
                var attendance=this.AttendanceDal.GetSettlementById(cashier.Id);
                if (attendance == null)
                {
                    attendance = new HandoverViewModel2() { Uid = GuidHelper.GenerateGuid(), Id = EntityBase.ID_NONE, Enable = EntityBase.ENABLE_ENABLED, CreatedDate = currentDateTimeStr, UpdatedDate = currentDateTimeStr, Cashier = cashier, StartDatetime = currentDateTimeStr, EndDatetime = string.Empty, Action = 0, IsSent = false };
                }else{
                    attendance.UpdatedDate=currentDateTimeStr;
                }
                this.AttendanceDal.SaveSettlement(attendance);
                this.Cashier = cashier;
            }
        }
        catch (Exception ex)
        {
            // Any exception from the lookup, the setting read or the save is logged, and its
            // message becomes the error shown to the user.
            logger.Error(ex);
            errors = ex.Message;
        }
        finally
        {
            // Set in finally so that it reflects errors whether or not an exception occurred.
            this.Successed = string.IsNullOrEmpty(errors);
        }

         // On success the dialog closes; otherwise the collected error string is shown and the
         // dialog stays open.
         if(Successed)
        {
            this.OnClose();
        }
        else
        {
            string title = "登录失败";
            MessageBox.Show(errors, title, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
    }

    private void OnCreateShortcut()
    {
        ShortcutHelper.CreateLinkFile(Context.GetAppShortcutPath(), AppContext.appLabel);
        // Re-reads the file system so that CanCreateShortcut matches whether the link now exists;
        // the success message is shown whatever that result is.
        this.CanCreateShortcut = ShortcutHelper.ShortcutExists(Context.GetAppShortcutPath());
        MessageBox.Show("创建快捷方式成功!", "提示");
    }
    
    private void OnClose()
    {
        this.IsOpen = false;
    }
    /// <summary>
    /// Can-execute check for LoginCommand; it returns IsValidated from the base view model.
    /// </summary>
    private bool CanLogin()
    {
        return this.IsValidated;
    }
}
