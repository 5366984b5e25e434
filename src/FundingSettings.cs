internal sealed class FundingSettings
{
    public decimal amount;
    /// <summary>
    /// tolerance starts at zero rather than null.
    /// </summary>
    public decimal? tolerance = 0m;
    public DiscountType settings;
    public long? limit;

    public FundingSettings()
    {
    }
}
