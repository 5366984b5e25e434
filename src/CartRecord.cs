using App.Customers;

/// <summary>
/// 会员积分规则：积分奖励与积分兑换的设置，本地只存一条
/// </summary>
internal sealed class CartRecord : EntityBase
{
    public int EnablePointReward { get; set; }

    public int EnablePointExchange { get; set; }

    public int PointRewardType { get; set; }

    public decimal AmountExchangePoint { get; set; }

    public int PointExchangeType { get; set; }

    public int BarcodeProductPoint { get; set; }

    public decimal PointExchangeAmount { get; set; }

    public decimal AmountToExchange { get; set; }

    public int ResetPoint { get; set; }
}
