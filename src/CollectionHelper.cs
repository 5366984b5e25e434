using System.Collections.Generic;

/// <summary>
/// 集合工具
/// </summary>
internal static class CollectionHelper
{
    /// <summary>
    /// 列表的第一项，列表为空或为null时返回null
    /// </summary>
    public static T FirstOrNull<T>(IList<T> list) where T : class
    {
        return (list == null || list.Count == 0) ? null : list[0];
    }
}
