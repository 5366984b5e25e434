/// <summary>
/// Holds one discount rule and computes its amount. Type 1 multiplies FixedAmount by
/// promotionPriceOrder, type 2 takes Percentage percent of memberAmoutOrder, and any other type, or
/// a missing value, gives zero. For example, Percentage 15 on 200 gives 30.
/// </summary>
internal sealed class DiscountRule
{
    public long RuleId;
    public int DiscountType;
    public decimal? FixedAmount;
    public decimal? Percentage;

    public DiscountRule()
    {
    }

    public bool IsFixedAmount()
    {
        return this.DiscountType == 1;
    }

    public bool IsPercentage()
    {
        return this.DiscountType == 2;
    }

    public decimal CalculateDiscount(decimal promotionPriceOrder, decimal memberAmoutOrder)
    {
        if (IsFixedAmount() && this.FixedAmount.HasValue)
        {
            return this.FixedAmount.Value * promotionPriceOrder;
        }
        if (IsPercentage() && this.Percentage.HasValue)
        {
            return memberAmoutOrder * this.Percentage.Value / 100;
        }
        return decimal.Zero;
    }
}
