/// <summary>
/// Holds an on/off flag, a text label and a decimal amount as public fields.
/// </summary>
internal sealed class PriceRule
{
    public bool IsEnabled;
    public string Label;
    public decimal Amount;

    public PriceRule()
    {

    }
}
