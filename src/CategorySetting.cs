/// <summary>
/// 小票打印的配置项编号
/// </summary>
internal static class CategorySetting
{
    /// <summary>
    /// 小票纸规格，系统设置里保存（SettingsViewModel2.TicketPrintSpec）
    /// </summary>
    public const string PrinterType = "TicketPrintSpec";
    public const string LayOut_AdTop = "LayOut_AdTop";
    public const string LayOut_AdBottom = "LayOut_AdBottom";
    public const string LayOut_AdBottom1 = "LayOut_AdBottom1";
}
