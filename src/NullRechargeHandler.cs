/// <summary>
/// A rule matcher whose ApplyRule does nothing, leaving both contexts untouched.
/// </summary>
internal sealed class NullRechargeHandler : RuleMatcherBase
{
    public NullRechargeHandler()
    {
    }

    public override void ApplyRule(OrderContext e, SessionContext n)
    {
    }
}
