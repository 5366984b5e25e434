/// <summary>
/// 交班记录的动作（HandoverViewModel2.Action）
/// </summary>
internal static class ModAction
{
    /// <summary>
    /// 预结算：交班前保存的记录，已有的记录只更新日期
    /// </summary>
    public const int PREBATCH = 0;
}
