/*
 * Holds the process-wide session state of the POS client as bindable MVVM Light properties: login
 * credentials, account flags, the current cashier, shop details, network status and display
 * settings. GetInstance creates the single instance on first use, and the constructor takes the
 * repository instance used to read settings. Most setters compare the new value with the stored
 * one and raise PropertyChanged only on a real change, so bound views refresh once per change.
 * Some values are not stored but read on demand: the industry and VIP name come from the settings
 * repository, the version from the assembly and the full-screen flag from application
 * configuration.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using App.Customers;
using GalaSoft.MvvmLight;

/// <summary>
/// 应用会话信息
/// </summary>
internal sealed class AppSession : ViewModelBase
{
    #region Fields

    /// <summary>
    /// 设置数据操作器
    /// </summary>
    private StockFlowRepository3 settingRepository;

    /// <summary>
    /// 静态实例
    /// </summary>
    private static AppSession _instance;

    private string _username;

    private string _password;

    private string _syncDatetime;

    private string _appProxy;

    private bool _firstLogin;

    private bool _isMaster;

    private int _vip;

    private bool _initDatabase;

    private long _userId;

    private Operator _cashier;

    private string _shopName;

    /// <summary>
    /// 应用名称
    /// </summary>
    public string appName = "POS";

    /// <summary>
    /// 应用标识
    /// </summary>
    public string appIdentifier = "pos";

    /// <summary>
    /// -1 marks the industry as not yet loaded; the first read of Industry replaces it with a value
    /// of 0 or more.
    /// </summary>
    private int _industry = -1;

    /// <summary>
    /// 应用标签
    /// </summary>
    public string appLabel = "POS";

    /// <summary>
    /// 应用密钥
    /// </summary>
    public string appKey = "YOUR_APP_KEY";

    private ConnectionStatus _netStatus = new ConnectionStatus();

    /// <summary>
    /// Read from application configuration when the singleton is built; bool.Parse accepts only
    /// True or False in any letter case, so any other stored text makes construction throw.
    /// </summary>
    private bool _fullScreen = bool.Parse(AppConfigHelper.ReadSetting("FullScreen"));

    #endregion

    #region Constructors

    /// <summary>
    /// 私有构造函数
    /// </summary>
    private AppSession()
    {
        // Field initializers, including the configuration read for _fullScreen, have already run
        // before this line executes.
        settingRepository = StockFlowRepository3.GetInstance();
    }

    /// <summary>
    /// 获取实例对象
    /// </summary>
    /// <returns>实例对象</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static AppSession GetInstance()
    {
        // GetInstance is Synchronized, so the null check and the creation run under one lock and
        // only one instance is ever built.
        if (_instance == null)
        {
            _instance = new AppSession();
        }

        return _instance;
    }

    #endregion

    #region Properties

    /// <summary>
    /// 用户名
    /// </summary>
    public string Username
    {
        get { return _username; }
        set
        {
            // Ordinal string comparison: assigning the same text again raises no notification.
            if (_username != value)
            {
                _username = value;
                RaisePropertyChanged(() => Username);
            }
        }
    }

    /// <summary>
    /// 密码
    /// </summary>
    public string Password
    {
        get { return _password; }
        set
        {
            if (_password != value)
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }
    }

    /// <summary>
    /// 同步时间
    /// </summary>
    public string SyncDatetime
    {
        get { return _syncDatetime; }
        // Plain storage with no change notification, unlike the credential properties above.
        set { _syncDatetime = value; }
    }

    /// <summary>
    /// 应用版本
    /// </summary>
    public string AppVersion
    {
        get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
    }

    /// <summary>
    /// 店铺版本名称
    /// </summary>
    public string ShopVipName
    {
        get
        {
            // Looked up on every read and independent of the Vip property: a stored "3" gives
            // Store2.GetVipName(3), while a missing setting or text such as "abc" falls back to
            // the default name.
            NameValuePair setting = settingRepository.FindByNo("vip");
            int vip;
            if (setting != null && int.TryParse(setting.Value, out vip))
            {
                return Store2.GetVipName(vip);
            }
            return "普通版";
        }
    }

    /// <summary>
    /// 行业名称
    /// </summary>
    public string IndustryName
    {
        get { return Store2.GetIndustryName(Industry); }
    }

    /// <summary>
    /// 商品排序方式：2 时按本地附加码选取商品
    /// </summary>
    public int ProductSortingMode { get; set; }

    /// <summary>
    /// 本地附加码
    /// </summary>
    public string LocalAdditionalCodeString { get; set; }

    /// <summary>
    /// 行业
    /// </summary>
    public int Industry
    {
        get
        {
            // Loaded once: the first read queries the industry setting and caches it, and later
            // reads return the cached value.
            if (_industry < 0)
            {
                NameValuePair setting = settingRepository.FindByNo("industry");
                int industry = 0;
                if (setting != null)
                {
                    // TryParse sets industry to 0 on failure, so an unparsable value and a missing
                    // setting both cache 0, which is not reloaded because it is not below zero.
                    int.TryParse(setting.Value, out industry);
                }
                _industry = industry;
            }
            return _industry;
        }
        set
        {
            // A value set here replaces the cached one for the rest of the session without
            // touching the stored setting, and no PropertyChanged is raised.
            if (_industry != value)
            {
                _industry = value;
            }
        }
    }

    /// <summary>
    /// 联系电话
    /// </summary>
    public string AppTel
    {
        get { return "000-0000-0000"; }
    }

    /// <summary>
    /// 联系QQ
    /// </summary>
    public string AppQQ
    {
        get { return "000000000"; }
    }

    /// <summary>
    /// 主页
    /// </summary>
    public string APPHome
    {
        get { return "http://www.pos.example"; }
    }

    /// <summary>
    /// 版权信息
    /// </summary>
    public string AppCopyright
    {
        get { return "Copyright © Example Software"; }
    }

    /// <summary>
    /// 代理
    /// </summary>
    public string AppProxy
    {
        get { return _appProxy; }
        set { _appProxy = value; }
    }

    /// <summary>
    /// 首次登录
    /// </summary>
    public bool FirstLogin
    {
        get { return _firstLogin; }
        set
        {
            if (_firstLogin != value)
            {
                _firstLogin = value;
                RaisePropertyChanged(() => FirstLogin);
            }
        }
    }

    /// <summary>
    /// 是否主账号
    /// </summary>
    public bool IsMaster
    {
        get { return _isMaster; }
        set
        {
            if (_isMaster != value)
            {
                _isMaster = value;
                RaisePropertyChanged(() => IsMaster);
            }
        }
    }

    /// <summary>
    /// 版本等级
    /// </summary>
    public int Vip
    {
        get { return _vip; }
        set
        {
            if (_vip != value)
            {
                _vip = value;
                RaisePropertyChanged(() => Vip);
            }
        }
    }

    /// <summary>
    /// 是否初始化数据库
    /// </summary>
    public bool InitDatabase
    {
        get { return _initDatabase; }
        set
        {
            if (_initDatabase != value)
            {
                _initDatabase = value;
                RaisePropertyChanged(() => InitDatabase);
            }
        }
    }

    /// <summary>
    /// 用户ID
    /// </summary>
    public long UserId
    {
        get { return _userId; }
        set
        {
            if (_userId != value)
            {
                _userId = value;
                RaisePropertyChanged(() => UserId);
            }
        }
    }

    /// <summary>
    /// 收银员
    /// </summary>
    public Operator Cashier
    {
        get { return _cashier; }
        set
        {
            // Reference comparison: assigning a different Operator object with equal contents
            // still raises the notification.
            if (!object.ReferenceEquals(_cashier, value))
            {
                _cashier = value;
                RaisePropertyChanged(() => Cashier);
            }
        }
    }

    /// <summary>
    /// 店铺名称
    /// </summary>
    public string ShopName
    {
        get { return _shopName; }
        set
        {
            if (_shopName != value)
            {
                _shopName = value;
                RaisePropertyChanged(() => ShopName);
            }
        }
    }

    /// <summary>
    /// 当前日期
    /// </summary>
    public string CurrentDateTime
    {
        // Recomputed on every read, so it only changes when a binding reads it again.
        get { return DateHelper.FormatToday(); }
    }

    /// <summary>
    /// 网络状态
    /// </summary>
    public ConnectionStatus NetStatus
    {
        get { return _netStatus; }
        set
        {
            if (!object.ReferenceEquals(_netStatus, value))
            {
                _netStatus = value;
                RaisePropertyChanged(() => NetStatus);
            }
        }
    }

    /// <summary>
    /// 全屏显示
    /// </summary>
    public bool FullScreen
    {
        get { return _fullScreen; }
        set
        {
            if (_fullScreen != value)
            {
                _fullScreen = value;
                // The new value is written to configuration before the notification, so the next
                // start reads it back into _fullScreen.
                AppConfigHelper.WriteSetting("FullScreen", value.ToString());
                RaisePropertyChanged(() => FullScreen);
            }
        }
    }

    #endregion
}
