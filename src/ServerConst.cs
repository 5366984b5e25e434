/// <summary>
/// 常量
/// </summary>
internal static class ServerConst
{
    /// <summary>
    /// 全部: the name of the placeholder that stands for every cashier.
    /// </summary>
    public const string ALL = "全部";

    /// <summary>
    /// The local table of item attributes.
    /// </summary>
    public const string ITEM_ATTRIBUTE_TABLE = "ITEM_ATTRIBUTE";

    /// <summary>
    /// The product's name, as shown on the customer display.
    /// </summary>
    public const string PRODUCT_NAME = "POS";
}
