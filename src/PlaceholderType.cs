/// <summary>
/// Empty class with only a parameterless constructor, holding no state.
/// </summary>
internal sealed class PlaceholderType
{
    public PlaceholderType()
    {
    }
}
