/// <summary>
/// 是否：数据库中的标志位，1 为是
/// </summary>
internal enum YesOrNoEnum
{
    Yes = 1,
}
