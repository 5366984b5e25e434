/// <summary>
/// 小票金额的货币符号
/// </summary>
internal static class Setting
{
    public const string CurrencySymbol = "¥";
}
