/*
 * Logs one payment: its type, payment method code, amount, customer id and the business record it
 * belongs to, by numeric id and by string uid.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPayLog : BaseSdkVO
    {
        /// <summary>
        /// Named PayType codes; only these three are defined in this class.
        /// </summary>
        public const int PAY_TYPE_RECHARGE = 3;
        public const int PAY_TYPE_TICKET = 4;
        public const int PAY_TYPE_TICKET_REFUND = 5;

        public SdkPayLog()
        {
        }

        public int PayType { get; set; }
        public int PayMethodCode { get; set; }
        public decimal Amount { get; set; }
        public long CustomerId { get; set; }
        public long BussinessId { get; set; }
        public string BussinessUid { get; set; }
    }
}
