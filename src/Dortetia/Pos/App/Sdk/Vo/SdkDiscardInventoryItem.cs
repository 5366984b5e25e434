/*
 * Holds one discarded line, with a product, its unit, a decimal quantity and a reason.
 */
using System;

namespace  Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkDiscardInventoryItem : BaseSdkVO
    {
		public SdkDiscardInventoryItem()
		{
		}

        public long ProductId { get; set; }
        public long ProductUnitId { get; set; }
        public decimal Quantity { get; set; }
        public string Reason { get; set; }
    }
}
