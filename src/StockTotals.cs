/// <summary>
/// Holds stock totals, all starting at zero. Quantity is reached through GetQuantity and
/// SetQuantity, not a property, so binding by property name cannot reach it.
/// </summary>
internal sealed class StockTotals
{
    private int total = 0;
    private decimal totalStock = 0.0m;
    private decimal totalBuyPrice = 0.0m;
    private decimal totalSellPrice = 0.0m;
    public StockTotals()
    {

    }

    #region PROPERTIES
    /// <summary>
    /// get and set quantity
    /// </summary>
    public int GetQuantity()
    {
        return this.total;
    }
    public void SetQuantity(int value)
    {
        this.total = value;
    }

    /// <summary>
    /// get and set total Stock
    /// </summary>
    public decimal TotalStock { get => totalStock; set => totalStock = value; }

    /// <summary>
    /// get and set total buy price
    /// </summary>
    public decimal TotalBuyPrice { get => totalBuyPrice; set => totalBuyPrice = value; }

    /// <summary>
    /// get nad set total sell price
    /// </summary>
    public decimal TotalSellPrice { get => totalSellPrice; set => totalSellPrice = value; }
    #endregion
}
