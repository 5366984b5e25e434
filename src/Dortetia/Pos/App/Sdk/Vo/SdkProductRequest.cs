/*
 * A product request header: date string, cashier name, total quantity, remarks and its item list.
 */
using System;
using System.Collections.Generic;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkProductRequest : BaseSdkVO
    {
        public SdkProductRequest()
        {
        }

        public string Datetime { get; set; }
        public string CashierName { get; set; }
        public decimal TotalQuantity { get; set; }
        public string Remarks { get; set; }

        /// <summary>
        /// Auto-property with no initializer, so it is null until assigned.
        /// </summary>
        public List<SdkProductRequestItem> SdkProductRequestItems { get; set; }
    }
}
