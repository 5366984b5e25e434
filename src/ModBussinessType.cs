/// <summary>
/// 交班支付明细的业务类型（HandoverSummary.BussinessType）
/// </summary>
internal static class ModBussinessType
{
    /// <summary>
    /// 销售单支付
    /// </summary>
    public const int ONLINE_TICKET = 1;

    /// <summary>
    /// 会员充值支付
    /// </summary>
    public const int ONLINE_RECHARGE = 2;

    /// <summary>
    /// 购买次卡支付
    /// </summary>
    public const int ONLINE_BUYPOSS = 3;
}
