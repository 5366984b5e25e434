/// <summary>
/// 常量
/// </summary>
internal static class Constants
{
    /// <summary>
    /// 提示框标题
    /// </summary>
    public const string TOAST_TITLE = "提示";

    /// <summary>
    /// 配置项：流水补登的开始时间
    /// </summary>
    public const string APP_CONFIG_DAILYSUMMARYLOG_STARTDATE = "DAILYSUMMARYLOG_STARTDATE";
}
