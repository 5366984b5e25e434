using System;
using Dortetia.Pos.App.Sdk.Vo;

namespace net.seltavel.Sdk.Vo
{
    /// <summary>
    /// 会员积分规则：积分奖励与积分抵现的设置
    /// </summary>
    [Serializable]
    public class SdkCustomerPointRule : BaseSdkVO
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
}
