/// <summary>
/// Stand-in for the program's registration check. The registration data and the way it is
/// verified are not part of this repository, so the check always answers "not registered" and
/// every job behind it (the database backup) stays locked.
/// </summary>
internal static class StaticData
{
    /// <summary>
    /// 是否已注册：总是 false
    /// </summary>
    public static bool IsHaveRgt()
    {
        return false;
    }
}
