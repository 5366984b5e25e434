/// <summary>
/// 应用上下文：where the program's desktop shortcut lives.
/// </summary>
internal static class Context
{
    /// <summary>
    /// The name of the program's desktop shortcut, the same one LoginViewModel3 creates.
    /// </summary>
    public static string GetAppShortcutPath()
    {
        return StringTable.edr(-922841430);
    }
}
