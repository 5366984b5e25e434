using System.Collections.Generic;
using Dortetia.Pos.App.Sdk.Vo;

/// <summary>
/// 把本地交班记录转成上传服务器的 SdkHandover
/// </summary>
internal static class HandoverMapper
{
    /// <summary>
    /// 复制交班的字段，三类支付明细（销售、充值、购买次卡）依次放进 SdkHandoverPayments
    /// </summary>
    public static SdkHandover ToSdkHandover(HandoverViewModel2 handover)
    {
        if (handover == null)
        {
            return null;
        }
        SdkHandover sdkHandover = new SdkHandover()
        {
            Uid = handover.Uid,
            Id = handover.Id,
            Enable = handover.Enable,
            CreatedDate = handover.CreatedDate,
            UpdatedDate = handover.UpdatedDate,
            CashierId = handover.Cashier == null ? BaseSdkVO.ID_NONE : handover.Cashier.Id,
            StartDatetime = handover.StartDatetime,
            EndDatetime = handover.EndDatetime,
            OddNum = handover.OddNum,
            StoreOddNum = handover.StoreOddNum,
            NetOddNum = handover.NetOddNum,
            BackOddNum = handover.BackOddNum,
            SaleAmount = handover.SaleAmount,
            BackAmount = handover.BackAmount,
            TaxAmount = handover.TaxAmount,
            ServiceAmount = handover.ServiceAmount,
            CreditAmount = handover.CreditAmount,
            RealCash = handover.RealCash,
            RevolvingAmount = handover.RevolvingAmount,
            ChargeAmount = handover.ChargeAmount,
            GiftAmount = handover.GiftAmount,
            IncomeExpenseAmount = handover.IncomeExpenseAmount
        };
        AddPayments(sdkHandover.SdkHandoverPayments, handover.CashierTicketPayments);
        AddPayments(sdkHandover.SdkHandoverPayments, handover.RechargePayments);
        AddPayments(sdkHandover.SdkHandoverPayments, handover.BuyPassProductPayments);
        return sdkHandover;
    }

    private static void AddPayments(List<SdkHandoverPayment> target, IEnumerable<HandoverSummary> payments)
    {
        if (payments == null)
        {
            return;
        }
        foreach (HandoverSummary payment in payments)
        {
            target.Add(new SdkHandoverPayment()
            {
                Uid = payment.Uid,
                Id = payment.Id,
                Enable = payment.Enable,
                CreatedDate = payment.CreatedDate,
                UpdatedDate = payment.UpdatedDate,
                BussinessType = payment.BussinessType,
                Code = payment.Code,
                Count = payment.Count,
                Amount = payment.Amount
            });
        }
    }
}
