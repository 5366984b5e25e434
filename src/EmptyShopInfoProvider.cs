/// <summary>
/// Supplies shop payment info that is always absent: GetShopInfo returns null on every call.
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
