/*
 * Drives the main shell's session: it applies the saved accent theme, refreshes a clock string
 * every second, runs the login flow, picks the front-end view and runs a background sync thread.
 * StartSession is the entry point. It ensures a database exists, creates the sync thread, then
 * runs login, which starts that thread before the cashier sign-in dialog. While online, the thread
 * uploads queued tickets, handovers, cash records and coupons, then pulls one server notification,
 * about every ten seconds until cancelled. Closing cancels it through a shared
 * CancellationTokenSource, waits for it and saves the last sync time.
 */
using GalaSoft.MvvmLight.Command;
using MahApps.Metro;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Globalization;
using System.Data.SQLite;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using log4net;
using System.Windows;
using App.Customers;
using Dortetia.Pos.App;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class ShellViewModel : ViewModelBase
{
    /// <summary>
    /// Built once at type initialisation from the declaring type's full name followed by a
    /// string-table entry.
    /// </summary>
    public static readonly String logPrefix = String.Concat(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.FullName, StringTable.Get(-922841090));

    /// <summary>
    /// Plain auto-properties that raise no change notification. The parameterless timer_Tick fills
    /// them once during construction.
    /// </summary>
    public List<ThemeSwitchBehavior> AppThemes { get; set; }
    public List<ThemeViewModel> AccentColors { get; set; }
    protected static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Shared session singleton. The sync thread reads it and writes to it as well as the UI code
    /// here.
    /// </summary>
    public AppSession appState = AppSession.GetInstance();

    /// <summary>
    /// Starts true. CloseDialogIfHidden sets it to false after stopping sync, and that is the only
    /// place this class changes it.
    /// </summary>
    private bool isOpen = true;
    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
        set
        {
            if (isOpen != value)
            {
                isOpen = value;
                RaisePropertyChanged(() => this.IsOpen);
            }
        }
    }
    private bool successed = false;
    public bool Successed
    {
        get
        {
            return successed;
        }
        set
        {
            if (successed != value)
            {
                successed = value;
                RaisePropertyChanged(() => this.Successed);
            }
        }
    }
    /// <summary>
    /// Holds the current front-end view instance. InitMasterWindow checks its type to decide which
    /// view to swap in.
    /// </summary>
    private Object content = null;
    public Object Content
    {
        get
        {
            return content;
        }
        set
        {
            if (content != value)
            {
                content = value;
                RaisePropertyChanged(() => this.Content);
            }
        }
    }
    public AppSession AppContext
    {
        get
        {
            return appState;
        }
        set
        {
            // Reference comparison, so assigning the same AppSession object again raises no
            // notification.
            if (!object.ReferenceEquals(appState, value))
            {
                appState = value;
                RaisePropertyChanged(() => this.AppContext);
            }
        }
    }

    private string currentTime = null;
    public string CurrentTime
    {
        get
        {
            return currentTime;
        }
        set
        {
            if (currentTime != value)
            {
                currentTime = value;
                RaisePropertyChanged(() => this.CurrentTime);
            }
        }
    }

    public RelayCommand CloseCommand
    {
        get;
        private set;
    }
    public RelayCommand SwitchWindowCommand
    {
        get;
        private set;
    }
    /// <summary>
    /// Ticks on the UI dispatcher at ApplicationIdle priority, so each tick waits until pending UI
    /// work is done.
    /// </summary>
    private DispatcherTimer timer;

    private readonly IDialogCoordinator dialogCoordinator = null;
    private AppState stateStore;
    private StockFlowRepository3 configurationManager;
    private UserApiService sdkService;
    private SyncManager syncManager;
    private StockFlowRepository stockFlowService;
    private UserService cashierService;
    private TicketService ticketService;
    private TicketGateway ticketGateway;
    private SettlementStore settlementStore;
    private LocalDataService localDataService;
    private CustomerCouponClient customerCouponClient;
    private SaleRecordStore saleRecordStore;
    private HandoverService handoverService;
    private IncomeExpensesRecordClient incomeExpensesRecordClient;
    private ImageAssetRepository imageAssetRepository;
    private PromotionRuleService4 promotionRuleService;
    /// <summary>
    /// Loaded from a string-table path when the view model is built, and played only through
    /// PlayMusic.
    /// </summary>
    SoundPlayer sound = new SoundPlayer(StringTable.Get(-922841143));
    /// <summary>
    /// Created fresh by CreateSyncThread for each session and started by StartSync. A Thread object
    /// can only be started once.
    /// </summary>
    System.Threading.Thread mSyncThread;
    /// <summary>
    /// Created inside Sync on the sync thread and used only by SyncWithServer there.
    /// </summary>
    SocketRequestClient requestClient;
    /// <summary>
    /// Shared between CancelSync on the calling thread and the Sync loop, which polls its token.
    /// </summary>
    CancellationTokenSource cancellationTokenSource;
    public ShellViewModel(IDialogCoordinator dialogCoordinator)
    {
        CloseCommand = new RelayCommand(() => this.ExecuteCloseCommand(), false);
        SwitchWindowCommand = new RelayCommand(() => this.SwitchWindow(), true);
        this.dialogCoordinator = dialogCoordinator;
        // Every service is a process-wide singleton fetched here once. The view model creates none
        // of its own.
        this.stateStore = AppState.GetInstance();
        this.configurationManager = StockFlowRepository3.GetInstance();
        this.sdkService = UserApiService.GetInstance();
        this.syncManager = SyncManager.GetInstance();
        this.stockFlowService = StockFlowRepository.GetInstance();
        this.cashierService = UserService.GetInstance();
        this.ticketGateway = TicketGateway.Instance();
        this.ticketService = TicketService.Instance();
        this.settlementStore = SettlementStore.GetInstance();
        this.localDataService = LocalDataService.GetInstance();
        this.customerCouponClient = CustomerCouponClient.GetInstance();
        this.handoverService = HandoverService.GetInstance();
        this.saleRecordStore = SaleRecordStore.Instance();
        this.incomeExpensesRecordClient = IncomeExpensesRecordClient.GetInstance();
        this.imageAssetRepository = ImageAssetRepository.GetInstance();
        this.promotionRuleService = PromotionRuleService4.GetInstance();

        timer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
        timer.Tick += new EventHandler(timer_Tick);
        // The timer refreshes CurrentTime every second. The first refresh happens only after one
        // interval, so CurrentTime stays null until then.
        timer.Interval = new TimeSpan(0, 0, 0, 1, 0);
        timer.Start();
        // Not the tick handler: this overload builds the theme lists and applies the saved accent
        // once, at construction.
        timer_Tick();
    }

    void timer_Tick(object sender, EventArgs e)
    {
        // Example: at 14:07 on day 5 of March this yields "05, March, 14:07". The five-M pattern
        // gives the full month name, and the fixed en-US culture keeps it in English whatever the
        // UI culture is.
        String time = DateTime.Now.ToString("dd");
        String result = time;
        result += ", ";
        result += DateTime.Now.ToString("MMMMM", new CultureInfo("en-US"));
        result += ", ";
        result += DateTime.Now.ToString("HH:mm");
        CurrentTime = result;
    }

    void timer_Tick()
    {
        List<Brush> colorBrushes = ThemeManager.Accents.Select(a => a.Resources["AccentColorBrush"] as Brush).ToList();
        // One entry per accent registered with ThemeManager, each carrying that accent's
        // AccentColorBrush resource.
        AccentColors = ThemeManager.Accents.Select(a => new ThemeViewModel() { Name = a.Name, BackgroundBrush = a.Resources["AccentColorBrush"] as Brush }).ToList();
        AppThemes = ThemeManager.AppThemes.Select(a => new ThemeSwitchBehavior() { Name = a.Name, BorderColorBrush = a.Resources["BlackColorBrush"] as Brush, BackgroundBrush = a.Resources["WhiteColorBrush"] as Brush }).ToList();

        try
        {
            // Reads the saved accent name. If the entry is missing, no accent matches, or anything
            // throws, the empty catch leaves the current theme unchanged.
            NameValuePair theme = configurationManager.FindByNo(StringTable.Get(-923106588));
            if (theme != null)
            {
                var accent = AccentColors.FirstOrDefault(a => a.Name == theme.Value);
                if (accent != null)
                {
                    accent.ChangeThemeCommand.Execute(null);
                }
            }
        }
        catch
        {
        }
    }

    public void CloseDialogIfHidden()
    {
        // Blocks on the Result of the async dialog lookup. Sync is stopped and the shell flagged
        // closed only when no custom dialog is current or the current one is hidden.
        Task<CustomDialog> customDialog = dialogCoordinator.GetCurrentDialogAsync<CustomDialog>(this);
        if (customDialog.Result == null || !customDialog.Result.IsVisible)
        {
            // StopSync waits for the sync thread and saves the sync time before IsOpen changes.
            this.StopSync();
            IsOpen = false;
        }
    }

    public void StopSync()
    {
        CancelSync();
    }

    /// <summary>
    /// Order matters. The database must exist before login reads configuration, and the sync thread
    /// must be created before RunLoginFlow calls StartSync on it.
    /// </summary>
    public void StartSession()
    {
        InitDatabase();
        CreateSyncThread();

        if (!RunLoginFlow())
        {
            //关闭窗口
            CloseDialogIfHidden();
            // When login is refused, the front-end view and the start-up sound are skipped.
            return;
        }
        InitMasterWindow();
        PlayMusic();
    }

    //初始化数据库
    private void InitDatabase()
    {
        using (SQLiteConnection con = DatabaseSetup.OpenConnection(false))
        {
            // Only a null connection triggers initialisation. The using statement skips disposal
            // of null, and AppContext.InitDatabase is set before the database is built.
            if (null == con)
            {
                AppContext.InitDatabase = true;
                DatabaseManager.GetInstance().Initialize();
            }
        }
    }

    //管理登录用户
    public bool RunLoginFlow()
    {
        // The stored username and password come from configuration, and both entries must exist. A
        // blank or whitespace username selects the first-login branch.
        String username = configurationManager.FindByNo(StringTable.Get(-923104185)).Value;
        String password = configurationManager.FindByNo(StringTable.Get(-923104138)).Value;
        if (string.IsNullOrWhiteSpace(username))
        {
            AppContext.FirstLogin = true;
            LoginServerView loginServerView = new LoginServerView(String.Empty);
            // Cancelling the server login dialog ends the flow with false. Accepting it fetches
            // the company, address and phone and saves them to configuration, but a failed fetch
            // is ignored and login continues.
            if (loginServerView.ShowDialog() == true)
            {
                Dortetia.Pos.App.Sdk.Response.User.UserInfoGetResponse userInfoGetResponse = this.sdkService.GetUserInfo();
                if(userInfoGetResponse.Successed)
                {
                    var config = new List<NameValuePair>();
                    config.Add(new NameValuePair(StringTable.Get(-923174899), userInfoGetResponse.Company));
                    config.Add(new NameValuePair(StringTable.Get(-922843474), userInfoGetResponse.Address));
                    config.Add(new NameValuePair(StringTable.Get(-922843571), userInfoGetResponse.Tel));
                    configurationManager.UpdateAll(config);
                }                    
            }
            else
            {
                return false;
            }
        }
        else
        {
            // The credentials go into the session before SignInStoredUser, which takes no
            // arguments.
            AppContext.Username = username;
            AppContext.Password = password;
            try
            {
                Dortetia.Pos.App.Sdk.Response.User.UserSignInResponse userInfoGetResponse = this.sdkService.SignInStoredUser();
                if (userInfoGetResponse.Successed)
                {
                    int? vip = userInfoGetResponse.Vip;
                    bool? isMaster = userInfoGetResponse.IsMaster;
                    // Null Vip, IsMaster and UserId fall back to 0, false and 0.
                    AppContext.Vip = vip.HasValue ? vip.Value : 0;
                    AppContext.IsMaster = isMaster.HasValue ? isMaster.Value : false;
                    AppContext.UserId = userInfoGetResponse.UserId.HasValue ? userInfoGetResponse.UserId.Value : 0;
                    AppContext.Username = username;
                    AppContext.Password = password;
                }
                else
                {
                    // A failed sign-in shows the login dialog only when the session lacks a
                    // username or password. Otherwise the flow continues with the stored
                    // credentials.
                    if(String.IsNullOrWhiteSpace(AppContext.Username) || String.IsNullOrWhiteSpace(AppContext.Password))
                    {
                        LoginServerView logindialog = new LoginServerView(username);
                        if (logindialog.ShowDialog() != true)
                        {
                            return false;
                        }
                    }                        
                }
            }
            catch(Exception ex)
            {
                // An exception during sign-in is logged and swallowed, so the flow still goes on
                // to sync and cashier sign-in.
                logger.Error(ex.Message, ex);
            }    
        }
        // Sync starts with whatever credentials the session holds now. The thread reads them only
        // once, when it begins.
        StartSync();

        ClientSignInView clientSignInView= new ClientSignInView();
        // Owning it by the main window keeps this modal dialog in front of that window.
        clientSignInView.Owner = Application.Current.MainWindow;
        if (clientSignInView.ShowDialog() == true)
        {
            // The shop name is read from the same configuration entry that first login fills with
            // the company name.
            AppContext.ShopName = configurationManager.FindByNo(StringTable.Get(-923174899)).Value;
            // Requires the dialog's DataContext to be a LoginViewModel holding the chosen cashier.
            AppContext.Cashier = (clientSignInView.DataContext as LoginViewModel).Cashier;    
        }
        else
        {
            return false;
        }
        return true;
    }

    private void InitMasterWindow()
    {
        String viewname;
        // With no view yet, the saved view name decides, and if none is saved, industry 102 or 107
        // gets the table view and any other gets the plain view. Once a view exists, each call
        // toggles between the two.
        if (Content == null)
        {
            NameValuePair configuration = configurationManager.FindByNo(StringTable.Get(-922841269));
            if (configuration != null)
            {
                // Compares the saved value with the type's simple Name. Any other saved value
                // falls back to FrontendView.
                if (configuration.Value.Equals(typeof(Dortetia.Pos.App.View.Frontends.FrontendTableView).Name))
                {
                    Content = new Dortetia.Pos.App.View.Frontends.FrontendTableView();
                    viewname = typeof(Dortetia.Pos.App.View.Frontends.FrontendTableView).Name;
                }
                else
                {
                    Content = new Dortetia.Pos.App.View.Frontends.FrontendView();
                    viewname = typeof(Dortetia.Pos.App.View.Frontends.FrontendView).Name;
                }
            }
            else if (AppContext.Industry == 102 || AppContext.Industry == 107)
            {
                Content = new Dortetia.Pos.App.View.Frontends.FrontendTableView();
                viewname = typeof(Dortetia.Pos.App.View.Frontends.FrontendTableView).Name;
            }
            else
            {
                Content = new Dortetia.Pos.App.View.Frontends.FrontendView();
                viewname = typeof(Dortetia.Pos.App.View.Frontends.FrontendView).Name;
            }
        }
        else if (Content is Dortetia.Pos.App.View.Frontends.FrontendView)
        {
            // Example: while a FrontendView is shown, a call replaces it with a new
            // FrontendTableView and saves "FrontendTableView". The next call switches back.
            Content = new Dortetia.Pos.App.View.Frontends.FrontendTableView();
            viewname = typeof(Dortetia.Pos.App.View.Frontends.FrontendTableView).Name;
        }
        else
        {
            Content = new Dortetia.Pos.App.View.Frontends.FrontendView();
            viewname = typeof(Dortetia.Pos.App.View.Frontends.FrontendView).Name;
        }
        // The chosen view name is saved under the same key read above, so the next start opens the
        // last view used.
        NameValuePair lastView = new NameValuePair();
        lastView.SetKey(StringTable.Get(-922841269));
        lastView.Value = viewname;
        this.configurationManager.Save(lastView);
    }

    private void CreateSyncThread()
    {
        // A fresh token source for each session, because a cancelled source stays cancelled.
        cancellationTokenSource = new CancellationTokenSource();
        mSyncThread = new Thread(new ThreadStart(Sync));
    }

    private void CheckNetStatus()
    {
        try
        {
            ConnectionStatus netStatus = AppContext.NetStatus;
            // Runs on the sync thread and changes the shared NetStatus object in place, setting
            // the description, icon and colour to match the result.
            netStatus.IsInternetConnect = ProcessRunner2.IsInternetConnect();
            if (netStatus.IsInternetConnect)
            {
                netStatus.Description = "在线";
                netStatus.Icon = "Cloud";
                netStatus.Color = "Green";
            }
            else
            {
                netStatus.Description = "离线";
                netStatus.Icon = "CloudOffOutline";
                netStatus.Color = "Red";
            }
        }
        catch (Exception ex)
        {
            // If the check throws, IsInternetConnect keeps its previous value, so the loop uses
            // the last known connectivity.
            LogError(ex);
        }
    }

    //同步数据
    private void SyncWithServer(String username, String password, String machineIdentification, String appVersion)
    {
        try
        {
            // The session's sync time goes out with the credentials. It starts as the value Sync
            // loaded from configuration.
            String syncDatetime = AppContext.SyncDatetime;
            Dortetia.Pos.App.Sdk.Net.Param.NotificationRequestParam requestParam = new Dortetia.Pos.App.Sdk.Net.Param.NotificationRequestParam(username, password, syncDatetime);
            Dortetia.Pos.App.Sdk.Net.Request.Notification.NotificationRequest request = new Dortetia.Pos.App.Sdk.Net.Request.Notification.NotificationRequest(StringTable.Get(-922842941), requestParam, machineIdentification, appVersion);
            Dortetia.Pos.App.Sdk.Net.Response.Notification.NotificationResponse response = requestClient.SendRequest<Dortetia.Pos.App.Sdk.Net.Response.Notification.NotificationResponse>(request);
            // No response, a failed one, or one without a notification ends this pass quietly, and
            // the next loop iteration asks again.
            if (response == null || !response.Successed)
            {
                return;
            }
            if (response.Notification == null)
            {
                return;
            }
            Dortetia.Pos.App.Sdk.Net.Param.Notification notification = response.Notification;
            // Bulletin and pending web-order notifications are received but cause no action here.
            // Only sync notifications are applied.
            if (Dortetia.Pos.App.Sdk.Net.Param.Notification.MSG_TYPE_BULLETIN.Equals(notification.MsgType))
            {

            }
            else if (Dortetia.Pos.App.Sdk.Net.Param.Notification.MSG_TYPE_NEW_PENDING_WEB_ORDER.Equals(notification.MsgType))
            {

            }
            else if (Dortetia.Pos.App.Sdk.Net.Param.Notification.MSG_TYPE_SYNC.Equals(notification.MsgType))
            {
                SdkSecondSync secondSyncData = JsonExtensions.FromJson<SdkSecondSync>(notification.Json);
                // The decoded payload and the server's next query time go to SyncManager to be
                // applied locally.
                syncManager.ApplySecondSync(secondSyncData, notification.NextQueryTime);
                // A stock-flow count above zero calls PlayMusic, which still plays only if local
                // stock flows exist.
                if (secondSyncData.SdkStockFlows.Count > 0)
                {
                    this.PlayMusic();
                }

                // If the current cashier is among the synced cashiers, the session cashier is
                // reloaded from local storage by id. This needs a signed-in cashier.
                if (secondSyncData.SdkCashiers.Exists(new Predicate<SdkCashier>(ContainCashier)))
                {
                    AppContext.Cashier = cashierService.GetById(AppContext.Cashier.Id);
                    AppContext.Cashier.Name = AppContext.Cashier.Name;
                }
            }
        }
        catch (Exception ex)
        {
            LogError(ex);
        }
    }

    private void UploadTickets()
    {
        try
        {
            SaleTicket ticket = null;
            bool flag = false;
            // Ticket uids are fetched once, and each ticket is then handled on its own, so one
            // failure does not stop the rest.
            List<String> ticketUids = this.ticketService.GetUids();

            foreach (String uid in ticketUids)
            {
                ticket = null;
                flag = false;
                try
                {
                    ticket = this.ticketService.GetByUid(uid);

                    // A ticket goes through ReverseTicket only when it already has a server id, is
                    // reversed and sent, and its reversal is not yet sent. Every other ticket goes
                    // to AddTicket.
                    if (ticket.Id > EntityBase.ID_NONE && (ticket.IsReversed && ticket.IsSent && !ticket.ReveredIsSent))
                    {
                        flag = this.ticketGateway.ReverseTicket(ticket).Successed;
                        if (flag)
                        {
                            ticket.ReveredIsSent = true;
                        }
                    }
                    else
                    {
                        //发起网络请求
                        Dortetia.Pos.App.Sdk.Response.Ticket.TicketAddResponse ticketAddResponse = this.ticketGateway.AddTicket(ticket);
                        flag = ticketAddResponse.Successed;
                        if (flag)
                        {
                            // A missing TicketId leaves the id at ID_NONE. A ticket reversed
                            // before its first upload is also marked reversal-sent, so it never
                            // goes through ReverseTicket.
                            ticket.Id = ticketAddResponse.TicketId == null ? EntityBase.ID_NONE : ticketAddResponse.TicketId.Value;
                            ticket.IsSent = true;
                            if (ticket.IsReversed)
                            {
                                ticket.ReveredIsSent = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError(ex);
                }
                finally
                {
                    // The ticket is saved back through Duplicate only after a successful server
                    // call. On failure or exception it is left as stored for the next pass.
                    if (ticket != null && flag)
                    {
                        this.ticketService.Duplicate(ticket);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogError(ex);
        }
    }

    private void UploadHandovers()
    {
        try
        {
            HandoverViewModel2 handover;
            // Each stored handover is posted, and only a successful post deletes the local copy by
            // Uid, so failed ones stay queued for the next pass.
            foreach (String handoverCode in settlementStore.ListCodes())
            {
                try
                {
                    handover = settlementStore.GetSettlementByCode(handoverCode);
                    if (handoverService.AddHandover(handover).Successed)
                    {
                        settlementStore.DeleteSettlement(handover.Uid);
                    }
                }
                catch (Exception ex)
                {
                    LogError(ex);
                }
            }
        }
        catch (Exception ex)
        {
            LogError(ex);
        }
    }

    /// <summary>
    /// Cash records are kept rather than deleted; on success the server id is stored against the
    /// local uid and the record is flagged uploaded.
    /// </summary>
    private void UploadCashRecords()
    {
        try
        {
            CashRecord cashRecord;
            IncomeExpensesRecordResponse response;
            foreach (String recordCode in saleRecordStore.GetNames())
            {
                try
                {
                    cashRecord = saleRecordStore.FindByCode(recordCode);
                    response = incomeExpensesRecordClient.AddRecord(cashRecord);
                    if (response.Successed)
                    {
                        // The server's numeric value is stored against the local uid before Delete
                        // is called. Both happen only when the post succeeded.
                        saleRecordStore.SaveWithId(cashRecord.Uid, response.GetNumericValue());
                        // Flags it uploaded (the row stays), so the next pass does not send it again.
                        saleRecordStore.Delete(cashRecord.Uid);
                    }
                }
                catch (Exception ex)
                {
                    LogError(ex);
                }
            }
        }
        catch (Exception ex)
        {
            LogError(ex);
        }
    }

    private void UploadCustomerCoupons()
    {
        try
        {
            DataRecord couponRecord;
            foreach (String couponName in localDataService.GetAllNames())
            {
                try
                {
                    couponRecord = localDataService.GetByName(couponName);
                    if (customerCouponClient.AddCustomerCoupon(couponRecord).Successed)
                    {
                        // Deletion uses the record's label, not the name it was fetched by.
                        localDataService.DeleteByKey(couponRecord.GetLabel());
                    }
                }
                catch (Exception ex)
                {
                    LogError(ex);
                }
            }
        }
        catch (Exception ex)
        {
            LogError(ex);
        }
    }

    private void StartSync()
    {
        try
        {
            // Only an unstarted thread can be started. Any exception from Start, such as on a
            // thread already started or finished, is swallowed.
            if (mSyncThread.ThreadState != System.Threading.ThreadState.Running)
            {
                mSyncThread.Start();
            }
        }
        catch
        {
        }
    }

    private void CancelSync()
    {
        if (cancellationTokenSource != null)
        {
            // Cancellation is cooperative. Sync notices it at its next check, within about 100 ms
            // while waiting between passes and about one second when offline.
            cancellationTokenSource.Cancel();
        }
        if (mSyncThread != null)
        {
            // Polls every 100 ms until the thread's state is no longer Running, blocking the
            // calling thread meanwhile.
            while (true)
            {
                if (mSyncThread.ThreadState != System.Threading.ThreadState.Running)
                {
                    break;
                }
                System.Threading.Thread.Sleep(100);
            }
        }
        //更新同步时间
        if (!String.IsNullOrEmpty(AppContext.SyncDatetime))
        {
            NameValuePair configuration = new NameValuePair(StringTable.Get(-922842888), AppContext.SyncDatetime);
            configurationManager.Update(configuration);
        }
    }

    private static void LogError(Exception ex)
    {
        logger.Error(ex.Message, ex);
    }

    private void PlayMusic()
    {
        // The sound plays only when local stock flows exist. SoundPlayer.Play returns at once and
        // plays in the background.
        if (stockFlowService.HasStockFlows())
        {
            sound.Play();
        }
    }

    private void ExecuteCloseCommand()
    {
        CloseDialogIfHidden();
    }

    /// <summary>
    /// Each call toggles the front-end view and saves the choice, through InitMasterWindow.
    /// </summary>
    private void SwitchWindow()
    {
        InitMasterWindow();
    }

    private void Sync()
    {
        try
        {
            // The request client shares the session's token source.
            requestClient = new SocketRequestClient(cancellationTokenSource);
            CancellationToken cancellationToken = cancellationTokenSource.Token;
            //读取配置文件
            String username = AppContext.Username;
            // Credentials and identifiers are captured once, so this loop never sees session
            // changes made after the thread starts.
            String password = AppContext.Password;
            String machineIdentification = AppContext.appIdentifier;
            String appVersion = AppContext.AppVersion;
            // The saved sync time seeds the session value that SyncWithServer sends and CancelSync
            // writes back. The entry must exist.
            AppContext.SyncDatetime = configurationManager.FindByNo(StringTable.Get(-922842888)).Value;
            while (true)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // Ends the thread on cancellation. CancelSync's wait loop is watching this
                    // thread's state.
                    mSyncThread.Interrupt();
                    return;
                }

                CheckNetStatus();
                // While offline, the loop sleeps one second and checks again, skipping all uploads
                // and the server pull.
                if (!AppContext.NetStatus.IsInternetConnect)
                {
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }

                //上传销售订单
                UploadTickets();
                //上传排班信息
                UploadHandovers();
                UploadCashRecords();
                UploadCustomerCoupons();
                // The server pull always comes last in a pass, after all four uploads.
                this.SyncWithServer(username, password, machineIdentification, appVersion);

                // 101 sleeps of 100 ms give about 10.1 seconds between passes. The cancellation
                // check after each sleep means a stop is noticed within about 100 ms.
                for (int index = 0; index <= 100; index++)
                {
                    System.Threading.Thread.Sleep(new TimeSpan(0, 0, 0, 0, 100));
                    if (cancellationToken.IsCancellationRequested)
                    {
                        mSyncThread.Interrupt();
                        return;
                    }
                }
            }
        }
        catch(Exception ex)
        {
            // Any exception escaping the loop is logged and ends the thread. Only a later
            // StartSession creates a new one.
            LogError(ex);
        }
    }

    private bool ContainCashier(SdkCashier cashier)
    {
        // Serves as the Exists predicate in SyncWithServer and needs a signed-in cashier in the
        // session.
        return cashier.Id == AppContext.Cashier.Id;
    }
}
