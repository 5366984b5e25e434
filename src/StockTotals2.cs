/// <summary>
/// 单据统计
/// </summary>
sealed class StockTotals2
{
    /// <summary>
    /// Plain value holder: each getter returns what its setter last stored, with no checks, and a
    /// new instance starts with all four values at zero.
    /// </summary>
    private int count;
    private decimal amount;
    private decimal paidQuantity;
    private decimal discount;

    public int GetCount()
    {
        return count;
    }

    public void SetCount(int value)
    {
        count = value;
    }

    public decimal GetAmount()
    {
        return amount;
    }

    public void SetAmount(decimal value)
    {
        amount = value;
    }

    public decimal GetPaidQuantity()
    {
        return paidQuantity;
    }

    public void SetPaidQuantity(decimal value)
    {
        paidQuantity = value;
    }

    public decimal GetDiscount()
    {
        return discount;
    }

    public void SetDiscount(decimal value)
    {
        discount = value;
    }
}
