/*
 * One payment of a ticket: the ticket id, a numeric payment method code and the amount paid.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkTicketPayment : BaseSdkVO
    {
        #region Properties
        public long TicketId { get; set; }
        public int PayMethodCode { get; set; }
        public decimal Amount { get; set; }
        #endregion
    }
}
