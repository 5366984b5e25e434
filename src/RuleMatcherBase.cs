/*
 * Base for promotion rule matchers. Subclasses implement ApplyRule, while Matches accepts every
 * order and session. IsLinked and the id helpers give subclasses lookups based on the session.
 * IsLinked caches its grouping of the coupon order's service items in the session.
 */
using System;
using System.Collections.Generic;

internal abstract class RuleMatcherBase
{
    private const string EventCacheKey = "PROMOTION_RULE_EVENT_DIC_CACHE";

    public abstract void ApplyRule(OrderContext order, SessionContext session);

    protected RuleMatcherBase()
    {
    }

    public bool Matches(OrderContext order, SessionContext session)
    {
        return true;
    }

    /// <summary>
    /// Groups the service items by Timestamp on the first call and stores the dictionary in the
    /// session cache, where later calls in that session reuse it. productId is then looked up among
    /// those keys. With no entry the answer is true. Otherwise the answer is true only if one of
    /// that entry's items has a Version equal to comboId.
    /// </summary>
    public bool IsLinked(long productId, long comboId, SessionContext session)
    {
        Dictionary<long, List<RecordStamp>> eventBaseDic;
        if (session.GetSession().CacheData.ContainsKey(EventCacheKey))
        {
            eventBaseDic = (Dictionary<long, List<RecordStamp>>)session.GetSession().CacheData.GetValue(EventCacheKey);
        }
        else
        {
            eventBaseDic = new Dictionary<long, List<RecordStamp>>();
            foreach (RecordStamp ruleEvent in session.GetSession().GetCouponOrder().serviceItems)
            {
                if (!eventBaseDic.ContainsKey(ruleEvent.Timestamp))
                {
                    eventBaseDic.Add(ruleEvent.Timestamp, new List<RecordStamp>());
                }
                eventBaseDic[ruleEvent.Timestamp].Add(ruleEvent);
            }

            session.GetSession().CacheData.Add(EventCacheKey, eventBaseDic);
        }

        if (!eventBaseDic.ContainsKey(productId))
        {
            return true;
        }

        List<RecordStamp> events = eventBaseDic[productId];
        if (eventBaseDic.Count == 0)
        {
            return true;
        }
        foreach (RecordStamp item in events)
        {
            if (comboId == item.Version)
            {
                return true;
            }
        }
        return false;
    }

    public List<long> GetCandidateIds(SessionContext session)
    {
        return ResolveIds(session.GetItems());
    }

    public List<long> ResolveIds(List<PricedItem> details)
    {
        return LineItemHelper.GetIds(details);
    }
}
