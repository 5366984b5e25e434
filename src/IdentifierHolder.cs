/// <summary>
/// 买一送一活动的商品编号
/// </summary>
internal sealed class IdentifierHolder
{
    public long Identifier;
}
