/*
 * Loads a cashier's daily summary for a date range from a remote client, shows it, and submits it
 * back. Construction creates the commands and sets the range from a locally stored start date, or
 * a fallback, up to now. Get and submit each run their client call on a background task behind an
 * indeterminate progress dialog. The call records its outcome in Successed, which the UI-thread
 * continuation reads to choose between a message box and closing. Submit is enabled only once a
 * fetched summary is held, and closing only clears IsOpen.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Dortetia.Pos.App.Sdk.Vo;
using Dortetia.Pos.App.Sdk.Response.CashierDailySummaryLog;
using GalaSoft.MvvmLight.CommandWpf;
using log4net;
using System.Reflection;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;

sealed class CashierDailySummaryViewModel : ViewModelBase
{
    private readonly IDialogCoordinator _dialogCoordinator;
    private StockFlowRepository3 _localFile;
    private CashierDailySummaryClient _appService;

    /// <summary>
    /// Logger is named after the declaring type, found by reflection on the current constructor.
    /// </summary>
    protected ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    #region Constructor
    public CashierDailySummaryViewModel(IDialogCoordinator dialogCoordinator)
    {
        this._dialogCoordinator = dialogCoordinator;
        this._localFile = StockFlowRepository3.GetInstance();
        this._appService = CashierDailySummaryClient.GetInstance();
        // create commands
        this.CloseCommand = new RelayCommand(CloseAction, false);
        this.GetCommand = new RelayCommand(GetAction, CanGetAction, false);
        this.SubmitCommand = new RelayCommand(SubmitAction, CanSubmitAction, false);

        InitDate();
    }

    #endregion // Constructor

    public bool IsOpen
    {
        get { return _isOpen; }
        set
        {
            if (_isOpen != value)
            {
                _isOpen = value;
                RaisePropertyChanged(() => IsOpen);
            }
        }
    }
    /// <summary>
    /// Starts true; CloseAction is the only place here that sets it to false.
    /// </summary>
    private bool _isOpen = true;

    public bool Successed
    {
        get { return _successed; }
        set
        {
            if (_successed != value)
            {
                _successed = value;
                RaisePropertyChanged(() => Successed);
            }
        }
    }
    private bool _successed = false;

    public SdkCashierDailySummaryLog SdkCashierDailySummaryLog
    {
        get { return _sdkCashierDailySummaryLog; }
        set
        {
            if (_sdkCashierDailySummaryLog != value)
            {
                _sdkCashierDailySummaryLog = value;
                RaisePropertyChanged(() => SdkCashierDailySummaryLog);
            }
        }
    }
    private SdkCashierDailySummaryLog _sdkCashierDailySummaryLog = null;

    public DateTime StartDate
    {
        get { return _startDate; }
        set
        {
            if (_startDate != value)
            {
                _startDate = value;
                RaisePropertyChanged(() => StartDate);
            }
        }
    }
    private DateTime _startDate;

    public DateTime EndDate
    {
        get { return _endDate; }
        set
        {
            if (_endDate != value)
            {
                _endDate = value;
                RaisePropertyChanged(() => EndDate);
            }
        }
    }
    private DateTime _endDate;
    public RelayCommand CloseCommand
    {
        get;
        private set;
    }
    public RelayCommand GetCommand
    {
        get;
        private set;
    }
    public RelayCommand SubmitCommand
    {
        get;
        private set;
    }    

    #region init data
    private void InitDate()
    {
        string startDateStr = _localFile.FindByNo(Constants.APP_CONFIG_DAILYSUMMARYLOG_STARTDATE)?.Value;
        // TimeSpan.Days counts whole days only: a stored start 3 days 23 hours old gives 3 and is
        // kept, while one 4 days old gives 4 and is replaced by the fallback.
        if (string.IsNullOrWhiteSpace(startDateStr) || DateTime.Now.Subtract(DateTime.Parse(startDateStr)).Days > 3)
        {
            // Fallback is today at 10:00.
            startDateStr = DateHelper.FormatNow("yyyy-MM-dd") + " 10:00:00";
            // Before 6 AM the fallback starts on the previous day, so a shift that crossed midnight
            // still lies inside the range.
            if (DateTime.Now.Hour < 6)
            {
                startDateStr = DateHelper.FormatDate(DateTime.Now.Subtract(new TimeSpan(1, 0, 0, 0)));
            }
        }
        this.StartDate = DateTime.Parse(startDateStr);
        this.EndDate = DateTime.Now;
    }
    #endregion

    #region service
    private async void DoGetAction()
    {
        // Clearing the summary first keeps submit disabled if this fetch fails.
        this.SdkCashierDailySummaryLog = null;
        string title = Constants.TOAST_TITLE;
        string message = "正在获取...";
        ProgressDialogController dialogController = await DialogCoordinator.Instance.ShowProgressAsync(this, title, message);
        dialogController.SetIndeterminate();
        // The closure writes the fetch result into the captured message, so after the await it
        // holds the server or exception message rather than the progress text.
        Task task = new Task(delegate() { message = this.FetchDailySummary(); });
        task.Start();
        await task;
        // The summary was set off the UI thread: the submit button is told here.
        this.SubmitCommand.RaiseCanExecuteChanged();
        await dialogController.CloseAsync();
        // On a failed fetch the error is shown and the window closes, since there is nothing to
        // submit.
        if (!this.Successed)
        {
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            this.CloseAction();
        }            
    }

    /// <summary>
    /// Formats both dates, asks the client for the current cashier's summary and stores it only on
    /// success. Any exception, including a null response, is logged and turned into a failed
    /// response carrying the exception text, so the finally block always has a response whose flag
    /// it copies to Successed. Returns the message for display.
    /// </summary>
    public String FetchDailySummary()
    {
        CashierDailySummaryLogGetResponse response = null;
        try
        {
            string startDateStr = DateHelper.FormatDate(StartDate);
            string endDateStr = DateHelper.FormatDate(EndDate);
            // The cashier Id comes from the shared session, which must hold a logged-in cashier.
            response = _appService.GetCashierDailySummary(startDateStr, endDateStr, AppSession.GetInstance().Cashier.Id);
            if (response.Successed)
            {
                this.SdkCashierDailySummaryLog = response.SdkCashierDailySummaryLog;
            }                
        }
        catch (Exception e)
        {
            Logger.Error(e);
            response = new CashierDailySummaryLogGetResponse()
            {
                Successed = false,
                Msg = e.Message
            };
        }
        finally
        {
            this.Successed = response.Successed;
        }
        return response.Msg;
    }

    /// <summary>
    /// The result message is always shown as information. The window closes only on success, so
    /// after a failure it stays open and the user can submit again.
    /// </summary>
    private async void DoSubmitAction()
    {
        string title = Constants.TOAST_TITLE;
        string message = "正在更新...";
        ProgressDialogController dialogController = await this._dialogCoordinator.ShowProgressAsync(this, title, message);
        dialogController.SetIndeterminate();
        Task task = new Task(delegate() { message = this.OnSubmitAction(); });
        task.Start();
        await task; 
        await dialogController.CloseAsync();
        MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
        if (this.Successed)
        {
            this.CloseAction();
        }
    }
    /// <summary>
    /// Same pattern as FetchDailySummary: exceptions become a failed response, and Successed is
    /// always updated before the message is returned.
    /// </summary>
    private String OnSubmitAction()
    {
        CashierDailySummaryLogAddResponse response = null;
        try
        {
            response = _appService.AddCashierDailySummary(this.SdkCashierDailySummaryLog);
        }
        catch (Exception e)
        {
            Logger.Error(e);
            response = new CashierDailySummaryLogAddResponse()
            {
                Successed = false,
                Msg = e.Message
            };
        }
        finally
        {
            this.Successed = response.Successed;
        }
        return response.Msg;
    }
    #endregion

    private void CloseAction()
    {
        this.IsOpen = false;
    }
    private void GetAction()
    {
        this.DoGetAction();
    }
    private bool CanGetAction()
    {
        DateTime startDate = this.StartDate;
        DateTime endDate = this.EndDate;
        // Strictly earlier: equal start and end dates disable fetching.
        bool can = startDate.CompareTo(endDate) < 0;
        return can;
    }

    private void SubmitAction()
    {
        this.DoSubmitAction();
    }
    private bool CanSubmitAction()
    {
        // Submitting needs a summary from a successful fetch.
        return this.SdkCashierDailySummaryLog != null;
    }
}
