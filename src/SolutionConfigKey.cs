/// <summary>
/// 本地配置（设置表）的键
/// </summary>
internal static class SolutionConfigKey
{
    /// <summary>
    /// 本店的门店id（服务器上门店的用户id）
    /// </summary>
    public const string POS_STORE_ID = "POS_STORE_ID";
}
