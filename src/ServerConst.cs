/// <summary>
/// 程序共用的常量
/// </summary>
internal static class ServerConst
{
    /// <summary>
    /// 代表全部的名称
    /// </summary>
    public const string ALL = "全部";

    /// <summary>
    /// 商品附加属性表
    /// </summary>
    public const string ITEM_ATTRIBUTE_TABLE = "ITEM_ATTRIBUTE";
}
