/*
 * Sends text built from sales tickets, cash records and handover data to a printer chosen by
 * stored configuration. Each PrintDocument overload builds its text, skips blank results and
 * passes the text on. SendToConfiguredPrinter adds the label size from configuration, and
 * SendToPrinter reads the print way, printer name and address. SendToPrinter then hands the text,
 * with the category 3 entries from the image asset repository, to a text, network or USB printer.
 * One lazily created instance holds the repositories it fetches in its constructor.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Printing;
using System.Reflection;
using App.Customers;

/// <summary>
/// 打印处理类
/// </summary>
internal sealed class PrintService
{
    #region Fields

    private readonly ILog _Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private readonly AppState _AppState;
    private readonly StockFlowRepository3 _SystemConfigService;
    private readonly TicketService _TicketService;
    private readonly ImageAssetRepository _PrintHistoryService;
    private static PrintService _Instance;

    #endregion

    #region Ctors
    private PrintService()
    {
        _AppState = AppState.GetInstance();
        _SystemConfigService = StockFlowRepository3.GetInstance();
        _TicketService = TicketService.Instance();
        _PrintHistoryService = ImageAssetRepository.GetInstance();
    }
    #endregion

    #region Instance

    /// <summary>
    /// Creates the instance on the first call and returns that same one on every later call.
    /// </summary>
    public static PrintService GetInstance()
    {
        if (_Instance == null)
        {
            _Instance = new PrintService();
        }

        return _Instance;
    }

    #endregion

    #region Method

    /// <summary>
    /// 获取本地打印机
    /// </summary>
    public PrintQueue FindPrintQueue(string printerName)
    {
        PrintQueue printQueue = null;
        LocalPrintServer server = new LocalPrintServer();

        // Only local queues are listed, and names are compared exactly, so a queue that is not
        // local, or a name differing in case, gives null.
        PrintQueueCollection queueCollection = server.GetPrintQueues(new EnumeratedPrintQueueTypes[] { EnumeratedPrintQueueTypes.Local });

        foreach (PrintQueue eachPrint in queueCollection)
        {
            if (eachPrint.Name == printerName)
            {
                printQueue = eachPrint;
                break;
            }
        }

        return printQueue;
    }
    /// <summary>
    /// 获取本地所有的打印机列表
    /// </summary>
    public List<string> GetInstalledPrinters() 
    {
        List<string> printQueues = new List<string>();

        // InstalledPrinters yields printer names; ToString turns each entry into a string for the
        // list.
        foreach (var printQueue in PrinterSettings.InstalledPrinters) 
        {
            printQueues.Add(printQueue.ToString());
        }

        return printQueues;
    }

    /// <summary>
    /// 打印标签
    /// </summary>
    /// <param name="zplSplit"></param>
    public void SendToPrinter(String zplSplit, int zoomX, int zoomY)
    {
        List<DownloadItem> printQueueConfigs;
        string printType = this._SystemConfigService.FindByNo("print_way").Value;
        string printName = this._SystemConfigService.FindByNo("print_label_printName").Value.ToString();
        string printIP = this._SystemConfigService.FindByNo("print_label_ip").Value.ToString();
        // The network printer is always reached on port 9100; only the address comes from
        // configuration.
        int port = 9100;

        printQueueConfigs = _PrintHistoryService.GetAllByCategory(3);

        // Only the exact values "sys_print" and "zpl_print" select the named system printer or the
        // network printer. Any other value falls through to the USB printer.
        if (printType == "sys_print")
        {
            TextPrinter hardPrinter = new TextPrinter(printName, printQueueConfigs);
            hardPrinter.PrintText(zplSplit, zoomX, zoomY);
        }
        else if (printType == "zpl_print")
        {
            NetworkPrinter netPrinter = new NetworkPrinter(printIP, port, printQueueConfigs);
            netPrinter.Print(zplSplit, zoomX, zoomY);
        }
        else
        {
            UsbPrinter appPrinter = new UsbPrinter(printQueueConfigs);
            appPrinter.PrintFormattedLines(zplSplit, zoomX, zoomY);
        }
    }

    /// <summary>
    /// 根据标签对象打印
    /// </summary>
    /// <param name="printLabel"></param>
    public void PrintDocument(SaleTicket printLabel)
    {
        try
        {
            String prints = new ReceiptPrintViewModel(printLabel).GetDescription();
            if (string.IsNullOrWhiteSpace(prints))
            {
                // Blank output is not sent, so nothing reaches the printer for an empty
                // description.
                return;
            }

            SendToConfiguredPrinter(prints);
        }
        catch (Exception ex)
        {
            // Errors from building the text or printing it, including a non-numeric label size,
            // are logged here and not rethrown to the caller.
            _Logger.Error(ex);
        }
    }

    /// <summary>
    /// 根据标签对象打印
    /// </summary>
    /// <param name="printLabel"></param>
    public void PrintDocument(CashRecord printLabel)
    {
        try
        {
            String prints = new CashFlowReceiptText(printLabel).GetDescription();
            if (string.IsNullOrWhiteSpace(prints))
            {
                return;
            }

            SendToConfiguredPrinter(prints);
        }
        catch (Exception ex)
        {
            _Logger.Error(ex);
        }
    }

    /// <summary>
    /// 根据配置参数打印
    /// </summary>
    /// <param name="zplSplit"></param>
    public void SendToConfiguredPrinter(String zplSplit)
    {
        // int.Parse throws FormatException on a non-numeric setting; the width and height in
        // millimetres go to SendToPrinter as zoomX and zoomY.
        int labelWidthMm = int.Parse(this._SystemConfigService.FindByNo("print_label_width_mm").Value.ToString());
        int labelHeightMm = int.Parse(this._SystemConfigService.FindByNo("print_label_height_mm").Value.ToString());
        this.SendToPrinter(zplSplit, labelWidthMm, labelHeightMm);
    }


    /// <summary>
    /// Passes no printer list, and has no try block, so configuration or printer errors reach the
    /// caller.
    /// </summary>
    public void PrintTestPage()
    {
        string printType = this._SystemConfigService.FindByNo("print_way").Value;
        string printName = this._SystemConfigService.FindByNo("print_label_printName").Value.ToString();
        string printIP = this._SystemConfigService.FindByNo("print_label_ip").Value.ToString();
        int port = 9100;


        if (printType == "sys_print")
        {
            TextPrinter hardPrinter = new TextPrinter(printName, null);
            hardPrinter.PrintTest();
        }
        else if (printType == "zpl_print")
        {
            NetworkPrinter netPrinter = new NetworkPrinter(printIP, port,
                null, "print_label");
            netPrinter.PrintTest();
        }
        else
        {
            UsbPrinter appPrinter = new UsbPrinter(null, "print_label");
            appPrinter.PrintTest();
        }
    }

    /// <summary>
    /// 打印交接班信息
    /// </summary>
    /// <param name="msg"></param>
    public void PrintDocument(HandoverViewModel2 msg) 
    {
        try
        {
            String print = new HandoverReportBuilder(msg).GetDescription();
            if (string.IsNullOrWhiteSpace(print))
            {
                return;
            }
            // Handover text skips the configured label size and is sent with a zoom of 1 by 1.
            SendToPrinter(print, 1, 1);
        }
        catch (Exception ex)
        {
            _Logger.Error(ex);
        }
    }
    #endregion
}
