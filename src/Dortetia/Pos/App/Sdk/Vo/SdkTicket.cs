/*
 * Serializable sales ticket header carrying its totals, the cashier, guider, customer and delivery
 * ids, point and coupon data, table and service fees, and reversal details, with its lines and
 * payments in two child lists. The totals are stored as given, and nothing here adds up the items
 * or payments to check them.
 */
using System;
using System.Collections.Generic;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkTicket : BaseSdkVO
    {
        #region Properties
        public String Sn { get; set; }
        public String Datetime { get; set; }
        public decimal TotalQuantity { get; set; }
        public decimal TotalOriginalAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalProfit { get; set; }
        public decimal TotalDiscount { get; set; }
        public long CashierId { get; set; }
        public long GuiderId { get; set; }
        public long CustomerId { get; set; }
        public long DeliveryId { get; set; }
        public String WebOrderNo { get; set; }
        public String MarkNo { get; set; }
        public decimal AlreadyCalculatePointToMoney { get; set; }
        public decimal CustomerRewardPoint { get; set; }
        public decimal AppliedMoneyFromCustomerPoint { get; set; }
        public long PromotionCouponId { get; set; }
        public String CouponCode { get; set; }
        public String Tables { get; set; }
        public int PeopleNum { get; set; }
        public decimal TaxFee { get; set; }
        public decimal ServiceFee { get; set; }
        public int SpendOutStore { get; set; }
        public int WholeSale { get; set; }
        /// <summary>
        /// Refund, Locked and Reversed are ints, not bools, and are passed through unchecked.
        /// </summary>
        public int Refund { get; set; }
        public int Locked { get; set; }
        public String Remarks { get; set; }
        public int Reversed { get; set; }
        public String ReverseTime { get; set; }
        public String ReverseRemark { get; set; }
        public long ReverseCashierId { get; set; }
        /// <summary>
        /// Both child lists start null until a caller assigns them.
        /// </summary>
        public List<SdkTicketItem> SdkTicketItems { get; set; }
        public List<SdkTicketPayment> SdkTicketPayments { get; set; }

        #endregion
    }
}
