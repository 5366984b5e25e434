/*
 * Converts recharge records between the app's RechargeViewModel and the SDK's SdkRechargeLog,
 * singly or as a list. Toward the SDK, the nested cashier, guider, customer and payment objects
 * are flattened to an id or code, and nullable amounts become plain decimals. Back toward the app,
 * each id or code is wrapped in a new object holding only that value, so the other fields of those
 * objects do not survive a round trip.
 */
using System.Collections.Generic;
using System.Linq;
using App.Customers;
using Dortetia.Pos.App.Sdk.Vo;

internal sealed class RechargeLogMapper
{
    public RechargeLogMapper()
    {
    }

    public static List<SdkRechargeLog> MapToSdkLogs(List<RechargeViewModel> e)
    {
        var n = new List<SdkRechargeLog>();
        // Null or empty input yields an empty list, never null.
        if (e == null || e.Count <= 0) return n;
        foreach (RechargeViewModel log in e)
        {
            // A null element maps to null and is still added, so the output keeps the input's
            // length and order.
            var re = RechargeLogMapper.MapToSdkLog(log);
            n.Add(re);
        }

        return n;
    }

    public static SdkRechargeLog MapToSdkLog(RechargeViewModel e)
    {
        SdkRechargeLog n = null;
        if (e == null)
        {
            return n;
        }
        SdkRechargeLog sdkRechargeLog = new SdkRechargeLog();
        sdkRechargeLog.Uid = e.Uid;
        sdkRechargeLog.Id = e.Id;
        sdkRechargeLog.Enable = e.Enable;
        sdkRechargeLog.CreatedDate = e.CreatedDate;
        sdkRechargeLog.UpdatedDate = e.UpdatedDate;
        sdkRechargeLog.Datetime = e.Datetime;
        sdkRechargeLog.RechargeType = e.RechargeType;
        // PayMethod is read without a null check, unlike the three references below, so it must be
        // set.
        sdkRechargeLog.PayMethodCode = e.PayMethod.Code;
        // A missing reference and an id not above ID_NONE both become ID_NONE; the same rule
        // applies to guider and customer below.
        sdkRechargeLog.CashierId = (e.Cashier == null || e.Cashier.Id <= EntityBase.ID_NONE) ? EntityBase.ID_NONE : e.Cashier.Id;
        sdkRechargeLog.GuiderId = (e.Guider == null || e.Guider.Id <= EntityBase.ID_NONE) ? EntityBase.ID_NONE : e.Guider.Id;
        sdkRechargeLog.CustomerId = (e.Customer == null || e.Customer.Id <= EntityBase.ID_NONE) ? EntityBase.ID_NONE : e.Customer.Id;
        // A null amount becomes zero, so after mapping a missing amount and an explicit 0 look the
        // same.
        sdkRechargeLog.RechargeMoney = ((e.RechargeMoney != null) ? e.RechargeMoney.Value : decimal.Zero);
        sdkRechargeLog.GiftMoney = ((e.GiftMoney != null) ? e.GiftMoney.Value : decimal.Zero);
        sdkRechargeLog.GiftPoint = e.GiftPoint;
        sdkRechargeLog.RechargeRuleId = e.RechargeRuleId;
        n = sdkRechargeLog;
        return n;
    }

    public static RechargeViewModel MapToEntity(SdkRechargeLog e)
    {
        if (e == null)
        {
            return null;
        }
        return new RechargeViewModel
        {
            Uid = e.Uid,
            Id = e.Id,
            Enable = e.Enable,
            CreatedDate = e.CreatedDate,
            UpdatedDate = e.UpdatedDate,
            Datetime = e.Datetime,
            RechargeType = e.RechargeType,
            PayMethod = new PaymentType
            {
                Code = e.PayMethodCode
            },
            Cashier = new Operator(e.CashierId),
            Guider = new Guide(e.GuiderId),
            Customer = new Customer2
            {
                Id = e.CustomerId
            },
            RechargeMoney = new decimal?(e.RechargeMoney),
            GiftMoney = new decimal?(e.GiftMoney),
            GiftPoint = e.GiftPoint,
            RechargeRuleId = e.RechargeRuleId
        };
    }
}
