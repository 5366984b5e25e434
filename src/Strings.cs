/// <summary>
/// Stand-in for the program's message resources (Strings.msg287, Strings.tips ...), whose table is not
/// in this repository: like StringTable, each entry returns its own name and decodes nothing.
/// </summary>
internal static class Strings
{
    public static string msg3 { get { return "msg3"; } }
    public static string msg287 { get { return "msg287"; } }
    public static string msg294 { get { return "msg294"; } }
    public static string msg295 { get { return "msg295"; } }
    public static string tips { get { return "tips"; } }
    public static string tips3 { get { return "tips3"; } }
    public static string h2 { get { return "h2"; } }
}
