/// <summary>
/// 排序方式
/// </summary>
internal enum SortMode
{
    DEFAULT
}
