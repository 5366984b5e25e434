/*
 * A coupon definition: name and type, code length, validity and usable-time strings, printing
 * conditions, quantity and day limits, sale settings with a price, a template string, an image
 * path and a description.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionCoupon : BaseSdkVO
    {
        public SdkPromotionCoupon()
        {
        }

        public string Name { get; set; }

        public int CouponType { get; set; }

        /// <summary>
        /// 优惠券长度大小
        /// </summary>
        public int CodeLength { get; set; }

        /// <summary>
        /// All date and time values in this class are strings, kept unparsed.
        /// </summary>
        public string StartDate { get; set; }

        public string EndDate { get; set; }
        public int PrintingRequireCustomer { get; set; }
        /// <summary>
        /// PrintingRequireAmount is an int, kept alongside the decimal RequiredAmount.
        /// </summary>
        public int PrintingRequireAmount { get; set; }
        public decimal RequiredAmount { get; set; }

        public string AvaliableBeginTime { get; set; }
        public string AvaliableEndTime { get; set; }
        public int AvaliableQuantity { get; set; }
        public int AvaliableDays { get; set; }

        public int CanUseJustInTime { get; set; }
        public int Printable { get; set; }

        public int Salable { get; set; }
        public decimal SellingPrice { get; set; }
        public string CouponTemplate { get; set; }

        public string DefaultImagePath { get; set; }

        public string Description { get; set; }
    }
}
