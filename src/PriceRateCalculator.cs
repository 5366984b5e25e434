/*
 * Scales an amount by the largest of several multipliers looked up for the coupon order held by
 * the PromotionContext. ApplyRate starts from 1 and, for each of the price, weekday, promotion and
 * currency rates, replaces it when that rate is larger, then multiplies the amount by the result.
 * The rates come from the OrderPipeline singleton's calculator, keyed by the order id and by the
 * parent id of the customer info. The weekday rule and the promotion plans are cached on the
 * instance once fetched.
 */
using System;
using System.Collections.Generic;

internal sealed class PriceRateCalculator
{
    #region 宣告變數區
    private PaymentInfo weekday;
    private List<ListItem> roomPromotionPlans;
    private PromotionContext _dc;
    #endregion
    /// <summary>
    /// 建構子
    /// </summary>
    public PriceRateCalculator(PromotionContext dc)
    {
        _dc = dc;
    }

    /// <summary>
    /// 取得客戶資訊
    /// </summary>
    private CustomerInfo GetCustomerInfo()
    {
        return _dc.GetCouponOrder().customerInfo;
    }

    /// <summary>
    /// 取得幣別倍數
    /// </summary>
    private decimal GetCurrencyRate()
    {
        var _pr = GetCustomerInfo();

        var currencyCode = _pr.GetNote() == null ? string.Empty : _pr.GetNote().ToString();
        if (currencyCode == string.Empty) return decimal.One;
        var result = decimal.One;
        // The formatted creation time supplies five characters starting at index 5. The note's
        // tail from index 5 must equal them exactly, so a tail of any other length never matches
        // and the rate stays 1.
        var currentCurrencyCode = DateTimeHelper.FormatDateTime(_dc.GetCouponOrder().createdAt).Substring(5, 5);
        // The note (the member's birthday) and the sale's date are compared by month and day, from
        // the 6th character onward. The note must be at least 5 characters long, or Substring throws.
        if (currencyCode.Substring(5).Equals(currentCurrencyCode))
        {
            var exchangeRateId = _pr.GetParentId();
            if (exchangeRateId > 0)
            {
                var model = OrderPipeline.GetInstance().GetCalculator().GetPriceSnapshot(_dc.GetCouponOrder().orderId, exchangeRateId);
                if (model != null)
                {
                    // This uses the snapshot's cost field, while GetPriceRate reads price from the
                    // same kind of lookup.
                    result = model.cost;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 取得星期倍數
    /// </summary>
    private decimal GetWeekdayRate()
    {
        if (weekday == null) { weekday = OrderPipeline.GetInstance().GetCalculator().GetWeekdayRule(_dc.GetCouponOrder().orderId); }
        // A missing rule, or a Sequence of 0, gives 1. A null result is not cached, so the rule is
        // fetched again on the next call.
        if (weekday == null || weekday.Sequence == 0) { return decimal.One; }

        var triggerType = weekday.Sequence;
        var date = _dc.GetCouponOrder().createdAt;
        int triggerValue;

        if (weekday.HasCodeOne())
        {
            // DayOfWeek counts Sunday as 0, which is mapped to 7, so Monday is 1 and Sunday is
            // 7.
            var dayOfWeek = (int)date.DayOfWeek;
            triggerValue = (dayOfWeek == 0) ? 7 : dayOfWeek;
        }
        else if (weekday.HasCodeTwo())
        {
            // Matching uses the last digit of the day: with Sequence 3, the 3rd, 13th and 23rd
            // match.
            triggerValue = date.Day % 10;
        }
        else
        {
            // Otherwise Sequence is compared with the day of the month itself, so Sequence 15
            // matches only the 15th.
            triggerValue = date.Day;
        }

        if (triggerType != triggerValue) { return decimal.One; }
        return weekday.Amount;
    }


    /// <summary>
    /// 取得房價
    /// </summary>
    private decimal GetPriceRate()
    {
        var model = OrderPipeline.GetInstance().GetCalculator().GetPriceSnapshot(_dc.GetCouponOrder().orderId, GetCustomerInfo().GetParentId());
        if (model == null)
        {
            return decimal.One;
        }
        return model.price;
    }
    /// <summary>
    /// 取得促銷方案倍數
    /// </summary>
    private decimal GetPromotionRate()
    {
        var result = decimal.One;
        if (GetCustomerInfo() == null || GetCustomerInfo().Id == 0) { return result; }

        if (roomPromotionPlans == null) { roomPromotionPlans = OrderPipeline.GetInstance().GetCalculator().GetPromotionPlans(_dc.GetCouponOrder().orderId); }
        if (roomPromotionPlans.Count <= 0) { return result; }

        //取出上層Id
        var rpId = GetCustomerInfo().GetParentId();
        if (rpId <= 0) { return result; }

        //目前Long模式
        var currentTickets = _dc.GetCouponOrder().createdAt.Ticks;

        decimal data;
        long bergin;
        long end;
        foreach (var rp in roomPromotionPlans)
        {
            if (rp.ParentId == rpId)
            {
                var rb = rp.StartTime;
                var re = rp.EndTime;
                data = rp.Rate;

                bergin = rb.Ticks;
                end = re.Ticks;

                // Both ends of the window are inclusive. Among plans that match, the highest Rate
                // wins. Because result starts at 1, a rate below 1 is never used: 0.8 and 1.2
                // together give 1.2, and 0.8 alone gives 1.
                if (currentTickets >= bergin
                && currentTickets <= end)
                {
                    if (result.CompareTo(data) == -1)
                    {
                        result = data;
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// 取得實際收入
    /// </summary>
    public decimal ApplyRate(decimal e)
    {
        // An amount of zero returns zero without any lookup.
        if (e.CompareTo(decimal.Zero) == 0)
        {
            return decimal.Zero;
        }
        var result = decimal.One;//倍數預設為1倍

        try
        {
            decimal data;
            data = GetPriceRate();
            if (result.CompareTo(data) == -1) { result = data; }
            data = GetWeekdayRate();
            if (result.CompareTo(data) == -1) { result = data; }
            data = GetPromotionRate();
            if (result.CompareTo(data) == -1) { result = data; }
            data = GetCurrencyRate();
            if (result.CompareTo(data) == -1) { result = data; }
        }
        catch (Exception ex)
        {
            var sb = new System.Text.StringBuilder("设置录入帐务信息");
            sb.Append(ex);
            // A failure in any lookup is logged and swallowed. Rates gathered before the failure
            // still apply: a price rate of 1.2 followed by a weekday error gives e × 1.2.
            OrderPipeline.ProcessObject(sb.ToString());
        }
        // For example, e = 100 with price 1.2, weekday 1.5, promotion 1 and currency 1 gives 100 ×
        // 1.5 = 150.
        return e * result;
    }

}
