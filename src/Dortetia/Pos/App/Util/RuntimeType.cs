namespace Dortetia.Pos.App.Util
{
    /// <summary>
    /// The kind of runtime a RuntimeFramework stands for.
    /// </summary>
    public enum RuntimeType
    {
        Net,
        Mono
    }
}
