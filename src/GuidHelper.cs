/*
 * Returns a new random GUID as text, formatted with a specifier taken from the string table.
 */
using S = StringTable;
using System;

/// 唯一标识工具类。
/// 负责获取UUID。
internal static class GuidHelper
{
    /// 获取一个UUID(通用唯一识别码)
    /// 随机产生的UUID
    public static string GenerateGuid()
    {
        return Guid.NewGuid().ToString(S.Get(-923009294));
    }
}
