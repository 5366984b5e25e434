using System.Collections.ObjectModel;
using App.Customers;

/// <summary>
/// 库存流水明细：一张出入库单中的一行商品
/// </summary>
internal sealed class StockFlowItem : EntityBase
{
    private string stockFlowUid;
    private long stockFlowId;
    private Product2 product;
    private Supplier supplier;
    private ProductUnitConversion oldProductUnitExchange;
    private ProductUnitConversion productUnitExchange;
    private ObservableCollection<ProductUnitConversion> productUnitExchanges = new ObservableCollection<ProductUnitConversion>();
    private decimal stock;
    private string batchNo;
    private string productionDate;
    private decimal quantity;
    private decimal paidQuantity;
    private decimal price;
    private decimal subtotal;
    private string remarks;

    public string StockFlowUid
    {
        get { return stockFlowUid; }
        set { stockFlowUid = value; }
    }

    public long StockFlowId
    {
        get { return stockFlowId; }
        set { Set(() => StockFlowId, ref stockFlowId, value); }
    }

    public Product2 Product
    {
        get { return product; }
        set { Set(() => Product, ref product, value); }
    }

    public Supplier Supplier
    {
        get { return supplier; }
        set { Set(() => Supplier, ref supplier, value); }
    }

    /// <summary>
    /// 上一个销售单位，只在它有真实id时保留
    /// </summary>
    public ProductUnitConversion OldProductUnitExchange
    {
        get { return oldProductUnitExchange; }
        private set { oldProductUnitExchange = value; }
    }

    /// <summary>
    /// 销售单位：换单位前先记下原单位，数量按两者的换算数量重算
    /// </summary>
    public ProductUnitConversion ProductUnitExchange
    {
        get { return productUnitExchange; }
        set
        {
            if (productUnitExchange != value)
            {
                OldProductUnitExchange = (productUnitExchange == null || productUnitExchange.Id <= ID_NONE) ? null : productUnitExchange;
                productUnitExchange = value;
                this.RaisePropertyChanged(() => ProductUnitExchange);
            }
        }
    }

    public ObservableCollection<ProductUnitConversion> ProductUnitExchanges
    {
        get { return productUnitExchanges; }
        set { Set(() => ProductUnitExchanges, ref productUnitExchanges, value); }
    }

    public decimal Stock
    {
        get { return stock; }
        set { Set(() => Stock, ref stock, value); }
    }

    public string BatchNo
    {
        get { return batchNo; }
        set { Set(() => BatchNo, ref batchNo, value); }
    }

    public string ProductionDate
    {
        get { return productionDate; }
        set { Set(() => ProductionDate, ref productionDate, value); }
    }

    public decimal Quantity
    {
        get { return quantity; }
        set { Set(() => Quantity, ref quantity, value); }
    }

    public decimal PaidQuantity
    {
        get { return paidQuantity; }
        set { Set(() => PaidQuantity, ref paidQuantity, value); }
    }

    public decimal Price
    {
        get { return price; }
        set { Set(() => Price, ref price, value); }
    }

    public decimal Subtotal
    {
        get { return subtotal; }
        set { Set(() => Subtotal, ref subtotal, value); }
    }

    public string Remarks
    {
        get { return remarks; }
        set { Set(() => Remarks, ref remarks, value); }
    }
}
