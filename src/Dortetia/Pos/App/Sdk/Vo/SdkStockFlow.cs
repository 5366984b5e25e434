/*
 * Serializable header of one stock flow between two users or companies, carrying its totals,
 * confirmation data and status, with its item rows in SdkStockFlowItems. Dates are strings, and
 * the totals are stored values that nothing here recomputes from the items.
 */
using System;
using System.Collections.Generic;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkStockFlow : BaseSdkVO
    {
        #region Properties

        public String Sn { get; set; }
        public String Datetime { get; set; }
        public int StockFlowType { get; set; }
        public long FromUserId { get; set; }
        public String FromCompany { get; set; }
        public long ToUserId { get; set; }
        public String ToCompany { get; set; }
        public decimal TotalQuantity { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalPaidQuantity { get; set; }
        /// <summary>
        /// The only nullable amount, so a missing paid money value stays distinct from zero.
        /// </summary>
        public decimal? PaidMoney { get; set; }
        public int VarianceConfirmation { get; set; }
        public int NeedConfirm { get; set; }
        public String CashierName { get; set; }
        public String ConfirmedCashierName { get; set; }
        public String ConfirmedRemarks { get; set; }
        public String ConfirmedDatetime { get; set; }
        public long ProductRequestId { get; set; }
        public String Remarks { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Not initialized here, so it is null until a caller assigns a list.
        /// </summary>
        public List<SdkStockFlowItem> SdkStockFlowItems { get; set; }

        #endregion
    }
}
