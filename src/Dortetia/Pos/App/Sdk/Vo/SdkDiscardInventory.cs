/*
 * Holds one discard-inventory record, with its time, cashier number and remarks kept as strings.
 */
using System;
using System.Collections.Generic;

namespace  Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkDiscardInventory : BaseSdkVO
    {
		public SdkDiscardInventory()
		{
		}

        public string Datetime { get; set; }
        public string CashierNumber { get; set; }
        public string Remarks { get; set; }

        /// <summary>
        /// The constructor does not create this list, so it stays null until it is assigned.
        /// </summary>
        public List<SdkDiscardInventoryItem> SdkDiscardInventoryItems{ get; set; }
    }
}
