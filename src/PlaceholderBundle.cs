/// <summary>
/// Empty class with no state; its constructor does nothing.
/// </summary>
sealed class PlaceholderBundle
{
    public PlaceholderBundle()
    {
    }
}
