/*
 * Serializable header of a stock taking, with its time span, its mode fields and the counted rows
 * in SdkStockTakingItems. Times are strings, the int fields are passed through unchecked, and the
 * item list starts null.
 */
using System;
using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Util;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkStockTaking : BaseSdkVO
    {
        #region Properties

        public String Datetime { get; set; }
        public String StartTime { get; set; }
        public String EndTime { get; set; }
        public int StockTakingType { get; set; }
        public int StockTakingMethod { get; set; }
        public int ZeroSubmit { get; set; }
        public int MissingGoods { get; set; }
        /// <summary>
        /// 收银机编号 可为空 字符串
        /// </summary>
        public String CashierNumber { get; set; }
        public String Remarks { get; set; }
        public List<SdkStockTakingItem> SdkStockTakingItems { get; set; }

        #endregion
    }
}
