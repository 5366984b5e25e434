/*
 * One sales ticket line, tied to its ticket by TicketId, holding the product, price, amounts
 * before and after discount, profit, category and four free attribute strings. Quantity, Price and
 * the subtotals are stored side by side and are not recomputed here.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkTicketItem : BaseSdkVO
    {
        #region Properties
        public long TicketId { get; set; }
        public long ProductId { get; set; }
        public String Barcode { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal SubOriginalAmount { get; set; }
        public decimal SubAmount { get; set; }
        public decimal SubProfit { get; set; }
        public decimal Discount { get; set; }
        public long GuiderId { get; set; }
        public String Remarks { get; set; }
        public long CategoryId { get; set; }
        public String CategoryName { get; set; }
        public String Name { get; set; }
        public String Attribute1 { get; set; }
        public String Attribute2 { get; set; }
        public String Attribute3 { get; set; }
        public String Attribute4 { get; set; }

        #endregion
    }
}
