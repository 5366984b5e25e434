/// <summary>
/// 服务器接口地址（相对 ApiClient 的地址前缀）
/// </summary>
internal static class SdkModeUrl
{
    /// <summary>
    /// 新增充值流水
    /// </summary>
    public const string rechargeLog_add = "rechargelog/add";
}
