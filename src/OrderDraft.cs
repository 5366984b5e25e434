/*
 * Holds an order being edited: its items, discount and tax settings, payments and terms. It
 * computes per-line and total amounts through LineItemHelper. Payments and the payment-method list
 * are kept in step, because every add or remove rebuilds the method list from the payments. The
 * line calculations read that method list to decide whether discountPercent applies. Clone gives a
 * shallow copy that shares its lists and terms with the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 操作对象
/// </summary>
internal sealed class OrderDraft : ICloneable
{
    #region Fields

    private PromotionContext _Header;

    private Int64 _CustomerId;

    private Decimal _Discount;

    /// <summary>
    /// 折扣百分比
    /// </summary>
    public Decimal? discountPercent;

    public Int64? ownerId;

    /// <summary>
    /// 操作的产品列表
    /// </summary>
    public List<PricedItem> items;

    private List<FundingSettings> _Payments;

    private List<DiscountType> _PaymentMethods;

    private CouponKey _Terms;

    private Int64? _ReferenceId;

    /// <summary>
    /// 税率
    /// </summary>
    public Decimal? taxRate;

    #endregion

    /// <summary>
    /// Starts with one Default payment, which the first real payment replaces (see AddPayment).
    /// </summary>
    public OrderDraft(PromotionContext header, Int64 customerId)
    {
        _Header = header;
        _CustomerId = customerId;
        items = new List<PricedItem>();
        _Payments = new List<FundingSettings>();
        _PaymentMethods = new List<DiscountType>();
        _Terms = new CouponKey();
        AddPayment(DiscountType.Default, 100m, Decimal.Zero);
    }

    #region Properties

    public PromotionContext GetHeader()
    {
        return _Header;
    }

    public Int64 GetCustomerId()
    {
        return _CustomerId;
    }

    public Decimal GetDiscount()
    {
        return _Discount;
    }

    public void SetDiscount(Decimal discount)
    {
        _Discount = discount;
    }

    /// <summary>
    /// Returns the live list; adding to it directly skips the Default replacement in AddPayment and
    /// leaves the method list stale until the next AddPayment or RemovePayment.
    /// </summary>
    public List<FundingSettings> GetPayments()
    {
        return _Payments;
    }

    public List<DiscountType> GetPaymentMethods()
    {
        return _PaymentMethods;
    }

    public CouponKey GetTerms()
    {
        return _Terms;
    }

    public Int64? GetReferenceId()
    {
        return _ReferenceId;
    }

    public void SetReferenceId(Int64? referenceId)
    {
        _ReferenceId = referenceId;
    }

    #endregion

    #region Payments

    private void RefreshPaymentMethods()
    {
        this.GetPaymentMethods().Clear();
        foreach (var payment in this.GetPayments())
        {
            this.GetPaymentMethods().Add(payment.settings);
        }
    }

    public void AddPayment(DiscountType type, Decimal amount, Decimal? tolerance)
    {
        this.AddPayment(type, amount, tolerance, null);
    }

    public void AddPayment(DiscountType type, Decimal amount, Decimal? tolerance, Int64? limit)
    {
        FundingSettings payment = new FundingSettings();
        payment.amount = amount;
        payment.tolerance = tolerance;
        payment.settings = type;
        payment.limit = limit;
        this.GetPayments().Add(payment);

        // The count reaches 2 right after the first payment joins the initial Default one:
        // [Default] plus a new payment P gives [Default, P], and removing Default leaves [P].
        // Returning early is fine, because RemovePayment rebuilds the method list itself. The
        // count hits 2 again when a second real payment joins; the removal then finds no Default
        // and only refreshes.
        if (this.GetPayments().Count == 2)
        {
            this.RemovePayment(DiscountType.Default);
            return;
        }

        this.RefreshPaymentMethods();
    }

    public void RemovePayment(DiscountType type)
    {
        foreach (var payment in this.GetPayments())
        {
            if (payment.settings == type)
            {
                // Only the first match is removed. The break must follow it, because continuing a
                // foreach after changing a List<T> throws InvalidOperationException.
                this.GetPayments().Remove(payment);
                break;
            }
        }

        this.RefreshPaymentMethods();
    }

    #endregion

    #region Calculations

    public Decimal CalculateLineAmount(PricedItem item)
    {
        return this.CalculateLineAmount(item, null);
    }

    public Decimal CalculateLineAmount(PricedItem item, string key)
    {
        Decimal rate = this.GetHeader().Rate;
        Decimal percent = 100m;
        if (this.discountPercent.HasValue)
        {
            // The percent stays 100 only when the sole payment method is NoDiscount. With two or
            // more methods, or one method of any other kind, discountPercent applies.
            if (this.GetPaymentMethods().Count != 1 || !this.GetPaymentMethods().Contains(DiscountType.NoDiscount))
            {
                percent = this.discountPercent.Value;
            }
        }

        return LineItemHelper.GetTotalTax(item, rate, percent, key);
    }

    public Decimal CalculateLineDiscount(PricedItem item)
    {
        return this.CalculateLineDiscount(item, null);
    }

    public Decimal CalculateLineDiscount(PricedItem item, string key)
    {
        Decimal rate = this.GetHeader().Rate;
        Decimal percent = 100m;
        // Here discountPercent applies only when there is not exactly one payment method, whatever
        // its kind: a single payment of any type keeps the percent at 100.
        if (this.discountPercent.HasValue && this.GetPaymentMethods().Count != 1)
        {
            percent = this.discountPercent.Value;
        }

        return LineItemHelper.SumRoundedRates(item, rate, percent, key);
    }

    public Decimal CalculateLineGross(PricedItem item)
    {
        return this.CalculateLineGross(item, null);
    }

    public Decimal CalculateLineGross(PricedItem item, string key)
    {
        return LineItemHelper.GetTotalTax(item, this.GetHeader().Rate, 100m, key);
    }

    public Decimal CalculateLineFee(PricedItem item)
    {
        // Needs discountPercent set, since .Value throws otherwise; for example a BasePrice of 50
        // at 80 percent gives 40, plus the line discount.
        return item.BasePrice * this.discountPercent.Value / 100m + this.CalculateLineDiscount(item, null);
    }

    public Decimal CalculateTotal()
    {
        // Requires discountPercent, taxRate and at least one item, otherwise .Value or items[0]
        // throws. The seed uses the first item: 90 percent of a total price of 200 at a taxRate of
        // 0.1 starts the sum at 18. Every item, the first included, then adds its line amount
        // times its Weight.
        Decimal total = Decimal.Zero + this.discountPercent.Value * this.items[0].GetTotalPrice() / 100m * this.taxRate.Value;
        foreach (var item in this.items)
        {
            total += this.CalculateLineAmount(item) * item.Weight;
        }

        return total;
    }

    public Decimal CalculateTotalGross()
    {
        Decimal total = Decimal.Zero + this.discountPercent.Value * this.items[0].GetNetPrice() / 100m * this.taxRate.Value;
        foreach (var item in this.items)
        {
            total += this.CalculateLineDiscount(item) * item.Weight;
        }

        return total;
    }

    #endregion

    #region Terms

    public void SetTermsId(Int64? templateId)
    {
        this.GetTerms().TemplateId = templateId;
    }

    public void SetTerms(Int64 templateId, string suffix, string prefix)
    {
        this.GetTerms().TemplateId = templateId;
        this.GetTerms().Suffix = suffix;
        this.GetTerms().Prefix = prefix;
    }

    #endregion

    public object Clone()
    {
        // A shallow copy: value fields are copied, but items, both payment lists, the header and
        // the terms object are shared, so changing a list through the clone changes the original
        // too.
        return this.MemberwiseClone();
    }
}
