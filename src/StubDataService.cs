/// <summary>
/// FindById ignores its id and returns null on every call, without any data access.
/// </summary>
internal sealed class StubDataService : DataAccessBase
{
    public PriceSnapshot FindById(long id)
    {
        return null;
    }
}
