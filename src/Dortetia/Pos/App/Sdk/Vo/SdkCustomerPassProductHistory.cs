/*
 * Holds one row of a customer's pass product history as auto-properties in a sealed, internal,
 * serializable class.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    sealed class SdkCustomerPassProductHistory
    {
        public SdkCustomerPassProductHistory()
        {
        }

        public string Description { get; set; }

        public int Times { get; set; }

        public int AvailableTimes { get; set; }

        public decimal PayAmount { get; set; }

        public string BuyDate { get; set; }

        public string RefundDatetime { get; set; }

        /// <summary>
        /// Enable is a string rather than a bool, so any text is accepted.
        /// </summary>
        public string Enable { get; set; }
    }
}
