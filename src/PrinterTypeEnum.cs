/// <summary>
/// 小票纸规格
/// </summary>
internal static class PrinterTypeEnum
{
    /// <summary>
    /// 58 毫米小票纸
    /// </summary>
    public const string m58 = "58";
}
