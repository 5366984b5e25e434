/*
 * Entity holding a promotion rule id, a required total amount and a redemption price.
 */
using App.Customers;

internal sealed class RedemptionRule : EntityBase
{
	public RedemptionRule()
	{
	}

	public long PromotionRuleId{get;set;}

	public decimal RequireTotalAmount{get;set;}

	public decimal RedemptionPrice{get;set;}

}
