/// <summary>
/// 抹零方式
/// </summary>
internal enum DeliveryInfo
{
    TWO_CENT,
    ONE_JIAO_FIVE,
    ONE_JIAO,
    ONE_YUAN,
    FIVE_YUAN
}
