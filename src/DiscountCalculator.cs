/*
 * Computes a promotion discount amount for the orders held in a PromotionContext.
 * CalculateDiscount lazily loads the sales rule for the coupon order. It returns zero unless that
 * rule has Quantity 1 and the coupon order has charge items. Otherwise it picks a helper by the
 * rule's Priority, and when PriceMode is 0 it passes the result through
 * PriceRateCalculator.ApplyRate. The helpers share the cached rule and the context, and the
 * threshold and unit helpers both start from CalculateRemainingAmount.
 */
using System;
using System.Collections.Generic;

internal sealed class DiscountCalculator
{
	/// <summary>
	/// Null until CalculateDiscount loads it, so the helpers that read it rely on being called from
	/// there.
	/// </summary>
	private SalesRecord2 salesRule;

	private PromotionContext context;

	public DiscountCalculator(PromotionContext context)
	{
		this.context = context;
	}

	private decimal CalculateItemDiscount(DiscountCalculator.IItemAmountCalculator calculator)
	{
		int percentageDepositMode = 2;
		// Rules are indexed by RuleId; a duplicate RuleId makes Dictionary.Add throw.
		List<DiscountRule> rules = OrderPipeline.GetInstance().GetCalculator().GetDiscountRules(this.context.GetCouponOrder().orderId);
		Dictionary<long, DiscountRule> rulesById = new Dictionary<long, DiscountRule>();
		if (rules != null)
		{
			foreach (DiscountRule rule in rules)
			{
				rulesById.Add(rule.RuleId, rule);
			}
		}
		decimal total = decimal.Zero;
		foreach (OrderDraft draft in this.context.GetOrderDrafts())
		{
			// A draft is skipped when it has no tax rate or carries a Special or Excluded payment
			// method.
			if (!draft.taxRate.HasValue || draft.GetPaymentMethods().Contains(DiscountType.Special) || !this.IsDiscountAllowed(draft))
			{
				continue;
			}
			// A supplied calculator replaces all per-item logic below; CalculateDiscount always
			// passes null.
			if (calculator != null)
			{
				total += calculator.GetItemAmount(draft);
				continue;
			}
			// Only the first item of each draft is examined.
			PricedItem item = draft.items[0];
			if (item.IsSelected.HasValue && !item.IsSelected.Value)
			{
				continue;
			}
			if (item.IsPrintable || draft.CalculateLineFee(item) <= decimal.Zero)
			{
				continue;
			}
			if (item.Surcharge.HasValue && item.Surcharge.Value > decimal.Zero)
			{
				decimal? deposit = item.Deposit;
				// Deposit 2 takes a percentage of the gross, e.g. gross 200 with surcharge 5 gives
				// 200*5/100 = 10. Deposit 1 uses the tax-rate branch below, and any other deposit
				// adds nothing.
				if (deposit.HasValue && deposit.Value == percentageDepositMode)
				{
					total += draft.CalculateTotalGross() * item.Surcharge.Value / 100m;
					continue;
				}
				if (deposit.HasValue && deposit.Value == decimal.One)
				{
					decimal surcharge = item.Surcharge ?? decimal.Zero;
					total += draft.taxRate.Value * this.AdjustForFunding(draft, item, surcharge);
				}
				continue;
			}
			// Items without a surcharge are priced by the rule matching their code, and code 0
			// never matches.
			if (item.Code != 0L && rulesById.ContainsKey(item.Code))
			{
				DiscountRule rule = rulesById[item.Code];
				decimal ruleDiscount;
				if (rule == null)
				{
					ruleDiscount = decimal.Zero;
				}
				else
				{
					ruleDiscount = rule.CalculateDiscount(draft.taxRate.Value, draft.CalculateTotal());
				}
				total += ruleDiscount;
			}
		}
		// Rounds to cents away from zero, so 1.005 becomes 1.01.
		return decimal.Round(total, 2, MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// The condition only holds when a payment is Proportional. Then the amount is scaled by total
	/// / (BasePrice * taxRate) to three places, e.g. 2 * 90 / (30 * 1) = 6; a zero denominator
	/// throws DivideByZeroException.
	/// </summary>
	private decimal AdjustForFunding(OrderDraft draft, PricedItem item, decimal amount)
	{
		int funded = 0;
		foreach (FundingSettings payment in draft.GetPayments())
		{
			DiscountType type = payment.settings;
			if (DiscountType.Points != type && DiscountType.Member != type && DiscountType.Coupon != type && DiscountType.Proportional == type)
			{
				funded = 1;
				break;
			}
		}
		if (funded == 0)
		{
			return amount;
		}
		return decimal.Round(amount * draft.CalculateTotal() / (item.BasePrice * draft.taxRate.Value), 3, MidpointRounding.AwayFromZero);
	}

	private bool IsDiscountAllowed(OrderDraft draft)
	{
		List<DiscountType> methods = draft.GetPaymentMethods();
		// A draft with no payment methods is allowed.
		if (methods.Count <= 0)
		{
			return true;
		}
		foreach (DiscountType method in methods)
		{
			if (DiscountType.Excluded == method)
			{
				return false;
			}
		}
		return true;
	}

	private decimal CalculateThresholdDiscount()
	{
		decimal? rebate = this.salesRule.Rebate;
		// Yields 1 when the remaining amount reaches a positive rebate, e.g. rebate 50 with 60
		// remaining; otherwise 0.
		if (rebate.HasValue && rebate.Value > decimal.Zero)
		{
			if (this.CalculateRemainingAmount() >= rebate.Value)
			{
				return decimal.One;
			}
			return decimal.Zero;
		}
		return decimal.Zero;
	}

	/// <summary>
	/// Starts from the context total and subtracts discount * taxRate * discountPercent / 100 for
	/// excluded drafts, for unit items explicitly deselected, and for other drafts while the rule
	/// is inactive. For example, 100 - 20 * 1 * 50 / 100 gives 90, and a negative result is clamped
	/// to 0.
	/// </summary>
	private decimal CalculateRemainingAmount()
	{
		int percentBase = 100;
		decimal? remaining = new decimal?(this.context.GetTotalAmount());
		if (!remaining.HasValue)
		{
			return decimal.Zero;
		}
		foreach (OrderDraft draft in this.context.GetOrderDrafts())
		{
			if (!draft.taxRate.HasValue)
			{
				continue;
			}
			if (draft.GetPaymentMethods().Contains(DiscountType.Special) || !this.IsDiscountAllowed(draft))
			{
				remaining -= draft.GetDiscount() * draft.taxRate * draft.discountPercent / percentBase;
			}
			else if (draft.items[0].Unit != null && draft.items[0].Unit.Length != 0)
			{
				bool? isSelected = draft.items[0].IsSelected;
				if (isSelected.HasValue && !isSelected.Value)
				{
					remaining -= draft.GetDiscount() * draft.taxRate * draft.discountPercent / percentBase;
				}
			}
			else if (!this.salesRule.IsActive())
			{
				remaining -= draft.GetDiscount() * draft.taxRate * draft.discountPercent / percentBase;
			}
		}
		if (decimal.Zero > remaining)
		{
			remaining = new decimal?(decimal.Zero);
		}
		return remaining.Value;
	}

	/// <summary>
	/// With remaining 25 and unit price 10 this gives 2.5 rounded to 3, while CalculateUnits keeps
	/// 2.50.
	/// </summary>
	private decimal CalculateWholeUnits()
	{
		decimal? unitPrice = this.salesRule.UnitPrice;
		if (unitPrice.HasValue && decimal.Zero < unitPrice.Value)
		{
			return decimal.Round(this.CalculateRemainingAmount() / unitPrice.Value, 0, MidpointRounding.AwayFromZero);
		}
		return decimal.Zero;
	}

	private decimal CalculateUnits()
	{
		decimal? unitPrice = this.salesRule.UnitPrice;
		if (unitPrice.HasValue && decimal.Zero < unitPrice.Value)
		{
			return decimal.Round(this.CalculateRemainingAmount() / unitPrice.Value, 2, MidpointRounding.AwayFromZero);
		}
		return decimal.Zero;
	}

	private decimal GetZeroDiscount()
	{
		return decimal.Zero;
	}

	public decimal CalculateDiscount()
	{
		if (this.salesRule == null)
		{
			this.salesRule = OrderPipeline.GetInstance().GetCalculator().GetSalesRule(this.context.GetCouponOrder().orderId);
		}
		if (this.salesRule == null || this.salesRule.Quantity != 1)
		{
			return decimal.Zero;
		}
		if (this.context.GetCouponOrder().chargeInfo == null || this.context.GetCouponOrder().chargeInfo.Items.Count == 0)
		{
			return decimal.Zero;
		}
		decimal discount;
		// Priorities 5, 6 and unlisted values yield zero.
		switch (this.salesRule.Priority)
		{
			case 6:
				discount = decimal.Round(this.GetZeroDiscount(), 0, MidpointRounding.AwayFromZero);
				break;
			case 5:
				discount = this.GetZeroDiscount();
				break;
			case 4:
				discount = this.CalculateThresholdDiscount();
				break;
			case 3:
				discount = this.CalculateItemDiscount(null);
				break;
			case 2:
				discount = this.CalculateUnits();
				break;
			case 1:
				discount = this.CalculateWholeUnits();
				break;
			default:
				discount = decimal.Zero;
				break;
		}
		if (this.context.GetCouponOrder().PriceMode == 0)
		{
			return new PriceRateCalculator(this.context).ApplyRate(discount);
		}
		return discount;
	}

	/// <summary>
	/// Lets a caller supply the per-draft amount in place of the built-in item rules.
	/// </summary>
	public interface IItemAmountCalculator
	{
		decimal GetItemAmount(OrderDraft draft);
	}
}
