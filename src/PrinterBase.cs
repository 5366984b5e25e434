using System.Text;

/// <summary>
/// 小票打印机基类：USB、网络与系统打印机。PrintTest 由 PrintService.PrintTestPage 调用，
/// 经打印机踢开钱箱（收银完成、钱箱按钮）。
/// </summary>
internal abstract class PrinterBase
{
    /// <summary>
    /// The printers encode text as GB18030, a code page that .NET serves only once its provider is
    /// registered.
    /// </summary>
    static PrinterBase()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    /// <summary>
    /// 打开钱箱
    /// </summary>
    public abstract void PrintTest();
}
