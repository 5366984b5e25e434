/// <summary>
/// 一段时间内的订单合计
/// </summary>
internal sealed class OrderTotals
{
    private int tradesOfAll;
    private decimal totalAmountOfAll;
    private decimal totalProfit;

    public decimal TotalAmountOfReversed;

    public void SetTradesOfAll(int value)
    {
        tradesOfAll = value;
    }

    public void SetTotalAmountOfAll(decimal value)
    {
        totalAmountOfAll = value;
    }

    public void SetTotalProfit(decimal value)
    {
        totalProfit = value;
    }
}
