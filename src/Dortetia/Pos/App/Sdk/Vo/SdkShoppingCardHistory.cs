/*
 * Flat serializable record of one shopping card history row, where the dates and the Enable flag
 * are kept as strings and only Balance is numeric.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    internal sealed class SdkShoppingCardHistory
    {
        #region Properties

        public String Name { get; set; }
        public decimal Balance { get; set; }
        public String PurchaseDateTime { get; set; }
        public String ValidStartTime { get; set; }
        public String ExpireDateTime { get; set; }
        public String Enable { get; set; }

        #endregion
    }
}
