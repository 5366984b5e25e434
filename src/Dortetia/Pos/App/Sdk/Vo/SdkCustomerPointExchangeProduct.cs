/*
 * Pairs a product id with the decimal points it costs, marked serializable.
 */
using System;

namespace  Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkCustomerPointExchangeProduct:BaseSdkVO
    {
		public SdkCustomerPointExchangeProduct()
		{
		}

        public decimal PointExchangeOneProduct { get; set; }
        public long ProductId { get; set; }
    }
}
