/*
 * Backs the ticket printer settings screen. It exposes printer type, driver name, IP, print count,
 * spec, TicketPrintGoPagerNum, QR-code and SN flags, and logo path as change-notifying properties.
 * The constructor wires the commands, then loads installed printers, type options and saved values
 * from the configuration store, but only when the user has system management authority. Setting
 * TicketPrinterType switches which printer input is visible. Save writes all values back under the
 * same keys LoadConfig reads, on a background task, then reports the outcome.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

class SettingsViewModel2 : SettingsViewModelBase
{
    /// <summary>
    /// Configuration store singleton, read one key at a time with FindByNo and written in one batch
    /// with UpdateAll.
    /// </summary>
    StockFlowRepository3 configHelper;
    PrintService printService;

    #region 属性

    private string _TicketPrinterType;
    public string TicketPrinterType
    {
        get { return _TicketPrinterType; }
        // Visibility is recomputed on every set, even when the value does not change: "usb" shows
        // the driver picker, "ip" shows the IP field, and any other value, including "不启用" or
        // null, hides both.
        set
        {
            if (value == "usb")
            {
                PrinterDriversVisibility = "Visible";
                PrinterIpVisibility = "Collapsed";
            }
            else if (value == "ip")
            {
                PrinterDriversVisibility = "Collapsed";
                PrinterIpVisibility = "Visible";
            }
            else
            {
                PrinterDriversVisibility = "Collapsed";
                PrinterIpVisibility = "Collapsed";
            }

            // PropertyChanged is raised only for a real change, so setting the same value again
            // notifies nothing.
            if (_TicketPrinterType != value)
            {
                _TicketPrinterType = value;
                RaisePropertyChanged(() => TicketPrinterType);
            }
        }
    }
    /// <summary>
    /// The properties below follow the same pattern: store the value and notify only when it
    /// differs.
    /// </summary>
    private string _TicketPrinterDriverName;
    public string TicketPrinterDriverName
    {
        get { return _TicketPrinterDriverName; }
        set
        {
            if (_TicketPrinterDriverName != value)
            {
                _TicketPrinterDriverName = value;
                RaisePropertyChanged(() => TicketPrinterDriverName);
            }
        }
    }
    private string _TicketPrinterIP;
    public string TicketPrinterIP
    {
        get { return _TicketPrinterIP; }
        set
        {
            if (_TicketPrinterIP != value)
            {
                _TicketPrinterIP = value;
                RaisePropertyChanged(() => TicketPrinterIP);
            }
        }
    }
    /// <summary>
    /// Print count is kept and saved as raw text; nothing here parses or checks it as a number.
    /// </summary>
    private string _TicketPrintNum;
    public string TicketPrintNum
    {
        get { return _TicketPrintNum; }
        set
        {
            if (_TicketPrintNum != value)
            {
                _TicketPrintNum = value;
                RaisePropertyChanged(() => TicketPrintNum);
            }
        }
    }
    private string _TicketPrintSpec;
    public string TicketPrintSpec
    {
        get { return _TicketPrintSpec; }
        set
        {
            if (_TicketPrintSpec != value)
            {
                _TicketPrintSpec = value;
                RaisePropertyChanged(() => TicketPrintSpec);
            }
        }
    }
    private string _TicketPrintGoPagerNum;
    public string TicketPrintGoPagerNum
    {
        get { return _TicketPrintGoPagerNum; }
        set
        {
            if (_TicketPrintGoPagerNum != value)
            {
                _TicketPrintGoPagerNum = value;
                RaisePropertyChanged(() => TicketPrintGoPagerNum);
            }
        }
    }

    /// <summary>
    /// Saved as "Y" or "N"; on load, any stored value other than "Y" reads as false.
    /// </summary>
    private bool _IsPrintQrCodeOfComment;
    public bool IsPrintQrCodeOfComment
    {
        get { return _IsPrintQrCodeOfComment; }
        set
        {
            if (_IsPrintQrCodeOfComment != value)
            {
                _IsPrintQrCodeOfComment = value;
                RaisePropertyChanged(() => IsPrintQrCodeOfComment);
            }
        }
    }

    private bool _HideSNInTicket;
    public bool HideSNInTicket
    {
        get { return _HideSNInTicket; }
        set
        {
            if (_HideSNInTicket != value)
            {
                _HideSNInTicket = value;
                RaisePropertyChanged(() => HideSNInTicket);
            }
        }
    }

    private string _TicketLogo;
    public string TicketLogo
    {
        get { return _TicketLogo; }
        set
        {
            if (_TicketLogo != value)
            {
                _TicketLogo = value;
                RaisePropertyChanged(() => TicketLogo);
            }
        }
    }

    /// <summary>
    /// Each key is the value stored as TicketPrinterType, and each value is the text shown; "usb"
    /// and "ip" are the keys the TicketPrinterType setter acts on.
    /// </summary>
    private ObservableCollection<KeyValuePair<string, string>> _TicketPrinterTypes = new ObservableCollection<KeyValuePair<string, string>>();
    public ObservableCollection<KeyValuePair<string, string>> TicketPrinterTypes
    {
        get { return _TicketPrinterTypes; }
        set
        {
            if (_TicketPrinterTypes != value)
            {
                _TicketPrinterTypes = value;
                RaisePropertyChanged(() => TicketPrinterTypes);
            }
        }
    }
    private ObservableCollection<string> _PrinterDrivers = new ObservableCollection<string>();
    public ObservableCollection<string> PrinterDrivers
    {
        get { return _PrinterDrivers; }
        set
        {
            if (_PrinterDrivers != value)
            {
                _PrinterDrivers = value;
                RaisePropertyChanged(() => PrinterDrivers);
            }
        }
    }

    /// <summary>
    /// Holds the literal strings "Visible" or "Collapsed" for the view to bind to.
    /// </summary>
    private string _PrinterDriversVisibility;
    public string PrinterDriversVisibility
    {
        get { return _PrinterDriversVisibility; }
        set
        {
            if (_PrinterDriversVisibility != value)
            {
                _PrinterDriversVisibility = value;
                RaisePropertyChanged(() => PrinterDriversVisibility);
            }
        }
    }
    private string _PrinterIpVisibility;
    public string PrinterIpVisibility
    {
        get { return _PrinterIpVisibility; }
        set
        {
            if (_PrinterIpVisibility != value)
            {
                _PrinterIpVisibility = value;
                RaisePropertyChanged(() => PrinterIpVisibility);
            }
        }
    }
    #endregion

    #region 命令 
    public RelayCommand SaveCommand { get; private set; }
    public RelayCommand SelectLogoComand { get; private set; }
    public RelayCommand TestCommand { get; private set; }
    #endregion

    public SettingsViewModel2(IDialogCoordinator instance)
        : base(instance)
    {
        configHelper = StockFlowRepository3.GetInstance();
        printService = PrintService.GetInstance();

        #region 初始化命令
        // Save is enabled only while CanSave holds; the other two commands are always enabled.
        SaveCommand = new RelayCommand(Save, CanSave);
        SelectLogoComand = new RelayCommand(SelectLogo, () => true);
        TestCommand = new RelayCommand(Test, () => true);
        #endregion

        // Without authority the warning is shown and LoadConfig is skipped, so the lists stay
        // empty and every setting stays at its default. CanSave is then false as well.
        if (!HasSystemManageAuth)
        {
            MessageBox.Show("当前会员没有该功能的操作权限！请务修改会员权限设置。", "提示信息", MessageBoxButton.OK, MessageBoxImage.Warning);
            return;
        }

        LoadConfig();
    }

    /// <summary>
    /// 加载配置
    /// </summary>
    private void LoadConfig()
    {
        // Both collections are cleared before they are filled, so loading again does not duplicate
        // entries.
        List<string> printerNames = printService.GetInstalledPrinters();
        PrinterDrivers.Clear();
        foreach (string name in printerNames)
        {
            PrinterDrivers.Add(name);
        }

        TicketPrinterTypes.Clear();
        TicketPrinterTypes.Add(new KeyValuePair<string, string>("不启用", "不启用"));
        TicketPrinterTypes.Add(new KeyValuePair<string, string>("usb", "USB打印"));
        TicketPrinterTypes.Add(new KeyValuePair<string, string>("ip", "网络打印"));

        // Each value comes from a separate FindByNo lookup on the key of the same name. Assigning
        // TicketPrinterType also sets the two visibility properties.
        TicketPrinterType = configHelper.FindByNo("TicketPrinterType").Value;
        TicketPrinterDriverName = configHelper.FindByNo("TicketPrinterDriverName").Value;
        TicketPrinterIP = configHelper.FindByNo("TicketPrinterIP").Value;
        TicketPrintNum = configHelper.FindByNo("TicketPrintNum").Value;
        TicketPrintSpec = configHelper.FindByNo("TicketPrintSpec").Value;
        TicketPrintGoPagerNum = configHelper.FindByNo("TicketPrintGoPagerNum").Value;
        IsPrintQrCodeOfComment = configHelper.FindByNo("IsPrintQrCodeOfComment").Value == "Y";
        HideSNInTicket = configHelper.FindByNo("HideSNInTicket").Value == "Y";
        TicketLogo = configHelper.FindByNo("TicketLogo").Value;
    }

    /// <summary>
    /// 选择图片
    /// </summary>
    private void SelectLogo()
    {
        // ShowDialog returns a nullable bool; only true counts as a selection, so cancelling
        // leaves the logo unchanged.
        bool? bl = true;
        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
        openFileDialog.Filter = "Image files (*.jpg, *.jpeg, *.gif, *.png, *.bmp)|*.jpg;*.jpeg;*.gif;*.png;*.bmp";
        if (openFileDialog.ShowDialog() == bl)
        {
            string filePath = openFileDialog.FileName;
            // Only the chosen path is stored; the image file itself is not copied or read here.
            TicketLogo = filePath;
        }
    }

    /// <summary>
    /// 测试打印
    /// </summary>
    private void Test()
    {
        string printerType = "ticket";
        try
        {
            // Sends a test print to the printer configured for the "ticket" type; any exception is
            // shown to the user as its message text.
            printService.SendToConfiguredPrinter(printerType);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// 保存
    /// </summary>
    private async void Save()
    {
        string resultMessage = string.Empty,resultMessage1=string.Empty;

        // SaveConfig runs on a thread-pool task. The await resumes on the captured UI context, so
        // the message box is shown on the UI thread.
        Task task = new Task(() =>
        {
            resultMessage = SaveConfig();
        });
        task.Start();
        await task;
        // resultMessage holds the error text from SaveConfig, which is empty when the save
        // succeeded.
        MessageBox.Show(resultMessage+resultMessage1, "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
    }

    /// <summary>
    /// Writes every setting as a key and value pair in one UpdateAll call, with booleans stored as
    /// "Y" or "N". Returns an empty string on success, or the exception message after logging it.
    /// </summary>
    private string SaveConfig()
    {
        string result = string.Empty;
        try
        {
            List<NameValuePair> items = new List<NameValuePair>();
            items.Add(new NameValuePair("TicketPrinterType", TicketPrinterType));
            items.Add(new NameValuePair("TicketPrinterDriverName", TicketPrinterDriverName));
            items.Add(new NameValuePair("TicketPrinterIP", TicketPrinterIP));
            items.Add(new NameValuePair("TicketPrintNum", TicketPrintNum));
            items.Add(new NameValuePair("TicketPrintSpec", TicketPrintSpec));
            items.Add(new NameValuePair("TicketPrintGoPagerNum", TicketPrintGoPagerNum));
            items.Add(new NameValuePair("IsPrintQrCodeOfComment", IsPrintQrCodeOfComment ? "Y" : "N"));
            items.Add(new NameValuePair("HideSNInTicket", HideSNInTicket ? "Y" : "N"));
            items.Add(new NameValuePair("TicketLogo", TicketLogo));

            configHelper.UpdateAll(items);
        }
        catch (Exception ex)
        {
            logger.Error(ex);
            result = ex.Message;
        }

        return result;
    }

    private bool CanSave()
    {
        // Both IsValidated and HasSystemManageAuth come from the base class.
        return IsValidated && HasSystemManageAuth;
    }
}
