/*
 * Ties a product to one of its units and records the quantities used to convert between that unit
 * and the base unit.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkProductUnitExchange : BaseSdkVO
    {
        public SdkProductUnitExchange()
            : base(ID_NONE)
        {
        }

        public SdkProductUnitExchange(long id)
            : base(id)
        {
        }

        public long ProductId { get; set; }

        /// <summary>
        /// IsBase and IsRequest are int flags, not bools.
        /// </summary>
        public int IsBase { get; set; }

        public int IsRequest { get; set; }

        /// <summary>
        /// The three decimal quantities are stored as given; none is derived from the others here.
        /// </summary>
        public decimal BaseUnitQuantity { get; set; }

        public long ProductUnitId { get; set; }

        public string ProductUnitName { get; set; }

        public decimal UnitQuantity { get; set; }

        public decimal ExchangeQuantity { get; set; }
    }
}
