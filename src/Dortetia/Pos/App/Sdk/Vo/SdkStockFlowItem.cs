/*
 * One line of a stock flow, tied to its header by StockFlowId and to a product, supplier and unit
 * by id. Price, Quantity and Subtotal are stored independently, and nothing here checks that they
 * agree.
 */
using System;

namespace Dortetia.Pos.App.Sdk.Vo
{
    [Serializable]
    public class SdkStockFlowItem : BaseSdkVO
    {
        #region Properties
        public long StockFlowId { get; set; }
        public long ProductId { get; set; }
        public String Barcode { get; set; }
        public String ProductName { get; set; }
        public long SupplierId { get; set; }
        public long ProductUnitExchangeId { get; set; }
        public String ProductUnitName { get; set; }
        public String BatchNo { get; set; }
        public String ProductionDate { get; set; }
        public decimal Stock { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal PaidQuantity { get; set; }
        public decimal Subtotal { get; set; }
        public String Remarks { get; set; }
        #endregion
    }
}
