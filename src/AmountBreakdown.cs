/// <summary>
/// Holds three independent decimal amounts; nothing here computes or checks Total from the others.
/// </summary>
internal sealed class AmountBreakdown
{
    public decimal Subtotal;
    public decimal Discount;
    public decimal Total;
}
