/// <summary>
/// 交班相关的配置
/// </summary>
internal static class HandoverConfigHandler
{
    /// <summary>
    /// 是否允许在交班界面补登收银流水（App.config 的 AllowDailySummaryLogUpload）
    /// </summary>
    public static bool AllowDailySummaryLogUpload
    {
        get
        {
            bool allowed;
            return bool.TryParse(AppConfigHelper.ReadSetting("AllowDailySummaryLogUpload"), out allowed) && allowed;
        }
    }
}
