/*
 * Builds the plain-text shift handover slip from a HandoverViewModel2. GetDescription reads the
 * register value through StockFlowRepository3, then writes the cashier, the shift start and end,
 * the ticket counts, sales per payment type, cash, stored-value, recharge, platform-product, other
 * income and expense, float and gift amounts, with dashed rules between sections. Both services
 * are fetched once in the constructor. The handover can be swapped through the property, and the
 * text always reflects whichever handover is set when GetDescription runs.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;

/// <summary>
/// 交班小票文本
/// </summary>
internal sealed class HandoverReportBuilder : LocalizedTextBase
{
    /// <summary>
    /// 交班数据
    /// </summary>
    private HandoverViewModel2 handover;

    /// <summary>
    /// 收银机信息访问
    /// </summary>
    private StockFlowRepository3 stockFlowRepository;

    /// <summary>
    /// 支付方式访问
    /// </summary>
    private PromotionService2 paymentTypeService;

    /// <summary>
    /// Each builder takes the shared singleton instances of both services when it is constructed.
    /// </summary>
    public HandoverReportBuilder(HandoverViewModel2 handover)
    {
        this.Handover = handover;
        this.stockFlowRepository = StockFlowRepository3.GetInstance();
        this.paymentTypeService = PromotionService2.GetInstance();
    }

    public HandoverViewModel2 Handover
    {
        get
        {
            return this.handover;
        }
        set
        {
            this.handover = value;
        }
    }

    /// <summary>
    /// The slip has no title of its own; only GetDescription produces text.
    /// </summary>
    public override string GetDisplayName()
    {
        return string.Empty;
    }

    public override string GetDescription()
    {
        // With no handover data there is nothing to report, so the result is an empty string
        // rather than a partial slip.
        if (this.Handover == null)
        {
            return string.Empty;
        }

        StringBuilder builder = new StringBuilder();

        //获取收银机
        string currRegisterNo = this.stockFlowRepository.FindByNo(StringTable.edr(-923174899)).Value;
        builder.Append(string.Format("收银机:{0}\r\n", currRegisterNo));

        //获取收银员
        builder.Append(string.Format("收银员:{0}\r\n", this.Handover.Cashier.Name));

        //获取交班时间
        builder.AppendLine(string.Format(StringTable.edr(-923174460), this.Handover.StartDatetime));
        // AppendLine ends with Environment.NewLine, which on Windows is the same \r\n that the
        // other lines write by hand.
        builder.AppendLine(string.Format(StringTable.edr(-923174401), this.Handover.EndDatetime));

        //获取张数
        builder.Append(string.Format("-------------------------------\r\n"));
        builder.Append(string.Format("张数:{0}\r\n", this.Handover.OddNum));
        builder.Append(string.Format("系统张数:{0}\r\n", this.Handover.StoreOddNum));
        builder.Append(string.Format("实收张数:{0}\r\n", this.Handover.NetOddNum));
        builder.Append(string.Format("找零张数:{0}\r\n", this.Handover.BackOddNum));

        //获取其他金额
        builder.Append(string.Format("-------------------------------\r\n"));
        builder.Append(string.Format("销售总金额:{0}\r\n", this.Handover.SaleAmount));

        // The loop is driven by payment types, so lines come out in the order the service returns
        // them, and a ticket payment whose code matches no listed type is never printed.
        List<PaymentType> paymentTypeInfos = this.paymentTypeService.GetAll();

        //获取订单类销售金额
        foreach (var paymentTypeInfo in paymentTypeInfos)
        {
            // Count and amount are summed over every ticket payment with this code. For example,
            // entries with Count 2 and 3 and Amount 10 and 20 print as Name(5)：30. Types with no
            // tickets are left off the slip.
            int orderCount = Handover.CashierTicketPayments.Where(p => p.Code.Equals(paymentTypeInfo.Code)).Sum(p => p.Count);
            if (orderCount > 0)
            {
                decimal planAmount = Handover.CashierTicketPayments.Where(p => p.Code.Equals(paymentTypeInfo.Code)).Sum(p => p.Amount);
                builder.Append(string.Format("{0}({1})：{2}\r\n", paymentTypeInfo.Name, orderCount, planAmount));
            }
        }

        //获取实缴金额
        builder.Append(string.Format("-------------------------------\r\n"));
        builder.Append(string.Format("实缴款合计:{0}\r\n", this.Handover.RealCash));
        // Cash is listed again below the paid-in total, using the same count-then-amount rule as
        // the per-type lines above.
        int realCashCount = Handover.CashierTicketPayments.Where(p => p.Code.Equals(PaymentType.CODE_CASH)).Sum(p => p.Count);
        if (realCashCount > 0)
        {
            decimal realCashAmount = Handover.CashierTicketPayments.Where(p => p.Code.Equals(PaymentType.CODE_CASH)).Sum(p => p.Amount);
            builder.Append(string.Format("现金({0})：{1}\r\n", realCashCount, realCashAmount));
        }

        //获取储值卡金额
        decimal revolvingAmount = Handover.RevolvingAmount;
        // The stored-value settlement is shown only when it is non-zero; a negative total is still
        // printed.
        if (revolvingAmount != decimal.Zero)
        {
            builder.Append(string.Format("储值卡结算额：{0}\r\n", revolvingAmount));
        }

        //获取充值业务的结算金额
        int rechargeCount = Handover.RechargePayments.Where(p => p.Code.Equals(86)).Sum(p => p.Count);
        // The recharge line is printed only when the summed count is positive.
        if (rechargeCount > 0)
        {
            decimal rechargeAmount = Handover.RechargePayments.Where(p => p.Code.Equals(85)).Sum(p => p.Amount);
            builder.Append(string.Format("充值({0})：{1}\r\n", rechargeCount, rechargeAmount));
        }

        //销售平台产品结算金额
        int adpUnitTicketCount = Handover.BuyPassProductPayments.Where(p => p.Code.Equals(44)).Sum(p => p.Count);
        // Platform-product payments follow the same pattern and are shown only when their summed
        // count is positive.
        if (adpUnitTicketCount > 0)
        {
            decimal adpUnitTicketAmount = Handover.BuyPassProductPayments.Where(p => p.Code.Equals(44)).Sum(p => p.Amount);
            builder.Append(string.Format("平台产品({0})：{1}\r\n", adpUnitTicketCount, adpUnitTicketAmount));
        }

        //获取其他收入、支出金额
        decimal incomeExpenseAmount = Handover.IncomeExpenseAmount;
        // Other income and expense is shown only when its total is non-zero, negative values
        // included.
        if (incomeExpenseAmount != decimal.Zero)
        {
            builder.Append(string.Format("其他收支合计：{0}\r\n", incomeExpenseAmount));
        }

        //获取备用金
        builder.Append(string.Format("-------------------------------\r\n"));
        // The float and gift amounts are always printed, even when zero, and they close the slip.
        builder.Append(string.Format("备用金：{0}\r\n", Handover.ChargeAmount));

        //获取赠送额
        builder.Append(string.Format("赠送额：{0}\r\n", Handover.GiftAmount));

        return builder.ToString();
    }
}
