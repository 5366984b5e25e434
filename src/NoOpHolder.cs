/// <summary>
/// An empty sealed class: it declares no fields, members or behaviour.
/// </summary>
internal sealed class NoOpHolder
{
}
