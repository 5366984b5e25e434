/// <summary>
/// 订单的用户信息；订单构建器只持有它的引用
/// </summary>
internal sealed class UserInfo
{
}
