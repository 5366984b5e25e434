/// <summary>
/// GetShopInfo always returns null, so callers must handle a null PaymentInfo.
/// </summary>
internal sealed class EmptyShopInfoProvider : DataAccessBase
{
    public EmptyShopInfoProvider()
    {
    }

    public PaymentInfo GetShopInfo()
    {
        return null;
    }
}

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
