/*
 * One counted row of a stock taking: a product id, the id of the unit it was counted in, and its
 * new stock level.
 */
using System;
using Dortetia.Pos.App.Sdk.Util;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkStockTakingItem : BaseSdkVO
    {
        #region Properties


        public long ProductId { get; set; }
        public long TakingUnitId { get; set; }
        public decimal newStock { get; set; }
        #endregion
    }
}
