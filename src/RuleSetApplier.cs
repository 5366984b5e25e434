/*
 * Runs one promotion pass: Apply puts a fresh SessionContext on the context, walks the rules in
 * order applying each whose Matches is true, stops once the session has no items left, then
 * replaces the context's items with the session's.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class RuleSetApplier : IProcessStep
{
    private List<RuleMatcherBase> monitorAdapters;

    public RuleSetApplier()
    {

    }
    private void CopyItems(PromotionContext context, SessionContext session)
    {
        context.GetItems().Clear();
        context.GetItems().AddRange(session.GetItems());
    }
    public void SetRules(List<RuleMatcherBase> rules)
    {
        this.monitorAdapters = rules;
    }

    public void Apply(CouponOrderBuilder builder, PromotionContext context)
    {
        SessionContext session = new SessionContext(context);
        OrderContext orderContext = new OrderContext() { OrderBuilder = builder };
        context.Session = session;
        // SetRules must be called before Apply; without a rules list this loop throws
        // NullReferenceException.
        foreach (RuleMatcherBase rule in monitorAdapters)
        {
            if (rule.Matches(orderContext, session))
            {
                rule.ApplyRule(orderContext, session);
            }
            if (session.GetItems().Count <= 0)
            {
                break;
            }
        }
        CopyItems(context, session);
    }
}
