/*
 * Converts SDK recharge rules and their gift items into local records by copying each field one to
 * one. Each list method turns a null list into an empty list and keeps the input order and length.
 * A null element maps to a null entry rather than being dropped.
 */
using System.Collections.Generic;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class RechargeRuleMapper
{
    internal static List<ChargeRuleRecord> MapRechargeRules(List<SdkRechargeRule> rules)
    {
        List<ChargeRuleRecord> records = new List<ChargeRuleRecord>();
        if (rules != null)
        {
            rules.ForEach(rule => records.Add(MapRechargeRule(rule)));
        }
        return records;
    }

    /// <summary>
    /// Copies twelve properties by direct assignment. A property not listed here is not carried
    /// over.
    /// </summary>
    private static ChargeRuleRecord MapRechargeRule(SdkRechargeRule rule)
    {
        if (rule == null)
        {
            return null;
        }
        return new ChargeRuleRecord
        {
            Uid = rule.Uid,
            Id = rule.Id,
            Enable = rule.Enable,
            CreatedDate = rule.CreatedDate,
            UpdatedDate = rule.UpdatedDate,
            CustomerCategoryId = rule.CustomerCategoryId,
            RequireAmount = rule.RequireAmount,
            ChargeType = rule.ChargeType,
            ChargeShoppingCardRuleId = rule.ChargeShoppingCardRuleId,
            ExpiredDate = rule.ExpiredDate,
            UpgradeCustomerCategoryId = rule.UpgradeCustomerCategoryId,
            RuleUseTimesForOneCustomer = rule.RuleUseTimesForOneCustomer
        };
    }

    /// <summary>
    /// Produces RechargeRule records from the gift items, returning an empty list, not null, when
    /// giftItems is null.
    /// </summary>
    internal static List<RechargeRule> MapRechargeRuleGiftItems(List<SdkRechargeRuleGiftItem> giftItems)
    {
        List<RechargeRule> records = new List<RechargeRule>();
        if (giftItems != null)
        {
            giftItems.ForEach(giftItem => records.Add(MapRechargeRuleGiftItem(giftItem)));
        }
        return records;
    }

    /// <summary>
    /// Copies fourteen properties by direct assignment. Any SDK property not named here is left at
    /// the record's default.
    /// </summary>
    private static RechargeRule MapRechargeRuleGiftItem(SdkRechargeRuleGiftItem giftItem)
    {
        if (giftItem == null)
        {
            return null;
        }
        return new RechargeRule
        {
            Uid = giftItem.Uid,
            Id = giftItem.Id,
            Enable = giftItem.Enable,
            CreatedDate = giftItem.CreatedDate,
            UpdatedDate = giftItem.UpdatedDate,
            RechargeRuleId = giftItem.RechargeRuleId,
            GiftType = giftItem.GiftType,
            GiftCouponId = giftItem.GiftCouponId,
            GiftShoppingCardRuleId = giftItem.GiftShoppingCardRuleId,
            RewardType = giftItem.RewardType,
            RewardTimes = giftItem.RewardTimes,
            RewardCycle = giftItem.RewardCycle,
            GiftPoint = giftItem.GiftPoint,
            GiftAmount = giftItem.GiftAmount
        };
    }
}
