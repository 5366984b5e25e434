/*
 * Plain data holder: an id, a version and two lists that start out empty, not null.
 */
using System.Collections.Generic;

sealed class ExportBundle
{
    public long bundleId;
    public int version;
    public List<RangeFilter> PrintItems = new List<RangeFilter>();
    public List<PageQuery> SettingItems = new List<PageQuery>();
}
