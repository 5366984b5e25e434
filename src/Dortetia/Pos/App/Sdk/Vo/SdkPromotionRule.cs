/*
 * A promotion rule: name, type string, start and end strings, shop and customer scope flags, a
 * cron schedule with excluded times, discount options, a use type and a coupon id.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkPromotionRule : BaseSdkVO
    {
        public SdkPromotionRule()
        {
        }

        public string Name { get; set; }

        public string Type { get; set; }

        public string StartDatetime { get; set; }

        public string EndDatetime { get; set; }

        public int ForRShop { get; set; }

        public int ForEShop { get; set; }

        public int ForCustomer { get; set; }

        /// <summary>
        /// CronExpression and ExcludeDateTime are plain strings; nothing here parses or checks
        /// them.
        /// </summary>
        public string CronExpression { get; set; }

        public string ExcludeDateTime { get; set; }

        public int EnjoyCustomerDiscount { get; set; }

        public int MaxDiscountableQuantity { get; set; }

        public int UseType { get; set; }
        public long PromotionCouponId { get; set; }
    }
}
