/*
 * One line of a product request, pointing back to its header by ProductRequestId and holding name,
 * barcode, quantity and unit name.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkProductRequestItem : BaseSdkVO
    {
        public SdkProductRequestItem()
        {
        }

        public long ProductRequestId { get; set; }
        public string ProductName { get; set; }
        public string Barcode { get; set; }
        public decimal Quantity { get; set; }
        public string UnitName { get; set; }
    }
}
