/*
 * Hands out a new, empty RecordStamp list on each CreateList call, so no two callers share a list.
 */
using S = StringTable;
using System.Collections.Generic;

internal sealed class DefaultListProvider : DataAccessBase
{
    #region constructors
    public DefaultListProvider()
    {
    }
    #endregion

    #region methods

    /// 创建空列表
    public List<RecordStamp> CreateList()
    {
        return new List<RecordStamp>();
    }
    #endregion
}
