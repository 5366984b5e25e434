/*
 * Records one balance recharge: when, type, payment method, cashier, guider and customer ids,
 * money paid and gifted, gift points and the rule used.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkRechargeLog : BaseSdkVO
    {
        public SdkRechargeLog()
        {
        }

        public string Datetime { get; set; }
        public string RechargeType { get; set; }
        public int PayMethodCode { get; set; }
        public long CashierId { get; set; }
        public long GuiderId { get; set; }
        public long CustomerId { get; set; }
        public decimal RechargeMoney { get; set; }
        public decimal GiftMoney { get; set; }
        /// <summary>
        /// GiftPoint alone is nullable, so a log can carry no point value.
        /// </summary>
        public decimal? GiftPoint { get; set; }
        public long RechargeRuleId { get; set; }
    }
}
